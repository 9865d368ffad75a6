/*
 * Carries PDF export options whose defaults are set in the constructor. Old-version border fixing
 * is on, the white image background is off, and the control offset is 1 along both X and Y.
 */
namespace Kingdee.BOS.NotePrinting.Export.ToPDF.Model
{
    public class PDFParam
    {
        /// <summary>
        /// 是否修补旧版本边框，使用标题边框样式替换标题底
        /// </summary>
        public bool IsFixOldVersionBorder { get; set; }
        /// <summary>
        /// 图片是否使用白色背景  
        /// 旧版本的功能，需要使用白色背景的图片
        /// </summary>
        public bool IsImageUsedWhiteBackground { get; set; }
        /// <summary>
        /// 控件X方向偏移量
        /// </summary>
        public double CtrlOffsetX { get; set; }
        /// <summary>
        /// 控件Y方向偏移量
        /// </summary>
        public double CtrlOffsetY { get; set; }

        public PDFParam()
        {
            IsFixOldVersionBorder = true;
            IsImageUsedWhiteBackground = false;
            CtrlOffsetX = 1;
            CtrlOffsetY = 1;
        }
    }
}
