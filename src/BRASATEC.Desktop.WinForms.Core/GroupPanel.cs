using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace BRASATEC.Desktop.WinForms.Core
{
   /// <summary>
   /// A group container panel with options for collapsing the contents
   /// as well as and a custom colored top bar.
   /// </summary>
   public class GroupPanel : GroupBox
   {
      #region Properties

      /// <summary>
      /// The color of the top bar
      /// </summary>
      [DefaultValue(typeof(Color), "Control")]
      public Color HeaderBarColor { get; set; } = SystemColors.Control;

      #endregion

      #region Constants & Locals

      /// <summary>
      /// Height in pixels while closed. Painting scales the header bar by DPI, e.g. 30 at 144 DPI.
      /// </summary>
      protected const int CollapsedHeaderHeight = 20;
      /// <summary>
      /// Height restored on expand. It follows Size while open and Height while closed.
      /// </summary>
      private int _fullHeight = 200;
      private bool _showClose = true;
      private bool _isClosed;
      private bool _reverseGlyphs;
      private bool _isMouseOverClose;
      private Rectangle _closeBounds = new Rectangle();
      private Rectangle _helpBounds = new Rectangle();
      private readonly ToolTip _tip = new ToolTip();
      #endregion

      #region Events / Delegates

      /// <summary>
      /// Raised when the height of the control changed.  This is used to change the position of
      /// controls first displayed below the control.
      /// </summary>
      public event HeightChangedHandler HeightChanged;

      /// <summary>
      /// Raised when the Help glyph is clicked.
      /// </summary>
      public event HelpEventHandler HelpRequested;
      #endregion

      #region Properties

      /// <summary>
      /// Gets or sets an indicator whether to show the close (open/closed) button
      /// </summary>
      [DefaultValue(true)]
      public bool ShowClose
      {
         get => _showClose;
         set
         {
            if (_showClose != value)
            {
               _showClose = value;
               PositionGlyphs();
               this.Invalidate();
            }
         }
      }

      /// <summary>
      /// Gets or sets an indicator whether the control contents are visible
      /// </summary>
      [DefaultValue(false)]
      public bool Closed
      {
         get => _isClosed;
         set
         {
            if (_isClosed != value)
            {
               _isClosed = value;

               if (value)
               {
                  // The open height must be saved before shrinking. Going from 200 to 20 sends
                  // -180; expanding again sends +180.
                  _fullHeight = base.Height;
                  base.Height = CollapsedHeaderHeight;
                  HeightChanged?.Invoke(this, CollapsedHeaderHeight - _fullHeight);
               }
               else
               {
                  base.Height = _fullHeight;
                  HeightChanged?.Invoke(this, _fullHeight - CollapsedHeaderHeight);
               }

               // Child controls are hidden while closed; the header is painted by the panel
               // itself.
               foreach (Control c in this.Controls)
                  c.Visible = !value;

               this.Invalidate();
            }
         }
      }

      /// <summary>
      /// Gets or sets an indicator whether the glyphs are reversed
      /// </summary>
      [DefaultValue(false)]
      public bool ReverseGlyphs
      {
         get => _reverseGlyphs;
         set
         {
            if (_reverseGlyphs != value)
            {
               _reverseGlyphs = value;
               this.Invalidate();
            }
         }
      }

      /// <summary>
      /// Gets or sets height of control
      /// </summary>
      public new int Height
      {
         get => base.Height;
         set
         {
            if (value != Height)
            {
               // While closed only the height to restore changes. Nothing is resized and
               // HeightChanged is not raised.
               if (Closed)
               {
                  _fullHeight = value;
               }
               else
               {
                  int oldHeight = Height;
                  base.Height = value;
                  HeightChanged?.Invoke(this, value - oldHeight);
               }
            }
         }
      }

      /// <summary>
      /// Gets or sets size of control
      /// </summary>
      [DefaultValue(typeof(Size), "350,200")]
      public new Size Size
      {
         get => base.Size;
         set
         {
            if (Size != value)
            {
               base.Size = value;
               // While closed the saved height is kept, so expanding returns to the height from
               // before the collapse. This setter never raises HeightChanged.
               if (!Closed)
               {
                  _fullHeight = value.Height;
               }
            }
         }
      }

      /// <summary>
      /// Gets or sets padding of control contents
      /// </summary>
      [DefaultValue(typeof(Padding), "0,7,0,0")]
      public new Padding Padding
      {
         get => base.Padding;
         set => base.Padding = value;
      }
      #endregion

      #region Constructors

      /// <summary>
      /// Initializes a new instance of the <see cref="GroupPanel"/> class.
      /// </summary>
      public GroupPanel()
      {
         // The panel paints everything itself, double-buffered. ResizeRedraw makes a resize
         // repaint the header and glyphs.
         SetStyle(ControlStyles.UserPaint, true);
         SetStyle(ControlStyles.ResizeRedraw, true);
         SetStyle(ControlStyles.AllPaintingInWmPaint, true);
         SetStyle(ControlStyles.OptimizedDoubleBuffer, true);
         SetStyle(ControlStyles.Selectable, true);

         // Goes through the hiding Size setter, so _fullHeight starts at 200.
         this.Size = new Size(350, 200);
         this.Padding = new Padding(0, 7, 0, 0);
         this.BackColor = SystemColors.Window;
         PositionGlyphs();
      }
      #endregion

      #region Passthrough Events

      /// <summary>
      /// <para>
      /// Inheriting controls should use this to know when the size has changed.
      /// </para>
      /// </summary>
      /// <param name="e">A EventArgs containing event data.</param>
      protected override void OnSizeChanged(EventArgs e)
      {
         // Glyph bounds are recomputed before SizeChanged handlers run, so the handlers see
         // current bounds.
         PositionGlyphs();
         base.OnSizeChanged(e);
      }

      /// <summary>
      /// Paints the control.
      /// </summary>
      /// <param name="e">Event data</param>
      protected override void OnPaint(PaintEventArgs e)
      {
         // Whatever the base draws is covered by the background fill below.
         base.OnPaint(e);

         Graphics g = e.Graphics;

         // Scale factor against 96 DPI: 1.0 at 96, 1.5 at 144.
         float dpiScale = g.DpiX / 96;
         int headerBarHeight = Convert.ToInt32(CollapsedHeaderHeight * dpiScale);

         // Background
         using (var brush = new SolidBrush(this.BackColor))
            g.FillRectangle(brush, this.ClientRectangle);

         // Header Bar
         Rectangle rect = new Rectangle(0, 0, this.ClientRectangle.Width, headerBarHeight);
         using (var brush = new SolidBrush(this.HeaderBarColor))
            g.FillRectangle(brush, rect);

         // Header Label
         using StringFormat format = new StringFormat(StringFormatFlags.NoWrap) { LineAlignment = StringAlignment.Center, Trimming = StringTrimming.EllipsisCharacter };
         // The caption is a single line starting 5 px in, centred vertically and trimmed with an
         // ellipsis. The glyphs are painted over it afterwards.
         g.DrawString(Text, Font, SystemBrushes.ControlText, new RectangleF(5, 0, ClientRectangle.Width - 5, headerBarHeight), format);

         if (ShowClose)
         {
            // Close Button
            SmoothingMode original = g.SmoothingMode;
            g.SmoothingMode = SmoothingMode.AntiAlias;
            if (this._isMouseOverClose)
            {
               g.FillRectangle(SystemBrushes.ButtonHighlight, this._closeBounds);
               Rectangle r = this._closeBounds;
               // DrawRectangle covers width + 1 pixels, so the size is reduced by one to stay
               // inside _closeBounds.
               r.Width--;
               r.Height--;
               g.DrawRectangle(SystemPens.Highlight, r);
            }

            // Expand/collapse glyphs
            using (Pen p = new Pen(SystemColors.ControlDark, 1.6f * dpiScale))
            {
               // The first branch draws two downward chevrons, the second two upward ones. Offsets
               // are in a 16 px box at 96 DPI. By default a closed panel shows the downward pair;
               // ReverseGlyphs swaps the two states.
               if (Closed ^ ReverseGlyphs)
               {
                  g.DrawLine(p, this._closeBounds.Left + (3f * dpiScale), this._closeBounds.Top + (3f * dpiScale), this._closeBounds.Left + (8f * dpiScale), this._closeBounds.Top + (8f * dpiScale));
                  g.DrawLine(p, this._closeBounds.Left + (13f * dpiScale), this._closeBounds.Top + (3f * dpiScale), this._closeBounds.Left + (8f * dpiScale), this._closeBounds.Top + (8f * dpiScale));
                  g.DrawLine(p, this._closeBounds.Left + (3f * dpiScale), this._closeBounds.Top + (7f * dpiScale), this._closeBounds.Left + (8f * dpiScale), this._closeBounds.Top + (12f * dpiScale));
                  g.DrawLine(p, this._closeBounds.Left + (13f * dpiScale), this._closeBounds.Top + (7f * dpiScale), this._closeBounds.Left + (8f * dpiScale), this._closeBounds.Top + (12f * dpiScale));
               }
               else
               {
                  g.DrawLine(p, this._closeBounds.Left + (3f * dpiScale), this._closeBounds.Top + (8f * dpiScale), this._closeBounds.Left + (8f * dpiScale), this._closeBounds.Top + (3f * dpiScale));
                  g.DrawLine(p, this._closeBounds.Left + (13f * dpiScale), this._closeBounds.Top + (8f * dpiScale), this._closeBounds.Left + (8f * dpiScale), this._closeBounds.Top + (3f * dpiScale));
                  g.DrawLine(p, this._closeBounds.Left + (3f * dpiScale), this._closeBounds.Top + (12f * dpiScale), this._closeBounds.Left + (8f * dpiScale), this._closeBounds.Top + (7f * dpiScale));
                  g.DrawLine(p, this._closeBounds.Left + (13f * dpiScale), this._closeBounds.Top + (12f * dpiScale), this._closeBounds.Left + (8f * dpiScale), this._closeBounds.Top + (7f * dpiScale));
               }
            }

            g.SmoothingMode = original;
         }

         // The help icon exists only while HelpRequested has subscribers. The mouse handlers apply
         // the same test.
         if (HelpRequested != null)
         {
            g.DrawIcon(Properties.Resources.Help, this._helpBounds);
         }
      }

      #endregion

      #region Overrides

      protected override void Dispose(bool disposing)
      {
         if (disposing)
            _tip.Dispose();
         base.Dispose(disposing);
      }

      #region Private Methods

      /// <summary>
      /// Override for the OnMouseDown event.
      /// </summary>
      /// <param name="e">The event data for the event.  The location and which button is used for this call.</param>
      protected override void OnMouseDown(MouseEventArgs e)
      {
         if (e.Button == MouseButtons.Left)
         {
            // The close and help hit tests are independent. When the close button is hidden,
            // _helpBounds equals _closeBounds, so only the help area is live.
            if (ShowClose && this._closeBounds.Contains(e.Location))
               this.Closed = !this.Closed;
            if (HelpRequested != null && this._helpBounds.Contains(e.Location))
               this.HelpRequested(null, new HelpEventArgs(e.Location));
         }

         base.OnMouseDown(e);
      }

      /// <summary>
      /// Function handles tracking of mouse movement across the control.  This is used to
      /// show tooltips and to do proper ownerdraw painting of the glyphs.
      /// </summary>
      /// <param name="e">The event data from the OnMouseMove event.</param>
      protected override void OnMouseMove(MouseEventArgs e)
      {
         // Tracked even when ShowClose is false; the highlight is painted only when the button is
         // shown.
         this._isMouseOverClose = this._closeBounds.Contains(e.Location);

         if (ShowClose && this._isMouseOverClose)
         {
            // Active acts as a "tooltip showing" flag, so Show is not called again on every mouse
            // move.
            if (!this._tip.Active)
            {
               this._tip.Show(this.Closed ? "Expand" : "Collapse", this, this._closeBounds.Right, this._closeBounds.Top);
               this._tip.Active = true;
            }
         }
         else if (HelpRequested != null && this._helpBounds.Contains(e.Location))
         {
            if (!this._tip.Active)
            {
               this._tip.Show("Help on this topic", this, this._helpBounds.Right, this._helpBounds.Top);
               this._tip.Active = true;
            }
         }
         else
         {
            this._tip.Hide(this);
            this._tip.Active = false;
         }

         // Only the close area changes on hover, so only that area is redrawn.
         this.Invalidate(this._closeBounds);
         base.OnMouseMove(e);
      }

      /// <summary>
      /// Function handles tracking of when the mouse cursor leaves the control.
      /// It is used to remove the collapse glyph highlight.
      /// </summary>
      /// <param name="e">The event data from the OnMouseLeave.</param>
      protected override void OnMouseLeave(EventArgs e)
      {
         this._isMouseOverClose = false;
         this.Invalidate(this._closeBounds);
         base.OnMouseLeave(e);
      }

      /// <summary>
      /// Set the location of the drawn glyphs
      /// </summary>
      private void PositionGlyphs()
      {
         using Graphics graphics = CreateGraphics();
         float dpiScale = graphics.DpiX / 96;
         // The X position is not DPI-scaled, but the size is. At 96 DPI with a client width of
         // 350, close is (326,2,16,16) and help is (302,2,16,16).
         _closeBounds = new Rectangle(ClientSize.Width - 24, 2, Convert.ToInt32(16 * dpiScale), Convert.ToInt32(16 * dpiScale));
         _helpBounds = _closeBounds;

         // The help icon moves left only to make room for the close button; otherwise it takes the
         // close button's place.
         if (_showClose)
            _helpBounds.Offset(Convert.ToInt32(-24 * dpiScale), 0);
      }
      #endregion
      #endregion
   }
}
