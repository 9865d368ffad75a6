using System.Windows.Forms;
using System.Drawing;
using Kingdee.BOS.NotePrinting.Ctrl.Print.UI.Component;
namespace Kingdee.BOS.NotePrinting.Ctrl.Print
{
    /// <summary>
    /// KDPrint Constant.
    /// </summary>
    public abstract class OBTEVIKConstant
    {
        /// <summary>
        /// Lengths are stored in thousandths of a millimetre, so MM10 is a tenth of a millimetre
        /// and INCH is 25.4 mm.
        /// </summary>
        public const int MM10 = 100;

        /// <summary>
        /// 1毫米的公制单位
        /// </summary>
        public const int MM = 1000;
        /// <summary>
        /// 1英寸的公制单位
        /// </summary>
        public const int INCH = 25400;
        /// <summary>
        /// 72分辨率的1单位
        /// </summary>
        public const float DPI72 = INCH / 72.0f;
        /// <summary>
        /// 96分辨率的1单位
        /// </summary>
        public const float DPI96 = INCH / 96.0f;

        /// <summary>
        /// 弹出式对话框预览
        /// </summary>
        public const short PREVIEW_DIALOG = 0;
        /// <summary>
        /// 对话框预览
        /// </summary>
        public const short PREVIEW_DIALOG_NOMODAL = 1;
        /// <summary>
        /// 窗体预览
        /// </summary>
        public const short PREVIEW_FRAME = 2;

        public const string TEMPFILE_PREFIX = "tempprint";

        /// <summary>
        /// buffer的总数量
        /// </summary>
        public const int PAGE_MEMORY_BUFFER_COUNT = 50;
        /// <summary>
        /// 未知页码
        /// </summary>
        public const int UNKNOW_PAGEINDEX = -1;

        /// <summary>
        /// The layer values are public static fields rather than constants, so any caller can
        /// reassign them at run time.
        /// </summary>
        public static int LAYER_BOTTOM = 0;
        public static int LAYER_HEADER = 1;
        public static int LAYER_MIDDLE = 50;
        public static int LAYER_IMAGE = 60;
        public static int LAYER_TOP = 99;

        /// <summary>
        /// 空白纸张，不可编辑
        /// </summary>
        public const short EMPTY_PAPER = 0;
        /// <summary>
        /// 实体纸张
        /// </summary>
        public const short ENTITY_PAPER = 1;

        /// <summary>
        /// One shared empty paper; every reference to PAPER_EMPTY points at the same instance.
        /// </summary>
        public static Paper PAPER_EMPTY = new Paper(EMPTY_PAPER);

        public static Color PREVIEW_PAGEMARGIN_COLOR = Color.DarkGray;
    }
}
