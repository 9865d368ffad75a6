/*
 * Reports a type's initial horizontal and vertical fill and whether each is editable.
 */
namespace Kingdee.BOS.NotePrinting.ReportOne.Common.Element.Properties
{
    public interface IRequestFill
    {
        bool isInitHFill();
        bool isInitVFill();
        bool isHFillEditable();
        bool isVFillEditable();
    }
}
