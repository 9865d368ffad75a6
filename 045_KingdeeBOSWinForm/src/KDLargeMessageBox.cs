/*
 * Shows a modal message dialog that sizes itself to the length of its text, and reuses one lazily
 * created static form for every call. Each Show overload falls through to the four-argument one.
 * That overload sets the caption, picks button captions and visibility, fills the read-only
 * message box and resizes the form. It then shows the form modally and translates the button
 * outcome. The click handlers write their result to that shared instance and close it, so the
 * dialog's state lives in static fields between calls.
 */
using DevExpress.XtraEditors;
using Kingdee.BOS.Resource;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Text;
using System.Windows.Forms;

namespace Kingdee.BOS.WinForm
{
	public class KDLargeMessageBox : frmBase
	{
		private IContainer components;

		private System.Windows.Forms.Panel panel1;

		private System.Windows.Forms.Panel panel2;

		private System.Windows.Forms.FlowLayoutPanel flowLayoutPanel1;

		private SimpleButton btnOK;

		private SimpleButton btnNo;

		private SimpleButton btnCancel;

		private System.Windows.Forms.TextBox lbMessage;

		/// <summary>
		/// Single shared dialog, created on the first Show and kept afterwards; the click handlers
		/// act on this field rather than on the sender.
		/// </summary>
		private static KDLargeMessageBox _kdMsgBox;

		public static DialogResult Show(string msg)
		{
			return KDLargeMessageBox.Show(msg, MessageBoxButtons.OK);
		}

		public static DialogResult Show(string msg, string caption)
		{
			return KDLargeMessageBox.Show(msg, caption, MessageBoxButtons.OK);
		}

		/// <summary>
		/// The default caption is loaded from the localized string resources by its key before
		/// delegating.
		/// </summary>
		public static DialogResult Show(string msg, MessageBoxButtons buttons)
		{
			string caption = ResManager.LoadKDString("星河提示", "002427030007486", SubSystemType.Form);
			return KDLargeMessageBox.Show(msg, caption, buttons);
		}

		/// <summary>
		/// Whatever a previous call set on the shared form stays unless this sequence overwrites
		/// it, so caption, buttons, text and size are all set again on every call.
		/// </summary>
		public static DialogResult Show(string msg, string caption, MessageBoxButtons buttons)
		{
			if (KDLargeMessageBox._kdMsgBox == null)
			{
				KDLargeMessageBox._kdMsgBox = new KDLargeMessageBox();
			}
			KDLargeMessageBox._kdMsgBox.Text = caption;
			KDLargeMessageBox.InitForm(KDLargeMessageBox._kdMsgBox, buttons);
			KDLargeMessageBox._kdMsgBox.lbMessage.Text = msg;
			KDLargeMessageBox.MsgResize(KDLargeMessageBox._kdMsgBox, msg, buttons);
			// ShowDialog blocks until a click handler closes the form; its raw OK, No or Cancel
			// result is then mapped for the requested layout.
			return KDLargeMessageBox.ReturnResult(KDLargeMessageBox._kdMsgBox.ShowDialog(), buttons);
		}

		/// <summary>
		/// The OK button doubles as Yes, so yes/no layouts relabel it instead of using a separate
		/// button, and btnNo is shown only for those layouts.
		/// </summary>
		private static void InitForm(KDLargeMessageBox kdMsgBox, MessageBoxButtons buttons)
		{
			switch (buttons)
			{
			case MessageBoxButtons.OK:
				kdMsgBox.btnOK.Text = ResManager.LoadKDString("确定", "002479030019696", SubSystemType.Form);
				kdMsgBox.btnOK.Visible = true;
				kdMsgBox.btnNo.Visible = false;
				kdMsgBox.btnCancel.Visible = false;
				break;
			case MessageBoxButtons.OKCancel:
				kdMsgBox.btnOK.Text = ResManager.LoadKDString("确定", "002479030019696", SubSystemType.Form);
				kdMsgBox.btnCancel.Text = ResManager.LoadKDString("取消", "002479030015244", SubSystemType.Form);
				kdMsgBox.btnOK.Visible = true;
				kdMsgBox.btnNo.Visible = false;
				kdMsgBox.btnCancel.Visible = true;
				break;
			case MessageBoxButtons.AbortRetryIgnore:
			case MessageBoxButtons.RetryCancel:
				break;
			case MessageBoxButtons.YesNo:
				kdMsgBox.btnOK.Text = ResManager.LoadKDString("是", "002057030011272", SubSystemType.Form);
				kdMsgBox.btnNo.Text = ResManager.LoadKDString("否", "002057030011275", SubSystemType.Form);
				kdMsgBox.btnOK.Visible = true;
				kdMsgBox.btnNo.Visible = true;
				kdMsgBox.btnCancel.Visible = false;
				break;
			case MessageBoxButtons.YesNoCancel:
				kdMsgBox.btnOK.Text = ResManager.LoadKDString("是", "002057030011272", SubSystemType.Form);
				kdMsgBox.btnNo.Text = ResManager.LoadKDString("否", "002057030011275", SubSystemType.Form);
				kdMsgBox.btnCancel.Text = ResManager.LoadKDString("取消", "002479030015244", SubSystemType.Form);
				kdMsgBox.btnOK.Visible = true;
				kdMsgBox.btnNo.Visible = true;
				kdMsgBox.btnCancel.Visible = true;
				break;
			default:
				return;
			}
		}

