/*
 * Lists write-off results from a result table chosen by the opener, with columns, filters and sort
 * order driven by custom parameters the caller puts on OpenParameter. PreOpenForm refuses to open
 * unless the multi-organisation write-off system parameter is on. OnSetBusinessInfo points the
 * head entity at the requested table, and OnSetLayoutInfo shows only the columns the caller marked
 * visible. PrepareFilterParameter turns id lists, bill number ranges and date ranges into a filter
 * string. By default it narrows that filter further to forecast bill FIDs found through
 * GetFilterStr, and the head table name chosen earlier also decides the sort order.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Text;
using Kingdee.BOS;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.CommonFilter;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.List.PlugIn;
using Kingdee.BOS.Core.List.PlugIn.Args;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Core.SqlBuilder;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Util;
using IxbeNo.Core.MFG.EntityHelper;
using IxbeNo.MFG.ServiceHelper;
using Kingdee.BOS.Resource;

namespace IxbeNo.MFG.PLN.Business.PlugIn.Bill
{
    /// <summary>
    /// 冲销结果列表插件
    /// </summary>
    [Description("冲销结果列表插件")]
    public class WriteOffResultList : AbstractListPlugIn
    {        
       /// <summary>
       /// 设置单据的实体关系
       /// </summary>
       /// <param name="e"></param>
        public override void OnSetBusinessInfo(SetBusinessInfoArgs e)
        {
            base.OnSetBusinessInfo(e);


            // FResultTableName names the physical table to read. When it is absent or blank, the
            // list keeps the table from its own metadata.
            String tableName = Convert.ToString(this.View.OpenParameter.GetCustomParameter("FResultTableName"));
            if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(tableName))
            {
                // The objects returned by CreateCopy are edited and handed back through the event
                // args, rather than View.BusinessInfo and View.BillBusinessInfo themselves. Only
                // the FBillHead entity's table is redirected.
                BusinessInfo business = ObjectUtils.CreateCopy(this.View.BusinessInfo) as BusinessInfo;
                if (business != null) business.GetEntity("FBillHead").TableName = tableName;
                BusinessInfo billBusinessInfo = ObjectUtils.CreateCopy(this.View.BillBusinessInfo) as BusinessInfo;
                if (billBusinessInfo != null) billBusinessInfo.GetEntity("FBillHead").TableName = tableName;

                e.BusinessInfo = business;
                e.BillBusinessInfo = billBusinessInfo;
            }
        }

        /// <summary>
        /// 设置布局事件
        /// </summary>
        /// <param name="e"></param>
        public override void OnSetLayoutInfo(SetLayoutInfoArgs e)
        {
            base.OnSetLayoutInfo(e);
            List<string> columnInfoList = new List<string>();
            // ColumnInfo is expected to be a List<ColumnField>. A missing parameter or any other
            // type makes the cast null, and the layout is left as designed.
            List<ColumnField> columnInfoListss = this.View.OpenParameter.GetCustomParameter("ColumnInfo") as List<ColumnField>;
            if (!ObjectUtils.IsNullOrEmpty(columnInfoListss))
            {
                //列表过滤界面展示字段
                foreach (ColumnField column in columnInfoListss)
                {
                    if (column.Visible)
                    {
                        columnInfoList.Add(column.Key);
                    }
                }
               
                //将列表过滤界面展示字段同步到布局中
                if (!ListUtils.IsEmpty(columnInfoList))
                {
                    //遍历billlayout中的字段并设置
                    foreach (FieldAppearance fieldAppearance in ListView.BillLayoutInfo.GetFieldAppearances())
                    {
                        // Every field in the layout is visited. Keys in the visible list get
                        // Visible = int.MaxValue and all others get 28, so a field absent from
                        // ColumnInfo is changed even if the designed layout showed it. If no
                        // column is marked visible, this loop is skipped and nothing changes.
                        if (columnInfoList.Contains(fieldAppearance.Key))
                        {
                            ListView.BillLayoutInfo.GetFieldAppearance(fieldAppearance.Key).Visible = int.MaxValue;
                        }
                        else
                        {
                            ListView.BillLayoutInfo.GetFieldAppearance(fieldAppearance.Key).Visible = 28;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 构造动态列表过滤查询条件时触发,主要目的是前端过滤界面的值传到后台
        /// </summary>
        /// <param name="e"></param>
        public override void PrepareFilterParameter(FilterArgs e)
        {
            base.PrepareFilterParameter(e);
            // Starting from the neutral 1=1 lets every later clause begin with "and" whether or
            // not earlier ones were added.
            StringBuilder sbFilter = new StringBuilder(" 1=1 ");

            // Id lists pass through GetSafeIdList and are inlined into an IN clause. A list that
            // ends up empty after that adds no clause.
            String materialIds = GetSafeIdList(Convert.ToString(this.View.OpenParameter.GetCustomParameter("FMaterialIds")));
            if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(materialIds))
            {
                sbFilter.AppendFormat(" and FMaterialMasterId in ({0})", materialIds.ToString());
            }

            String custIds = GetSafeIdList(Convert.ToString(this.View.OpenParameter.GetCustomParameter("FCustIds")));
            if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(custIds))
            {
                sbFilter.AppendFormat(" and FCustID in ({0})", custIds.ToString());
            }           
            // Bill number bounds are trimmed and their single quotes doubled before being placed
            // inside quoted literals. Each bound is optional, so giving only a begin number sets
            // just a lower bound. The comparison is on text, not numbers.
            String soNoBegin = Convert.ToString(this.View.OpenParameter.GetCustomParameter("FSoNoBegin"));
            String soNoEnd = Convert.ToString(this.View.OpenParameter.GetCustomParameter("FSoNoEnd"));
            if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(soNoBegin))
            {
                sbFilter.AppendFormat(" and FSaleOrderNo >= '{0}'", soNoBegin.Trim().Replace("'", "''"));
            }
            if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(soNoEnd))
            {
                sbFilter.AppendFormat(" and FSaleOrderNo <= '{0}'", soNoEnd.Trim().Replace("'", "''"));
            }
            String foNoBegin = Convert.ToString(this.View.OpenParameter.GetCustomParameter("FFoNoBegin"));
            String foNoEnd = Convert.ToString(this.View.OpenParameter.GetCustomParameter("FFoNoEnd"));
            if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(foNoBegin))
            {
                sbFilter.AppendFormat(" and FForecastBillNo >= '{0}'", foNoBegin.Trim().Replace("'", "''"));
            }
            if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(foNoEnd))
            {
                sbFilter.AppendFormat(" and FForecastBillNo <= '{0}'", foNoEnd.Trim().Replace("'", "''"));
            }
            // A date bound whose string form equals DateTime.MinValue's (for start bounds) or
            // DateTime.MaxValue's (for end bounds) is treated as unset. Rows whose date column is
            // null pass every date bound.
            if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(this.View.OpenParameter.GetCustomParameter("FDeliveryStartDate")))
            {
                var temp1 = Convert.ToString(this.View.OpenParameter.GetCustomParameter("FDeliveryStartDate"));
                if (!temp1.Equals(DateTime.MinValue.ToString()))
                    sbFilter.AppendFormat(" and (FDemandDate >= {0} or FDemandDate is null ) ", GetKsqlDatetime(Convert.ToDateTime(this.View.OpenParameter.GetCustomParameter("FDeliveryStartDate"))));
            }
            if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(this.View.OpenParameter.GetCustomParameter("FDeliveryEndDate")))
            {
                // End bounds are widened to the last second of their day: a value of 00:00:00 on
                // day D becomes 23:59:59 on D through AddDays(1).AddSeconds(-1), so the whole end
                // day is included.
                var temp2 = Convert.ToString(this.View.OpenParameter.GetCustomParameter("FDeliveryEndDate"));
                if (!temp2.Equals(DateTime.MaxValue.ToString()))
                    sbFilter.AppendFormat(" and (FDemandDate <= {0} or FDemandDate is null ) ", GetKsqlDatetime(Convert.ToDateTime(this.View.OpenParameter.GetCustomParameter("FDeliveryEndDate")).AddDays(1).AddSeconds(-1)));
            }
            if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(this.View.OpenParameter.GetCustomParameter("FFoBeginStartDate")))
            {
                var temp3 = Convert.ToString(this.View.OpenParameter.GetCustomParameter("FFoBeginStartDate"));
                if (!temp3.Equals(DateTime.MinValue.ToString()))
                    sbFilter.AppendFormat(" and (FForecastStartDate >= {0} or FForecastStartDate is null ) ", GetKsqlDatetime(Convert.ToDateTime(this.View.OpenParameter.GetCustomParameter("FFoBeginStartDate"))));
            }
            if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(this.View.OpenParameter.GetCustomParameter("FFoBeginEndDate")))
            {
                var temp4 = Convert.ToString(this.View.OpenParameter.GetCustomParameter("FFoBeginEndDate"));
                if (!temp4.Equals(DateTime.MaxValue.ToString()))
                    sbFilter.AppendFormat(" and (FForecastStartDate <= {0} or FForecastStartDate is null ) ", GetKsqlDatetime(Convert.ToDateTime(this.View.OpenParameter.GetCustomParameter("FFoBeginEndDate")).AddDays(1).AddSeconds(-1)));
            }
            if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(this.View.OpenParameter.GetCustomParameter("FFoEndStartDate")))
            {
                var temp5 = Convert.ToString(this.View.OpenParameter.GetCustomParameter("FFoEndStartDate"));
                if (!temp5.Equals(DateTime.MinValue.ToString()))
                    sbFilter.AppendFormat(" and (FForecastEndDate >= {0} or FForecastEndDate is null ) ", GetKsqlDatetime(Convert.ToDateTime(this.View.OpenParameter.GetCustomParameter("FFoEndStartDate"))));
            }
            if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(this.View.OpenParameter.GetCustomParameter("FFoEndEndDate")))
            {
                var temp6 = Convert.ToString(this.View.OpenParameter.GetCustomParameter("FFoEndEndDate"));
                if (!temp6.Equals(DateTime.MaxValue.ToString()))
                    sbFilter.AppendFormat(" and (FForecastEndDate <= {0} or FForecastEndDate is null ) ", GetKsqlDatetime(Convert.ToDateTime(this.View.OpenParameter.GetCustomParameter("FFoEndEndDate")).AddDays(1).AddSeconds(-1)));
            }

            // A missing FOnlyShowWriteOffBill counts as true, so by default the list is restricted
            // to bills found by GetFilterStr.
            Object onlyShowWriteOfBill = this.View.OpenParameter.GetCustomParameter("FOnlyShowWriteOffBill");
           
            if (ObjectUtils.IsNullOrEmpty(onlyShowWriteOfBill) || Convert.ToBoolean(onlyShowWriteOfBill))
            { 
                 List<String> idss = new List<string>();
            if (ObjectUtils.IsNullOrEmpty(onlyShowWriteOfBill) || Convert.ToBoolean(onlyShowWriteOfBill))
            {
                // GetFilterStr receives the filter built so far. Its two lookups can return the
                // same FID, which is why Distinct is applied.
                idss = GetFilterStr(sbFilter); 
                if(!ListUtils.IsEmpty(idss))
                { 
                    idss = idss.Distinct().ToList(); 
                } 
            } 
            e.FilterString = sbFilter.ToString();
                    // When no id matches, no join is added and an always-false condition is
                    // appended, so no rows are listed.
                    if (!ListUtils.IsEmpty(idss))
                    {
                        // The distinct FIDs are joined on FID through a table-valued parameter.
                        // GetSqlWithCardinality builds the join source from @sp_fid and the id
                        // count, so only rows whose FID is in the list are shown.
                        e.ExtJoinTables.Add(new ExtJoinTableDescription
                        {
                            FieldName = "FID",
                            ScourceKey = "FID",
                            TableName = StringUtils.GetSqlWithCardinality(idss.Count, "@sp_fid", 3),
                            TableNameAs = "sp_fidfilter",
                        });
                        // This parameter name must match the one used in the join table expression
                        // above.
                        e.SqlParams.Add(new SqlParam("@sp_fid", KDDbType.udt_nvarchartable, idss.ToArray()));
                    }
                    else
                    {
                        sbFilter.Append(" and 1=0 ");
                    }
            }

            e.FilterString = sbFilter.ToString();
            // This is the head table name that OnSetBusinessInfo may have replaced. A name
            // containing RESULTR after its first character sorts by material, FRptOrderBy and
            // write-off quantity. Any other name sorts by material, demand date and relation form
            // id.
            string tableName = this.View.BusinessInfo.GetEntity("FBillHead").TableName;
            if (tableName.IndexOf("RESULTR") > 0)
            {
                e.AppendQueryOrderby("FMaterialMasterId,FRptOrderBy,FWriteOffResultQty");          
            }
            else
            {
                e.AppendQueryOrderby("FMaterialMasterId");
                e.AppendQueryOrderby("FDemandDate");
                e.AppendQueryOrderby("FRelationFormId");
            }
        }

        /// <summary>
        /// 只保留逗号分隔的数字内码
        /// </summary>
        private static String GetSafeIdList(String ids)
        {
            // Splits on commas, trims each entry, keeps only entries that parse as a long, and
            // rejoins them with commas. For example, " 12, a ,7" gives "12,7". An empty input
            // gives an empty string, which callers treat as no filter.
            return String.Join(",", ids.Split(',').Select(x => x.Trim()).Where(x => { long id; return long.TryParse(x, out id); }));
        }

        /// <summary>
        ///  条件拆解
        /// </summary>
        /// <returns>预测单ID集合</returns>
        private List<String> GetFilterStr(StringBuilder sbFilter)
        {
            List<String> resIds = new List<string>();
            if(ObjectUtils.IsNullOrEmpty(sbFilter))
            {
                return resIds;
            }
            List<String> fModelNos = new List<string>();
            List<String>	fSaleNos = new List<string>();
                 //查询符合条件的预测单号、销售订单单号
            List<SelectorItemInfo> selectorItemInfos = new List<SelectorItemInfo>();
            selectorItemInfos.Add(new SelectorItemInfo("FForecastBillNo"));
            selectorItemInfos.Add(new SelectorItemInfo("FSaleOrderNo"));
            QueryBuilderParemeter queryBuilderParemeter = new QueryBuilderParemeter()
            {
                BusinessInfo = this.ListView.BillBusinessInfo,
                SelectItems = selectorItemInfos,
                FilterClauseWihtKey = StringUtils.JoinFilterString(sbFilter.ToString(), " FBaseWriteOffQty > 0", "AND"),
                RequiresDataPermission = false
            }; 
            DynamicObjectCollection resDynamicObjectCollection = QueryServiceHelper.GetDynamicObjectCollection(this.Context, queryBuilderParemeter);
            if (!ListUtils.IsEmpty(resDynamicObjectCollection))
            {
                // Null or empty numbers are dropped. A single row can contribute to both lists.
                fModelNos = resDynamicObjectCollection.Where(obj => !ObjectUtils.IsNullOrEmpty(obj["FForecastBillNo"])).Select(obj => Convert.ToString(obj["FForecastBillNo"])).ToList();
                fSaleNos = resDynamicObjectCollection.Where(obj => !ObjectUtils.IsNullOrEmpty(obj["FSaleOrderNo"])).Select(obj => Convert.ToString(obj["FSaleOrderNo"])).ToList();
            }
            //预测订单单号转换为预测单ID
            if (!ListUtils.IsEmpty(fModelNos))
            {
                List<SelectorItemInfo> selectorItemInfo = new List<SelectorItemInfo>();
                selectorItemInfo.Add(new SelectorItemInfo("FForecastBillNo"));
                selectorItemInfo.Add(new SelectorItemInfo("FID"));
                fModelNos = fModelNos.Distinct().ToList();
                QueryBuilderParemeter queryBuilderParemeters = new QueryBuilderParemeter()
                {
                    BusinessInfo = this.ListView.BillBusinessInfo,
                    SelectItems = selectorItemInfo,
                    RequiresDataPermission = false
                };
                // The join matches FForecastBillNo against the values in @sp_feBNo. No filter
                // clause is set on this query, so every row whose forecast number is in the list
                // is returned, not only rows that met the caller's filter.
                queryBuilderParemeters.ExtJoinTables.Add(new ExtJoinTableDescription
                {
                    FieldName = "FID",
                    ScourceKey = "FForecastBillNo",
                TableName = StringUtils.GetSqlWithCardinality(fModelNos.Count, "@sp_feBNo", 3),
                    TableNameAs = "sp_fofilter",
                });
                queryBuilderParemeters.SqlParams.Add(new SqlParam("@sp_feBNo", KDDbType.udt_nvarchartable, fModelNos.ToArray()));
                DynamicObjectCollection rDynamicObjectCollection = QueryServiceHelper.GetDynamicObjectCollection(this.Context, queryBuilderParemeters, null);
                if (!ListUtils.IsEmpty(rDynamicObjectCollection))
                    resIds.AddRange(rDynamicObjectCollection.Where(x => !ObjectUtils.IsNullOrEmpty(x["FID"])).Select(x => Convert.ToString(x["FID"])));
            }
            //销售订单单号转换为预测单ID
            if (!ListUtils.IsEmpty(fSaleNos))
            {
                fSaleNos = fSaleNos.Distinct().ToList();
                List<SelectorItemInfo> selectorItemInfo = new List<SelectorItemInfo>();
                selectorItemInfo.Add(new SelectorItemInfo("FForecastBillNo"));
                selectorItemInfo.Add(new SelectorItemInfo("FID"));
                QueryBuilderParemeter saleOrderQuery = new QueryBuilderParemeter()
                {
                    BusinessInfo = this.ListView.BillBusinessInfo,
                    SelectItems = selectorItemInfo,
                    RequiresDataPermission = false
                };
                // Runs the same lookup keyed by FSaleOrderNo through @sp_salBNo. Its FIDs are
                // appended after the forecast ones.
                saleOrderQuery.ExtJoinTables.Add(new ExtJoinTableDescription
                {
                    FieldName = "FID",
                    ScourceKey = "FSaleOrderNo",
                    TableName = StringUtils.GetSqlWithCardinality(fSaleNos.Count, "@sp_salBNo", 3),
                    TableNameAs = "sp_salfilter",
                });
                saleOrderQuery.SqlParams.Add(new SqlParam("@sp_salBNo", KDDbType.udt_nvarchartable, fSaleNos.ToArray()));

                DynamicObjectCollection rr = QueryServiceHelper.GetDynamicObjectCollection(this.Context, saleOrderQuery, null);
                if (!ListUtils.IsEmpty(rr))
                    resIds.AddRange(rr.Where(x => !ObjectUtils.IsNullOrEmpty(x["FID"])).Select(x => Convert.ToString(x["FID"])));
            }
            return resIds;
        }

        /// <summary>
        /// Formats a DateTime as a {ts 'yyyy-MM-dd HH:mm:ss'} timestamp literal that is embedded
        /// directly in the filter string. Fractions of a second are dropped.
        /// </summary>
        protected String GetKsqlDatetime(DateTime dateTime)
        {
            return "{ts '" + dateTime.ToString("yyyy-MM-dd HH:mm:ss") + "'}";
        }

        /// <summary>
        /// 判断是否开启了多组织预测冲销功能
        /// </summary>
        /// <param name="e"></param>
        public override void PreOpenForm(PreOpenFormEventArgs e)
        {
            // Reads the integer system profile IsEnableMultiOrgWriteOff of MFG_PLNParam with 0L as
            // the second argument and 0 as the default. Any nonzero value counts as enabled. When
            // it is off, the form is cancelled before opening and the message is shown.
            var isMutilOrgWrite = Convert.ToBoolean(MFGServiceHelper.GetSystemProfile<int>(e.Context, 0L, "MFG_PLNParam", "IsEnableMultiOrgWriteOff", 0));
            if (!isMutilOrgWrite)
            {
                e.Cancel = true;
                e.CancelMessage = ResManager.LoadKDString("系统参数【启用多组织冲销】勾选后，才允许使用多组织预测冲销功能！", "015098000018768", SubSystemType.MFG);
            }
        }

    }
}
