using System;
using System.Collections;
using System.ComponentModel;
using System.Globalization;
using System.Windows.Forms;
using System.Drawing;

namespace BRASATEC.Desktop.WinForms.Core
{
    /// <summary>
    /// Implements an extender provider for TextBoxes with numeric values. 
    /// Also decorates TextBoxes that do not accept floating point number 
    /// formats with a different color.
    /// </summary>
    [ProvideProperty("Enabled", typeof(TextBox))]
    [ProvideProperty("ErrorColor", typeof(TextBox))]
    [ProvideProperty("Default", typeof(TextBox))]
    [ProvideProperty("Min", typeof(TextBox))]
    [ProvideProperty("Max", typeof(TextBox))]
    [ProvideProperty("AllowDecimal", typeof(TextBox))]
    [ProvideProperty("AllowNegative", typeof(TextBox))]
    public class NumericTextBoxExtender : Component, IExtenderProvider
    {
        /// <summary>
        /// Settings are keyed by TextBox instance. An entry is created on first access and never
        /// removed.
        /// </summary>
        private readonly Hashtable _hashProperties = new Hashtable();
        private readonly ToolTip _toolTip = new ToolTip();

        public NumericTextBoxExtender()
        {
        }
        /// <summary>
        /// Adding itself to the container lets the form dispose this extender along with its other
        /// components.
        /// </summary>
        public NumericTextBoxExtender(IContainer parent) : this()
        {
            parent.Add(this);
        }

        /// <summary>
        /// Only an exact TextBox type matches, so subclasses are not extended. A null extendee
        /// throws.
        /// </summary>
        public bool CanExtend(object extendee)
        {
            if (extendee.GetType() == typeof(TextBox))
                return true;
            return false;
        }

        /// TextBoxProperties
        /// Storage class for collecting the attributes of the numeric TextBox.
        public class TextBoxProperties
        {
            /// <summary>
            /// Holds the colour to restore when the text becomes valid again.
            /// </summary>
            public System.Drawing.Color ForeColorCache = SystemColors.ControlText;
            public bool Enabled;
            public System.Drawing.Color ErrorColor = Color.Red;
            public double Default;
            /// <summary>
            /// The default range is the whole double range, so until Min and Max are set, only
            /// unparseable text is flagged.
            /// </summary>
            public double Min = Double.MinValue;
            public double Max = Double.MaxValue;
            public bool AllowDecimal;
            public bool AllowNegative;
            /// <summary>
            /// The tooltip of an invalid value: {0} is Min, {1} is Max.
            /// </summary>
            public string OutOfRangeText = "This value must be between {0} and {1}";
        }

        /// <summary>
        ///    Creates a new set of text box properties on demand.
        /// </summary>
        private TextBoxProperties EnsurePropertiesExist(Object key)
        {
            TextBoxProperties props = (TextBoxProperties)_hashProperties[key];
            if (props == null)
            {
                props = new TextBoxProperties();
                _hashProperties[key] = props;
            }
            return (props);
        }

