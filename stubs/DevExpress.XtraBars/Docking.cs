// Stand-in for the DevExpress library's DevExpress.XtraBars.Docking namespace, written from this
// program's callers: a dock panel is a titled panel that can be closed, telling its listeners when.
using System;
using System.Drawing;
using System.Windows.Forms;

namespace DevExpress.XtraBars.Docking
{
	public class DockPanelEventArgs : EventArgs
	{
		public DockPanelEventArgs(DockPanel panel)
		{
			Panel = panel;
		}

		public DockPanel Panel { get; }
	}

	public delegate void DockPanelEventHandler(object sender, DockPanelEventArgs e);

	/// <summary>A panel with a caption bar; Close hides it and raises ClosedPanel.</summary>
	public class DockPanel : Panel
	{
		private readonly Label caption;

		public DockPanel()
		{
			caption = new Label { Dock = DockStyle.Top, Height = 20, TextAlign = ContentAlignment.MiddleLeft, BackColor = SystemColors.ActiveCaption, ForeColor = SystemColors.ActiveCaptionText };
			Controls.Add(caption);
		}

		public override string Text
		{
			get => base.Text;
			set
			{
				base.Text = value;
				caption.Text = value;
			}
		}

		public event DockPanelEventHandler ClosedPanel;

		public void Close()
		{
			Hide();
			ClosedPanel?.Invoke(this, new DockPanelEventArgs(this));
		}
	}
}

namespace DevExpress.XtraBars.Docking2010.Views
{
	// The callers import this namespace without naming any of its types; the marker lets the
	// using directive resolve.
	internal static class NamespaceMarker
	{
	}
}
