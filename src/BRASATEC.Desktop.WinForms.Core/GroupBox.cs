using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using System.Windows.Forms.VisualStyles;
using System.ComponentModel;


namespace BRASATEC.Desktop.WinForms.Core
{
   /// <summary>
   /// A class that overrides the standard GroupBox and adds the ability to
   /// control whether the GroupBox is drawn or not.
   /// </summary>
   public class GroupBox : System.Windows.Forms.GroupBox
   {
      /// <summary>
      /// Whether the GroupBox border and surround are drawn.
      /// </summary>
      [Browsable(true)]
      [DefaultValue(true)]
      public bool DrawBox { get; set; }

      /// <summary>
      /// Constructor
      /// </summary>
      public GroupBox()
      {
         // The auto-property would start false; this matches the DefaultValue(true) attribute.
         DrawBox = true;
      }

      /// <summary>
      /// OnPaint override to reimplement drawing the groupbox.
      /// </summary>
      /// <param name="e"></param>
      protected override void OnPaint(PaintEventArgs e)
      {
         base.OnPaint(e);
         // Covers everything the base class painted, so the standard frame appears only when
         // DrawBox asks for it.
         using var backBrush = new SolidBrush(this.BackColor);
         e.Graphics.FillRectangle(backBrush, this.ClientRectangle);

         // Smooth the drawing of the box
         SmoothingMode sm = e.Graphics.SmoothingMode;
         // Restored after drawing so later painting on the same Graphics is unaffected.
         e.Graphics.SmoothingMode = SmoothingMode.HighQuality;

         // Cut off the caption area.
         Rectangle rctDraw = new Rectangle(this.ClientRectangle.X, this.ClientRectangle.Y + 6,
                                           this.ClientRectangle.Width, this.ClientRectangle.Height - 6);

         // The frame starts 6 px down so that its top edge runs through the caption line.
         if (this.DrawBox)
         {
            // Draw the groupbox
            GroupBoxRenderer.DrawGroupBox(e.Graphics, rctDraw, this.Enabled ? GroupBoxState.Normal : GroupBoxState.Disabled);
         }

         // Write the text in the caption area.
         int x = rctDraw.X + 7;
         // Rounds the measured caption width, with a minimum of 1. A width of 40.4 gives 40.
         int width = Math.Max(1, Convert.ToInt32(e.Graphics
             .MeasureString(this.Text, this.Font).Width));
         // Erases a 2 px strip of the frame's top edge under the caption, one pixel wider than the
         // text, so the caption does not sit on the line.
         e.Graphics.FillRectangle(backBrush, x, rctDraw.Y, width + 1, 2);

         using (var textBrush = new SolidBrush(this.ForeColor))
            e.Graphics.DrawString(this.Text, this.Font, textBrush, x, 0);

         // Return the text to normal smoothing mode.
         e.Graphics.SmoothingMode = sm;
      }
   }
}
