// Stand-in for the DevExpress library's DevExpress.Utils.Drawing and DevExpress.LookAndFeel
// namespaces, written from this program's callers: the paint arguments of a group panel and the
// look-and-feel settings of a form.
using System.Drawing;

namespace DevExpress.Utils.Drawing
{
	/// <summary>What a painter needs to draw one object: the graphics, the bounds and the caption.</summary>
	public class ObjectInfoArgs
	{
		public Graphics Graphics { get; set; }

		public Rectangle Bounds { get; set; }
	}

	public class GroupObjectInfoArgs : ObjectInfoArgs
	{
		public string Caption { get; set; }

		public bool ShowCaption { get; set; }
	}
}

namespace DevExpress.LookAndFeel
{
	public enum LookAndFeelStyle
	{
		Flat,
		UltraFlat,
		Style3D,
		Office2003,
		Skin
	}

	/// <summary>The skin name and style a control asks for; the Windows Forms look is kept.</summary>
	public class UserLookAndFeel
	{
		public string SkinName { get; set; } = string.Empty;

		public LookAndFeelStyle Style { get; set; } = LookAndFeelStyle.Skin;

		public bool UseDefaultLookAndFeel { get; set; } = true;
	}
}