		/// <summary>
		/// Chooses one of three size bands by the encoded byte count, estimating line count from
		/// how many characters are wide and how many narrow.
		/// </summary>
		private static void MsgResize(KDLargeMessageBox kdMsgBox, string msg, MessageBoxButtons buttons)
		{
			// With a double-byte encoding a wide character counts as two bytes, so below bytes
			// minus characters gives the wide count and twice characters minus bytes the narrow
			// count.
			byte[] bytes = Encoding.Default.GetBytes(msg);
			int num = 1;
			// Short text: width grows 9 per byte, e.g. 12 bytes gives 118, then is raised to the
			// buttons' minimum width or else to at least 150, with a fixed height of 150.
			if (bytes.Length < 60)
			{
				kdMsgBox.Width = bytes.Length * 9 + 10;
				int buttonsMinWidth = KDLargeMessageBox.MinWidth(kdMsgBox, buttons);
				if (kdMsgBox.Width < buttonsMinWidth)
				{
					kdMsgBox.Width = buttonsMinWidth;
				}
				else if (kdMsgBox.Width < 150)
				{
					kdMsgBox.Width = 150;
				}
				kdMsgBox.Height = 150;
				return;
			}
			if (bytes.Length < 1000)
			{
				kdMsgBox.Width = 560;
				// Example: 100 characters, 40 of them wide, give 140 bytes; rows = 40/34 + 60/66 =
				// 1 + 0 = 1, so the height is 1*18+130 = 148.
				num = (bytes.Length - msg.Length) / 34 + (2 * msg.Length - bytes.Length) / 66;
				kdMsgBox.Height = num * 18 + 130;
				return;
			}
			// 1000 bytes or more use a 900-wide form with more characters per row, e.g. 1000 wide
			// characters give 1000/55 = 18 rows and height 454.
			kdMsgBox.Width = 900;
			num = (bytes.Length - msg.Length) / 55 + (2 * msg.Length - bytes.Length) / 111;
			kdMsgBox.Height = num * 18 + 130;
		}

		/// <summary>
		/// OK layouts pass the result through; yes/no layouts turn OK from the relabelled button
		/// into Yes and pass No or Cancel through; every other layout yields None.
		/// </summary>
		private static DialogResult ReturnResult(DialogResult result, MessageBoxButtons buttons)
		{
			MessageBoxButtons messageBoxButtons = buttons;
			switch (messageBoxButtons)
			{
			case MessageBoxButtons.AbortRetryIgnore:
				return DialogResult.None;
			case MessageBoxButtons.OK:
			case MessageBoxButtons.OKCancel:
				return result;
			case MessageBoxButtons.RetryCancel:
				return DialogResult.None;
			default:
				if (messageBoxButtons != MessageBoxButtons.YesNo && messageBoxButtons != MessageBoxButtons.YesNoCancel)
				{
					return DialogResult.None;
				}
				if (result == DialogResult.OK)
				{
					return DialogResult.Yes;
				}
				return result;
			}
		}

		/// <summary>
		/// Sums the OK button's left edge, the widths of the buttons counted for the layout and a
		/// fixed margin, e.g. Left 20 and width 75 for OK only gives 20+75+80 = 175.
		/// </summary>
		private static int MinWidth(KDLargeMessageBox kdMsgBox, MessageBoxButtons buttons)
		{
			int num = kdMsgBox.btnOK.Left;
			switch (buttons)
			{
			case MessageBoxButtons.OK:
				num = num + kdMsgBox.btnOK.Width + 80;
				break;
			case MessageBoxButtons.OKCancel:
			case MessageBoxButtons.YesNo:
			case MessageBoxButtons.RetryCancel:
				num = num + kdMsgBox.btnOK.Width + kdMsgBox.btnCancel.Width + 100;
				break;
			case MessageBoxButtons.AbortRetryIgnore:
			case MessageBoxButtons.YesNoCancel:
				num = num + kdMsgBox.btnOK.Width + kdMsgBox.btnNo.Width + kdMsgBox.btnCancel.Width + 80;
				break;
			default:
				num = num + kdMsgBox.btnOK.Width + kdMsgBox.btnNo.Width + kdMsgBox.btnCancel.Width + 80;
				break;
			}
			return num;
		}

