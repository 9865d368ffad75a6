/*
 * Hosts a caption and up to two child controls in one row: the caption is painted on the left, the
 * main control sits after it, and an optional second control is pinned to the right edge.
 * ResetControlPosition is the single layout routine; property setters, resizing, dragging and
 * EndInit all funnel into it, while BeginInit/EndInit suppress it during bulk setup such as
 * LoadSubConfig. OnPaint draws the caption, borders and frames around wherever layout placed the
 * children. Mouse handlers let the user drag the caption width or the second control's width, and
 * show a hover hint through a label that is shared by every instance.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Kingdee.BOS.WinForm.Ctrl
{
	public class KDItemContainer : UserControl, IKDControl
	{
		/// <summary>
		/// Same value the constructor assigns to textWidth, so a new container starts with a
		/// 110-pixel caption column.
		/// </summary>
		private const int DefaultLabelWidth = 110;

		/// <summary>
		/// Same number as the literal 30 that layout leaves empty to the right of the main control.
		/// </summary>
		private const int REMARKWIDTH = 30;

		private Control control;

		private Control control2;

		/// <summary>
		/// Caption column width in pixels; 0 means "measure the caption text" wherever the width is
		/// needed.
		/// </summary>
		private int textWidth;

		private Pen linePen;

		private BorderType borderStyle;

		private bool autoHeight;

		private bool drawControlFrame;

		private bool isShowOmitText;

		/// <summary>
		/// True between BeginInit and EndInit; while set, ResetControlPosition does nothing so
		/// several property changes cost only one layout.
		/// </summary>
		private bool initing;

		private KDItemContainer.DragOperatorType operatorType;

		private string hint;

		private string lblTxt;

		private TextFormatFlags textFormat;

		private TextFormatValue textFormatValue;

		/// <summary>
		/// One hint label shared by all instances; it is parented into whichever container's parent
		/// is currently hovered, so only one hint can be visible at a time.
		/// </summary>
		private static Label tipWindow;

		private static Font defaultFont;

		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public LocaleValue LocalText { get; set; }

		public event Control2WidthChangedHandle Control2WidthChanged;

		/// <summary>
		/// Builds the shared hint label with tooltip system colours and the shared default font,
		/// whose face name comes from the resource manager and whose size is 9 points.
		/// </summary>
		static KDItemContainer()
		{
			KDItemContainer.tipWindow = new Label();
			KDItemContainer.tipWindow.AutoSize = true;
			KDItemContainer.tipWindow.BorderStyle = BorderStyle.FixedSingle;
			KDItemContainer.tipWindow.BackColor = Color.FromKnownColor(KnownColor.Info);
			KDItemContainer.tipWindow.ForeColor = Color.FromKnownColor(KnownColor.InfoText);
			KDItemContainer.defaultFont = new Font(Kingdee.BOS.Resource.ResManager.LoadKDString("宋体", "002427030007495", Kingdee.BOS.Resource.SubSystemType.WinForm, new object[0]), 9f);
		}

		public KDItemContainer()
		{
			this.DoubleBuffered = true;
			this.Font = KDItemContainer.defaultFont;
			this.operatorType = KDItemContainer.DragOperatorType.None;
			this.linePen = new Pen(Color.FromArgb(153, 156, 151));
			this.isShowOmitText = false;
			this.autoHeight = true;
			this.drawControlFrame = true;
			this.initing = false;
			this.borderStyle = BorderType.Bounds;
			base.SetStyle(ControlStyles.SupportsTransparentBackColor, true);
			this.textWidth = 110;
			this.lblTxt = this.Name;
			this.TextFormat = TextFormatValue.BottomRight;
		}

		public TextFormatValue TextFormat
		{
			get
			{
				return this.textFormatValue;
			}
			set
			{
				if (this.textFormatValue == value)
				{
					return;
				}
				this.textFormatValue = value;
				// The enum is cast straight to TextFormatFlags, so each TextFormatValue member
				// must carry the numeric value of the flags it stands for.
				this.textFormat = (TextFormatFlags)this.textFormatValue;
				base.Invalidate();
			}
		}

		protected override CreateParams CreateParams
		{
			get
			{
				CreateParams createParams = base.CreateParams;
				// Adds an extra window style bit to those of the base class before the window
				// handle is created.
				createParams.Style |= 33554432;
				return createParams;
			}
		}

		/// <summary>
		/// Text and LabelText are the same value, so designer or binding code that sets Text
		/// changes the caption.
		/// </summary>
		public override string Text
		{
			get
			{
				return this.LabelText;
			}
			set
			{
				this.LabelText = value;
			}
		}

		private Point GetAdjustTipWindowPoint(Point pt)
		{
			// Moves the hint down by half the cursor height.
			pt.Y += base.Cursor.Size.Height / 2;
			return pt;
		}

		public void BeginInit()
		{
			this.initing = true;
		}

		public void EndInit()
		{
			this.initing = false;
			this.ResetControlPosition();
		}

		private void ShowHint(Point pt)
		{
			// Skips work when the hint is already in this container's parent at the requested
			// point.
			if (KDItemContainer.tipWindow.Parent == this.Parent && KDItemContainer.tipWindow.Location == pt)
			{
				return;
			}
			// An explicit hint takes priority; the caption text is shown as a hint only when
			// isShowOmitText is set and no hint exists.
			if (this.hint != null && this.hint != "")
			{
				KDItemContainer.tipWindow.Text = this.hint;
				KDItemContainer.tipWindow.Location = this.GetAdjustTipWindowPoint(pt);
				// The hint goes into the parent's control collection, not this container's, so it
				// is not clipped to the container's bounds.
				this.Parent.Controls.Add(KDItemContainer.tipWindow);
				KDItemContainer.tipWindow.BringToFront();
				return;
			}
			if (this.isShowOmitText)
			{
				KDItemContainer.tipWindow.Text = this.LabelText;
				KDItemContainer.tipWindow.Location = this.GetAdjustTipWindowPoint(pt);
				this.Parent.Controls.Add(KDItemContainer.tipWindow);
				KDItemContainer.tipWindow.BringToFront();
			}
		}

		private void HideHint()
		{
			if (KDItemContainer.tipWindow.Parent != null)
			{
				KDItemContainer.tipWindow.Parent.Controls.Remove(KDItemContainer.tipWindow);
			}
		}

		public BorderType Border
		{
			get
			{
				return this.borderStyle;
			}
			set
			{
				if (this.borderStyle == value)
				{
					return;
				}
				this.borderStyle = value;
				base.Invalidate();
			}
		}

		public string Hint
		{
			get
			{
				return this.hint;
			}
			set
			{
				this.hint = value;
			}
		}

		public bool DrawControlFrame
		{
			get
			{
				return this.drawControlFrame;
			}
			set
			{
				if (this.drawControlFrame == value)
				{
					return;
				}
				this.drawControlFrame = value;
				base.Invalidate();
			}
		}

		public Color BorderColor
		{
			get
			{
				return this.linePen.Color;
			}
			set
			{
				if (this.linePen.Color == value)
				{
					return;
				}
				this.linePen.Color = value;
				// With no border style set the colour change is not repainted immediately.
				if (this.borderStyle != BorderType.None)
				{
					base.Invalidate();
				}
			}
		}

		public Control Control
		{
			get
			{
				return this.control;
			}
			set
			{
				if (this.control == value)
				{
					return;
				}
				// The old control is removed from Controls but not disposed; the caller keeps
				// ownership of it.
				if (this.control != null)
				{
					base.Controls.Remove(this.control);
				}
				this.control = value;
				if (this.control != null)
				{
					base.Controls.Add(this.control);
					// Multi-line editor types of the listed kinds set their own height, so
					// automatic row height is switched off for them.
					if (this.control is KDTextArea || this.control is KDMultiLangBox || this.control is KDRichEdit || this.control is KDLargeTextField)
					{
						this.AutoHeight = false;
					}
				}
				this.ResetControlPosition();
			}
		}

		public Control Control2
		{
			get
			{
				return this.control2;
			}
			set
			{
				if (this.control2 == value)
				{
					return;
				}
				if (this.control2 != null)
				{
					base.Controls.Remove(this.control2);
				}
				this.control2 = value;
				if (this.control2 != null)
				{
					base.Controls.Add(this.control2);
				}
				this.ResetControlPosition();
			}
		}

		public int Control2Width
		{
			get
			{
				if (this.control2 == null)
				{
					return 0;
				}
				return this.control2.Width;
			}
			set
			{
				if (this.control2 != null)
				{
					if (this.control2.Width == value)
					{
						return;
					}
					// The previous width is passed to Control2WidthChanged listeners before layout
					// runs again.
					int num = this.control2.Width;
					this.control2.Width = value;
					this.FireControl2WidthChanged(num);
					this.ResetControlPosition();
				}
			}
		}

		public bool AutoHeight
		{
			get
			{
				return this.autoHeight;
			}
			set
			{
				if (this.autoHeight == value)
				{
					return;
				}
				this.autoHeight = value;
				this.ResetHeight();
			}
		}

		public int LabelWidth
		{
			get
			{
				return this.textWidth;
			}
			set
			{
				if (value < 0)
				{
					value = 0;
				}
				// Widths wider than the current client area are ignored rather than clamped, so
				// Width must be set before LabelWidth, as LoadSubConfig does.
				if (value > base.ClientSize.Width || this.textWidth == value)
				{
					return;
				}
				this.textWidth = value;
				this.ResetControlPosition();
			}
		}

		public string LabelText
		{
			get
			{
				return this.lblTxt;
			}
			set
			{
				if (this.lblTxt == value)
				{
					return;
				}
				this.lblTxt = value;
				// With a measured caption column the layout depends on the text, so the controls
				// are repositioned instead of only repainting.
				if (this.textWidth == 0)
				{
					this.ResetControlPosition();
					return;
				}
				// Check boxes and radio buttons show the caption as their own text instead of
				// having it painted by the container.
				if (this.control is KDCheckBox || this.control is KDRadioButton)
				{
					this.control.Text = this.lblTxt;
				}
				base.Invalidate();
			}
		}

		/// <summary>
		/// Returns the caption width actually used: the fixed width, or for 0 or below the measured
		/// text width plus 1 pixel.
		/// </summary>
		public int RealLabelWidth
		{
			get
			{
				int num = this.textWidth;
				if (this.textWidth <= 0)
				{
					Graphics graphics = base.CreateGraphics();
					num = (int)graphics.MeasureString(this.LabelText, this.Font).Width + 1;
					graphics.Dispose();
				}
				return num;
			}
		}

		private void FireControl2WidthChanged(int oldWidth)
		{
			if (this.Control2WidthChanged != null)
			{
				this.Control2WidthChanged(this, new Control2WidthChangedArgs(oldWidth));
			}
		}

		/// <summary>
		/// Computes child bounds right to left: the second control is anchored at the right edge,
		/// then the main control fills from the caption column to just before it, less 30 pixels.
		/// Example with Width 300, frame on, caption 110 and Control2 width 50: usableRight is 298,
		/// Control2 gets X 248 and width 50, usableRight drops to 245, and Control gets X 110 and
		/// width 245-110-30=105.
		/// </summary>
		private void ResetControlPosition()
		{
			if (this.control == null && this.control2 == null)
			{
				return;
			}
			if (this.initing)
			{
				return;
			}
			// These control types fill the whole container minus a 1-pixel margin and take the
			// caption as their text, with no caption column.
			if (this.control is KDCheckBox || this.control is KDRadioButton || this.control is KDPicture)
			{
				this.control.Left = 1;
				this.control.Height = base.Height - 2;
				this.control.Top = (base.Height - this.control.Height) / 2;
				this.control.Width = base.Width - 2;
				this.control.Text = this.LabelText;
				return;
			}
			int num = this.textWidth;
			Rectangle bounds = (this.control != null) ? this.control.Bounds : Rectangle.Empty;
			Rectangle secondaryBounds = (this.control2 != null) ? this.control2.Bounds : Rectangle.Empty;
			if (num == 0)
			{
				using (Graphics graphics = base.CreateGraphics())
				{
					num = (int)graphics.MeasureString(this.LabelText, this.Font).Width + 2;
				}
			}
			int usableRight = this.drawControlFrame ? (base.Width - 2) : base.Width;
			if (this.control2 != null)
			{
				int control2Left = usableRight - this.control2.Width;
				// The second control never starts left of the caption column; if it would, it is
				// shrunk instead.
				secondaryBounds.X = ((control2Left < num) ? num : control2Left);
				secondaryBounds.Width = usableRight - secondaryBounds.X;
				// Leaves a 3-pixel gap for the frame lines when frames are drawn, otherwise 1
				// pixel.
				usableRight = (this.drawControlFrame ? (secondaryBounds.Left - 3) : (secondaryBounds.Left - 1));
			}
			if (this.control != null)
			{
				bounds.X = num;
				int controlWidth = usableRight - num - 30;
				// A narrow container gives the main control zero width instead of a negative one.
				if (controlWidth < 0)
				{
					controlWidth = 0;
				}
				bounds.Width = controlWidth;
			}
			if (!this.autoHeight)
			{
				int y;
				int controlHeight;
				if (this.borderStyle == BorderType.Bounds || this.drawControlFrame)
				{
					y = 1;
					controlHeight = base.Height - 2;
				}
				else
				{
					y = 0;
					controlHeight = base.Height;
				}
				bounds.Y = y;
				bounds.Height = controlHeight;
				secondaryBounds.Y = y;
				secondaryBounds.Height = controlHeight;
			}
			else
			{
				// With auto height only Y is set here; ResetHeight resizes the container to fit
				// the tallest child instead of stretching the children.
				bounds.Y = ((this.borderStyle != BorderType.Bounds && !this.drawControlFrame) ? 0 : 1);
				secondaryBounds.Y = ((this.borderStyle != BorderType.Bounds && !this.drawControlFrame) ? 0 : 1);
				this.ResetHeight();
			}
			if (this.control != null)
			{
				this.control.Bounds = bounds;
				if (this.control.Height != bounds.Height)
				{
					// Some controls refuse the requested height, so they are centred vertically
					// instead.
					this.control.Top = (base.Height - this.control.Height) / 2;
				}
			}
			if (this.control2 != null)
			{
				int width = this.control2.Width;
				this.control2.Bounds = secondaryBounds;
				if (this.control2.Height != secondaryBounds.Height)
				{
					this.control2.Top = (base.Height - this.control2.Height) / 2;
				}
				// Layout may change the second control's width, for example when it collides with
				// the caption column, and listeners are told in that case too.
				if (width != this.control2.Width)
				{
					this.FireControl2WidthChanged(width);
				}
			}
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			base.OnPaint(e);
			// Check boxes and radio buttons draw their own caption, so no caption or frame is
			// painted for them.
			if (this.control is KDCheckBox || this.control is KDRadioButton)
			{
				return;
			}
			Graphics graphics = e.Graphics;
			int num = this.textWidth;
			if (this.textWidth == 0)
			{
				num = (int)graphics.MeasureString(this.LabelText, this.Font).Width + 1;
			}
			Rectangle rectangle = new Rectangle(new Point(0, 0), new Size(num, base.Height));
			SolidBrush solidBrush = new SolidBrush(this.ForeColor);
			if (this.borderStyle == BorderType.Bounds && this.Controls.Count > 0)
			{
				// The caption rectangle is aligned vertically with the first child control so
				// bottom-aligned text lines up with the editor's text.
				int captionBottom = this.drawControlFrame ? this.Controls[0].Bounds.Bottom : (this.Controls[0].Bounds.Bottom - 1);
				rectangle.Y = captionBottom - this.Controls[0].Height;
				rectangle.Height = captionBottom - rectangle.Y;
				// Keeps 6 pixels between the caption text and the vertical separator line.
				rectangle.Width -= 6;
				if ((this.textFormat & TextFormatFlags.Bottom) != TextFormatFlags.Default)
				{
					rectangle.Height--;
				}
				TextRenderer.DrawText(e.Graphics, this.LabelText, this.Font, rectangle, this.ForeColor, this.textFormat);
				if (this.Controls.Count != 0)
				{
					// The vertical separator sits one pixel left of the first child, between
					// caption and editor.
					int separatorX = this.Controls[0].Bounds.Left - 1;
					graphics.DrawLine(this.linePen, separatorX, 0, separatorX, base.Height);
				}
			}
			else if (this.borderStyle == BorderType.UnderLine && this.Controls.Count > 0)
			{
				int underlineY = this.drawControlFrame ? this.Controls[0].Bounds.Bottom : (this.Controls[0].Bounds.Bottom - 1);
				rectangle.Y = underlineY - this.Controls[0].Height;
				rectangle.Height = underlineY - rectangle.Y;
				if ((this.textFormat & TextFormatFlags.Bottom) != TextFormatFlags.Default)
				{
					rectangle.Height--;
				}
				TextRenderer.DrawText(e.Graphics, this.LabelText, this.Font, rectangle, this.ForeColor, this.textFormat);
				// The underline runs under the caption column only, from x 2 to the caption width.
				graphics.DrawLine(this.linePen, this.ClientRectangle.X + 2, underlineY, this.ClientRectangle.X + num, underlineY);
			}
			if (this.drawControlFrame)
			{
				if (this.control != null && this.control2 != null)
				{
					Rectangle bounds = this.control.Bounds;
					Rectangle secondaryArea = this.control2.Bounds;
					// Fills the gap between the two controls with the first child's background so
					// the pair looks like one field.
					Rectangle rect = new Rectangle(bounds.Right, bounds.Top, secondaryArea.Left - bounds.Right, bounds.Bottom - bounds.Top);
					SolidBrush controlBackBrush = new SolidBrush((this.Controls.Count == 0) ? Color.White : this.Controls[0].BackColor);
					graphics.FillRectangle(controlBackBrush, rect);
					controlBackBrush.Dispose();
					bounds.Inflate(1, 1);
					secondaryArea.Inflate(1, 1);
					bounds.Height--;
					secondaryArea.Height--;
					graphics.DrawLine(this.linePen, bounds.Left, bounds.Y, bounds.Right, bounds.Y);
					graphics.DrawLine(this.linePen, bounds.Left, bounds.Bottom, bounds.Right, bounds.Bottom);
					graphics.DrawLine(this.linePen, bounds.Left, bounds.Y, bounds.Left, bounds.Bottom);
					Pen pen = new Pen(Color.FromArgb(207, 208, 205));
					// A lighter short line divides the two controls instead of a full frame edge,
					// leaving 3 pixels top and bottom.
					graphics.DrawLine(pen, bounds.Right, bounds.Top + 3, bounds.Right, bounds.Bottom - 3);
					pen.Dispose();
					graphics.DrawLine(this.linePen, secondaryArea.Left - 1, secondaryArea.Y, secondaryArea.Right, secondaryArea.Y);
					graphics.DrawLine(this.linePen, secondaryArea.Right, secondaryArea.Y, secondaryArea.Right, secondaryArea.Bottom);
					graphics.DrawLine(this.linePen, secondaryArea.Right, secondaryArea.Bottom, secondaryArea.Left - 1, secondaryArea.Bottom);
				}
				else if (this.control != null)
				{
					Rectangle controlFrame = this.control.Bounds;
					controlFrame.Inflate(1, 1);
					controlFrame.Height--;
					graphics.DrawRectangle(this.linePen, controlFrame);
				}
				else if (this.control2 != null)
				{
					Rectangle secondaryFrame = this.control2.Bounds;
					secondaryFrame.Inflate(1, 1);
					secondaryFrame.Height--;
					graphics.DrawRectangle(this.linePen, secondaryFrame);
				}
			}
			solidBrush.Dispose();
		}

		protected override void OnSizeChanged(EventArgs e)
		{
			base.OnSizeChanged(e);
			this.ResetControlPosition();
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				// Only the pen created per instance is released here; the shared hint label and
				// font belong to the class.
				this.linePen.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Sets the container height from the tallest child, with a floor of 19 pixels, plus room
		/// for borders. Example: children of 20 and 15 pixels with Bounds border give 20+2=22; with
		/// only an underline it is 21.
		/// </summary>
		private void ResetHeight()
		{
			if (!this.autoHeight || this.Controls.Count == 0)
			{
				return;
			}
			int num = -1;
			foreach (Control control in this.Controls)
			{
				if (control.Height > num)
				{
					num = control.Height;
				}
				if (num < 19)
				{
					num = 19;
				}
			}
			if (this.borderStyle == BorderType.Bounds || this.drawControlFrame)
			{
				base.Height = num + 2;
				return;
			}
			if (this.borderStyle == BorderType.UnderLine)
			{
				base.Height = num + 1;
				return;
			}
			base.Height = num;
		}

		protected override void OnMouseDown(MouseEventArgs e)
		{
			base.OnMouseDown(e);
			if (e.Button == MouseButtons.Left)
			{
				if (this.control2 != null)
				{
					int num = this.control2.Bounds.Left - 2;
					// The grip is a 3-pixel band centred 2 pixels left of the second control.
					if (e.X >= num - 1 && e.X <= num + 1)
					{
						base.Capture = true;
						this.operatorType = KDItemContainer.DragOperatorType.Control2Width;
					}
				}
				// Checked after the second control's grip, so if both bands overlap the
				// caption-width drag wins.
				if (this.control != null)
				{
					int controlGripX = this.control.Bounds.Left - 2;
					if (e.X >= controlGripX - 1 && e.X <= controlGripX + 1)
					{
						base.Capture = true;
						this.operatorType = KDItemContainer.DragOperatorType.LabelWidth;
					}
				}
			}
		}

		protected override void OnMouseMove(MouseEventArgs e)
		{
			Cursor cursor = null;
			if (e.Button == MouseButtons.Left)
			{
				if (this.operatorType == KDItemContainer.DragOperatorType.Control2Width)
				{
					Rectangle bounds = this.control2.Bounds;
					int right = bounds.Right;
					int num = right - e.X;
					// New width is the fixed right edge minus the mouse X, never below 1; with
					// right 298 and mouse at 240 the width becomes 58.
					this.Control2Width = ((num > 0) ? num : 1);
					this.ResetControlPosition();
					base.Invalidate();
					cursor = Cursors.SizeWE;
				}
				else if (this.operatorType == KDItemContainer.DragOperatorType.LabelWidth)
				{
					// Writes the field directly, so a drag skips the client-width limit of the
					// LabelWidth setter.
					this.textWidth = ((e.X > 0) ? e.X : 0);
					this.ResetControlPosition();
					base.Invalidate();
					cursor = Cursors.SizeWE;
				}
			}
			else if (e.Button == MouseButtons.None)
			{
				if (this.control2 != null)
				{
					int control2HoverX = this.control2.Bounds.Left - 2;
					if (e.X >= control2HoverX - 1 && e.X <= control2HoverX + 1)
					{
						cursor = Cursors.SizeWE;
					}
				}
				if (this.control != null)
				{
					int controlHoverX = this.control.Bounds.Left - 2;
					if (e.X >= controlHoverX - 1 && e.X <= controlHoverX + 1)
					{
						cursor = Cursors.SizeWE;
					}
				}
				// The hint is only placed while it is not already in this parent; mouse
				// coordinates are shifted by the container's location into parent coordinates.
				if (KDItemContainer.tipWindow.Parent != this.Parent)
				{
					Rectangle containerBounds = this.Bounds;
					this.ShowHint(new Point(containerBounds.Left + e.X, containerBounds.Top + e.Y));
				}
			}
			this.Cursor = ((cursor != null) ? cursor : Cursors.Arrow);
			base.OnMouseMove(e);
		}

		protected override void OnMouseUp(MouseEventArgs e)
		{
			base.OnMouseUp(e);
			// Ends any drag and releases mouse capture taken in OnMouseDown.
			base.Capture = false;
			this.operatorType = KDItemContainer.DragOperatorType.None;
			this.Cursor = Cursors.Arrow;
		}

		protected override void OnMouseLeave(EventArgs e)
		{
			this.Cursor = Cursors.Arrow;
			this.HideHint();
			base.OnMouseLeave(e);
		}

		/// <summary>
		/// Reads labelText, optional width, labelWidth and the nested item definition, from which
		/// the factory builds the main control; all of it happens inside BeginInit/EndInit so
		/// layout runs once at the end.
		/// </summary>
		public virtual void LoadSubConfig(Kingdee.BOS.JSON.JSONObject config)
		{
			this.BeginInit();
			this.LabelText = config["labelText"].ToString();
			if (config.ContainsKey("width"))
			{
				this.Width = config.GetInt("width");
			}
			this.LabelWidth = config.GetInt("labelWidth");
			this.Control = KDControlFactory.GetInstance().CreateControl((Kingdee.BOS.JSON.JSONObject)config["item"]);
			// Editor borders are removed because the container draws its own frame around the
			// control.
			if (this.Control is DevExpress.XtraEditors.BaseEdit)
			{
				((DevExpress.XtraEditors.BaseEdit)this.Control).BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
			}
			if (config.ContainsKey("autoheight"))
			{
				// Assigns the field directly, so ResetHeight does not run here; an explicit height
				// is only applied when auto height is off.
				this.autoHeight = config.GetBool("autoheight");
				if (config.ContainsKey("height") && !this.AutoHeight)
				{
					this.Height = config.GetInt("height");
					if (this.Control is DevExpress.XtraEditors.BaseEdit)
					{
						((DevExpress.XtraEditors.BaseEdit)this.Control).Properties.AutoHeight = false;
					}
					this.Control.Height = this.Height;
				}
			}
			this.EndInit();
		}

		public Control GetControl()
		{
			return this;
		}

		private enum DragOperatorType
		{
			None,
			LabelWidth,
			Control2Width
		}
	}
}
