// Stand-in for the DevExpress printing library's preview form, written from this program's callers:
// a form that shows the printing system's pages in the Windows Forms print preview control.
using System;
using System.Drawing.Printing;
using System.Windows.Forms;

namespace DevExpress.XtraPrinting.Preview
{
	/// <summary>The page view of a preview form.</summary>
	public class PrintControl : PrintPreviewControl
	{
		public bool ShowPageMargins { get; set; } = true;

		public PrintingSystem PrintingSystem { get; set; }
	}

	/// <summary>
	/// The toolbar offers only Print and Close. The DevExpress preview form also has export, zoom,
	/// page navigation and search commands, and none of these are here.
	/// </summary>
	public class PrintPreviewFormEx : Form
	{
		private readonly PrintingSystem ps;
		private PrintDocument document;

		public PrintPreviewFormEx()
			: this(null)
		{
		}

		public PrintPreviewFormEx(PrintingSystem ps)
		{
			this.ps = ps;
			Text = "Preview";
			Width = 900;
			Height = 700;
			StartPosition = FormStartPosition.CenterScreen;
			PrintControl = new PrintControl { Dock = DockStyle.Fill, PrintingSystem = ps, AutoZoom = true };
			ToolStrip bar = new ToolStrip { Dock = DockStyle.Top };
			bar.Items.Add(new ToolStripButton("Print", null, (s, e) => PrintWithDialog()) { Name = "Print" });
			bar.Items.Add(new ToolStripButton("Close", null, (s, e) => Close()) { Name = "Close" });
			Controls.Add(PrintControl);
			Controls.Add(bar);
		}

		public PrintControl PrintControl { get; private set; }

		public PrintingSystem PrintingSystem => ps;

		protected override void OnShown(EventArgs e)
		{
			base.OnShown(e);
			if (ps == null) return;
			bool print = ps.GetCommandVisibility(PrintingSystemCommand.Print) != CommandVisibility.None;
			foreach (ToolStripItem item in Controls.OfType<ToolStrip>()[0].Items)
			{
				if (item.Name == "Print") item.Visible = print;
			}
			document?.Dispose();
			document = ps.CreatePreviewDocument();
			PrintControl.Document = document;
		}

		private void PrintWithDialog()
		{
			ps?.PrintDlg();
		}

		protected override void OnFormClosed(FormClosedEventArgs e)
		{
			base.OnFormClosed(e);
			PrintControl.Document = null;
			document?.Dispose();
			document = null;
		}
	}

	internal static class ControlCollectionExtensions
	{
		public static System.Collections.Generic.List<T> OfType<T>(this Control.ControlCollection controls)
		{
			System.Collections.Generic.List<T> list = new System.Collections.Generic.List<T>();
			foreach (Control c in controls)
			{
				if (c is T t) list.Add(t);
			}
			return list;
		}
	}
}
