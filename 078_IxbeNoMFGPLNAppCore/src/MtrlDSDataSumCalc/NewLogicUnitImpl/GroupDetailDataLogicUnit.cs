/*
 * Groups the material demand and supply detail rows in CalcDataContext by material master, MTO
 * number, BOM master and auxiliary property group. Each group gets one shared GroupId, and every
 * detail row in it gets a fresh Id. For each group, a summary object is added to
 * OrginalSummaryDatas whose quantity fields are sums of positive BaseQty values, matched by
 * DataType. Do builds these groups, and AfterDo then saves the summary list and the detail list
 * before calling the base AfterDo.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Kingdee.BOS.App.Data;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Util;
using IxbeNo.Core.MFG.EntityHelper;
using IxbeNo.MFG.PLN.App.Core.MtrlDSDataSumCalc.CalcUtil;

namespace IxbeNo.MFG.PLN.App.Core.MtrlDSDataSumCalc.NewLogicUnitImpl
{
    /// <summary>
    /// 分组明细数据逻辑单元
    /// </summary>
    public class GroupDetailDataLogicUnit : AbstractCalcLogicUnit
    {
        public override void Do()
        {
            // 按物料+计划跟踪号+BOM+辅助属性分组，形成分组汇总数据
            UpdateGroups();
        }

        /// <summary>
        /// Summaries are saved first; the detail save needs a DataTable carrying the detail table's
        /// columns, which GetDetailDT builds just before it.
        /// </summary>
        public override void AfterDo()
        {
            // 1.保存汇总数据
            CalcGeneralUtil.SaveData(this.Context, this.CalcDataContext.OrginalSummaryDatas, MetaDataContext.PLN_MtrlDSSummaryData.DynamicObjectType);
            // 2.保存明细数据
            DataTable dt = GetDetailDT();
            CalcGeneralUtil.SaveDetailData(this.Context, this.CalcDataContext.OrginalDetailDatas, dt);
            base.AfterDo();
        }

        protected override HashSet<string> GetOptimizationTableNames()
        {
            var tableNames = new HashSet<string>()
            {
                MetaDataContext.PLN_MtrlDSDetailData.T_PLN_MTRLDSDETAILDATA,
                MetaDataContext.PLN_MtrlDSSummaryData.T_PLN_MTRLDSSUMMARYDATA
            };
            return tableNames;
        }
        #region 分组汇总
        // 更新分组数据
        private void UpdateGroups()
        {
            // 按物料+计划跟踪号+BOM+辅助属性汇总，无论明细来源
            if (ListUtils.IsEmpty(this.CalcDataContext.OrginalDetailDatas))
            {
                return;
            }

            // 定义，需求 vs 供应的类型
            var fieldTypeRelation = CalcGeneralUtil.DefineTypeFieldRelation();

            // Example: material 100, MtoNo "A1", BOM 0 and aux group 5 give key "100|A1|0|5". A
            // null MtoNo formats as an empty string, so null and empty MtoNo rows share a group.
            var datas = this.CalcDataContext.OrginalDetailDatas
                .GroupBy(g => string.Format("{0}|{1}|{2}|{3}"
                , g.GetDynamicValue<long>("MaterialMasterId", 0)
                , g.GetDynamicValue<string>("MtoNo", null)
                , g.GetDynamicValue<long>("BOMMasterId", 0)
                , g.GetDynamicValue<long>("AuxPropGroupId_Id", 0))).ToList();

            foreach (var data in datas)
            {
                // 按Group区分的唯一值
                var groupId = SequentialGuid.NewGuid().ToString("N");

                // The parts stay strings and are written as strings into the summary key fields
                // below.
                var keys = data.Key.Split('|');
                var valueList = new Dictionary<string, decimal>();
                foreach (var item in data)
                {
                    // GroupId and Id are set before the quantity check, so rows with zero or
                    // negative BaseQty still join the group but add nothing to any sum.
                    item["GroupId"] = groupId;
                    item["Id"] = SequentialGuid.NewGuid().ToString("N");
                    var baseQty = item.GetDynamicValue<decimal>("BaseQty", 0);
                    if (baseQty <= 0)
                    {
                        continue;
                    }
                    var type = item.GetDynamicValue<string>("DataType", null);

                    // A DataType listed under several field keys adds to each of them; for
                    // example, BaseQty 10 adds 10 to both fields.
                    foreach (var fieldType in fieldTypeRelation)
                    {
                        // 匹配需求 vs 供应类型，用于汇总到数量字段上
                        if (!fieldType.Value.Contains(type))
                        {
                            continue;
                        }
                        if (valueList.ContainsKey(fieldType.Key))
                            valueList[fieldType.Key] += baseQty;
                        else
                            valueList[fieldType.Key] = baseQty;
                    }
                }
                //汇总明细表的基础字段
                var srcObj = data.First();
                var newObj = new DynamicObject(MetaDataContext.PLN_MtrlDSSummaryData.DynamicObjectType);
                newObj["MaterialMasterId"] = keys[0];
                newObj["MtoNo"] = keys[1];
                newObj["BomId_Id"] = keys[2];
                newObj["AuxPropGroupId"] = keys[3];

                newObj["GroupId"] = groupId;
                newObj["ComputeId"] = CalcDataContext.ComputeId;
                newObj["MaterialNumber"] = srcObj["MaterialNumber"];
                newObj["BaseUnitId_Id"] = srcObj["BaseUnitId_Id"];
                newObj["MaterialErpClsId"] = srcObj["MaterialErpClsId"];

                newObj["Id"] = SequentialGuid.NewGuid().ToString("N");
                foreach (var item in valueList)
                {
                    if (item.Value <= 0)
                    {
                        continue;
                    }
                    // Fields with no matching rows in the group are left unset on the summary
                    // object.
                    newObj[item.Key] = item.Value;
                }
                CalcDataContext.OrginalSummaryDatas.Add(newObj);
            }
        }

        private DataTable GetDetailDT()
        {
            DataTable dt = new DataTable();

            // The always-false condition returns no rows, so the table loads only the detail
            // table's column schema.
            string sql = string.Format("SELECT * FROM {0} WHERE 1=0", MetaDataContext.PLN_MtrlDSDetailData.T_PLN_MTRLDSDETAILDATA);
            using (var reader = DBUtils.ExecuteReader(this.Context, sql))
            {
                dt.Load(reader);
            }
            return dt;
        }
        #endregion
    }
}
