/*
 * Before a base-data lookup list opens from typing in a field, asks the service helper for a
 * forecast ranking definition keyed by the upper-cased field key. When one is returned, it
 * left-joins the ranking table onto the list on the lookup form's primary key, sorts by the
 * ranking and then by number, and turns off the list's UI cache.
 */
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.Bill;
using Kingdee.BOS.Core.Bill.PlugIn;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.Enums;
using Kingdee.BOS.Core.List;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Core.SqlBuilder;
using Kingdee.BOS.ServiceHelper;
using IxbeNo.FIN.ServiceHelper;
using System;
using System.Linq;

namespace IxbeNo.FIN.Business.PlugIn
{
    /// <summary>
    /// 智能推荐过滤插件
    /// </summary>
    [System.ComponentModel.Description("智能推荐过滤插件")]
    public class InteForecastFilter : AbstractBillPlugIn
    {
        public override void BeforeF7Select(BeforeF7SelectEventArgs e)
        {
            //按钮触发的F7，不做智能推荐排序
            if (e.IsButtonClick)
            {
                // Lists opened by the lookup button keep their normal ordering.
                return;
            }

            //获取对应字段使用的智能推荐过滤
            var tmpSql = IxbeNo.FIN.ServiceHelper.IntelligentForecastServiceHelper.GetIntelligentForecastSql(this.Context, this.View, e.FieldKey.ToUpperInvariant());

            //当未定义或没有数据时
            if (tmpSql == null)
            {
                return;
            }
            var formMetaObj = FormMetaDataCache.GetCachedFormMetaData(this.Context, e.FormId);
            // The join's source key must be the lookup form's own primary key so each listed
            // record matches its ranking row.
            tmpSql.SourcePKFieldName = formMetaObj.BusinessInfo.GetForm().PkFieldName;

            var joinTableDescription = new ExtJoinTableDescription()
            {
                TableName = tmpSql.ChildTableName,
                TableNameAs = tmpSql.TableNameAs,
                FieldName = tmpSql.LeftJoinFieldName,
                ScourceKey = tmpSql.SourcePKFieldName,
                JoinOption = QueryBuilderParemeter.JoinOption.LeftJoin,
            };
            var fieldElement = e.BaseDataField as BaseDataField;//返回的显示字段
            // Records with equal ranking fall back to ascending number order.
            e.ListFilterParameter.OrderBy = tmpSql.OrderByString + "," + fieldElement.LookUpObject.NumberFieldName + " ASC ";
            ((ListShowParameter)e.DynamicFormShowParameter).ExtJoinTables.Add(joinTableDescription);

            //需要关闭缓存，否则相同的单据体列表字段配置，刷新后，第二次会取缓存
            e.EnableUICache = false;
        }
    }
}
