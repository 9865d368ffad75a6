/*
 * Supplies component demand from planned orders (form PLN_PLANORDER) to the demand report, reading
 * child-entry fields for material, date, BOM, unit and quantity. SelectedItems uses either the
 * scrap-inclusive or the scrap-exclusive required quantity, depending on
 * QueryParameter.IncludeScrap. OnPrepareWhereFilter first appends a material type and MRP-run
 * condition. It then splits DSBillInfos by their CsdNoApprove flag into two groups and builds one
 * release-status and bill-type clause per group, joined by OR. When DSBillInfos is empty, only a
 * release-status clause remains.
 */
using Kingdee.BOS;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Core.Metadata.QueryElement;
using Kingdee.BOS.Core.SqlBuilder;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Util;
using IxbeNo.MFG.App;
using IxbeNo.Core.MFG.EntityHelper;
using System.Collections.Generic;
using System.Linq;

namespace IxbeNo.MFG.PLN.App.Core.DynamicReport.Demand
{
    /// <summary>
    /// 计划订单bom数据提供类
    /// </summary>
    public class PLBOMDataPolicy : AbstractDemandDataPolicy
    {
        public PLBOMDataPolicy(DataPolicyContext context) : base(context)
        {
        }

        #region 重写属性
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
            get { return this.TargetFormMetadata.BusinessInfo.GetField("FDemandDateChild"); }
        }

        /// <summary>
        /// 获取物料字段
        /// </summary>
        protected override Field MaterialField
        {
            get { return this.TargetFormMetadata.BusinessInfo.GetField("FMaterialIdChild"); }
        }

        /// <summary>
        /// 组织字段
        /// </summary>
        protected override Field OrgField
        {
            get { return this.TargetFormMetadata.BusinessInfo.GetField("FSupplyOrgId"); }
        }

        /// <summary>
        /// 绑定算法模型(返回算法模型编码，需要在算法模型界面填入相应数据)
        /// </summary>
        protected override string MrpMdlNumber
        {
            get { return string.Empty; }
        }

        /// <summary>
        /// These fields give the table prefixes that OnPrepareWhereFilter reads. The map is then
        /// looked up under FBILLTYPEID, FMATERIALTYPE, FRELEASESTATUS and FISMRPRUN.
        /// </summary>
        protected override List<string> FilterFields
        {
            get { return new List<string>(){"FBillTypeID", "FMaterialTypeChild","FReleaseStatus","FIsMrpRun" }; }
        }

        protected override List<string> SelectedItems
        {
            get
            {
                List<string> items = base.SelectedItems;
                items.Add(string.Format("{0} AS {1}", "FBillNo", ResultStandar.BillNo));// 单据编号
                items.Add(string.Format("{0} AS {1}", "FEntity_FSEQ", ResultStandar.Seq));// 行号
                items.Add(string.Format("{0} AS {1}", "FID", ResultStandar.Id));// 单据ID
                items.Add(string.Format("{0} AS {1}", "FEntity_FEntryID", ResultStandar.EntryId));// 单据分录ID
                items.Add(string.Format("{0} AS {1}", "FMTONoChild", ResultStandar.MtoNo));// 业务批号
                items.Add(string.Format("{0} AS {1}", "FBOMIdChild", ResultStandar.BomId));// BOM版本
                items.Add(string.Format("{0} AS {1}", "FAuxPropIdChild", ResultStandar.AuxPropId));// 辅助属性
                items.Add(string.Format("{0} AS {1}", "FBaseUnitIdChild", ResultStandar.BaseUnitId));// 基本单位
                items.Add(string.Format("{0} AS {1}", "FDocumentStatus", ResultStandar.DocumentStatus));// 单据状态
                // With IncludeScrap set, business and demand quantities use FBaseNeedQty;
                // otherwise they use FBaseMustQty1. Either way executed is 0, so demand equals
                // business quantity.
                if (this.DataPolicyContext.QueryParameter.IncludeScrap)
                {
                    // 需求量 = 基本需求量(含报废)
                    items.Add(string.Format("{0} AS {1}", "FBaseNeedQty", ResultStandar.BusinessQty));
                    items.Add(string.Format("{0} AS {1}", "0", ResultStandar.ExcuteQty));// 已执行量					
                    items.Add(string.Format("{0} AS {1}", "FBaseNeedQty", ResultStandar.DemandQty)); //剩余需求量
                }
                else
                {
                    // 需求量 = 基本需求量(不含报废)
                    items.Add(string.Format("{0} AS {1}", "FBaseMustQty1", ResultStandar.BusinessQty));
                    items.Add(string.Format("{0} AS {1}", "0", ResultStandar.ExcuteQty));// 已执行量					
                    items.Add(string.Format("{0} AS {1}", "FBaseMustQty1", ResultStandar.DemandQty)); //剩余需求量
                }
                return items;
            }
        }

