using Prism.Events;

namespace BRASATEC.Desktop.Licensing.Core
{
    /// <summary>
    /// Published by the licence manager when a user has signed in.
    /// </summary>
    public class UserSignedInEvent : PubSubEvent
    {
    }
}
