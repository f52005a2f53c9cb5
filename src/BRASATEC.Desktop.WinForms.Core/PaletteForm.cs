/*
 * A borderless color picker that offers 80 preset swatches, a "No Color" choice, a six-character
 * hex text box with a live preview, and a button that opens the standard ColorDialog. Every choice
 * writes its result into Color and closes the form, so the caller reads Color once the form has
 * closed. An empty string means no color. Cancel closes without touching Color, so the value the
 * caller set before showing the form stays. The constructor must run InitializeComponent before
 * InitializepicSystemColor, because the swatch array copies the designer fields.
 */
#region Using Directives

using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

#endregion

namespace BRASATEC.Desktop.WinForms.Core;

public partial class PaletteForm : Form
{
    #region Private Fields

    /// <summary>
    /// Indexed by swatch number 0–79, which also sets each swatch's grid position: column index %
    /// 10, row index / 10. For example, swatch 23 sits in column 3, row 2, at (59, 67).
    /// </summary>
    private PictureBox[] picSystemColor = new PictureBox[80];

    #endregion Private Fields

    #region Public Properties

    /// <summary>
    /// Holds a hex color without the leading "#", or an empty string for no color. A caller can set
    /// it before showing the form to preselect the text box contents.
    /// </summary>
    public string Color { get; set; } = string.Empty;

    #endregion Public Properties

    #region Public Constructors

    public PaletteForm()
    {
        this.Color = string.Empty;
        InitializeComponent();
        // Must follow InitializeComponent, or the array would be filled with null fields.
        InitializepicSystemColor();
    }

    #endregion Public Constructors

    #region Private Methods

    private void PaletteForm_Load(object? sender, EventArgs e)
    {
        // Setting Text raises TextChanged, so the preview swatch matches the incoming color as
        // soon as the form loads.
        txtCustomColor!.Text = Color;
        txtCustomColor.SelectionStart = 0;
        // Selecting the whole text means the first keystroke replaces the old value.
        txtCustomColor.SelectionLength = txtCustomColor.Text.Length;
    }

    private void btCancel_Click(object? sender, EventArgs e)
    {
        // Color is not modified, so the caller still sees the value it passed in.
        Close();
    }

    private void btMoreColors_Click(object? sender, EventArgs e)
    {
        using ColorDialog dialog = new ColorDialog();
        string customColor = txtCustomColor!.Text.Trim();
        // The dialog is preloaded only when the text box holds usable hex. The "#" prefix is added
        // because ColorTranslator.FromHtml expects HTML notation.
        if (HexColor.IsValidHexColor(customColor) && !string.IsNullOrEmpty(customColor))
        {
            dialog.Color = ColorTranslator.FromHtml($"#{customColor}");
            dialog.FullOpen = true;
        }
        // If the ColorDialog is cancelled, the palette stays open and Color is unchanged.
        if (dialog.ShowDialog() == DialogResult.OK)
        {
            Color = HexColor.ToHexColor(dialog.Color);
            Close();
        }
    }

    private void lblNoColor_Click(object? sender, EventArgs e)
    {
        // The label, the small icon and the surrounding box all lead to the same handler, so a
        // click anywhere on that row chooses no color.
        picNoColorMain_Click(picNoColorMain, new EventArgs());
    }

    private void picCustomColor_Click(object? sender, EventArgs e)
    {
        String customColor = txtCustomColor!.Text.Trim();

        // Invalid text shows a message and keeps the form open, so the user can correct the entry.
        if (!HexColor.IsValidHexColor(customColor))
        {
            MessageBox.Show($"The custom color was not valid.  Custom colors must be six hexadecimal characters (each character is a number from 0 to 9 or a letter from A to F).", "Invalid Custom Color", MessageBoxButtons.OK, MessageBoxIcon.Information);
            return;
        }
        else
        {
            // The trimmed text is stored as typed; the case of the letters is kept.
            Color = customColor;
            Close();
        }
    }

