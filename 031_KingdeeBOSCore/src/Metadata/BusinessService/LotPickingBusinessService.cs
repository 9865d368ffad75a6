/*
 * Holds the configuration of a lot-picking form business service. It maps service fields to bill
 * fields through FieldList of LotPickingFieldSet and orders candidate lots through SortFieldList
 * of LotPinkingSortField together with SortRule. It also carries several options and key lists.
 * Both constructors end in the one that takes a base service, and that constructor sets
 * ConsiderPickingByStock. Every other member keeps its type default, so lists and strings start
 * null and flags start false.
 */
using Kingdee.BOS.Orm.DataEntity;
using System;
using System.Collections.Generic;
using Kingdee.BOS.Core.Metadata.FormElement;
using Kingdee.BOS.Core.DynamicForm;

namespace Kingdee.BOS.Core.Metadata.BusinessService
{
    /// <summary>
    /// 自动选批服务类
    /// </summary>
	[Serializable]
    public class LotPickingBusinessServiceMeta : FormBusinessService
    {
        /// <summary>
        /// Chains to the other constructor with a null base service, so both creation paths set
        /// ConsiderPickingByStock.
        /// </summary>
        public LotPickingBusinessServiceMeta() : this(null) { }
        public LotPickingBusinessServiceMeta(FormBusinessService baseService) : base(baseService) 
        {
            // The option is typed as string, so it holds the text "True" rather than a bool.
            ConsiderPickingByStock = "True";
        }

        #region  批号销售字段对照配置信息

        /// <summary>
        /// 服务字段与业务对象字段的对照配置
        /// </summary>
        [CollectionProperty]
        public List<LotPickingFieldSet> FieldList { get; set; }

        /// <summary>
        /// 本业务对象传递的数据的明细实体标识
        /// </summary>
        [SimpleProperty]
        public string LinkEntityKey { get; set; }

        /// <summary>
        /// String settings from here on start null, because neither constructor assigns them.
        /// </summary>
        [SimpleProperty]
        public string BaseControlField { get; set; }

        /// <summary>
        /// 库存批号对应的排序字段
        /// </summary>
        [CollectionProperty]
        public List<LotPinkingSortField> SortFieldList { get; set; }

        [SimpleProperty]
        public string SortRule { get; set; }

        /// <summary>
        /// AlwaysPickLot and the other boolean options start false.
        /// </summary>
        [SimpleProperty]
        public bool AlwaysPickLot { get; set; }

        [SimpleProperty]
        public string DemandBaseQtyField { get; set; }

        [SimpleProperty]
        public string PickRetFlagField { get; set; }

        [SimpleProperty]
        public string ServiceContextField { get; set; }

        /// <summary>
        /// 预留批号，字段外键标识+预留单据标识
        /// </summary>
        [CollectionProperty]
        public List<KeyValue> ReserveObjSet { get; set; }

        /// <summary>
        /// 扩展插件类全名
        /// </summary>
        [SimpleProperty]
        public string PlugInClassFullName { get; set; }

        /// <summary>
        /// 分配后是否保留分配数量为0的明细
        /// </summary>
        [SimpleProperty]
        public bool KeepNonZeroQty { get; set; }

        /// <summary>
        /// 是否按照仓库可用量进行匹配，默认：True
        /// </summary>
        [SimpleProperty]
        public string ConsiderPickingByStock { get; set; }

        [SimpleProperty]
        public bool FilterBlankMto { get; set; }

        /// <summary>
        /// 预计占用的服务类标识集合
        /// </summary>
        [CollectionProperty]
        public List<KeyValue> EstOutBills { get; set; }

        /// <summary>
        /// 分配时是否忽略预计占用预留
        /// </summary>
        [SimpleProperty]
        public bool IgnoreEstoutReserve { get; set; }

        /// <summary>
        /// 仅当前行(即不能移行分配)
        /// </summary>
        [SimpleProperty]
        public bool OnlyCurrentRow { get; set; }

        /// <summary>
        /// 默认按换算率反算辅助单位数量
        /// </summary>
        [SimpleProperty]
        public bool DefRateSecQty { get; set; }

        /// <summary>
        /// 库存维度匹配规则
        /// </summary>
        [SimpleProperty]
        public string StockMatchRule { get; set; }

        #endregion
    }

    /// <summary>
    /// One row of the field mapping. ServiceField is marked SimpleProperty(true), just as Key is in
    /// KeyValue and SortFieldKey is in LotPinkingSortField.
    /// </summary>
    [Serializable]
    public class LotPickingFieldSet
    {
        public LotPickingFieldSet()
        { }

        /// <summary>
        /// The four-argument form passes false for zeroClear.
        /// </summary>
        public LotPickingFieldSet(string serviceField, string billField, bool isFilter, bool isWriteBack)
            : this(serviceField, billField, isFilter, isWriteBack, false)
        { }

        public LotPickingFieldSet(string serviceField, string billField, bool isFilter, bool isWriteBack, bool zeroClear)
        {
            this.ServiceField = serviceField;
            this.BillField = billField;
            this.IsFilter = isFilter;
            this.IsWriteBack = isWriteBack;
            this.ZeroClear = zeroClear;
        }

        [SimpleProperty(true)]
        public string ServiceField { get; set; }

        [SimpleProperty]
        public string BillField { get; set; }

        [SimpleProperty]
        public bool IsFilter { get; set; }

        [SimpleProperty]
        public bool IsWriteBack { get; set; }

        [SimpleProperty]
        public bool ZeroClear { get; set; }
    }

    /// <summary>
    /// One sort column for candidate lots. Seq orders the columns when several are used.
    /// </summary>
    [Serializable]
    public class LotPinkingSortField
    {
        /// <summary>
        /// 字段外键标识
        /// </summary>
        [SimpleProperty]
        public string SortField { get; set; }

        /// <summary>
        /// 对应明细实体的业务对象字段
        /// </summary>
        [SimpleProperty(true)]
        public string SortFieldKey { get; set; }

        /// <summary>
        /// 排序方式
        /// </summary>
        [SimpleProperty]
        public string SortDirect { get; set; }

        /// <summary>
        /// 多个字段排序序列号
        /// </summary>
        [SimpleProperty]
        public int Seq { get; set; }

        public LotPinkingSortField()
        {}

        /// <summary>
        /// The argument order differs from the property order: fieldKey goes to SortFieldKey and
        /// fieldName goes to SortField, so passing the two the other way round swaps them.
        /// </summary>
        public LotPinkingSortField(int seq, string fieldKey, string fieldName, string direct) 
        {
            this.Seq = seq;
            this.SortFieldKey = fieldKey;
            this.SortField = fieldName;
            this.SortDirect = direct;
        }
    }
}
