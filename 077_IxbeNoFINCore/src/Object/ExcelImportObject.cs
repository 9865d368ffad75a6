using System.Data;

namespace IxbeNo.FIN.Core.Object
{
    /// <summary>
    /// excel导入calss
    /// </summary>
    public class ExcelImportObject
    {
        /// <summary>
        /// Ids default to 0 and the mode defaults to Append. ImportData starts as an empty DataSet,
        /// never null. CurrencyId, Year and Period keep 0.
        /// </summary>
        public ExcelImportObject()
        {
            AcctSystemId = 0;
            AcctOrgId = 0;
            AcctPolId = 0;
            VersionId = 0;
            ImportType = ExcelImportType.Append;
            ImportData = new DataSet();
        }

        /// <summary>
        /// 账簿体系
        /// </summary>
        public long AcctSystemId { get; set; }

        /// <summary>
        /// 账簿核算组织
        /// </summary>
        public long AcctOrgId { get; set; }

        /// <summary>
        /// 会计政策
        /// </summary>
        public long AcctPolId { get; set; }

        /// <summary>
        /// 币别
        /// </summary>
        public long CurrencyId { get; set; }

        /// <summary>
        /// 年
        /// </summary>
        public int Year { get; set; }

        /// <summary>
        /// 期
        /// </summary>
        public int Period { get; set; }

        /// <summary>
        /// 版本
        /// </summary>
        public long VersionId { get; set; }

        /// <summary>
        /// 操作类型
        /// </summary>
        public ExcelImportType ImportType { get; set; }

        /// <summary>
        /// 导入数据集
        /// </summary>
        public DataSet ImportData { get; set; }

        /// <summary>
        /// 单据标识
        /// </summary>
        public string BillFormId { get; set; }
    }

    /// <summary>
    /// excel导入虚表参数对象类
    /// </summary>
    public class ExcelImportParameters
    {
        /// <summary>
        /// All names start empty rather than null, so callers can concatenate them without null
        /// checks.
        /// </summary>
        public ExcelImportParameters()
        {
            HeadTable = string.Empty;
            EntityTable = string.Empty;
            SubEntityTable = string.Empty;
            EntryPkKey = string.Empty;
            SubEntryPkKey = string.Empty;
            SelectFields = string.Empty;
            SelectSubFields = string.Empty;
        }

        /// <summary> 虚拟表头名
        /// </summary>
        public string HeadTable { get; set; }

        /// <summary> 虚拟单据体名
        /// </summary>
        public string EntityTable { get; set; }

        /// <summary> 虚拟子单据体名
        /// </summary>
        public string SubEntityTable { get; set; }

        /// <summary> 单据体主键Key
        /// </summary>
        public string EntryPkKey { get; set; }

        /// <summary> 子单据体主键Key
        /// </summary>
        public string SubEntryPkKey { get; set; }

        /// <summary> 单据体要查询的字段内容
        /// </summary>
        public string SelectFields { get; set; }

        /// <summary> 子单据体要查询的字段内容
        /// </summary>
        public string SelectSubFields { get; set; }
    }
}
