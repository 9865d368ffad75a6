/*
 * Extends the DevExpress image brick with print-related data: a last-actual-print flag that starts
 * false, template and static resource keys, and the image's original size with a flag for using
 * it. It also holds per-side border dash, color and width settings. The class only stores these
 * values; other code reads and applies them.
 */
using System.Drawing;
using DevExpress.XtraPrinting;

namespace Kingdee.BOS.NotePrinting.DevExtend
{
    public class KDImageBrick : ImageBrick
    {
        private bool lastActualPrint;

        public static readonly string ResourceRiefix_LastActualPrint = "LastActualPrint_";
        public bool LastActualPrint
        {
            get { return lastActualPrint; }
            set { lastActualPrint = value; }
        }

        internal string TemplateId { get; set; }
        public string StaticResKey { get; set; }

        public KDImageBrick()
        {
            lastActualPrint = false;
        }

		/// <summary>
		/// 图片原始尺寸
		/// </summary>
		public SizeF OriginalSize { get; set; }

		/// <summary>
		/// 是否不按图片原始尺寸绘制(控价在定义的大小范围内按比例绘制)
		/// </summary>
		public bool UseOriginalSize { get; set; }

		/// <summary>
		/// 各边边框线的虚线大小数组
		/// item格式：3.x,3.x,3.x,3.x[1.75是实线粗细，x是未知数字]
		/// </summary>
		public string StrokeDashArray { get; set; }

		/// <summary>
		///各边边框线的颜色数组
		///item格式：#9A9A9A
		/// </summary>
		public string StrokeColorArray { get; set; }

		/// <summary>
		/// 各边边着线的粗细
		/// item格式：1.75、0.56、1.75、1.75，默认值1.75
		/// </summary>
		public int[] BorderWidthArray { get; set; }
	}
}
