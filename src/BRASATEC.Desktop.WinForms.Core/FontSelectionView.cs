using System;
using System.Windows.Forms;
using BRASATEC.Extensions.Core;

namespace BRASATEC.Desktop.WinForms.Core
{
   /// <summary>
   /// A control to choose a font.
   /// </summary>
   public class FontSelectionView : UserControl
   {
      private System.ComponentModel.IContainer components;
      private System.Windows.Forms.Label lblFont;
      private System.Windows.Forms.Button btChange;

      /// <summary>
      /// The font being displayed.
      /// </summary>
      public System.Drawing.Font Font
      {
         get { return lblFont.Font; }

         set
         {
            // Only the label's font changes, not this control's own font. The value must not be
            // null because the label text is built from it.
            lblFont.Font = value;
            lblFont.Text = FormatFontString(value);
         }
      }

      /// <summary>
      /// Constructor.
      /// </summary>
      public FontSelectionView()
      {
         InitializeComponent();
      }

      /// <summary>
      /// Performs the work of setting the specific bounds of this control.
      /// </summary>
      /// <param name="x">The new Left property value of the control.</param>
      /// <param name="y">The new Top property value of the control.</param>
      /// <param name="width">The new Width property value of the control.</param>
      /// <param name="height">The new Height property value of the control.</param>
      /// <param name="specified">A bitwise combination of the BoundsSpecified values.</param>
      protected override void SetBoundsCore(int x, int y, int width, int height, BoundsSpecified specified)
      {
         // Always keep the control the proper height
         base.SetBoundsCore(x, y, width, 23, specified);
      }

      private void btChange_Click(object sender, EventArgs e)
      {
         // The dialog opens on the current font. If the user cancels, the font and the text stay
         // unchanged.
         using FontDialog fntDlg = new FontDialog()
         {
            Font = lblFont.Font
         };

         if (DialogResult.OK == fntDlg.ShowDialog())
         {
            lblFont.Font = fntDlg.Font;
            lblFont.Text = FormatFontString(lblFont.Font);
         }
      }

      /// <summary>
      /// For a bold italic Arial this gives "Arial, &lt;size&gt; pt (Bold, Italic)". The size text
      /// comes from ToFriendlyString(2). Underline and strikeout are not shown.
      /// </summary>
      private string FormatFontString(System.Drawing.Font fnt)
      {
         string strSize = fnt.SizeInPoints.ToFriendlyString(2);
         string strDesc = fnt.Name + ", " + strSize + " pt";
         if (fnt.Bold || fnt.Italic)
         {
            strDesc += " (";
            if (fnt.Bold)
            {
               strDesc += "Bold";
            }

            // The separator is added only when both styles are present.
            if (fnt.Bold && fnt.Italic)
            {
               strDesc += ", ";
            }

            if (fnt.Italic)
            {
               strDesc += "Italic";
            }
            strDesc += ")";
         }

         return strDesc;
      }

      /// <summary>
      /// Clean up any resources being used.
      /// </summary>
      /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
      protected override void Dispose(bool disposing)
      {
         if (disposing && (components != null))
         {
            components.Dispose();
         }
         base.Dispose(disposing);
      }

      private void InitializeComponent()
      {
         this.lblFont = new System.Windows.Forms.Label();
         this.btChange = new System.Windows.Forms.Button();
         this.SuspendLayout();
         // 
         // lblFont
         // 
         this.lblFont.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
         this.lblFont.Font = new System.Drawing.Font("Courier New", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
         this.lblFont.Location = new System.Drawing.Point(102, 0);
         this.lblFont.Name = "lblFont";
         this.lblFont.Size = new System.Drawing.Size(398, 23);
         this.lblFont.TabIndex = 3;
         this.lblFont.Text = "Courier New, 8.25 pt";
         this.lblFont.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
         // 
         // btChange
         // 
         this.btChange.Location = new System.Drawing.Point(0, 0);
         this.btChange.Name = "btChange";
         this.btChange.Size = new System.Drawing.Size(96, 23);
         this.btChange.TabIndex = 2;
         this.btChange.Text = "Change Font...";
         this.btChange.UseVisualStyleBackColor = true;
         this.btChange.Click += new System.EventHandler(this.btChange_Click);
         // 
         // FontSelectionView
         // 
         this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
         this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
         this.Controls.Add(this.lblFont);
         this.Controls.Add(this.btChange);
         this.Name = "FontSelectionView";
         this.Size = new System.Drawing.Size(500, 23);
         this.ResumeLayout(false);
      }
   }
}
