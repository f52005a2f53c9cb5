namespace BRASATEC.Desktop.WinForms.Core.Properties {
    /// <summary>
    ///   A strongly-typed resource class, for looking up localized strings, etc.
    /// </summary>
    internal class Resources {

        private static global::System.Resources.ResourceManager resourceMan;

        /// <summary>
        ///   Returns the cached ResourceManager instance used by this class.
        /// </summary>
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    resourceMan = new global::System.Resources.ResourceManager("BRASATEC.Desktop.WinForms.Core.Properties.Resources", typeof(Resources).Assembly);
                }
                return resourceMan;
            }
        }

        /// <summary>
        ///   The help glyph GroupPanel paints in its header.
        /// </summary>
        internal static System.Drawing.Icon Help {
            get {
                return ((System.Drawing.Icon)(ResourceManager.GetObject("Help")));
            }
        }
    }
}
