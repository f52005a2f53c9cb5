using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;

namespace BRASATEC.Desktop.WinForms.Core;

/// <summary>
/// A labelled number field. The field takes only numbers (NumericTextBoxExtender) and shows a
/// value outside Min..Max in ErrorColor, with OutOfRangeText as its tooltip.
/// </summary>
public class NumberSetting : UserControl
{
    /// <summary>
    /// How the number sits in its field.
    /// </summary>
    public enum NumberFieldAlignment { Left, Right }

    private readonly Label _lblText = new Label { Dock = DockStyle.Fill, AutoSize = false };
    private readonly TextBox _txtNumber = new TextBox { Dock = DockStyle.Right, Width = 50 };
    private readonly NumericTextBoxExtender _extender = new NumericTextBoxExtender();

    public NumberSetting()
    {
        Height = 20;
        Controls.Add(_lblText);
        Controls.Add(_txtNumber);
        _extender.SetEnabled(_txtNumber, true);
    }

    /// <summary>
    /// The label before the field.
    /// </summary>
    [Browsable(true)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
    public override string Text { get => _lblText.Text; set => _lblText.Text = value; }

    public ContentAlignment TextAlign { get => _lblText.TextAlign; set => _lblText.TextAlign = value; }
    public bool AllowDecimal { get => _extender[_txtNumber].AllowDecimal; set => _extender[_txtNumber].AllowDecimal = value; }
    public bool AllowNegative { get => _extender[_txtNumber].AllowNegative; set => _extender[_txtNumber].AllowNegative = value; }
    public double Min { get => _extender[_txtNumber].Min; set => _extender[_txtNumber].Min = value; }
    public double Max { get => _extender[_txtNumber].Max; set => _extender[_txtNumber].Max = value; }

    /// <summary>
    /// The value that Value gives while the field does not hold a valid number.
    /// </summary>
    public double Default { get => _extender[_txtNumber].Default; set => _extender[_txtNumber].Default = value; }
    public Color ErrorColor { get => _extender[_txtNumber].ErrorColor; set => _extender[_txtNumber].ErrorColor = value; }
    public string OutOfRangeText { get => _extender[_txtNumber].OutOfRangeText; set => _extender[_txtNumber].OutOfRangeText = value; }

    /// <summary>
    /// The colour of a valid number.
    /// </summary>
    public Color TextColor
    {
        get => _extender[_txtNumber].ForeColorCache;
        set
        {
            _extender[_txtNumber].ForeColorCache = value;
            if (_extender.IsValid(_txtNumber))
                _txtNumber.ForeColor = value;
        }
    }

    public int NumberFieldWidth { get => _txtNumber.Width; set => _txtNumber.Width = value; }

    public NumberFieldAlignment NumberFieldAlign
    {
        get => _txtNumber.TextAlign == HorizontalAlignment.Right ? NumberFieldAlignment.Right : NumberFieldAlignment.Left;
        set => _txtNumber.TextAlign = value == NumberFieldAlignment.Right ? HorizontalAlignment.Right : HorizontalAlignment.Left;
    }

    /// <summary>
    /// The number in the field, or Default while it holds none within Min..Max.
    /// </summary>
    public double Value
    {
        get => _extender.IsValid(_txtNumber) ? double.Parse(_txtNumber.Text) : Default;
        set => _txtNumber.Text = value.ToString(CultureInfo.CurrentCulture);
    }
}
