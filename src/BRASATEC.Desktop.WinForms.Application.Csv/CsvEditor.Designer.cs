namespace BRASATEC.Desktop.WinForms.Application.Csv
{
    partial class CsvEditor
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle1 = new System.Windows.Forms.DataGridViewCellStyle();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CsvEditor));
            this.timerUpdate = new System.Windows.Forms.Timer(this.components);
            this.viewData = new BRASATEC.Desktop.WinForms.Core.DataGridView();
            ((System.ComponentModel.ISupportInitialize)(this.viewData)).BeginInit();
            this.SuspendLayout();
            //
            // timerUpdate
            //
            this.timerUpdate.Enabled = true;
            this.timerUpdate.Tick += new System.EventHandler(this.timerUpdate_Tick);
            //
            // viewData
            //
            this.viewData.ClipboardCopyMode = System.Windows.Forms.DataGridViewClipboardCopyMode.EnableWithoutHeaderText;
            this.viewData.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            dataGridViewCellStyle1.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleRight;
            dataGridViewCellStyle1.BackColor = System.Drawing.SystemColors.Window;
            dataGridViewCellStyle1.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            dataGridViewCellStyle1.ForeColor = System.Drawing.SystemColors.ControlText;
            dataGridViewCellStyle1.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle1.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle1.WrapMode = System.Windows.Forms.DataGridViewTriState.False;
            this.viewData.DefaultCellStyle = dataGridViewCellStyle1;
            this.viewData.Dock = System.Windows.Forms.DockStyle.Fill;
            this.viewData.GridColor = System.Drawing.SystemColors.Control;
            this.viewData.Location = new System.Drawing.Point(0, 0);
            this.viewData.Name = "viewData";
            this.viewData.RowHeadersWidthSizeMode = System.Windows.Forms.DataGridViewRowHeadersWidthSizeMode.AutoSizeToAllHeaders;
            this.viewData.Size = new System.Drawing.Size(784, 564);
            this.viewData.TabIndex = 0;
            this.viewData.CellValueChanged += new System.Windows.Forms.DataGridViewCellEventHandler(this.viewData_CellValueChanged);
            this.viewData.ColumnAdded += new System.Windows.Forms.DataGridViewColumnEventHandler(this.viewData_ColumnAdded);
            this.viewData.ColumnRemoved += new System.Windows.Forms.DataGridViewColumnEventHandler(this.viewData_ColumnRemoved);
            this.viewData.RowsAdded += new System.Windows.Forms.DataGridViewRowsAddedEventHandler(this.viewData_RowsAdded);
            this.viewData.RowsRemoved += new System.Windows.Forms.DataGridViewRowsRemovedEventHandler(this.viewData_RowsRemoved);
            //
            // CSVEditor
            //
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.ClientSize = new System.Drawing.Size(784, 564);
            this.Controls.Add(this.viewData);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Name = "CSVEditor";
            this.ShowInTaskbar = false;
            this.Text = "CSVEditor";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.CSVEditor_FormClosing);
            ((System.ComponentModel.ISupportInitialize)(this.viewData)).EndInit();
            this.ResumeLayout(false);
        }

        #endregion

        private BRASATEC.Desktop.WinForms.Core.DataGridView viewData;
        private System.Windows.Forms.Timer timerUpdate;
    }
}
