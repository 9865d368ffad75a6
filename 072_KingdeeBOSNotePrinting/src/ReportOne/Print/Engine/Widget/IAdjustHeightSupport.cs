/*
 * Configures output-time height adjustment: on or off, a maximum height, whether remaining content
 * is kept, and whether pictures skip adjustment.
 */
namespace Kingdee.BOS.NotePrinting.ReportOne.Print.Engine.Widget
{
    /// <summary>
    /// 输出时高度自动调整 接口
    /// </summary>
    public interface IAdjustHeightSupport
    {
        void setAdjustHeight(bool isAdjustHeight);
        bool isAdjustHeight();
        void setMaxHeightToAdjust(int maxHeight);
        int getMaxHeightToAdjust();
        void setRemainContent(bool isRemain);
        bool isRemainContent();

        void SetPictureNotAdjustHeight(bool result);

        bool GetPicturNotAdjustHeight();
    }
}
