/*
 * Holds field key strings for the document status and bill number fields.
 */
namespace IxbeNo.FIN.Core.ForCNConst
{
    /// <summary>
    /// 通用的字段常量类
    /// </summary>
    public class CommonFiledBase
    {
        public const string DocumentStatus = "DocumentStatus";
        public const string BillNo = "BillNo";
    }
}
