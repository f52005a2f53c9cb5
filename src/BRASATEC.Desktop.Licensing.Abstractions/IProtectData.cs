/*
 * Turns plain bytes into protected bytes and recovers them again.
 */
namespace BRASATEC.Desktop.Licensing.Abstractions
{
    public interface IProtectData
    {
        byte[] Protect(byte[] plainData);
        byte[] Unprotect(byte[] protectedData);
    }
}
