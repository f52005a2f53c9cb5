using System;
using System.Drawing;
using System.Windows.Forms;

namespace BRASATEC.Desktop.WinForms.Core;

/// <summary>
/// A label that wraps its text to its width and grows or shrinks in height to fit it.
/// </summary>
public class AutoWrapLabel : Label
{
    public AutoWrapLabel()
    {
        AutoSize = false;
    }

    protected override void OnTextChanged(EventArgs e)
    {
        base.OnTextChanged(e);
        FitHeight();
    }

    protected override void OnFontChanged(EventArgs e)
    {
        base.OnFontChanged(e);
        FitHeight();
    }

    protected override void OnSizeChanged(EventArgs e)
    {
        base.OnSizeChanged(e);
        FitHeight();
    }

    /// <summary>
    /// Sets the height that the wrapped text needs at the current width.
    /// </summary>
    private void FitHeight()
    {
        int width = Math.Max(1, Width - Padding.Horizontal);
        int height = TextRenderer.MeasureText(Text, Font, new Size(width, int.MaxValue), TextFormatFlags.WordBreak).Height + Padding.Vertical;
        if (height != Height)
            Height = height;
    }
}
