// Stand-in for the DevExpress library's DevExpress.XtraEditors.Popup namespace, written from this
// program's callers: the borderless drop-down form that a popup editor shows under itself.
using System;
using System.Drawing;
using System.Windows.Forms;

namespace DevExpress.XtraEditors.Popup
{
	public enum BlobCloseButtonStyle
	{
		None,
		Caption,
		Glyph
	}

	public class PopupBaseForm : Form
	{
		private readonly PopupBaseEdit ownerEdit;

		public PopupBaseForm(PopupBaseEdit ownerEdit)
		{
			this.ownerEdit = ownerEdit;
			FormBorderStyle = FormBorderStyle.None;
			ShowInTaskbar = false;
			StartPosition = FormStartPosition.Manual;
			KeyPreview = true;
			ControlBox = false;
			MinimizeBox = false;
			MaximizeBox = false;
			Text = string.Empty;
		}

		public PopupBaseEdit OwnerEdit => ownerEdit;

		/// <summary>The value the owner takes when the drop-down closes with acceptance.</summary>
		public virtual object ResultValue => ownerEdit?.EditValue;

		/// <summary>False when the form only shows or edits data of the owner itself.</summary>
		public virtual bool HasResultValue => false;

		/// <summary>Shows the form right under the owner editor.</summary>
		public virtual void ShowPopupForm()
		{
			if (ownerEdit != null)
			{
				Point p = ownerEdit.PointToScreen(new Point(0, ownerEdit.Height));
				Rectangle screen = Screen.FromControl(ownerEdit).WorkingArea;
				if (Width < ownerEdit.Width) Width = ownerEdit.Width;
				if (p.Y + Height > screen.Bottom) p.Y = ownerEdit.PointToScreen(Point.Empty).Y - Height;
				if (p.X + Width > screen.Right) p.X = Math.Max(screen.Left, screen.Right - Width);
				Location = p;
				Form owner = ownerEdit.FindForm();
				if (owner != null && !ReferenceEquals(Owner, owner) && !owner.IsMdiChild) Owner = owner;
			}
			Show();
			Activate();
		}

		public virtual void HidePopupForm()
		{
			Hide();
		}

		protected override void OnDeactivate(EventArgs e)
		{
			base.OnDeactivate(e);
			if (Visible && ownerEdit != null) ownerEdit.ClosePopup(false);
		}

		protected override void OnKeyDown(KeyEventArgs e)
		{
			base.OnKeyDown(e);
			if (e.Handled || ownerEdit == null) return;
			if (e.KeyCode == Keys.Escape)
			{
				ownerEdit.ClosePopup(false);
				e.Handled = true;
			}
			else if (e.KeyCode == Keys.Enter && HasResultValue)
			{
				ownerEdit.ClosePopup(true);
				e.Handled = true;
			}
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			base.OnPaint(e);
			ControlPaint.DrawBorder(e.Graphics, ClientRectangle, SystemColors.ControlDark, ButtonBorderStyle.Solid);
		}
	}

	/// <summary>A drop-down form that a derived class fills with its own controls; it may be resized.</summary>
	public class CustomBlobPopupForm : PopupBaseForm
	{
		private bool allowSizing;

		public CustomBlobPopupForm(PopupBaseEdit ownerEdit)
			: base(ownerEdit)
		{
			Size = new Size(Math.Max(200, ownerEdit?.Width ?? 200), 200);
			Padding = new Padding(1);
		}

		public bool AllowSizing
		{
			get => allowSizing;
			set
			{
				allowSizing = value;
				FormBorderStyle = value ? FormBorderStyle.SizableToolWindow : FormBorderStyle.None;
				ControlBox = false;
				Text = string.Empty;
			}
		}

		public BlobCloseButtonStyle CloseButtonStyle { get; set; } = BlobCloseButtonStyle.Glyph;
	}
}
