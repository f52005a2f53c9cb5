#region Using Directives

using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

#endregion

namespace BRASATEC.Desktop.WinForms.Core;

partial class PaletteForm
{
    #region Designer Fields

    private IContainer components;
    private ToolTip ToolTipMain;
    private Button btCancel;
    private PictureBox picNoColor;
    private Label lblNoColor;
    private PictureBox picNoColorMain;
    private PictureBox _picSystemColor_79;
    private PictureBox _picSystemColor_78;
    private PictureBox _picSystemColor_77;
    private PictureBox _picSystemColor_76;
    private PictureBox _picSystemColor_75;
    private PictureBox _picSystemColor_74;
    private PictureBox _picSystemColor_73;
    private PictureBox _picSystemColor_72;
    private PictureBox _picSystemColor_71;
    private PictureBox _picSystemColor_70;
    private PictureBox _picSystemColor_69;
    private PictureBox _picSystemColor_68;
    private PictureBox _picSystemColor_67;
    private PictureBox _picSystemColor_66;
    private PictureBox _picSystemColor_65;
    private PictureBox _picSystemColor_64;
    private PictureBox _picSystemColor_63;
    private PictureBox _picSystemColor_62;
    private PictureBox _picSystemColor_61;
    private PictureBox _picSystemColor_60;
    private PictureBox _picSystemColor_59;
    private PictureBox _picSystemColor_58;
    private PictureBox _picSystemColor_57;
    private PictureBox _picSystemColor_56;
    private PictureBox _picSystemColor_55;
    private PictureBox _picSystemColor_54;
    private PictureBox _picSystemColor_53;
    private PictureBox _picSystemColor_52;
    private PictureBox _picSystemColor_51;
    private PictureBox _picSystemColor_50;
    private PictureBox _picSystemColor_49;
    private PictureBox _picSystemColor_48;
    private PictureBox _picSystemColor_47;
    private PictureBox _picSystemColor_46;
    private PictureBox _picSystemColor_45;
    private PictureBox _picSystemColor_44;
    private PictureBox _picSystemColor_43;
    private PictureBox _picSystemColor_42;
    private PictureBox _picSystemColor_41;
    private PictureBox _picSystemColor_40;
    private PictureBox _picSystemColor_39;
    private PictureBox _picSystemColor_38;
    private PictureBox _picSystemColor_37;
    private PictureBox _picSystemColor_36;
    private PictureBox _picSystemColor_35;
    private PictureBox _picSystemColor_34;
    private PictureBox _picSystemColor_33;
    private PictureBox _picSystemColor_32;
    private PictureBox _picSystemColor_31;
    private PictureBox _picSystemColor_30;
    private PictureBox _picSystemColor_29;
    private PictureBox _picSystemColor_28;
    private PictureBox _picSystemColor_27;
    private PictureBox _picSystemColor_26;
    private PictureBox _picSystemColor_25;
    private PictureBox _picSystemColor_24;
    private PictureBox _picSystemColor_23;
    private PictureBox _picSystemColor_22;
    private PictureBox _picSystemColor_21;
    private PictureBox _picSystemColor_20;
    private PictureBox _picSystemColor_19;
    private PictureBox _picSystemColor_18;
    private PictureBox _picSystemColor_17;
    private PictureBox _picSystemColor_16;
    private PictureBox _picSystemColor_15;
    private PictureBox _picSystemColor_14;
    private PictureBox _picSystemColor_13;
    private PictureBox _picSystemColor_12;
    private PictureBox _picSystemColor_11;
    private PictureBox _picSystemColor_10;
    private PictureBox _picSystemColor_9;
    private PictureBox _picSystemColor_8;
    private PictureBox _picSystemColor_7;
    private PictureBox _picSystemColor_6;
    private PictureBox _picSystemColor_5;
    private PictureBox _picSystemColor_4;
    private PictureBox _picSystemColor_3;
    private PictureBox _picSystemColor_2;
    private PictureBox _picSystemColor_1;
    private PictureBox _picSystemColor_0;
    private Button btMoreColors;
    private TextBox txtCustomColor;
    private PictureBox picCustomNoColor;
    private PictureBox picCustomColor;
    private Label lblCustomColor;
    private PictureBox picMain;

