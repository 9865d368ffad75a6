/*
 * Declares two enums: signature image sizing modes, and zoom modes whose explicit values skip 1
 * and 2, so ZOOM_SCALE is 3, ZOOM_ORIGINAL 4 and ZOOM_PICSCALE 5.
 */
using Kingdee.BOS.NotePrinting.ZENTEDEX.Style;
using Kingdee.BOS.NotePrinting.ReportOne.Common.Element;
using Kingdee.BOS.NotePrinting.Resources;
using Kingdee.BOS.NotePrinting.ReportOne.Common.Renderer;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Windows.Forms;


namespace Kingdee.BOS.NotePrinting.ReportOne.Print.Designer.Element
{
	public enum ESignatureImageSizeMode { OriginalSize, FixedWidth, FixedHeight, UserDefined }

	public enum Zoom { ZOOM_NONE = 0, ZOOM_SCALE = 3, ZOOM_ORIGINAL = 4, ZOOM_PICSCALE = 5 }
}
