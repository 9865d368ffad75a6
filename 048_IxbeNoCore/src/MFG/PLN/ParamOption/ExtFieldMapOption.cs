using System;
using System.Collections.Generic;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Core.Metadata;

namespace IxbeNo.Core.MFG.PLN.ParamOption
{
    /// <summary>
    /// Carries the target form, entry and key field names for mapping extension fields onto a
    /// target bill.
    /// </summary>
    [Serializable]
    public class ExtFieldMapOption
    {
        /// <summary>
        /// 目标单据FormID
        /// </summary>
        /// <value>The form id.</value>
        public string FormId { get; set; }

        /// <summary>
        ///目标单据分录标识
        /// </summary>
        /// <value>The entry key.</value>
        public string EntryKey { get; set; }

        /// <summary>
        /// 目标单据分录对象属性名称
        /// </summary>
        /// <value>The entry prop.</value>
        public string EntryProp { get; set; }

        /// <summary>
        /// 执行操作标识Key，用于计划API转换操作ID
        /// </summary>
        public string OperationNumber { get; set; }

        /// <summary>
        /// 目标单据FormID
        /// </summary>
        public string BillFormId { get; set; }

        /// <summary>
        /// 目标单据formIdkey
        /// </summary>
        public string BillFormIdKey { get; set; }

        /// <summary>
        /// 目标单据interIdkey
        /// </summary>
        public string BillInterIdKey { get; set; }

        /// <summary>
        /// 目标单据EntryIdKey
        /// </summary>
        public string BillEntryIdKey { get; set; }

        /// <summary>
        /// 是否清空负责人已有的值
        /// </summary>
        public Boolean IsClearOldValue { get; set; }



        /// <summary>
        /// Row indexes selected on the source; nothing here creates the list, so it is null until a
        /// caller assigns it.
        /// </summary>
        public List<Int32> rowIndexs { get; set; }

        /// <summary>
        /// Data, Details and OriFormMetaData are also left null by default and must be set by the
        /// caller before use.
        /// </summary>
        public DynamicObject Data { get; set; }
        public List<DynamicObject> Details { get; set; }
        public FormMetadata OriFormMetaData { get; set; }
    }
}
