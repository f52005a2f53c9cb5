/*
 * Shows read-only report text in a fixed-width rich text box, with a File menu to save it or close
 * the window. Text is overridden to reach the box, so the caption is set through Title or
 * base.Text instead. Saving asks for a path, writes the box's text as UTF-8 and reports any error
 * without closing the window.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Text;
using System.Windows.Forms;

namespace BRASATEC.Desktop.WinForms.Core
{
    /// <summary>
    /// Read-only window that shows report text and can save it. Title sets the caption, and Text is
    /// redirected to the report body.
    /// </summary>
    public class TextReportForm : System.Windows.Forms.Form
    {
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.RichTextBox rtbReport;
        private System.Windows.Forms.MenuStrip menuReport;
        private System.Windows.Forms.ToolStripMenuItem menuItemFile;
        private System.Windows.Forms.ToolStripMenuItem menuItemSave;
        private System.Windows.Forms.ToolStripMenuItem closeToolStripMenuItem;

        /// <summary>
        /// Reads and writes base.Text, the window caption, because Text now means the report body.
        /// A null value throws on Trim.
        /// </summary>
        public string Title { get { return base.Text; } set { base.Text = value.Trim(); } }
        /// <summary>
        /// The base Text is the caption. The getter returns null until InitializeComponent has
        /// created the box, and the setter trims, so a null value throws.
        /// </summary>
        public override string Text
        {
            get { if (rtbReport == null) return null; else return rtbReport.Text; }
            set { rtbReport.Text = value.Trim(); }
        }
        public System.Drawing.Font ReportFont
        {
            get { if (rtbReport == null) return null; else return rtbReport.Font; }
            set { rtbReport.Font = value; }
        }

        public TextReportForm()
        {
            InitializeComponent();
        }

        private void MenuItemSave_Click(object sender, System.EventArgs e)
        {
            // The using declaration disposes the dialog when the method returns, whichever branch
            // runs.
            using var save = new SaveFileDialog
            {
                Title = "Save Report",
                Filter = "Text (*.txt)|*.txt",
                FileName = "report.txt",
                OverwritePrompt = true
            };

            if (save.ShowDialog() == DialogResult.OK)
            {
                this.Cursor = System.Windows.Forms.Cursors.WaitCursor;

                // Overwrites the chosen file as UTF-8, which StreamWriter writes with a byte order
                // mark. A file that cannot be written is reported and the report stays open.
                try
                {
                    using (StreamWriter writer = new StreamWriter(save.FileName, false, Encoding.UTF8))
                    {
                        // Writes the box's text, which is already trimmed if it was set through
                        // Text.
                        writer.Write(rtbReport.Text);
                    }
                }
                catch (Exception err)
                {
                    MessageBox.Show(err.Message, "Save Report", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                }
                finally
                {
                    this.Cursor = System.Windows.Forms.Cursors.Default;
                }
            }
        }

        private void CloseToolStripMenuItem_Click(object sender, System.EventArgs e)
        {
            Close();
        }

        protected override void Dispose(bool disposing)
        {
            // InitializeComponent never assigns components, so it stays null here and only the
            // base disposal runs.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// The menu strip has AllowMerge turned off, so its File menu stays on this form even when
        /// it is shown inside another.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(TextReportForm));
            this.rtbReport = new System.Windows.Forms.RichTextBox();
            this.menuReport = new System.Windows.Forms.MenuStrip();
            this.menuItemFile = new System.Windows.Forms.ToolStripMenuItem();
            this.menuItemSave = new System.Windows.Forms.ToolStripMenuItem();
            this.closeToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.menuReport.SuspendLayout();
            this.SuspendLayout();
            // 
            // rtbReport
            // 
            this.rtbReport.BackColor = System.Drawing.SystemColors.Window;
            this.rtbReport.Dock = System.Windows.Forms.DockStyle.Fill;
            this.rtbReport.Font = new System.Drawing.Font("Courier New", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.rtbReport.Location = new System.Drawing.Point(0, 24);
            this.rtbReport.Name = "rtbReport";
            this.rtbReport.ReadOnly = true;
            this.rtbReport.Size = new System.Drawing.Size(584, 338);
            this.rtbReport.TabIndex = 3;
            this.rtbReport.Text = "";
            // 
            // menuReport
            // 
            this.menuReport.AllowMerge = false;
            this.menuReport.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.menuItemFile});
            this.menuReport.Location = new System.Drawing.Point(0, 0);
            this.menuReport.Name = "menuReport";
            this.menuReport.Size = new System.Drawing.Size(584, 24);
            this.menuReport.TabIndex = 4;
            this.menuReport.Text = "menuStrip1";
            // 
            // menuItemFile
            // 
            this.menuItemFile.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.menuItemSave,
            this.closeToolStripMenuItem});
            this.menuItemFile.Name = "menuItemFile";
            this.menuItemFile.Size = new System.Drawing.Size(37, 20);
            this.menuItemFile.Text = "&File";
            // 
            // menuItemSave
            // 
            this.menuItemSave.Name = "menuItemSave";
            this.menuItemSave.Size = new System.Drawing.Size(123, 22);
            this.menuItemSave.Text = "&Save As...";
            this.menuItemSave.Click += new System.EventHandler(this.MenuItemSave_Click);
            // 
            // closeToolStripMenuItem
            // 
            this.closeToolStripMenuItem.Name = "closeToolStripMenuItem";
            this.closeToolStripMenuItem.Size = new System.Drawing.Size(123, 22);
            this.closeToolStripMenuItem.Text = "&Close";
            this.closeToolStripMenuItem.Click += new System.EventHandler(this.CloseToolStripMenuItem_Click);
            // 
            // TextReportForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.BackColor = System.Drawing.SystemColors.Window;
            this.ClientSize = new System.Drawing.Size(584, 362);
            this.Controls.Add(this.rtbReport);
            this.Controls.Add(this.menuReport);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MainMenuStrip = this.menuReport;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "TextReportForm";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            base.Text = "Text Report";
            this.menuReport.ResumeLayout(false);
            this.menuReport.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
