using Prism.Events;

namespace BRASATEC.Desktop.Licensing.Core
{
    /// <summary>
    /// Published by the licence manager when the user has signed out.
    /// </summary>
    public class UserSignedOutEvent : PubSubEvent
    {
    }
}