        protected override string TargetFormId
        {
            // 计划订单 
            get { return "PLN_PLANORDER"; }
        }
        #endregion

        #region 组装数据过滤条件
        /// <summary>
        /// 组装数据过滤条件
        /// </summary>
        protected override void OnPrepareWhereFilter(QueryObject queryObj, List<SqlParam> sqlParams)
        {
            base.OnPrepareWhereFilter(queryObj, sqlParams);

            // Only material types '1' and '3' pass, and only rows whose FISMRPRUN is '1'. This
            // condition is appended before the bill-type clauses are built.
            var tableMaps = GetFiledTableMap(queryObj, this.FilterFields);
            //包含所有该组织物料下非转厂类型的计划订单
            string condition = string.Format(" (({0}FMATERIALTYPE='1' or {0}FMATERIALTYPE='3') AND {1}FISMRPRUN='1') ",
                tableMaps["FMATERIALTYPE"],tableMaps["FISMRPRUN"]);

            queryObj.SQLWhere = SQLWhereAppend(queryObj.SQLWhere, condition);

            List<DynamicObject> noCsdList = new List<DynamicObject>();
            List<DynamicObject> csdList = new List<DynamicObject>();
            foreach (var item in DSBillInfos)
            {
                // A row missing CsdNoApprove defaults to true and goes to noCsdList, whose clause
                // also accepts release status '0'. Rows with false go to csdList, which is limited
                // to '1' and '2'.
                var isCsd = item.GetDynamicObjectItemValue<bool>("CsdNoApprove", true);
                if (isCsd)
                {
                    noCsdList.Add(item);
                }
                else
                {
                    csdList.Add(item);
                }
            }
            /*过滤条件：
             1.参数为已下达状态，则关联订单类型库存组织的预计划订单
             2.参数勾选已确认状态，该组织所有的预计划订单
             3.单据状态
             */
            List<string> filters = new List<string>();

            if (!noCsdList.IsEmpty())
            {
                // Bill type IDs are read from BillTypeId_Id; null becomes empty, and single quotes
                // are doubled before the value goes into the SQL literal. One type gives ='A';
                // types A and B give IN('A','B').
                List<string> btypes = noCsdList.Select(s => (s.GetDynamicValue<string>("BillTypeId_Id") ?? string.Empty).Replace("'", "''")).ToList();
                string billTypeFilter = btypes.Count == 1
                        ? string.Format("='{0}'", btypes.First())
                        : string.Format(" IN('{0}')", string.Join("','", btypes));//单据类型

                // For two true-flag rows of types A and B this produces ( pFRELEASESTATUS
                // IN('0','1','2') AND qFBILLTYPEID IN('A','B') ), where p and q are the table
                // prefixes from the map.
                filters.Add(string.Format(" ( {0}FRELEASESTATUS IN('0','1','2') AND {1}FBILLTYPEID {2} ) ",
                    tableMaps["FRELEASESTATUS"], tableMaps["FBILLTYPEID"], billTypeFilter));
            }

            if (!csdList.IsEmpty())
            {
                List<string> btypes = csdList.Select(s => (s.GetDynamicValue<string>("BillTypeId_Id") ?? string.Empty).Replace("'", "''")).ToList();
                string billTypeFilter = btypes.Count == 1
                        ? string.Format("='{0}'", btypes.First())
                        : string.Format(" IN('{0}')", string.Join("','", btypes));//单据类型

                filters.Add(string.Format(" ( {0}FRELEASESTATUS IN('1','2') AND {1}FBILLTYPEID {2} ) ",
                    tableMaps["FRELEASESTATUS"], tableMaps["FBILLTYPEID"], billTypeFilter));
            }

            // Reached only when DSBillInfos is empty; then any bill type is accepted as long as
            // the release status is '1' or '2'.
            if (filters.IsEmpty())
            {
                filters.Add(string.Format(" ( {0}FRELEASESTATUS IN('1','2') ) ",
                   tableMaps["FRELEASESTATUS"]));
            }

            // The group clauses are OR'd inside one parenthesis, so the whole block is ANDed to
            // the existing where clause as a single condition.
            string fitlerStr = string.Format(" ({0}) ", string.Join(" OR ", filters));

            queryObj.SQLWhere = StringUtils.JoinFilterString(queryObj.SQLWhere, fitlerStr, "AND");
        }

        #endregion
    }
}
