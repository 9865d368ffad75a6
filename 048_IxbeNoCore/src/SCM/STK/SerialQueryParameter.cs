using System;
using System.Collections.Generic;
using Kingdee.BOS;

namespace IxbeNo.Core.SCM.STK
{
    /// <summary>
    /// 序列号查询参数
    /// </summary>
    [Serializable]
    public class SerialQueryParameter
    {
        /// <summary>
        /// 物料内码
        /// </summary>
        public long MaterialMasterId { get; set; }

        /// <summary>
        /// 使用组织内码
        /// </summary>
        public long UseOrgId { get; set; }

        /// <summary>
        /// 库存组织
        /// </summary>
        public long StockOrgId { get; set; }

        /// <summary>
        /// 业务单据序列号分录实体Key
        /// </summary>
        public string BillSNEntityKey { get; set; }
        /// <summary>
        /// 业务单据序列号分录内码
        /// </summary>
        public long BillDetailId { get; set; }

        /// <summary>
        /// 单据标识
        /// </summary>
        public string BillFormId { get; set; }

        /// <summary>
        /// 业务单据ID
        /// </summary>
        public long BillId { get; set; }

        /// <summary>
        /// 过滤条件
        /// </summary>
        public string FilterString { get; set; }

        /// <summary>
        /// 参数
        /// </summary>
        public List<SqlParam> Parameters { get; set; }

        /// <summary>
        /// 辅助属性取自序列号主档
        /// </summary>
        public bool AuxPropFromSerialMaster { get; set; }

        /// <summary>
        /// 单据相关的序列号过滤类型
        /// </summary>
        public AbstractBillSerialFilter AbstractBillSerialFilter { get; set; }

        /// <summary>
        /// 序列号查询过滤条件
        /// </summary>
        public string SearchSNFilter { get; set; }
    }


    /// <summary>
    /// 构造是否有独享序列号SQL所需参数
    /// </summary>
    public class ExclusiveSerialParameter
    {
        /// <summary>
        /// 物料ID
        /// </summary>
        public long MaterialId { get; set; }

        /// <summary>
        /// 物料字段名称
        /// </summary>
        public string MaterialFielName { get; set; }

        /// <summary>
        /// 序列号表表名
        /// </summary>
        public string SNTableName { get; set; }

        /// <summary>
        /// 单据分录表表名
        /// </summary>
        public string EntryTableName { get; set; }

        /// <summary>
        /// 单据状态字段所在表名
        /// </summary>
        public string DocumentStatusTableName { get; set; }

        /// <summary>
        /// 单据状态字段名称
        /// </summary>
        public string DocumentStatusFieldName { get; set; }

        /// <summary>
        /// 作废状态字段所在表名
        /// </summary>
        public string CancelStatusTableName { get; set; }

        /// <summary>
        /// 作废状态字段名称
        /// </summary>
        public string CancelStatusFieldName { get; set; }

        /// <summary>
        /// 单据分录ID
        /// </summary>
        public object EntryId { get; set; }

        /// <summary>
        /// 单据分录ID字段名称,默认为FENTRYID
        /// </summary>
        public string EntryPkFieldName { get; set; }

        /// <summary>
        /// 单据ID字段名称,默认为FID
        /// </summary>
        public string PkFieldName { get; set; }
        
        /// <summary>
        /// 构造ExclusiveSerialParameter对象
        /// </summary>
        public ExclusiveSerialParameter()
        {
            // Default material column name for building the exclusive-serial SQL; override it when
            // the entry table uses another name.
            this.MaterialFielName = "FMATERIALID";
            // FENTRYID is the default entry key column; EntryId is matched against this column.
            this.EntryPkFieldName = "FENTRYID";
            // FID is the default bill key column; table and status names have no default and must
            // be set before the SQL is built.
            this.PkFieldName = "FID";
        }
    }
}