		private KDLargeMessageBox()
		{
			this.InitializeComponent();
		}

		private void KDMessageBox_Load(object sender, EventArgs e)
		{
		}

		/// <summary>
		/// This OK result is remapped to Yes by ReturnResult when the dialog shows a yes/no layout.
		/// </summary>
		private void btnOK_Click(object sender, EventArgs e)
		{
			KDLargeMessageBox._kdMsgBox.DialogResult = DialogResult.OK;
			KDLargeMessageBox._kdMsgBox.Close();
		}

		private void btnNo_Click(object sender, EventArgs e)
		{
			KDLargeMessageBox._kdMsgBox.DialogResult = DialogResult.No;
			KDLargeMessageBox._kdMsgBox.Close();
		}

		private void btnCancel_Click(object sender, EventArgs e)
		{
			KDLargeMessageBox._kdMsgBox.DialogResult = DialogResult.Cancel;
			KDLargeMessageBox._kdMsgBox.Close();
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && this.components != null)
			{
				this.components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Fonts, positions and sizes come from the form's resource file; the message sits in a
		/// borderless read-only TextBox, so its text can be selected and copied.
		/// </summary>
		private void InitializeComponent()
		{
			ComponentResourceManager componentResourceManager = new ComponentResourceManager(typeof(KDLargeMessageBox));
			this.btnOK = new SimpleButton();
			this.btnNo = new SimpleButton();
			this.btnCancel = new SimpleButton();
			this.panel1 = new System.Windows.Forms.Panel();
			this.flowLayoutPanel1 = new System.Windows.Forms.FlowLayoutPanel();
			this.panel2 = new System.Windows.Forms.Panel();
			this.lbMessage = new System.Windows.Forms.TextBox();
			this.panel1.SuspendLayout();
			this.flowLayoutPanel1.SuspendLayout();
			this.panel2.SuspendLayout();
			base.SuspendLayout();
			this.btnOK.Appearance.Font = (Font)componentResourceManager.GetObject("btnOK.Appearance.Font");
			this.btnOK.Appearance.Options.UseFont = true;
			componentResourceManager.ApplyResources(this.btnOK, "btnOK");
			this.btnOK.Name = "btnOK";
			this.btnOK.Click += new EventHandler(this.btnOK_Click);
			this.btnNo.Appearance.Font = (Font)componentResourceManager.GetObject("btnNo.Appearance.Font");
			this.btnNo.Appearance.Options.UseFont = true;
			componentResourceManager.ApplyResources(this.btnNo, "btnNo");
			this.btnNo.Name = "btnNo";
			this.btnNo.Click += new EventHandler(this.btnNo_Click);
			this.btnCancel.Appearance.Font = (Font)componentResourceManager.GetObject("btnCancel.Appearance.Font");
			this.btnCancel.Appearance.Options.UseFont = true;
			componentResourceManager.ApplyResources(this.btnCancel, "btnCancel");
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.Click += new EventHandler(this.btnCancel_Click);
			this.panel1.Controls.Add(this.flowLayoutPanel1);
			componentResourceManager.ApplyResources(this.panel1, "panel1");
			this.panel1.Name = "panel1";
			this.flowLayoutPanel1.Controls.Add(this.btnCancel);
			this.flowLayoutPanel1.Controls.Add(this.btnNo);
			this.flowLayoutPanel1.Controls.Add(this.btnOK);
			componentResourceManager.ApplyResources(this.flowLayoutPanel1, "flowLayoutPanel1");
			this.flowLayoutPanel1.Name = "flowLayoutPanel1";
			componentResourceManager.ApplyResources(this.panel2, "panel2");
			this.panel2.Controls.Add(this.lbMessage);
			this.panel2.Name = "panel2";
			this.lbMessage.BackColor = System.Drawing.SystemColors.ControlLightLight;
			this.lbMessage.BorderStyle = BorderStyle.None;
			this.lbMessage.Cursor = Cursors.Default;
			componentResourceManager.ApplyResources(this.lbMessage, "lbMessage");
			this.lbMessage.Name = "lbMessage";
			this.lbMessage.ReadOnly = true;
			componentResourceManager.ApplyResources(this, "$this");
			base.AutoScaleMode = AutoScaleMode.Font;
			base.Controls.Add(this.panel2);
			base.Controls.Add(this.panel1);
			base.FormBorderStyle = FormBorderStyle.FixedSingle;
			base.MaximizeBox = false;
			base.MinimizeBox = false;
			base.Name = "KDExMessageBox";
			base.Load += new EventHandler(this.KDMessageBox_Load);
			this.panel1.ResumeLayout(false);
			this.flowLayoutPanel1.ResumeLayout(false);
			this.panel2.ResumeLayout(false);
			this.panel2.PerformLayout();
			base.ResumeLayout(false);
		}
	}
}