        /// <summary>
        /// IsValid Property
        /// Indicates whether the text is a valid number within the Min and Max range.
        /// </summary>
        public bool IsValid(TextBox box)
        {
            // Try to parse text as a number using the current culture. If parsing fails
            // return false, signalling that the text isn't a valid number.

            try
            {
                // Parses with the current culture, and both bounds are inclusive. With Min 0 and
                // Max 10, "10" is valid but "10.5" and an empty box are not.
                return (double.Parse(box.Text) >= EnsurePropertiesExist(box).Min && double.Parse(box.Text) <= EnsurePropertiesExist(box).Max);
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Filters typed characters only. Pasted text, or text set in code, reaches TextChanged
        /// unfiltered and is only coloured there.
        /// </summary>
        private void Box_KeyPress(object sender, KeyPressEventArgs e)
        {
            TextBox box = sender as TextBox;

            // Digits are always OK
            if (char.IsControl(e.KeyChar) || char.IsDigit(e.KeyChar))
            {
                e.Handled = false;
                return;
            }

            // The separator is accepted only while the text does not contain one yet.
            if (EnsurePropertiesExist(sender).AllowDecimal && NumberFormatInfo.CurrentInfo.NumberDecimalSeparator.IndexOf(e.KeyChar) >= 0)
            {
                // The decimal separator is OK, unless it's already present
                if (box.Text.IndexOf(NumberFormatInfo.CurrentInfo.NumberDecimalSeparator) == -1)
                {
                    e.Handled = false;
                    return;
                }
            }
            // The negative sign is accepted only with the caret at the start and no sign already
            // present.
            if (EnsurePropertiesExist(sender).AllowNegative && NumberFormatInfo.CurrentInfo.NegativeSign.IndexOf(e.KeyChar) >= 0)
            {
                // The negative sign is only OK in the first position, unless it's already present
                if (box.SelectionStart == 0 && box.Text.IndexOf(NumberFormatInfo.CurrentInfo.NegativeSign) == -1)
                {
                    e.Handled = false;
                    return;
                }
            }

            // In all other cases, key press is not OK, so handle it to prevent it.
            e.Handled = true;
        }

        /// <summary>
        /// Colours invalid text with ErrorColor and shows the allowed range as a tooltip. It
        /// restores the cached colour once the text is valid.
        /// </summary>
        private void Box_NumericTextChanged(object sender, EventArgs e)
        {
            TextBox box = sender as TextBox;

            try
            {
                // Remember the current foreground color (black or whatever) in
                // ForeColorCache (for later) and set the foreground color to ErrorColor.
                // If the text is OK, set it back to its original color. Note that
                // text could already be invalid (for example, when multiple TextChanged
                // events are fired) so we check for a current ForeColor of ErrorColor
                // before caching it.
                if (!IsValid(box))
                {
                    // Cache only when the error colour is not already showing. Otherwise repeated
                    // invalid changes would cache the error colour, and the original would never
                    // come back.
                    if (box.ForeColor != EnsurePropertiesExist(box).ErrorColor)
                        EnsurePropertiesExist(box).ForeColorCache = box.ForeColor;

                    // Set the foreground color to ErrorColor
                    box.ForeColor = EnsurePropertiesExist(box).ErrorColor;
                    _toolTip.SetToolTip(box,
                        string.Format(EnsurePropertiesExist(box).OutOfRangeText, EnsurePropertiesExist(box).Min, EnsurePropertiesExist(box).Max));
                }
                else
                    if (box.ForeColor == EnsurePropertiesExist(box).ErrorColor)
                    {
                        // Restores only when the error colour is showing, so a colour set
                        // elsewhere while the text was valid is kept.
                        box.ForeColor = EnsurePropertiesExist(box).ForeColorCache;
                        _toolTip.SetToolTip(box, string.Empty);
                    }
            }
            catch
            {
                // Any failure falls back to the system text colour.
                box.ForeColor = SystemColors.ControlText;
            }
        }

        [Description("This sets whether this is a numeric text box")]
        [Category("NumericTextBoxExtender")]
        public bool GetEnabled(TextBox box)
        {
            return EnsurePropertiesExist(box).Enabled;
        }

        /// <summary>
        /// Each call with true adds another pair of handlers, so enabling twice runs them twice.
        /// The current text is not checked until it next changes.
        /// </summary>
        public void SetEnabled(TextBox box, bool bEnabled)
        {
            // Set associated properties
            EnsurePropertiesExist(box).Enabled = bEnabled;
            // Check to see if we're turning it on
            if (bEnabled)
            {
                // Hook the key press to monitor keystrokes
                box.KeyPress += new KeyPressEventHandler(Box_KeyPress);
                // Hook the text change event
                box.TextChanged += new System.EventHandler(Box_NumericTextChanged);
            }
            else
            {
                // Unhook the key press
                box.KeyPress -= new KeyPressEventHandler(Box_KeyPress);
                // Unhook the text change event
                box.TextChanged -= new System.EventHandler(Box_NumericTextChanged);
            }
        }

        [Description("Specifies the color when the numeric text boxe value is out of range")]
        [Category("NumericTextBoxExtender")]
        public Color GetErrorColor(TextBox box)
        {
            return EnsurePropertiesExist(box).ErrorColor;
        }

        public void SetErrorColor(TextBox box, Color cr)
        {
            EnsurePropertiesExist(box).ErrorColor = cr;
        }


        [Description("The default for numeric text boxes")]
        [Category("NumericTextBoxExtender")]
        public double GetDefault(TextBox box)
        {
            return EnsurePropertiesExist(box).Default;
        }

        public void SetDefault(TextBox box, double dValue)
        {
            EnsurePropertiesExist(box).Default = dValue;
        }

        [Description("The minimum for numeric text boxes")]
        [Category("NumericTextBoxExtender")]
        public double GetMin(TextBox box)
        {
            return EnsurePropertiesExist(box).Min;
        }

        public void SetMin(TextBox box, double dValue)
        {
            EnsurePropertiesExist(box).Min = dValue;
        }

        [Description("The maximum for numeric text boxes")]
        [Category("NumericTextBoxExtender")]
        public double GetMax(TextBox box)
        {
            return EnsurePropertiesExist(box).Max;
        }

        public void SetMax(TextBox box, double dValue)
        {
            EnsurePropertiesExist(box).Max = dValue;
        }

        [Description("Specifies whether numeric text boxes can contain decimals")]
        [Category("NumericTextBoxExtender")]
        public bool GetAllowDecimal(TextBox box)
        {
            return EnsurePropertiesExist(box).AllowDecimal;
        }

        public void SetAllowDecimal(TextBox box, bool bAllow)
        {
            EnsurePropertiesExist(box).AllowDecimal = bAllow;
        }

        [Description("Specifies whether numeric text boxes can contain negatives")]
        [Category("NumericTextBoxExtender")]
        public bool GetAllowNegative(TextBox box)
        {
            return EnsurePropertiesExist(box).AllowNegative;
        }

        public void SetAllowNegative(TextBox box, bool bAllow)
        {
            EnsurePropertiesExist(box).AllowNegative = bAllow;
        }

        /// <summary>
        /// Returns the live settings object. Changes made through it apply from the next text
        /// change.
        /// </summary>
        public NumericTextBoxExtender.TextBoxProperties this[TextBox box]
        {
            get { return (EnsurePropertiesExist(box)); }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
                _toolTip.Dispose();
            base.Dispose(disposing);
        }
    }
}
