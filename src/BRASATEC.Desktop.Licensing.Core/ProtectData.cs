using System.Security.Cryptography;
using BRASATEC.Desktop.Licensing.Abstractions;

namespace BRASATEC.Desktop.Licensing.Core
{
    /// <summary>
    /// Protects data for the current user with the system's data protection (DPAPI).
    /// </summary>
    public class ProtectData : IProtectData
    {
        public byte[] Protect(byte[] plainData) =>
            ProtectedData.Protect(plainData, null, DataProtectionScope.CurrentUser);

        public byte[] Unprotect(byte[] protectedData) =>
            ProtectedData.Unprotect(protectedData, null, DataProtectionScope.CurrentUser);
    }
}
