namespace Kingdee.BOS.Core.BaseData
{
    /// <summary>
    /// Table and key-type details for one form that takes part in allocation.
    /// </summary>
    public class AllocatedDataTableInfo
    {
        /// <summary>
        /// 单据体表
        /// </summary>
        public string EntryTable { get; set; }

        /// <summary>
        /// 单据头表
        /// </summary>
        public string MainTable { get; set; }

        public string FormId { get; set; }

        /// <summary>
        /// 状态 暂时没使用
        /// </summary>
        public string Status { get; set; }

        /// <summary>
        /// 上下游is_2ed表是否存在
        /// </summary>
        public bool IsExists { get; set; }

        /// <summary>
        /// Set from the primary key type, for example through ConvertTableMasterFieldType.
        /// </summary>
        public TableSourceFieldType TableMasterFieldType { get; set; }

        public AllocationVerType AllocationVerType { get; set; }
    }
}
