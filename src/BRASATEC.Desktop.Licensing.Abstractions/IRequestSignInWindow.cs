/*
 * A modal sign-in window set up with redirect and start URIs that exposes callback data.
 */
namespace BRASATEC.Desktop.Licensing.Abstractions
{
    public interface IRequestSignInWindow
    {
        string CallbackData { get; }
        void Initialize(string redirectUri, string startUri);
        void ShowModal();
    }
}
