/*
 * Column format that adds nothing, so the string-format keys apply to columns unchanged.
 */
using Kingdee.BOS.Mobile.Printer.Common;
namespace Kingdee.BOS.Mobile.Printer.Entities
{
    public class PrintColumnsFormat : PrintStringFormat
    {
    }
}
