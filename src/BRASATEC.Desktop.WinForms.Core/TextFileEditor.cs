/*
 * Shows one plain-text file in a rich text box for editing and saving. Load reads the file at
 * DataFile, and every text change sets a dirty flag that a successful save clears. A timer polls
 * that flag and the box to refresh the caption and the Undo, Redo and Paste commands. FormClosing
 * reads the same flag to ask about saving, calls the save handler itself, and cancels the close if
 * the save throws.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Windows.Forms;

namespace BRASATEC.Desktop.WinForms.Core
{
    /// <summary>
    /// Editor window for one plain-text file. DataFile must be set before the form loads, because
    /// Load reads that path and the title and save prompt show it.
    /// </summary>
    public class TextFileEditor : System.Windows.Forms.Form
    {
        /// <summary>
        /// Set by every TextChanged of the rich text box and cleared by a finished load or save.
        /// The caption marker and the closing prompt both read it.
        /// </summary>
        private bool _bNeedsSave = false;

        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.RichTextBox richText;
        /// <summary>
        /// Hidden, with File and Edit set to MatchOnly and each item set to Insert at a MergeIndex,
        /// so the items show up only when merged into matching menus of a parent form.
        /// </summary>
        private System.Windows.Forms.MenuStrip menuEditor;
        private System.Windows.Forms.ToolStripMenuItem menuFile;
        private System.Windows.Forms.ToolStripMenuItem menuFileSave;
        private System.Windows.Forms.ToolStripMenuItem menuFileClose;
        private System.Windows.Forms.ToolStripMenuItem menuEdit;
        private System.Windows.Forms.ToolStripMenuItem menuEditUndo;
        private System.Windows.Forms.ToolStripMenuItem menuEditRedo;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
        private System.Windows.Forms.ToolStripMenuItem menuEditCut;
        private System.Windows.Forms.ToolStripMenuItem menuEditCopy;
        private System.Windows.Forms.ToolStripMenuItem menuEditPaste;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator2;
        private System.Windows.Forms.Timer timerUpdate;

        /// <summary>
        /// Starts empty, so without DataFile the caption is blank and Load finds no file to read.
        /// </summary>
        string _strDataFile = string.Empty;

        /// <summary>
        /// The path is trimmed before use, so a null value throws here.
        /// </summary>
        public string DataFile { set { _strDataFile = value.Trim(); } }
        public System.Drawing.Font DataFont
        {
            set
            {
                // Changing the font can raise TextChanged, which marks the file dirty. The flag is
                // restored so that a font change alone never triggers the save prompt.
                bool bNeedsSaveCache = _bNeedsSave;
                richText.Font = value;
                _bNeedsSave = bNeedsSaveCache;
            }
        }

        public TextFileEditor()
        {
            InitializeComponent();
        }

        private void TextFileEditor_Load(object sender, System.EventArgs e)
        {
            // If the file does not exist, the editor starts empty and Save creates the file at
            // that path.
            if (System.IO.File.Exists(_strDataFile))
            {
                this.Cursor = Cursors.WaitCursor;

                richText.LoadFile(_strDataFile, System.Windows.Forms.RichTextBoxStreamType.PlainText);
                // Loading raises TextChanged, so the dirty flag is cleared only after the load
                // finishes.
                _bNeedsSave = false;

                this.Cursor = Cursors.Default;
            }
        }

        /// <summary>
        /// Yes saves the file. If the save throws, the error is shown and the close is cancelled so
        /// the edits stay open. Cancel keeps the window open, and No closes without saving.
        /// </summary>
        private void TextFileEditor_FormClosing(object sender, System.Windows.Forms.FormClosingEventArgs e)
        {
            if (_bNeedsSave)
            {
                System.Windows.Forms.DialogResult result =
                    MessageBox.Show(
                    string.Format(@"The file '{0}' has changed.  Would you like to save your changes?",
                    _strDataFile),
                    @"Save Data File",
                    MessageBoxButtons.YesNoCancel,
                    MessageBoxIcon.Question);

                if (result == DialogResult.Yes)
                {
                    try
                    {
                        // Calls the save handler directly so that its exception reaches the catch
                        // below. On success the flag is already cleared and the close goes ahead.
                        MenuFileSave_Click(this, System.EventArgs.Empty);
                    }
                    catch (Exception err)
                    {
                        System.Windows.Forms.MessageBox.Show(err.Message,
                                                                err.Source,
                                                                System.Windows.Forms.MessageBoxButtons.OK,
                                                                System.Windows.Forms.MessageBoxIcon.Asterisk);
                        e.Cancel = true;
                    }
                }
                else
                    if (result == DialogResult.Cancel)
                    {
                        e.Cancel = true;
                    }
            }
        }

        /// <summary>
        /// The title and menu states are polled on each tick rather than updated from events. The
        /// title gets " *" while there are unsaved changes.
        /// </summary>
        private void TimerUpdate_Tick(object sender, System.EventArgs e)
        {
            string strBaseTitle = _strDataFile;
            if (_bNeedsSave)
            {
                strBaseTitle += @" *";
            }
            // Rewritten on every tick, so the designer's title is replaced by the path within one
            // interval of the form being shown.
            Text = strBaseTitle;

            // Set the undo redo command enabled state.
            menuEditRedo.Enabled = richText.CanRedo;
            menuEditUndo.Enabled = richText.CanUndo;

            // Set paste command enabled state.
            menuEditPaste.Enabled = richText.CanPaste(System.Windows.Forms.DataFormats.GetFormat(DataFormats.OemText));
        }

        #region [Private] {Rich Text Events}

        /// <summary>
        /// Any change sets the flag, including a load or an undo back to the saved text, because
        /// nothing compares against the file contents.
        /// </summary>
        private void RichText_TextChanged(object sender, System.EventArgs e)
        {
            // Mark the edit as dirty.
            _bNeedsSave = true;
        }

        #endregion [Private] {Rich Text Events}

        #region [EditorMenu Events]

        /// <summary>
        /// This is also called from FormClosing, which relies on exceptions propagating so it can
        /// cancel the close. The text is written as plain text only.
        /// </summary>
        private void MenuFileSave_Click(object sender, System.EventArgs e)
        {
            this.Cursor = Cursors.WaitCursor;

            try
            {
                richText.SaveFile(_strDataFile, System.Windows.Forms.RichTextBoxStreamType.PlainText);
                // Cleared only after SaveFile returns, so a failed write leaves the file dirty and
                // the caption keeps its marker.
                _bNeedsSave = false;
            }
            finally
            {
                this.Cursor = Cursors.Default;
            }
        }

        private void MenuFileClose_Click(object sender, System.EventArgs e)
        {
            // Close raises FormClosing, so unsaved edits still get the save prompt.
            Close();
        }

        private void MenuEditUndo_Click(object sender, System.EventArgs e)
        {
            richText.Undo();
        }

        private void MenuEditRedo_Click(object sender, System.EventArgs e)
        {
            richText.Redo();
        }

        private void MenuEditCut_Click(object sender, System.EventArgs e)
        {
            richText.Cut();
        }

        private void MenuEditCopy_Click(object sender, System.EventArgs e)
        {
            richText.Copy();
        }

        private void MenuEditPaste_Click(object sender, System.EventArgs e)
        {
            // Pastes only the OEM text format, the same format that enables the Paste command on
            // each tick.
            richText.Paste(System.Windows.Forms.DataFormats.GetFormat(DataFormats.OemText));
        }

        #endregion [EditorMenu Events]

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                // The container owns the update timer, so disposing it stops the polling.
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// The timer is enabled here with its default interval of 100 ms, so polling starts at
        /// construction, before the form is shown.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(TextFileEditor));
            this.richText = new System.Windows.Forms.RichTextBox();
            this.menuEditor = new System.Windows.Forms.MenuStrip();
            this.menuFile = new System.Windows.Forms.ToolStripMenuItem();
            this.menuFileSave = new System.Windows.Forms.ToolStripMenuItem();
            this.menuFileClose = new System.Windows.Forms.ToolStripMenuItem();
            this.menuEdit = new System.Windows.Forms.ToolStripMenuItem();
            this.menuEditUndo = new System.Windows.Forms.ToolStripMenuItem();
            this.menuEditRedo = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.menuEditCut = new System.Windows.Forms.ToolStripMenuItem();
            this.menuEditCopy = new System.Windows.Forms.ToolStripMenuItem();
            this.menuEditPaste = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
            this.timerUpdate = new System.Windows.Forms.Timer(this.components);
            this.menuEditor.SuspendLayout();
            this.SuspendLayout();
            // 
            // richText
            // 
            this.richText.Dock = System.Windows.Forms.DockStyle.Fill;
            this.richText.Location = new System.Drawing.Point(0, 24);
            this.richText.Name = "richText";
            this.richText.Size = new System.Drawing.Size(624, 420);
            this.richText.TabIndex = 0;
            this.richText.Text = "";
            this.richText.TextChanged += new System.EventHandler(this.RichText_TextChanged);
            // 
            // menuEditor
            // 
            this.menuEditor.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.menuFile,
            this.menuEdit});
            this.menuEditor.Location = new System.Drawing.Point(0, 0);
            this.menuEditor.Name = "menuEditor";
            this.menuEditor.Size = new System.Drawing.Size(624, 24);
            this.menuEditor.TabIndex = 1;
            this.menuEditor.Visible = false;
            // 
            // menuFile
            // 
            this.menuFile.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.menuFileSave,
            this.menuFileClose});
            this.menuFile.MergeAction = System.Windows.Forms.MergeAction.MatchOnly;
            this.menuFile.Name = "menuFile";
            this.menuFile.Size = new System.Drawing.Size(37, 20);
            this.menuFile.Text = "&File";
            // 
            // menuFileSave
            // 
            this.menuFileSave.MergeAction = System.Windows.Forms.MergeAction.Insert;
            this.menuFileSave.MergeIndex = 3;
            this.menuFileSave.Name = "menuFileSave";
            this.menuFileSave.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.S)));
            this.menuFileSave.Size = new System.Drawing.Size(138, 22);
            this.menuFileSave.Text = "&Save";
            this.menuFileSave.Click += new System.EventHandler(this.MenuFileSave_Click);
            // 
            // menuFileClose
            // 
            this.menuFileClose.MergeAction = System.Windows.Forms.MergeAction.Insert;
            this.menuFileClose.MergeIndex = 5;
            this.menuFileClose.Name = "menuFileClose";
            this.menuFileClose.Size = new System.Drawing.Size(138, 22);
            this.menuFileClose.Text = "&Close";
            this.menuFileClose.Click += new System.EventHandler(this.MenuFileClose_Click);
            // 
            // menuEdit
            // 
            this.menuEdit.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.menuEditUndo,
            this.menuEditRedo,
            this.toolStripSeparator1,
            this.menuEditCut,
            this.menuEditCopy,
            this.menuEditPaste,
            this.toolStripSeparator2});
            this.menuEdit.MergeAction = System.Windows.Forms.MergeAction.MatchOnly;
            this.menuEdit.Name = "menuEdit";
            this.menuEdit.Size = new System.Drawing.Size(39, 20);
            this.menuEdit.Text = "&Edit";
            // 
            // menuEditUndo
            // 
            this.menuEditUndo.MergeAction = System.Windows.Forms.MergeAction.Insert;
            this.menuEditUndo.MergeIndex = 0;
            this.menuEditUndo.Name = "menuEditUndo";
            this.menuEditUndo.Size = new System.Drawing.Size(152, 22);
            this.menuEditUndo.Text = "&Undo";
            this.menuEditUndo.Click += new System.EventHandler(this.MenuEditUndo_Click);
            // 
            // menuEditRedo
            // 
            this.menuEditRedo.MergeAction = System.Windows.Forms.MergeAction.Insert;
            this.menuEditRedo.MergeIndex = 1;
            this.menuEditRedo.Name = "menuEditRedo";
            this.menuEditRedo.Size = new System.Drawing.Size(152, 22);
            this.menuEditRedo.Text = "&Redo";
            this.menuEditRedo.Click += new System.EventHandler(this.MenuEditRedo_Click);
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.MergeAction = System.Windows.Forms.MergeAction.Insert;
            this.toolStripSeparator1.MergeIndex = 2;
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            this.toolStripSeparator1.Size = new System.Drawing.Size(149, 6);
            // 
            // menuEditCut
            // 
            this.menuEditCut.MergeAction = System.Windows.Forms.MergeAction.Insert;
            this.menuEditCut.MergeIndex = 3;
            this.menuEditCut.Name = "menuEditCut";
            this.menuEditCut.Size = new System.Drawing.Size(152, 22);
            this.menuEditCut.Text = "Cu&t";
            this.menuEditCut.Click += new System.EventHandler(this.MenuEditCut_Click);
            // 
            // menuEditCopy
            // 
            this.menuEditCopy.MergeAction = System.Windows.Forms.MergeAction.Insert;
            this.menuEditCopy.MergeIndex = 4;
            this.menuEditCopy.Name = "menuEditCopy";
            this.menuEditCopy.Size = new System.Drawing.Size(152, 22);
            this.menuEditCopy.Text = "&Copy";
            this.menuEditCopy.Click += new System.EventHandler(this.MenuEditCopy_Click);
            // 
            // menuEditPaste
            // 
            this.menuEditPaste.MergeAction = System.Windows.Forms.MergeAction.Insert;
            this.menuEditPaste.MergeIndex = 5;
            this.menuEditPaste.Name = "menuEditPaste";
            this.menuEditPaste.Size = new System.Drawing.Size(152, 22);
            this.menuEditPaste.Text = "&Paste";
            this.menuEditPaste.Click += new System.EventHandler(this.MenuEditPaste_Click);
            // 
            // toolStripSeparator2
            // 
            this.toolStripSeparator2.MergeAction = System.Windows.Forms.MergeAction.Insert;
            this.toolStripSeparator2.MergeIndex = 6;
            this.toolStripSeparator2.Name = "toolStripSeparator2";
            this.toolStripSeparator2.Size = new System.Drawing.Size(149, 6);
            // 
            // timerUpdate
            // 
            this.timerUpdate.Enabled = true;
            this.timerUpdate.Tick += new System.EventHandler(this.TimerUpdate_Tick);
            // 
            // TextFileEditor
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.ClientSize = new System.Drawing.Size(624, 444);
            this.Controls.Add(this.richText);
            this.Controls.Add(this.menuEditor);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MainMenuStrip = this.menuEditor;
            this.Name = "TextFileEditor";
            this.ShowInTaskbar = false;
            this.Text = "File Editor";
            this.Load += new System.EventHandler(this.TextFileEditor_Load);
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.TextFileEditor_FormClosing);
            this.menuEditor.ResumeLayout(false);
            this.menuEditor.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
