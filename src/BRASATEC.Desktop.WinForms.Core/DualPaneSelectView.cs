/*
 * Lets a user move entries between an unselected and a selected list box and reports each move to
 * the owner by position. Initialize numbers each input item by its position and puts the formatted
 * string in one list or the other. The buttons and double-clicks then move those strings between
 * the lists. Each move goes through OnItemSelected, which reads the number back out of the string
 * and raises ItemSelected with a zero-based index. The Refresh link only raises RefreshItems, so
 * the owner must call Initialize again to rebuild both lists.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace BRASATEC.Desktop.WinForms.Core
{
   /// <summary>
   /// A control with two lists for moving items between an available and a selected list.
   /// </summary>
   public class DualPaneSelectView : UserControl
   {
      /// <summary>
      /// Delegate to handle item selections.
      /// </summary>
      /// <param name="iItem">Index of item being selected or unselected.</param>
      /// <param name="bSelected">True if item is selected, false otherwise.</param>
      public delegate void DualPaneItemSelected(int iItem, bool bSelected);

      /// <summary>
      /// The form's selectable item class.
      /// </summary>
      public class DualPaneSelectItem
      {
         /// <summary>
         /// Gets the label.
         /// </summary>
         /// <value>
         /// The label.
         /// </value>
         public string Label { get; private set; }

         /// <summary>
         /// Gets a value indicating whether this <see cref="DualPaneSelectItem" /> is selected.
         /// </summary>
         /// <value>
         ///   <c>true</c> if selected; otherwise, <c>false</c>.
         /// </value>
         public bool Selected { get; private set; }

         /// <summary>
         /// Initializes a new instance of the <see cref="DualPaneSelectItem" /> class.
         /// </summary>
         /// <param name="strLabel">The label.</param>
         /// <param name="bSelected">if set to <c>true</c> [b selected].</param>
         public DualPaneSelectItem(string strLabel, bool bSelected)
         {
            Label = strLabel;
            Selected = bSelected;
         }
      }

      /// <summary>
      /// Container that owns the tooltip, so disposing it in Dispose also releases the tooltip.
      /// </summary>
      private System.ComponentModel.IContainer components;
      private System.Windows.Forms.TableLayoutPanel tableLayoutPanel;
      private System.Windows.Forms.ListBox listBoxUnselected;
      private System.Windows.Forms.ListBox listBoxSelected;
      private System.Windows.Forms.Panel panelSelButtons;
      private System.Windows.Forms.Button btSelect;
      private System.Windows.Forms.Button btUnselect;
      private System.Windows.Forms.ToolTip toolTip;
      private System.Windows.Forms.Button btSelectAll;
      private System.Windows.Forms.Button btUnselectAll;
      private System.Windows.Forms.Label lblSelected;
      private System.Windows.Forms.Panel panelAvailable;
      private System.Windows.Forms.Label lblAvailable;
      private System.Windows.Forms.LinkLabel linkRefresh;

      /// <summary>
      /// Notifies the owning form of changes.
      /// </summary>
      public event DualPaneItemSelected ItemSelected;

      /// <summary>
      ///  Notifies owning form to re-create items list.
      /// </summary>
      public event EventHandler RefreshItems;

      /// <summary>
      /// Constructor.
      /// </summary>
      public DualPaneSelectView()
      {
         InitializeComponent();
      }

      /// <summary>
      /// Populates with the specified collection.
      /// </summary>
      /// <param name="items">collection used to populate lists</param>
      public void Initialize(System.Collections.Generic.IEnumerable<DualPaneSelectItem> items)
      {
         // Both lists are cleared first, so a repeated call replaces the old contents instead of
         // appending to them.
         listBoxSelected.Items.Clear();
         listBoxUnselected.Items.Clear();

         // Numbering starts at 1, and OnItemSelected subtracts 1 again. The index the owner
         // receives is therefore the item's zero-based position in the sequence passed here.
         int i = 1;
         foreach (DualPaneSelectItem item in items)
         {
            if (item.Selected)
            {
               // The format right-aligns the number in four characters. Item 3 labelled Foo
               // becomes "   3.  Foo". The number prefix is the only link back to the source item,
               // and it keeps duplicate labels distinct.
               listBoxSelected.Items.Add(string.Format("{0,4}.  {1}", i, item.Label));
            }
            else
            {
               listBoxUnselected.Items.Add(string.Format("{0,4}.  {1}", i, item.Label));
            }

            i++;
         }
      }

      /// <summary>
      /// Stacks the four buttons around the panel's vertical midline with 4-pixel gaps. For a panel
      /// 387 high and buttons 25 high, the midline is 193, and the Top values are select-all 137,
      /// select 166, unselect 195 and unselect-all 224.
      /// </summary>
      private void SelButtons_Resize(object sender, EventArgs e)
      {
         const int iButtonSpace = 4;
         this.btSelect.Top = panelSelButtons.Height / 2 - btSelect.Height - iButtonSpace / 2;
         this.btSelectAll.Top = panelSelButtons.Height / 2 - btSelect.Height * 2 - iButtonSpace * 3 / 2;
         this.btUnselect.Top = panelSelButtons.Height / 2 + iButtonSpace / 2;
         this.btUnselectAll.Top = panelSelButtons.Height / 2 + iButtonSpace * 3 / 2 + btSelect.Height;
      }

      private void Select_Click(object sender, EventArgs e)
      {
         if (listBoxUnselected.SelectedItems.Count > 0)
         {
            // Walks backwards because removing an item from Items also drops it from the live
            // SelectedItems collection. Going from the end keeps the remaining indices valid.
            for (int i = listBoxUnselected.SelectedItems.Count - 1; i >= 0; i--)
            {
               object item = listBoxUnselected.SelectedItems[i];
               // The owner is notified before the string moves, and once per item moved.
               OnItemSelected(item, true);
               listBoxSelected.Items.Add(item);
               // Removes by value. This finds the right entry because the number prefix makes each
               // string unique within one Initialize call.
               listBoxUnselected.Items.Remove(item);
            }
         }
      }

      private void BoxUnselected_DoubleClick(object sender, EventArgs e)
      {
         // Reuses the button logic, so a double-click with nothing selected does nothing.
         Select_Click(sender, e);
      }

      private void Unselect_Click(object sender, EventArgs e)
      {
         if (listBoxSelected.SelectedItems.Count > 0)
         {
            for (int i = listBoxSelected.SelectedItems.Count - 1; i >= 0; i--)
            {
               object item = listBoxSelected.SelectedItems[i];
               OnItemSelected(item, false);
               listBoxUnselected.Items.Add(item);
               listBoxSelected.Items.Remove(item);
            }
         }
      }

      private void BoxSelected_DoubleClick(object sender, EventArgs e)
      {
         Unselect_Click(sender, e);
      }

      private void SelectAll_Click(object sender, EventArgs e)
      {
         if (listBoxUnselected.Items.Count > 0)
         {
            // Moves every entry regardless of selection, again from the end so removals don't
            // shift the items still to be visited.
            for (int i = listBoxUnselected.Items.Count - 1; i >= 0;  i--)
            {
               object item = listBoxUnselected.Items[i];
               OnItemSelected(item, true);
               listBoxSelected.Items.Add(item);
               listBoxUnselected.Items.Remove(item);
            }
         }
      }

      private void UnselectAll_Click(object sender, EventArgs e)
      {
         if (listBoxSelected.Items.Count > 0)
         {
            for (int i = listBoxSelected.Items.Count - 1; i >= 0; i--)
            {
               object item = listBoxSelected.Items[i];
               OnItemSelected(item, false);
               listBoxUnselected.Items.Add(item);
               listBoxSelected.Items.Remove(item);
            }
         }
      }

      /// <summary>
      /// Gets or sets the available list label.
      /// </summary>
      /// <value>
      /// The available list label.
      /// </value>
      public string AvailableListLabel
      {
         get { return this.lblAvailable.Text; }
         set { this.lblAvailable.Text = value; }
      }

      /// <summary>
      /// Gets or sets the selected list label.
      /// </summary>
      /// <value>
      /// The selected list label.
      /// </value>
      public string SelectedListLabel
      {
         get { return this.lblSelected.Text; }
         set { this.lblSelected.Text = value; }
      }

      /// <summary>
      /// Gets or sets a value indicating whether [refresh visible].
      /// </summary>
      /// <value>
      ///   <c>true</c> if [refresh visible]; otherwise, <c>false</c>.
      /// </value>
      public bool RefreshVisible
      {
         get { return this.linkRefresh.Visible; }
         set { this.linkRefresh.Visible = value; }
      }

      /// <summary>
      /// Gets or sets the refresh label.
      /// </summary>
      /// <value>
      /// The refresh label.
      /// </value>
      public string RefreshLabel
      {
         get { return this.linkRefresh.Text; }
         set { this.linkRefresh.Text = value; }
      }

      private void Refresh_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
      {
         // Only forwards the request. The lists stay as they are until the handler calls
         // Initialize.
         RefreshItems?.Invoke(this, EventArgs.Empty);
      }

      private void OnItemSelected(object obj, bool bSelected)
      {
         // Relies on every entry being a string in the format written by Initialize. Example: "
         // 12.  Foo" is cut at its first '.' to give "  12". The conversion accepts the leading
         // spaces and yields 12, so the raised index is 11. A dot inside the label doesn't matter
         // because the number's dot comes first.
         string strItem = obj as string;
         string strIndex = strItem.Substring(0, strItem.IndexOf('.'));
         ItemSelected?.Invoke(Convert.ToInt32(strIndex) - 1, bSelected);
      }

      /// <summary>
      /// Clean up any resources being used.
      /// </summary>
      /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
      protected override void Dispose(bool disposing)
      {
         // Components is only disposed on an explicit dispose, and only if the container was
         // created.
         if (disposing && (components != null))
         {
            components.Dispose();
         }
         base.Dispose(disposing);
      }

      /// <summary>
      /// Builds a two-row, three-column table. The two list columns split the leftover width
      /// equally, and the middle column is a fixed 50 pixels for the button panel. Row 0 autosizes
      /// to fit the headings, and row 1 takes the remaining height.
      /// </summary>
      private void InitializeComponent()
      {
         this.components = new System.ComponentModel.Container();
         this.tableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
         this.listBoxUnselected = new System.Windows.Forms.ListBox();
         this.listBoxSelected = new System.Windows.Forms.ListBox();
         this.panelSelButtons = new System.Windows.Forms.Panel();
         this.btUnselectAll = new System.Windows.Forms.Button();
         this.btSelectAll = new System.Windows.Forms.Button();
         this.btUnselect = new System.Windows.Forms.Button();
         this.btSelect = new System.Windows.Forms.Button();
         this.lblSelected = new System.Windows.Forms.Label();
         this.panelAvailable = new System.Windows.Forms.Panel();
         this.linkRefresh = new System.Windows.Forms.LinkLabel();
         this.lblAvailable = new System.Windows.Forms.Label();
         this.toolTip = new System.Windows.Forms.ToolTip(this.components);
         this.tableLayoutPanel.SuspendLayout();
         this.panelSelButtons.SuspendLayout();
         this.panelAvailable.SuspendLayout();
         this.SuspendLayout();
         // 
         // tableLayoutPanel
         // 
         this.tableLayoutPanel.ColumnCount = 3;
         this.tableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
         this.tableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 50F));
         this.tableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
         this.tableLayoutPanel.Controls.Add(this.listBoxUnselected, 0, 1);
         this.tableLayoutPanel.Controls.Add(this.listBoxSelected, 2, 1);
         this.tableLayoutPanel.Controls.Add(this.panelSelButtons, 1, 1);
         this.tableLayoutPanel.Controls.Add(this.lblSelected, 2, 0);
         this.tableLayoutPanel.Controls.Add(this.panelAvailable, 0, 0);
         this.tableLayoutPanel.Dock = System.Windows.Forms.DockStyle.Fill;
         this.tableLayoutPanel.Location = new System.Drawing.Point(0, 0);
         this.tableLayoutPanel.Margin = new System.Windows.Forms.Padding(0);
         this.tableLayoutPanel.Name = "tableLayoutPanel";
         this.tableLayoutPanel.RowCount = 2;
         this.tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
         this.tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
         this.tableLayoutPanel.Size = new System.Drawing.Size(600, 400);
         this.tableLayoutPanel.TabIndex = 0;
         // 
         // listBoxUnselected
         // 
         this.listBoxUnselected.Dock = System.Windows.Forms.DockStyle.Fill;
         this.listBoxUnselected.FormattingEnabled = true;
         this.listBoxUnselected.IntegralHeight = false;
         this.listBoxUnselected.Location = new System.Drawing.Point(0, 13);
         this.listBoxUnselected.Margin = new System.Windows.Forms.Padding(0);
         this.listBoxUnselected.Name = "listBoxUnselected";
         this.listBoxUnselected.SelectionMode = System.Windows.Forms.SelectionMode.MultiExtended;
         this.listBoxUnselected.Size = new System.Drawing.Size(275, 387);
         this.listBoxUnselected.Sorted = true;
         this.listBoxUnselected.TabIndex = 0;
         this.toolTip.SetToolTip(this.listBoxUnselected, "Double-click an item or select and use the '>' button to select an item");
         this.listBoxUnselected.DoubleClick += new System.EventHandler(this.BoxUnselected_DoubleClick);
         // 
         // listBoxSelected
         // 
         this.listBoxSelected.Dock = System.Windows.Forms.DockStyle.Fill;
         this.listBoxSelected.FormattingEnabled = true;
         this.listBoxSelected.IntegralHeight = false;
         this.listBoxSelected.Location = new System.Drawing.Point(325, 13);
         this.listBoxSelected.Margin = new System.Windows.Forms.Padding(0);
         this.listBoxSelected.Name = "listBoxSelected";
         this.listBoxSelected.SelectionMode = System.Windows.Forms.SelectionMode.MultiExtended;
         this.listBoxSelected.Size = new System.Drawing.Size(275, 387);
         this.listBoxSelected.Sorted = true;
         this.listBoxSelected.TabIndex = 1;
         this.toolTip.SetToolTip(this.listBoxSelected, "Double-click an item or select and use the '<' button to unselect an item");
         this.listBoxSelected.DoubleClick += new System.EventHandler(this.BoxSelected_DoubleClick);
         // 
         // panelSelButtons
         // 
         this.panelSelButtons.Controls.Add(this.btUnselectAll);
         this.panelSelButtons.Controls.Add(this.btSelectAll);
         this.panelSelButtons.Controls.Add(this.btUnselect);
         this.panelSelButtons.Controls.Add(this.btSelect);
         this.panelSelButtons.Dock = System.Windows.Forms.DockStyle.Fill;
         this.panelSelButtons.Location = new System.Drawing.Point(275, 13);
         this.panelSelButtons.Margin = new System.Windows.Forms.Padding(0);
         this.panelSelButtons.Name = "panelSelButtons";
         this.panelSelButtons.Size = new System.Drawing.Size(50, 387);
         this.panelSelButtons.TabIndex = 2;
         this.panelSelButtons.Resize += new System.EventHandler(this.SelButtons_Resize);
         // 
         // btUnselectAll
         // 
         this.btUnselectAll.Location = new System.Drawing.Point(6, 231);
         this.btUnselectAll.Name = "btUnselectAll";
         this.btUnselectAll.Size = new System.Drawing.Size(38, 25);
         this.btUnselectAll.TabIndex = 3;
         this.btUnselectAll.Text = "<<";
         this.toolTip.SetToolTip(this.btUnselectAll, "Unselect all item(s)");
         this.btUnselectAll.UseVisualStyleBackColor = true;
         this.btUnselectAll.Click += new System.EventHandler(this.UnselectAll_Click);
         // 
         // btSelectAll
         // 
         this.btSelectAll.Location = new System.Drawing.Point(6, 138);
         this.btSelectAll.Name = "btSelectAll";
         this.btSelectAll.Size = new System.Drawing.Size(38, 25);
         this.btSelectAll.TabIndex = 0;
         this.btSelectAll.Text = ">>";
         this.toolTip.SetToolTip(this.btSelectAll, "Select all item(s)");
         this.btSelectAll.UseVisualStyleBackColor = true;
         this.btSelectAll.Click += new System.EventHandler(this.SelectAll_Click);
         // 
         // btUnselect
         // 
         this.btUnselect.Location = new System.Drawing.Point(6, 200);
         this.btUnselect.Name = "btUnselect";
         this.btUnselect.Size = new System.Drawing.Size(38, 25);
         this.btUnselect.TabIndex = 2;
         this.btUnselect.Text = "<";
         this.toolTip.SetToolTip(this.btUnselect, "Unselect the item(s)");
         this.btUnselect.UseVisualStyleBackColor = true;
         this.btUnselect.Click += new System.EventHandler(this.Unselect_Click);
         // 
         // btSelect
         // 
         this.btSelect.Location = new System.Drawing.Point(6, 169);
         this.btSelect.Name = "btSelect";
         this.btSelect.Size = new System.Drawing.Size(38, 25);
         this.btSelect.TabIndex = 1;
         this.btSelect.Text = ">";
         this.toolTip.SetToolTip(this.btSelect, "Select the item(s)");
         this.btSelect.UseVisualStyleBackColor = true;
         this.btSelect.Click += new System.EventHandler(this.Select_Click);
         // 
         // lblSelected
         // 
         this.lblSelected.AutoSize = true;
         this.lblSelected.Location = new System.Drawing.Point(328, 0);
         this.lblSelected.Name = "lblSelected";
         this.lblSelected.Size = new System.Drawing.Size(77, 13);
         this.lblSelected.TabIndex = 4;
         this.lblSelected.Text = "Selected Items";
         // 
         // panelAvailable
         // 
         this.panelAvailable.AutoSize = true;
         this.panelAvailable.Controls.Add(this.linkRefresh);
         this.panelAvailable.Controls.Add(this.lblAvailable);
         this.panelAvailable.Dock = System.Windows.Forms.DockStyle.Fill;
         this.panelAvailable.Location = new System.Drawing.Point(0, 0);
         this.panelAvailable.Margin = new System.Windows.Forms.Padding(0);
         this.panelAvailable.Name = "panelAvailable";
         this.panelAvailable.Size = new System.Drawing.Size(275, 13);
         this.panelAvailable.TabIndex = 5;
         // 
         // linkRefresh
         // 
         this.linkRefresh.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
         this.linkRefresh.AutoSize = true;
         this.linkRefresh.Location = new System.Drawing.Point(231, 0);
         this.linkRefresh.Name = "linkRefresh";
         this.linkRefresh.Size = new System.Drawing.Size(44, 13);
         this.linkRefresh.TabIndex = 1;
         this.linkRefresh.TabStop = true;
         this.linkRefresh.Text = "Refresh";
         this.linkRefresh.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.Refresh_LinkClicked);
         // 
         // lblAvailable
         // 
         this.lblAvailable.AutoSize = true;
         this.lblAvailable.Location = new System.Drawing.Point(0, 0);
         this.lblAvailable.Name = "lblAvailable";
         this.lblAvailable.Size = new System.Drawing.Size(78, 13);
         this.lblAvailable.TabIndex = 0;
         this.lblAvailable.Text = "Available Items";
         // 
         // DualPaneSelectView
         // 
         this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
         this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
         this.Controls.Add(this.tableLayoutPanel);
         this.MinimumSize = new System.Drawing.Size(100, 100);
         this.Name = "DualPaneSelectView";
         this.Size = new System.Drawing.Size(600, 400);
         this.tableLayoutPanel.ResumeLayout(false);
         this.tableLayoutPanel.PerformLayout();
         this.panelSelButtons.ResumeLayout(false);
         this.panelAvailable.ResumeLayout(false);
         this.panelAvailable.PerformLayout();
         this.ResumeLayout(false);
      }
   }
}