    private void picCustomNoColor_Click(object? sender, EventArgs e)
    {
        // This placeholder occupies the same spot as picCustomColor, and only one of them is
        // visible at a time. Clicking it runs the same validation against the current text.
        picCustomColor_Click(picCustomColor, new EventArgs());
    }

    private void picNoColor_Click(object? sender, EventArgs e)
    {
        picNoColorMain_Click(picNoColorMain, new EventArgs());
    }

    private void picNoColorMain_Click(object? sender, EventArgs e)
    {
        // An empty string is the no-color result.
        Color = "";
        Close();
    }

    private void picSystemColor_Click(object? sender, EventArgs e)
    {
        // The sender is the clicked PictureBox, and its slot in the array gives the swatch. For
        // example, clicking swatch 0 returns the hex form of Red.
        int index = Array.IndexOf(picSystemColor, sender);
        Color = HexColor.ToHexColor(picSystemColor[index].BackColor);
        Close();
    }

    private void txtCustomColor_TextChanged(object? sender, EventArgs e)
    {
        String customColor = txtCustomColor!.Text.Trim();
        // The preview changes only for a complete six-character valid code. For one to five
        // characters neither branch runs, so the previous preview stays visible.
        if (customColor.Length == 6 && HexColor.IsValidHexColor(customColor))
        {
            this.picCustomColor!.Visible = true;
            this.picCustomNoColor!.Visible = false;
            this.picCustomColor!.BackColor = ColorTranslator.FromHtml("#" + customColor);
        }
        else if (customColor.Length == 0)
        {
            // Once the text is cleared, the no-color placeholder replaces the preview.
            this.picCustomColor!.Visible = false;
            this.picCustomNoColor!.Visible = true;
        }
    }

    private void txtCustomColor_KeyPress(object? sender, KeyPressEventArgs e)
    {
        String validChars = "0123456789abcdefABCDEF";

        // Letters and digits outside the hex set are swallowed. Backspace and other
        // non-alphanumeric keys pass through, and the designer's MaxLength of 6 caps the length.
        if (char.IsLetterOrDigit(e.KeyChar) && validChars.IndexOf(e.KeyChar) == -1)
        {
            e.Handled = true;
        }
    }

    #endregion Private Methods

    #region Initialization