    #endregion Designer Fields

    #region Designer Methods

    private void InitializeComponent()
    {
        this.components = new Container();
        ComponentResourceManager resources = new ComponentResourceManager(typeof(PaletteForm));
        this.ToolTipMain = new ToolTip(this.components);
        this.picMain = new PictureBox();
        this.btCancel = new Button();
        this.picNoColorMain = new PictureBox();
        this.picNoColor = new PictureBox();
        this.lblNoColor = new Label();
        this._picSystemColor_79 = CreateSystemColorBox(79, System.Drawing.Color.White);
        this._picSystemColor_78 = CreateSystemColorBox(78, System.Drawing.Color.FromArgb(226, 226, 226));
        this._picSystemColor_77 = CreateSystemColorBox(77, System.Drawing.Color.FromArgb(198, 198, 198));
        this._picSystemColor_76 = CreateSystemColorBox(76, System.Drawing.Color.FromArgb(170, 170, 170));
        this._picSystemColor_75 = CreateSystemColorBox(75, System.Drawing.Color.FromArgb(141, 141, 141));
        this._picSystemColor_74 = CreateSystemColorBox(74, System.Drawing.Color.FromArgb(113, 113, 113));
        this._picSystemColor_73 = CreateSystemColorBox(73, System.Drawing.Color.FromArgb(85, 85, 85));
        this._picSystemColor_72 = CreateSystemColorBox(72, System.Drawing.Color.FromArgb(56, 56, 56));
        this._picSystemColor_71 = CreateSystemColorBox(71, System.Drawing.Color.FromArgb(28, 28, 28));
        this._picSystemColor_70 = CreateSystemColorBox(70, System.Drawing.Color.Black);
        this._picSystemColor_69 = CreateSystemColorBox(69, System.Drawing.Color.FromArgb(184, 104, 169));
        this._picSystemColor_68 = CreateSystemColorBox(68, System.Drawing.Color.FromArgb(184, 94, 167));
        this._picSystemColor_67 = CreateSystemColorBox(67, System.Drawing.Color.FromArgb(132, 44, 115));
        this._picSystemColor_66 = CreateSystemColorBox(66, System.Drawing.Color.FromArgb(140, 71, 127));
        this._picSystemColor_65 = CreateSystemColorBox(65, System.Drawing.Color.FromArgb(160, 70, 143));
        this._picSystemColor_64 = CreateSystemColorBox(64, System.Drawing.Color.FromArgb(219, 98, 196));
        this._picSystemColor_63 = CreateSystemColorBox(63, System.Drawing.Color.FromArgb(219, 55, 188));
        this._picSystemColor_62 = CreateSystemColorBox(62, System.Drawing.Color.FromArgb(119, 0, 96));
        this._picSystemColor_61 = CreateSystemColorBox(61, System.Drawing.Color.FromArgb(137, 34, 118));
        this._picSystemColor_60 = CreateSystemColorBox(60, System.Drawing.Color.FromArgb(183, 0, 148));
        this._picSystemColor_59 = CreateSystemColorBox(59, System.Drawing.Color.FromArgb(130, 109, 178));
        this._picSystemColor_58 = CreateSystemColorBox(58, System.Drawing.Color.FromArgb(124, 100, 178));
        this._picSystemColor_57 = CreateSystemColorBox(57, System.Drawing.Color.FromArgb(71, 47, 126));
        this._picSystemColor_56 = CreateSystemColorBox(56, System.Drawing.Color.FromArgb(93, 75, 134));
        this._picSystemColor_55 = CreateSystemColorBox(55, System.Drawing.Color.FromArgb(99, 76, 153));
        this._picSystemColor_54 = CreateSystemColorBox(54, System.Drawing.Color.FromArgb(141, 109, 215));
        this._picSystemColor_53 = CreateSystemColorBox(53, System.Drawing.Color.FromArgb(114, 71, 215));
        this._picSystemColor_52 = CreateSystemColorBox(52, System.Drawing.Color.FromArgb(39, 6, 114));
        this._picSystemColor_51 = CreateSystemColorBox(51, System.Drawing.Color.FromArgb(70, 43, 131));
        this._picSystemColor_50 = CreateSystemColorBox(50, System.Drawing.Color.FromArgb(66, 18, 175));
        this._picSystemColor_49 = CreateSystemColorBox(49, System.Drawing.Color.FromArgb(107, 128, 176));
        this._picSystemColor_48 = CreateSystemColorBox(48, System.Drawing.Color.FromArgb(99, 122, 176));
        this._picSystemColor_47 = CreateSystemColorBox(47, System.Drawing.Color.FromArgb(46, 69, 123));
        this._picSystemColor_46 = CreateSystemColorBox(46, System.Drawing.Color.FromArgb(73, 91, 131));
        this._picSystemColor_45 = CreateSystemColorBox(45, System.Drawing.Color.FromArgb(75, 97, 149));
        this._picSystemColor_44 = CreateSystemColorBox(44, System.Drawing.Color.FromArgb(108, 140, 213));
        this._picSystemColor_43 = CreateSystemColorBox(43, System.Drawing.Color.FromArgb(70, 113, 213));
        this._picSystemColor_42 = CreateSystemColorBox(42, System.Drawing.Color.FromArgb(6, 38, 111));
        this._picSystemColor_41 = CreateSystemColorBox(41, System.Drawing.Color.FromArgb(42, 68, 128));
        this._picSystemColor_40 = CreateSystemColorBox(40, System.Drawing.Color.FromArgb(18, 64, 171));
        this._picSystemColor_39 = CreateSystemColorBox(39, System.Drawing.Color.FromArgb(112, 198, 112));
        this._picSystemColor_38 = CreateSystemColorBox(38, System.Drawing.Color.FromArgb(101, 198, 101));
        this._picSystemColor_37 = CreateSystemColorBox(37, System.Drawing.Color.FromArgb(49, 147, 49));
        this._picSystemColor_36 = CreateSystemColorBox(36, System.Drawing.Color.FromArgb(80, 156, 80));
        this._picSystemColor_35 = CreateSystemColorBox(35, System.Drawing.Color.FromArgb(79, 179, 79));
        this._picSystemColor_34 = CreateSystemColorBox(34, System.Drawing.Color.FromArgb(103, 230, 103));
        this._picSystemColor_33 = CreateSystemColorBox(33, System.Drawing.Color.FromArgb(57, 230, 57));
        this._picSystemColor_32 = CreateSystemColorBox(32, System.Drawing.Color.FromArgb(0, 133, 0));
        this._picSystemColor_31 = CreateSystemColorBox(31, System.Drawing.Color.FromArgb(38, 153, 38));
        this._picSystemColor_30 = CreateSystemColorBox(30, System.Drawing.Color.FromArgb(0, 204, 0));
        this._picSystemColor_29 = CreateSystemColorBox(29, System.Drawing.Color.FromArgb(231, 231, 131));
        this._picSystemColor_28 = CreateSystemColorBox(28, System.Drawing.Color.FromArgb(231, 231, 118));
        this._picSystemColor_27 = CreateSystemColorBox(27, System.Drawing.Color.FromArgb(184, 184, 61));
        this._picSystemColor_26 = CreateSystemColorBox(26, System.Drawing.Color.FromArgb(195, 195, 100));
        this._picSystemColor_25 = CreateSystemColorBox(25, System.Drawing.Color.FromArgb(223, 223, 98));
        this._picSystemColor_24 = CreateSystemColorBox(24, System.Drawing.Color.FromArgb(255, 255, 115));
        this._picSystemColor_23 = CreateSystemColorBox(23, System.Drawing.Color.FromArgb(255, 255, 64));
        this._picSystemColor_22 = CreateSystemColorBox(22, System.Drawing.Color.FromArgb(166, 166, 0));
        this._picSystemColor_21 = CreateSystemColorBox(21, System.Drawing.Color.FromArgb(191, 191, 48));
        this._picSystemColor_20 = CreateSystemColorBox(20, System.Drawing.Color.Yellow);
        this._picSystemColor_19 = CreateSystemColorBox(19, System.Drawing.Color.FromArgb(231, 176, 131));
        this._picSystemColor_18 = CreateSystemColorBox(18, System.Drawing.Color.FromArgb(231, 169, 118));
        this._picSystemColor_17 = CreateSystemColorBox(17, System.Drawing.Color.FromArgb(184, 117, 61));
        this._picSystemColor_16 = CreateSystemColorBox(16, System.Drawing.Color.FromArgb(195, 143, 100));
        this._picSystemColor_15 = CreateSystemColorBox(15, System.Drawing.Color.FromArgb(223, 155, 98));
        this._picSystemColor_14 = CreateSystemColorBox(14, System.Drawing.Color.FromArgb(255, 178, 115));
        this._picSystemColor_13 = CreateSystemColorBox(13, System.Drawing.Color.FromArgb(255, 150, 64));
        this._picSystemColor_12 = CreateSystemColorBox(12, System.Drawing.Color.FromArgb(166, 75, 0));
        this._picSystemColor_11 = CreateSystemColorBox(11, System.Drawing.Color.FromArgb(191, 113, 48));
        this._picSystemColor_10 = CreateSystemColorBox(10, System.Drawing.Color.FromArgb(255, 116, 0));
        this._picSystemColor_9 = CreateSystemColorBox(9, System.Drawing.Color.FromArgb(231, 131, 131));
        this._picSystemColor_8 = CreateSystemColorBox(8, System.Drawing.Color.FromArgb(231, 118, 118));
        this._picSystemColor_7 = CreateSystemColorBox(7, System.Drawing.Color.FromArgb(184, 61, 61));
        this._picSystemColor_6 = CreateSystemColorBox(6, System.Drawing.Color.FromArgb(195, 100, 100));
        this._picSystemColor_5 = CreateSystemColorBox(5, System.Drawing.Color.FromArgb(223, 98, 98));
        this._picSystemColor_4 = CreateSystemColorBox(4, System.Drawing.Color.FromArgb(255, 115, 115));
        this._picSystemColor_3 = CreateSystemColorBox(3, System.Drawing.Color.FromArgb(255, 64, 64));
        this._picSystemColor_2 = CreateSystemColorBox(2, System.Drawing.Color.FromArgb(166, 0, 0));
        this._picSystemColor_1 = CreateSystemColorBox(1, System.Drawing.Color.FromArgb(191, 48, 48));
        this._picSystemColor_0 = CreateSystemColorBox(0, System.Drawing.Color.Red);
        this.btMoreColors = new Button();
        this.txtCustomColor = new TextBox();
        this.picCustomNoColor = new PictureBox();
        this.picCustomColor = new PictureBox();
        this.lblCustomColor = new Label();
        ((ISupportInitialize)this.picMain).BeginInit();
        this.picMain.SuspendLayout();
        ((ISupportInitialize)this.picNoColorMain).BeginInit();
        this.picNoColorMain.SuspendLayout();
        ((ISupportInitialize)this.picNoColor).BeginInit();
        ((ISupportInitialize)this.picCustomNoColor).BeginInit();
        ((ISupportInitialize)this.picCustomColor).BeginInit();
        this.SuspendLayout();
        //
        // picMain
        //
        this.picMain.BackColor = SystemColors.Control;
        this.picMain.BorderStyle = BorderStyle.FixedSingle;
        this.picMain.Controls.AddRange(new Control[]
        {
            this.btCancel,
            this.picNoColorMain,
            this._picSystemColor_79, this._picSystemColor_78, this._picSystemColor_77, this._picSystemColor_76, this._picSystemColor_75,
            this._picSystemColor_74, this._picSystemColor_73, this._picSystemColor_72, this._picSystemColor_71, this._picSystemColor_70,
            this._picSystemColor_69, this._picSystemColor_68, this._picSystemColor_67, this._picSystemColor_66, this._picSystemColor_65,
            this._picSystemColor_64, this._picSystemColor_63, this._picSystemColor_62, this._picSystemColor_61, this._picSystemColor_60,
            this._picSystemColor_59, this._picSystemColor_58, this._picSystemColor_57, this._picSystemColor_56, this._picSystemColor_55,
            this._picSystemColor_54, this._picSystemColor_53, this._picSystemColor_52, this._picSystemColor_51, this._picSystemColor_50,
            this._picSystemColor_49, this._picSystemColor_48, this._picSystemColor_47, this._picSystemColor_46, this._picSystemColor_45,
            this._picSystemColor_44, this._picSystemColor_43, this._picSystemColor_42, this._picSystemColor_41, this._picSystemColor_40,
            this._picSystemColor_39, this._picSystemColor_38, this._picSystemColor_37, this._picSystemColor_36, this._picSystemColor_35,
            this._picSystemColor_34, this._picSystemColor_33, this._picSystemColor_32, this._picSystemColor_31, this._picSystemColor_30,
            this._picSystemColor_29, this._picSystemColor_28, this._picSystemColor_27, this._picSystemColor_26, this._picSystemColor_25,
            this._picSystemColor_24, this._picSystemColor_23, this._picSystemColor_22, this._picSystemColor_21, this._picSystemColor_20,
            this._picSystemColor_19, this._picSystemColor_18, this._picSystemColor_17, this._picSystemColor_16, this._picSystemColor_15,
            this._picSystemColor_14, this._picSystemColor_13, this._picSystemColor_12, this._picSystemColor_11, this._picSystemColor_10,
            this._picSystemColor_9, this._picSystemColor_8, this._picSystemColor_7, this._picSystemColor_6, this._picSystemColor_5,
            this._picSystemColor_4, this._picSystemColor_3, this._picSystemColor_2, this._picSystemColor_1, this._picSystemColor_0,
            this.btMoreColors,
            this.txtCustomColor,
            this.picCustomNoColor,
            this.picCustomColor
        });
        this.picMain.Cursor = Cursors.Default;
        this.picMain.Font = new Font("Microsoft Sans Serif", 8F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
        this.picMain.Location = new Point(0, 0);
        this.picMain.Name = "picMain";
        this.picMain.Size = new Size(188, 239);
        this.picMain.TabIndex = 0;
        this.picMain.TabStop = false;
        //
        // btCancel
        //
        this.btCancel.BackColor = SystemColors.Control;
        this.btCancel.Cursor = Cursors.Default;
        this.btCancel.DialogResult = DialogResult.Cancel;
        this.btCancel.Font = new Font("Microsoft Sans Serif", 8F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
        this.btCancel.ForeColor = SystemColors.ControlText;
        this.btCancel.Image = ((Image)(resources.GetObject("btCancel.Image")));
        this.btCancel.Location = new Point(169, 0);
        this.btCancel.Name = "btCancel";
        this.btCancel.RightToLeft = RightToLeft.No;
        this.btCancel.Size = new Size(17, 17);
        this.btCancel.TabIndex = 89;
        this.btCancel.TextAlign = ContentAlignment.BottomCenter;
        this.btCancel.TextImageRelation = TextImageRelation.ImageAboveText;
        this.btCancel.UseVisualStyleBackColor = true;
        this.btCancel.Click += new EventHandler(this.btCancel_Click);
        //
        // picNoColorMain
        //
        this.picNoColorMain.BackColor = SystemColors.Control;
        this.picNoColorMain.Controls.Add(this.picNoColor);
        this.picNoColorMain.Controls.Add(this.lblNoColor);
        this.picNoColorMain.Cursor = Cursors.Default;
        this.picNoColorMain.Font = new Font("Microsoft Sans Serif", 8F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
        this.picNoColorMain.Location = new Point(0, 0);
        this.picNoColorMain.Name = "picNoColorMain";
        this.picNoColorMain.Size = new Size(185, 33);
        this.picNoColorMain.TabIndex = 85;
        this.picNoColorMain.TabStop = false;
        this.picNoColorMain.Click += new EventHandler(this.picNoColorMain_Click);
        //
        // picNoColor
        //
        this.picNoColor.BackColor = SystemColors.Control;
        this.picNoColor.BorderStyle = BorderStyle.Fixed3D;
        this.picNoColor.Cursor = Cursors.Default;
        this.picNoColor.Font = new Font("Microsoft Sans Serif", 8F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
        this.picNoColor.Image = ((Image)(resources.GetObject("picNoColor.Image")));
        this.picNoColor.Location = new Point(110, 8);
        this.picNoColor.Name = "picNoColor";
        this.picNoColor.Size = new Size(17, 17);
        this.picNoColor.TabIndex = 87;
        this.picNoColor.TabStop = false;
        this.picNoColor.Click += new EventHandler(this.picNoColor_Click);
        //
        // lblNoColor
        //
        this.lblNoColor.BackColor = SystemColors.Control;
        this.lblNoColor.Cursor = Cursors.Default;
        this.lblNoColor.Font = new Font("Microsoft Sans Serif", 8F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
        this.lblNoColor.ForeColor = SystemColors.ControlText;
        this.lblNoColor.Location = new Point(46, 8);
        this.lblNoColor.Name = "lblNoColor";
        this.lblNoColor.RightToLeft = RightToLeft.No;
        this.lblNoColor.Size = new Size(57, 17);
        this.lblNoColor.TabIndex = 86;
        this.lblNoColor.Text = "No Color";
        this.lblNoColor.TextAlign = ContentAlignment.TopRight;
        this.lblNoColor.Click += new EventHandler(this.lblNoColor_Click);
        //
        // btMoreColors
        //
        this.btMoreColors.BackColor = SystemColors.Control;
        this.btMoreColors.Cursor = Cursors.Default;
        this.btMoreColors.Font = new Font("Microsoft Sans Serif", 8F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
        this.btMoreColors.ForeColor = SystemColors.ControlText;
        this.btMoreColors.Location = new Point(50, 204);
        this.btMoreColors.Name = "btMoreColors";
        this.btMoreColors.RightToLeft = RightToLeft.No;
        this.btMoreColors.Size = new Size(89, 25);
        this.btMoreColors.TabIndex = 3;
        this.btMoreColors.Text = "More Colors...";
        this.btMoreColors.TextImageRelation = TextImageRelation.ImageAboveText;
        this.btMoreColors.UseVisualStyleBackColor = true;
        this.btMoreColors.Click += new EventHandler(this.btMoreColors_Click);
        //
        // txtCustomColor
        //
        this.txtCustomColor.AcceptsReturn = true;
        this.txtCustomColor.BackColor = SystemColors.Window;
        this.txtCustomColor.Cursor = Cursors.IBeam;
        this.txtCustomColor.Font = new Font("Microsoft Sans Serif", 8F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
        this.txtCustomColor.ForeColor = SystemColors.WindowText;
        this.txtCustomColor.Location = new Point(76, 177);
        this.txtCustomColor.MaxLength = 6;
        this.txtCustomColor.Name = "txtCustomColor";
        this.txtCustomColor.RightToLeft = RightToLeft.No;
        this.txtCustomColor.Size = new Size(61, 20);
        this.txtCustomColor.TabIndex = 2;
        this.txtCustomColor.TextChanged += new EventHandler(this.txtCustomColor_TextChanged);
        this.txtCustomColor.KeyPress += new KeyPressEventHandler(this.txtCustomColor_KeyPress);
        //
        // picCustomNoColor
        //
        this.picCustomNoColor.BackColor = SystemColors.Control;
        this.picCustomNoColor.BorderStyle = BorderStyle.Fixed3D;
        this.picCustomNoColor.Cursor = Cursors.Default;
        this.picCustomNoColor.Font = new Font("Microsoft Sans Serif", 8F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
        this.picCustomNoColor.Image = ((Image)(resources.GetObject("picCustomNoColor.Image")));
        this.picCustomNoColor.Location = new Point(144, 178);
        this.picCustomNoColor.Name = "picCustomNoColor";
        this.picCustomNoColor.Size = new Size(17, 17);
        this.picCustomNoColor.TabIndex = 88;
        this.picCustomNoColor.TabStop = false;
        this.picCustomNoColor.Click += new EventHandler(this.picCustomNoColor_Click);
        //
        // picCustomColor
        //
        this.picCustomColor.BackColor = SystemColors.Control;
        this.picCustomColor.BorderStyle = BorderStyle.Fixed3D;
        this.picCustomColor.Cursor = Cursors.Default;
        this.picCustomColor.Font = new Font("Microsoft Sans Serif", 8F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
        this.picCustomColor.Location = new Point(144, 178);
        this.picCustomColor.Name = "picCustomColor";
        this.picCustomColor.Size = new Size(17, 17);
        this.picCustomColor.TabIndex = 1;
        this.picCustomColor.TabStop = false;
        this.picCustomColor.Visible = false;
        this.picCustomColor.Click += new EventHandler(this.picCustomColor_Click);
        //
        // lblCustomColor
        //
        this.lblCustomColor.BackColor = SystemColors.Control;
        this.lblCustomColor.Cursor = Cursors.Default;
        this.lblCustomColor.Font = new Font("Microsoft Sans Serif", 8F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
        this.lblCustomColor.ForeColor = SystemColors.ControlText;
        this.lblCustomColor.Location = new Point(1, 179);
        this.lblCustomColor.Name = "lblCustomColor";
        this.lblCustomColor.RightToLeft = RightToLeft.No;
        this.lblCustomColor.Size = new Size(76, 17);
        this.lblCustomColor.TabIndex = 84;
        this.lblCustomColor.Text = "Custom Color";
        this.lblCustomColor.TextAlign = ContentAlignment.TopRight;
        //
        // PaletteForm
        //
        this.AutoScaleBaseSize = new Size(5, 13);
        this.BackColor = SystemColors.Control;
        this.CancelButton = this.btCancel;
        this.ClientSize = new Size(188, 239);
        this.Controls.Add(this.lblCustomColor);
        this.Controls.Add(this.picMain);
        this.Cursor = Cursors.Default;
        this.Font = new Font("Microsoft Sans Serif", 8F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
        this.FormBorderStyle = FormBorderStyle.None;
        this.Name = "PaletteForm";
        this.RightToLeft = RightToLeft.No;
        this.ShowInTaskbar = false;
        this.StartPosition = FormStartPosition.Manual;
        this.Text = "Color Palette";
        this.Load += new EventHandler(this.PaletteForm_Load);
        ((ISupportInitialize)this.picMain).EndInit();
        this.picMain.ResumeLayout(false);
        this.picMain.PerformLayout();
        ((ISupportInitialize)this.picNoColorMain).EndInit();
        this.picNoColorMain.ResumeLayout(false);
        ((ISupportInitialize)this.picNoColor).EndInit();
        ((ISupportInitialize)this.picCustomNoColor).EndInit();
        ((ISupportInitialize)this.picCustomColor).EndInit();
        this.ResumeLayout(false);
    }

    private PictureBox CreateSystemColorBox(int index, System.Drawing.Color color)
    {
        PictureBox box = new PictureBox();
        box.BackColor = color;
        box.BorderStyle = BorderStyle.Fixed3D;
        box.Cursor = Cursors.Default;
        box.Font = new Font("Microsoft Sans Serif", 8F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
        box.Location = new Point(8 + 17 * (index % 10), 33 + 17 * (index / 10));
        box.Name = "_picSystemColor_" + index;
        box.Size = new Size(17, 17);
        box.TabIndex = index + 4;
        box.TabStop = false;
        box.Click += new EventHandler(this.picSystemColor_Click);
        return box;
    }

    #endregion Designer Methods
}
