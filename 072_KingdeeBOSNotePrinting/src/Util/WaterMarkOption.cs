using System.Drawing;
using System.Windows.Forms;
using System.Windows.Forms.VisualStyles;

namespace Kingdee.BOS.NotePrinting.Util
{
    /// <summary>
    /// Settings for one watermark. Either Text or SrcImage selects the kind, and the rectangle size
    /// must be set before generating.
    /// </summary>
    class WaterMarkOption
    {

        /// <summary>
        /// 文本类型的水印的字体
        /// </summary>
        public Font Font = new Font("SimSun", 16f, GraphicsUnit.Point);

        /// <summary>
        /// 文本类型的水印的颜色
        /// </summary>
        public Color Color = Color.FromArgb(50, 0, 0, 0);

        /// <summary>
        /// 水印的角度
        /// </summary>
        public int Angle = 0;

        /// <summary>
        /// 绘制参数
        /// </summary>
        public RectangleDrawOption RectangleDrawOption = RectangleDrawOption.Normal;

        /// <summary>
        /// 在只有一个水印的情况下的水印的布局
        /// </summary>
        public HorizontalAlignment HorizontalAlignment = HorizontalAlignment.Center;

        /// <summary>
        /// 在只有一个水印的情况下的水印的布局
        /// </summary>
        public VerticalAlignment VerticalAlignment = VerticalAlignment.Center;

        /// <summary>
        /// 水印的不透明度
        /// </summary>
        public float Opacity = WaterMarkConfig.Opacity;

        /// <summary>
        /// 多个水印情况下，水印横向间距
        /// </summary>
        public float DistanceX = WaterMarkConfig.DistanceX;

        /// <summary>
        /// 多个水印情况下，水印纵向间距
        /// </summary>
        public float DistanceY = WaterMarkConfig.DistanceY;

        /// <summary>
        /// 文本水印
        /// </summary>
        public string Text;

        /// <summary>
        /// 图片水印
        /// </summary>
		public Bitmap SrcImage;

        /// <summary>
        /// 外部矩形的高度
        /// </summary>
        public int RectangleHeight;

        /// <summary>
        /// 外部矩形的宽度
        /// </summary>
        public int RectangleWidth;

        /// <summary>
        /// 绘制百分比，在覆盖填充和适配填充都会用到
        /// </summary>
        public float DrawPrecent;

    }
}