    private void InitializepicSystemColor()
    {
        // Each slot takes the field whose number matches the index passed to CreateSystemColorBox,
        // so the array order equals the grid order.
        this.picSystemColor[79] = this._picSystemColor_79;
        this.picSystemColor[78] = this._picSystemColor_78;
        this.picSystemColor[77] = this._picSystemColor_77;
        this.picSystemColor[76] = this._picSystemColor_76;
        this.picSystemColor[75] = this._picSystemColor_75;
        this.picSystemColor[74] = this._picSystemColor_74;
        this.picSystemColor[73] = this._picSystemColor_73;
        this.picSystemColor[72] = this._picSystemColor_72;
        this.picSystemColor[71] = this._picSystemColor_71;
        this.picSystemColor[70] = this._picSystemColor_70;
        this.picSystemColor[69] = this._picSystemColor_69;
        this.picSystemColor[68] = this._picSystemColor_68;
        this.picSystemColor[67] = this._picSystemColor_67;
        this.picSystemColor[66] = this._picSystemColor_66;
        this.picSystemColor[65] = this._picSystemColor_65;
        this.picSystemColor[64] = this._picSystemColor_64;
        this.picSystemColor[63] = this._picSystemColor_63;
        this.picSystemColor[62] = this._picSystemColor_62;
        this.picSystemColor[61] = this._picSystemColor_61;
        this.picSystemColor[60] = this._picSystemColor_60;
        this.picSystemColor[59] = this._picSystemColor_59;
        this.picSystemColor[58] = this._picSystemColor_58;
        this.picSystemColor[57] = this._picSystemColor_57;
        this.picSystemColor[56] = this._picSystemColor_56;
        this.picSystemColor[55] = this._picSystemColor_55;
        this.picSystemColor[54] = this._picSystemColor_54;
        this.picSystemColor[53] = this._picSystemColor_53;
        this.picSystemColor[52] = this._picSystemColor_52;
        this.picSystemColor[51] = this._picSystemColor_51;
        this.picSystemColor[50] = this._picSystemColor_50;
        this.picSystemColor[49] = this._picSystemColor_49;
        this.picSystemColor[48] = this._picSystemColor_48;
        this.picSystemColor[47] = this._picSystemColor_47;
        this.picSystemColor[46] = this._picSystemColor_46;
        this.picSystemColor[45] = this._picSystemColor_45;
        this.picSystemColor[44] = this._picSystemColor_44;
        this.picSystemColor[43] = this._picSystemColor_43;
        this.picSystemColor[42] = this._picSystemColor_42;
        this.picSystemColor[41] = this._picSystemColor_41;
        this.picSystemColor[40] = this._picSystemColor_40;
        this.picSystemColor[39] = this._picSystemColor_39;
        this.picSystemColor[38] = this._picSystemColor_38;
        this.picSystemColor[37] = this._picSystemColor_37;
        this.picSystemColor[36] = this._picSystemColor_36;
        this.picSystemColor[35] = this._picSystemColor_35;
        this.picSystemColor[34] = this._picSystemColor_34;
        this.picSystemColor[33] = this._picSystemColor_33;
        this.picSystemColor[32] = this._picSystemColor_32;
        this.picSystemColor[31] = this._picSystemColor_31;
        this.picSystemColor[30] = this._picSystemColor_30;
        this.picSystemColor[29] = this._picSystemColor_29;
        this.picSystemColor[28] = this._picSystemColor_28;
        this.picSystemColor[27] = this._picSystemColor_27;
        this.picSystemColor[26] = this._picSystemColor_26;
        this.picSystemColor[25] = this._picSystemColor_25;
        this.picSystemColor[24] = this._picSystemColor_24;
        this.picSystemColor[23] = this._picSystemColor_23;
        this.picSystemColor[22] = this._picSystemColor_22;
        this.picSystemColor[21] = this._picSystemColor_21;
        this.picSystemColor[20] = this._picSystemColor_20;
        this.picSystemColor[19] = this._picSystemColor_19;
        this.picSystemColor[18] = this._picSystemColor_18;
        this.picSystemColor[17] = this._picSystemColor_17;
        this.picSystemColor[16] = this._picSystemColor_16;
        this.picSystemColor[15] = this._picSystemColor_15;
        this.picSystemColor[14] = this._picSystemColor_14;
        this.picSystemColor[13] = this._picSystemColor_13;
        this.picSystemColor[12] = this._picSystemColor_12;
        this.picSystemColor[11] = this._picSystemColor_11;
        this.picSystemColor[10] = this._picSystemColor_10;
        this.picSystemColor[9] = this._picSystemColor_9;
        this.picSystemColor[8] = this._picSystemColor_8;
        this.picSystemColor[7] = this._picSystemColor_7;
        this.picSystemColor[6] = this._picSystemColor_6;
        this.picSystemColor[5] = this._picSystemColor_5;
        this.picSystemColor[4] = this._picSystemColor_4;
        this.picSystemColor[3] = this._picSystemColor_3;
        this.picSystemColor[2] = this._picSystemColor_2;
        this.picSystemColor[1] = this._picSystemColor_1;
        this.picSystemColor[0] = this._picSystemColor_0;
    }

    #endregion Initialization

    #region Dispose

    //Form overrides dispose to clean up the component list.
    protected override void Dispose(bool Disposing)
    {
        // The components container holds the ToolTip. Child controls are released by base.Dispose
        // through the form's control tree.
        if (Disposing && this.components != null)
        {
            this.components.Dispose();
        }
        base.Dispose(Disposing);
    }

    #endregion Dispose
}
