using System;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using System.Windows.Forms.VisualStyles;

namespace BRASATEC.Desktop.WinForms.Core;

/// <summary>
/// A group panel that acts as a radio button among its sibling radio panels: checking one
/// unchecks the others, and only the checked panel's children are enabled. The owner checks a
/// panel from its MouseClick, e.g. a click on the header.
/// </summary>
public class RadioPanel : GroupPanel
{
    private bool _checked;
    private bool _paintHeader = true;

    /// <summary>
    /// Gets or sets whether this panel is the chosen one of its siblings.
    /// </summary>
    [DefaultValue(false)]
    public bool Checked
    {
        get => _checked;
        set
        {
            _checked = value;
            if (value && Parent != null)
            {
                foreach (RadioPanel sibling in Parent.Controls.OfType<RadioPanel>().Where(p => p != this))
                    sibling.Checked = false;
            }
            foreach (Control child in Controls)
                child.Enabled = value;
            Invalidate();
        }
    }

    /// <summary>
    /// Gets or sets whether a radio mark is painted before the caption in the header.
    /// </summary>
    [DefaultValue(true)]
    public bool PaintHeader
    {
        get => _paintHeader;
        set
        {
            _paintHeader = value;
            Invalidate();
        }
    }

    /// <summary>
    /// Paints the group panel, then the radio mark with the caption moved beside it.
    /// </summary>
    protected override void OnPaint(PaintEventArgs e)
    {
        base.OnPaint(e);
        if (!PaintHeader)
            return;

        Graphics g = e.Graphics;
        int headerHeight = Convert.ToInt32(CollapsedHeaderHeight * g.DpiX / 96);
        Size mark = RadioButtonRenderer.GetGlyphSize(g, RadioButtonState.CheckedNormal);
        Size caption = TextRenderer.MeasureText(g, Text, Font);
        using (var brush = new SolidBrush(HeaderBarColor))
            g.FillRectangle(brush, 0, 0, mark.Width + caption.Width + 12, headerHeight);
        RadioButtonRenderer.DrawRadioButton(g, new Point(5, (headerHeight - mark.Height) / 2),
            Checked ? RadioButtonState.CheckedNormal : RadioButtonState.UncheckedNormal);
        TextRenderer.DrawText(g, Text, Font, new Rectangle(mark.Width + 8, 0, caption.Width + 4, headerHeight),
            SystemColors.ControlText, TextFormatFlags.VerticalCenter | TextFormatFlags.Left | TextFormatFlags.NoPadding);
    }
}
