/*
 * Describes a stock-query form operation. It extends FormOperation with settings for which
 * quantity to return, in which unit, under which conditions, in what order and through which
 * plug-in. The constructor either starts fresh or takes over the common settings of an existing
 * FormOperation, and then always applies the query defaults on top. The DefaultValue attributes on
 * the properties repeat the constructor's defaults.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using Kingdee.BOS.Core.Metadata.FormElement;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;

namespace Kingdee.BOS.Core.Metadata.Operation
{
    [Serializable]
    public class QueryStockOperationMeta : FormOperation
    {
        /// <summary>
        /// Passes null to the copying constructor, so only the query defaults below are applied.
        /// </summary>
        public QueryStockOperationMeta() : this(null) { }

        public QueryStockOperationMeta(FormOperation baseOperation)
        {
            // With a null argument the inherited members keep their initial values, and nothing is
            // copied.
            if (baseOperation != null)
            {
                OperationId = baseOperation.OperationId;
                OperationName = baseOperation.OperationName;
                Parmeter = baseOperation.Parmeter;
                Validations = baseOperation.Validations;
                IsConfirm = baseOperation.IsConfirm;
                Name = baseOperation.Name;
                Operation = baseOperation.Operation;
                OperEleIds = baseOperation.OperEleIds;
                ReLoadKeys = baseOperation.ReLoadKeys;
                LoadKeys = baseOperation.LoadKeys;
            }
            // These defaults are set after the copy, so they apply even when a base operation is
            // given. Each one equals the DefaultValue attribute on its property, so the two should
            // change together.
            ReturnQtyRule = "2";
            ReturnType = "2";
            ReturnCondition = "";
            ReturnQtyType = 1;
            QtyReturnCondition = "";
            // The sort is a comma-separated list of field and direction pairs:
            // FStockOrgId.FNumber, then FMaterialId.FNumber, then FLot.FNumber, then
            // FStockId.FName, each ascending.
            SortString = "FStockOrgId.FNumber ASC,FMaterialId.FNumber ASC,FLot.FNumber ASC,FStockId.FName ASC";
            ReturnQtyField = "FBaseQty";
            PlugInFullName = "";
        }
        [DefaultValue("")]
        [SimpleProperty]
        public string ReturnCondition { get; set; }
        /// <summary>
        /// The Desc properties get no default and stay null after construction, while the condition
        /// strings start empty.
        /// </summary>
        [SimpleProperty]
        public LocaleValue ReturnConditionDesc { get; set; }
        [SimpleProperty]
        [DefaultValue("")]
        public string QtyReturnCondition { get; set; }
        [SimpleProperty]
        public LocaleValue QtyReturnConditionDesc { get; set; }

        /// <summary>
        /// 返回数量类型 1可用量  2库存量
        /// </summary>
        [DefaultValue("2")]
        [SimpleProperty]
        public string ReturnQtyRule { get; set; }

        /// <summary>
        /// 返回数量基于什么类型 1基本单位2库存单位3选中的单位
        /// </summary>
        [DefaultValue("2")]
        [SimpleProperty]
        public string ReturnType { get; set; }

        /// <summary>
        /// The constructor does not set this, so it is null until assigned, and code that adds to
        /// it must create the list first.
        /// </summary>
        [CollectionProperty]
        public List<FieldSet> FieldSets { get; set; }

        /// <summary>
        /// 匹配来源单据返回数量类型: 1 只回写满足匹配的;2 全部匹配
        /// </summary>
        [DefaultValue(1)]
        [SimpleProperty]
        public int ReturnQtyType { get; set; }

        /// <summary>
        /// 服务上下文字段，用于获取Key和Value
        /// </summary>
        [SimpleProperty]
        public string ServiceCtxField { get; set; }

        /// <summary>
        /// 始终以没有匹配的来源单行数据生成锁库存行数据
        /// </summary>
        [SimpleProperty]
        public string CreateNoMatchLinkRow { get; set; }

        /// <summary>
        /// 使用基础资料列表过滤
        /// </summary>
        [SimpleProperty]
        public string UseDefaultBizFilter { get; set; }

        /// <summary>
        /// 返回数据字段
        /// </summary>
        [SimpleProperty]
        [DefaultValue("FBaseQty")]
        public string ReturnQtyField { get; set; }

        /// <summary>
        /// 返回时排序规则
        /// </summary>
        [DefaultValue("FStockOrgId.FNumber ASC,FMaterialId.FNumber ASC,FLot.FNumber ASC,FStockId.FName ASC")]
        [SimpleProperty]
        public string SortString { get; set; }

        /// <summary>
        ///仅考虑满足数量
        /// </summary>
        [SimpleProperty]
        public string OnlySatisfyDemandQty { get; set; }

        /// <summary>
        /// 自定义插件
        /// </summary>
        [DefaultValue("")]
        [SimpleProperty]
        public string PlugInFullName { get; set; }
    }
}
