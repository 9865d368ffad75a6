/*
 * Reports whether height-adjusting drawing is on, the word-wrap version as an int, and the bottom
 * margin height.
 */
namespace Kingdee.BOS.NotePrinting.ReportOne.Print.Common
{
    /// <summary>
    ///输出高度自适应的绘制，供文本和容器使用
    /// </summary>
    public interface IAdjustHeightRenderSupport
    {
        bool IsUseAdjustHeightRender();

        int GetWrapWordVersion();

        int GetBottomMarginHeight();
    }
}
