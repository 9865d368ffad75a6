/// <summary>
/// 年/月度生产订单 数据提取
/// </summary>
using Kingdee.BOS;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Core.SqlBuilder;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Util;
using IxbeNo.MFG.App;
using IxbeNo.Core.MFG.EntityHelper;
using System.Collections.Generic;

namespace IxbeNo.MFG.PLN.App.Core.DynamicReport.Demand
{
    /// <summary>
    /// Turns approved forecast entries into demand rows. The base policy builds the query from the
    /// fields named below. OnPrepareWhereFilter narrows it to forecasts whose period touches the
    /// requested range. AfterExcute raises past dates to today before the base post-processing
    /// runs.
    /// </summary>
    public class FODataPolicy : AbstractDemandDataPolicy
    {
        public FODataPolicy(DataPolicyContext context) : base(context)
        {
        }

        #region 属性重写
        /// <summary>
        /// 获取单据类型字段
        /// </summary>
        protected override Field BillTypeField
        {
            get { return this.TargetFormMetadata.BusinessInfo.GetField("FBillTypeID"); }
        }

        /// <summary>
        /// 获取需求日期字段
        /// </summary>
        protected override Field DateField
        {
            // The forecast start date is the demand date; AfterExcute later raises any start date
            // earlier than today to today.
            get { return this.TargetFormMetadata.BusinessInfo.GetField("FStartDate"); }
        }

        /// <summary>
        /// 获取物料字段
        /// </summary>
        protected override Field MaterialField
        {
            get { return this.TargetFormMetadata.BusinessInfo.GetField("FMaterialID"); }
        }

        /// <summary>
        /// 组织字段
        /// </summary>
        protected override Field OrgField
        {
            get { return this.TargetFormMetadata.BusinessInfo.GetField("FForeOrgId"); }
        }

        /// <summary>
        /// These names give the table prefixes that OnPrepareWhereFilter needs. It reads the map
        /// from GetFiledTableMap under FSTARTDATE, FENDDATE and FDOCUMENTSTATUS, so a column added
        /// to that condition must also be listed here.
        /// </summary>
        protected override List<string> FilterFields
        {
            get
            {
                return new List<string> { "FStartDate", "FEndDate", "FDocumentStatus" };
            }
        }

        /// <summary>
        /// 绑定算法模型(返回算法模型编码，需要在算法模型界面填入相应数据)
        /// </summary>
        protected override string MrpMdlNumber
        {
            get { return "MRP_DP_FO_D"; }
        }

        protected override List<string> SelectedItems
        {
            get
            {
                List<string> items = base.SelectedItems;
                items.Add(string.Format("{0} AS {1}", "FBillNo", ResultStandar.BillNo));// 单据编号
                items.Add(string.Format("{0} AS {1}", "FEntity_FSeq", ResultStandar.Seq));// 行号
                items.Add(string.Format("{0} AS {1}", "FID", ResultStandar.Id));// 单据ID
                items.Add(string.Format("{0} AS {1}", "FEntity_FEntryID", ResultStandar.EntryId));// 单据分录ID
                items.Add(string.Format("{0} AS {1}", "FMtoNo", ResultStandar.MtoNo));// 业务批号
                items.Add(string.Format("{0} AS {1}", "FBomID", ResultStandar.BomId));// BOM版本
                items.Add(string.Format("{0} AS {1}", "FAuxPropId", ResultStandar.AuxPropId));// 辅助属性
                items.Add(string.Format("{0} AS {1}", "FBaseUnitID", ResultStandar.BaseUnitId));// 基本单位
                items.Add(string.Format("{0} AS {1}", "FDocumentStatus", ResultStandar.DocumentStatus));// 单据状态
                items.Add(string.Format("{0} AS {1}", "FBaseQty", ResultStandar.BusinessQty));// 业务量
                // Executed quantity adds the write-off and ordered amounts, and the line below
                // subtracts both from the base quantity. A base quantity of 100 with 30 ordered
                // and 10 written off gives 40 executed and 60 still in demand.
                items.Add(string.Format("{0} AS {1}", "FBaseWriteOffQty+FBaseOrderQty", ResultStandar.ExcuteQty));// 已执行量
                items.Add(string.Format("{0} AS {1}", "FBaseQty-FBaseOrderQty-FBaseWriteOffQty", ResultStandar.DemandQty)); //需求量
                return items;
            }
        }

        protected override string TargetFormId
        {
            get { return "PLN_FORECAST"; }
        }
        #endregion

        #region 组装数据过滤条件
        /// <summary>
        /// 组装数据过滤条件
        /// </summary>
        protected override void OnPrepareWhereFilter(QueryObject queryObj, List<SqlParam> sqlParams)
        {
            base.OnPrepareWhereFilter(queryObj, sqlParams);

            // The three OR'd tests keep a forecast whose start lies in the query range, whose end
            // lies in it, or which spans the whole range. With a query from day 10 to day 20, a
            // forecast from day 5 to day 40 passes only by the third test. The DATEDIFF test with
            // the D unit also drops forecasts whose end date is before the database server's
            // current day.
            var tableMaps = GetFiledTableMap(queryObj, this.FilterFields);
            //生产预测单预测期间在需求期间内或包含需求期间
            //生产预测单状态为审核
            string condition = string.Format(
               @" (({0} <= {1}FSTARTDATE AND {1}FSTARTDATE <= {2}) OR ({0} <= {3}FENDDATE AND {3}FENDDATE <= {2}) OR ({1}FSTARTDATE <= {0} AND {2} <= {3}FENDDATE)) AND (DATEDIFF(D, GETDATE(), {3}FENDDATE)>=0) AND ({4}FDocumentStatus='C') ",
               GetKsqlDatetime(this.DataPolicyContext.QueryParameter.BeginDate), tableMaps["FSTARTDATE"], GetKsqlDatetime(this.DataPolicyContext.QueryParameter.EndDate), tableMaps["FENDDATE"], tableMaps["FDOCUMENTSTATUS"]);


            queryObj.SQLWhere = SQLWhereAppend(queryObj.SQLWhere, condition);
        }
        #endregion

        public override void AfterExcute()
        {
            /*
             月/年度生产订单提取出来来处理
             获取日期为当天日期，如果小于当天日期，赋值为当天日期
            */
            if (!RawResult.IsEmpty())
            {
                // Only the date part is kept, so the comparison below ignores time of day.
                var today = AppServiceContext.GetSysDate(this.DataPolicyContext.Context).Date;
                foreach (var item in RawResult)
                {
                    //字段数据有可能没进来，默认为当前时间
                    var itemDate = item.GetDynamicObjectItemValue<System.DateTime>(ResultStandar.Date, default(System.DateTime));
                    // A forecast that started in the past is treated as due today; a date of today
                    // or later is left unchanged.
                    if (itemDate.Date.CompareTo(today) < 0)
                    {
                        item.SetDynamicObjectItemValue(ResultStandar.Date, today);
                    }
                }
            }
            // This runs after the clamping, so the base step sees the adjusted dates; it also runs
            // when RawResult is empty.
            base.AfterExcute();
        }
    }
}
