/*
 * Declares the contract every designer report element meets: position and size in Lom units
 * through paired getters and setters, barcode prefix and suffix text, fill, lock, print and
 * disabled flags, a parent ElementPath, a renderer, hit testing and a rectangle in page
 * coordinates, and mouse-driven adjustment through adjust with a point delta and a mouse state,
 * with afterAdjusted declared as a separate hook.
 */
namespace Kingdee.BOS.NotePrinting.ReportOne.Common.Element
{
    public interface IReportObject : IElement
    {
        /// <summary>
        /// Through an IReportObject reference this resolves to the interface member returning a
        /// string, not to object.GetType() returning a Type.
        /// </summary>
        string GetType();

        int getXLom();

        void setXLom(int x);

        int getYLom();

        void setYLom(int y);

        int getHeightLom();

        void setHeightLom(int height);

        int getWidthLom();

        void setWidthLom(int width);

        void setPreBarCode(string preCode);
        string getPreBarCode();
        void setSufBarCode(string sufCode);
        string getSufBarCode();
        
        bool isHorizontalFill();
        void setHorizontalFill(bool isHorizontalFill);

        bool isVerticalFill();
        void setVerticalFill(bool isVerticalFill);

        /// <summary>
        /// Resizability has getters only, unlike the fill flags, so it is read-only through this
        /// interface.
        /// </summary>
        bool isHorizontalResizable();
        bool isVerticalResizable();

        bool isLocked();
        void setLocked(bool locked);

        void setPrint(bool isPrint);
        bool isPrint();

        void setDisabled(bool isDisabled);
        bool isDisabled();

        ElementPath getParent();
        void setParent(ElementPath parent);

        NotePrinting.ReportOne.Common.Renderer.IReportObjectRenderer getRenderer();

        bool isPointInside(System.Drawing.Point ptAtPage, int ext);

        System.Drawing.Rectangle getRectAtPage();

        void adjust(System.Drawing.Point deta, GUI.MouseOperate.MouseOperateState state);

        void afterAdjusted();

        GUI.Property.Check.ReportEleErrorInfo checkProperty();

        bool Editable();

        bool WhiteSpaceIgnoreBarCode { get; set; }
    }
}
