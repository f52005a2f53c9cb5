using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace BRASATEC.Desktop.WinForms.Core
{
    /// <summary>
    /// Validator that can be attached to a text box
    /// </summary>
    /// <param name="value">the text to validate</param>
    /// <returns>Return null or empty if okay.  Otherwise returns a message for the invalid text.</returns>
    public delegate string TextBoxExtenderIsValidHandler(string value);
   
    /// <summary>
    /// Implements an extender provider for TextBoxes with a validator. 
    /// Also decorates TextBoxes whose text is not valid with a different color.
    /// </summary>
    [ProvideProperty("Enabled", typeof(TextBox))]
    [ProvideProperty("ErrorColor", typeof(TextBox))]
    [ProvideProperty("Handler", typeof(TextBox))]
    public class TextBoxExtender : Component, IExtenderProvider
    {
        /// <summary>
        /// Settings are created on first access by the indexer and kept for the extender's
        /// lifetime.
        /// </summary>
        private readonly Dictionary<TextBox, TextBoxProperties> _dicProperties = new Dictionary<TextBox, TextBoxProperties>();
        private readonly ToolTip _toolTip = new ToolTip();

        public TextBoxExtender()
        { }

        public bool CanExtend(object extendee)
        {
            // Only an exact TextBox type matches, so subclasses are not extended.
            if (extendee.GetType() == typeof(TextBox))
                return true;
            return false;
        }

        private class TextBoxProperties
        {
            public TextBoxProperties()
            {
                ForeColorCache = SystemColors.ControlText;
                ErrorColor = Color.Red;
            }

            public bool Enabled { get; set; }
            public Color ForeColorCache { get; set; }
            public Color ErrorColor { get; set; }
            public TextBoxExtenderIsValidHandler Handler { get; set; }
        }

        private TextBoxProperties this[TextBox box]
        {
            get
            {
                // Get-or-create lets the designer call the getters and setters in any order.
                if (!_dicProperties.ContainsKey(box))
                    _dicProperties[box] = new TextBoxProperties();
                return _dicProperties[box];
            }
        }

        [Description("This sets whether this is an validated text box")]
        [Category("TextBoxExtender")]
        public bool GetEnabled(TextBox box)
        {
            return this[box].Enabled;
        }

        /// <summary>
        /// Each call with true adds the handler again, so it then runs once per subscription.
        /// Disabling leaves the current colour and tooltip as they are.
        /// </summary>
        public void SetEnabled(TextBox box, bool bEnabled)
        {
            this[box].Enabled = bEnabled;
            if (bEnabled)
            {
                box.TextChanged += Box_TextChanged;
            }
            else
            {
                box.TextChanged -= Box_TextChanged;
            }
        }

        [Description("Specifies the color when the text is not valid")]
        [Category("TextBoxExtender")]
        public Color GetErrorColor(TextBox box)
        {
            return this[box].ErrorColor;
        }

        public void SetErrorColor(TextBox box, Color cr)
        {
            this[box].ErrorColor = cr;
        }

        [Description("Specifies the handler to determine whether the text is valid")]
        [Category("TextBoxExtender")]
        public TextBoxExtenderIsValidHandler GetHandler(TextBox box)
        {
            return this[box].Handler;
        }

        public void SetHandler(TextBox box, TextBoxExtenderIsValidHandler handler)
        {
            this[box].Handler = handler;
        }

        /// TextChanged handler to update the control's appearance based on its Text value
        private void Box_TextChanged(object sender, EventArgs e)
        {
            TextBox box = sender as TextBox;
            TextBoxProperties properties = this[box];

            // Without a handler, the box keeps its current look.
            if (properties.Handler != null)
            {
                string result = properties.Handler(box.Text);

                // A null or empty result means valid. Any other text becomes the tooltip.
                if (!String.IsNullOrEmpty(result))
                {
                    // Remember the current foreground color (black or whatever) in
                    // ForeColorCache (for later)
                    // and set the foreground color to ErrorColor.
                    // If the text is OK, set it back to its original color.
                    // Note that text could already be invalid (for example, when multiple
                    // TextChanged events are fired) so we check for a current ForeColor of
                    // ErrorColor before caching it.
                    if (box.ForeColor != properties.ErrorColor)
                    {
                        properties.ForeColorCache = box.ForeColor;
                    }

                    // Set the foreground color to ErrorColor
                    box.ForeColor = properties.ErrorColor;
                    _toolTip.SetToolTip(box, result);
                }
                else
                {
                    // Restores the cached colour only over the error colour, so a ForeColor set
                    // while the text was valid is kept.
                    if (box.ForeColor == properties.ErrorColor)
                        box.ForeColor = properties.ForeColorCache;
                    _toolTip.SetToolTip(box, String.Empty);
                }
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
                _toolTip.Dispose();
            base.Dispose(disposing);
        }
    }
}
