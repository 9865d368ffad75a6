/*
 * Flags whether a data grid shows on every page and whether its blank rows are hidden.
 */
namespace Kingdee.BOS.NotePrinting.ReportOne.Print.Designer.Element.Grid.DataGrid
{
    public interface IDisplayEveryPage
    {
        bool isDisplayEveryPage();
        bool IsHideBlankRow { get; set; }
        void setDisplayEveryPage(bool isDisplayEveryPage);
    }
}
