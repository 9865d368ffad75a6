/*
 * String constants name the data-manager operations (add, insert, delete, rename, realias) and a
 * report-parameter key; the private constructor blocks instances.
 */
namespace Kingdee.BOS.NotePrinting.ReportOne.Common.Data;

public class IR1DataManagerConst
{
    public const string ADD = "add";
    public const string INSERT = "insert";
    public const string DELETE = "delete";
    public const string RENAME = "rename";
    public const string REALIAS = "realias";
    public const string REPORT_PARAM = "report param";

    private IR1DataManagerConst()
    {
        ;
    }
}
