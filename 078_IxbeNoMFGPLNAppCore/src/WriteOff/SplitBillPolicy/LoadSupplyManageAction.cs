/*
 * Builds a lookup from material id to supply-manager bill for collected rows that have no supply
 * org, and does this only when both the split-forecast and split-write-off flags are on. It takes
 * the distinct materials of those rows and reads their supply source ids from the material plan
 * table. It then loads those bills through the "PLN_SUPPLYMANAGER" metadata and pairs each result
 * row's material with its bill. The dictionary is created only once both flags pass, so it is not
 * assigned here when either flag is off.
 */
using Kingdee.BOS;
using Kingdee.BOS.Core.BusinessPolicyModel;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using IxbeNo.Core.MFG.PLN.WriteOff;
using IxbeNo.Core.MFG.PLN.WriteOff.PlugIn;
using IxbeNo.MFG.App;
using System;
using System.Collections.Generic;
using System.Linq;

namespace IxbeNo.MFG.PLN.App.Core.WriteOff.SplitBillPolicy
{
    /// <summary>
    /// 加载供应管理单
    /// </summary>
    public class LoadSupplyManageAction : WriteOffLogicalUnit<WriteOffDefaultPolicyElement>
    {
        /// <summary>
        /// 核销插件代理
        /// </summary>
        [InputProperty]
        public WriteOffPlugInProxy EventProxy { get; set; }
        /// <summary>
        /// 上下文
        /// </summary>
        [InputProperty]
        public Context Context { get; set; }
        /// <summary>
        /// 操作选项
        /// </summary>
        [InputProperty]
        public OperateOption Option { get; set; }
        /// <summary>
        /// 转换的源数据
        /// </summary>
        [InputProperty]
        public IEnumerable<DynamicObject> CollectDataEntities { get; set; }
        /// <summary>
        /// 供应管理单数据
        /// </summary>
        [OutputProperty]
        public Dictionary<long, DynamicObject> DctSupplyManageData { get; set; }

        /// <summary>
        /// 逻辑单元名称
        /// </summary>
        public override string Name
        {
            get { return "LoadSupplyManageAction"; }
        }
        /// <summary>
        /// 具体处理逻辑
        /// </summary>
        public override void Do()
        {
            // Either flag being false ends the unit before DctSupplyManageData is created.
            if ((!this.Configuration.WriteOffArgs.IsSplitForecastBill) || (!this.Configuration.WriteOffArgs.IsSplitWriteOffBill))
            {
                return;
            }
            DctSupplyManageData = new Dictionary<long, DynamicObject>();
            // Only rows whose SupplyOrgId_Id is 0 are used, and duplicates are dropped; rows with
            // org 0 and materials 5, 5, 7 give [5, 7].
            List<long> lstMaterialIds = this.CollectDataEntities.Where(d => Convert.ToInt64(d["SupplyOrgId_Id"]) == 0).Select(d => Convert.ToInt64(d["MaterialId_Id"])).Distinct().ToList();
            if (lstMaterialIds.Count() == 0)
            {
                return;
            }
            // The whole id list goes in as one table parameter joined through fn_StrSplit, and
            // only materials with a supply source id above zero come back, so other materials get
            // no entry.
            string strSql = $@"SELECT p.FMATERIALID AS MATERIALID,p.FSUPPLYSOURCEID AS SUPPLYSOURCEID FROM T_BD_MATERIALPLAN p INNER JOIN table(fn_StrSplit(@FID, ',', 1)) t ON p.FMATERIALID = t.FID WHERE p.FSUPPLYSOURCEID > 0  ";
            var rstSql = AppServiceContext.DBService.ExecuteDynamicObject(this.Context, strSql, null, null, System.Data.CommandType.Text, new SqlParam("@FID", KDDbType.udt_inttable, lstMaterialIds.ToArray()));
            // Distinct source ids mean a bill shared by several materials is loaded once.
            var supplySourceIds = rstSql.Select(d => d["SUPPLYSOURCEID"]).Distinct().ToArray();

            FormMetadata meta = AppServiceContext.MetadataService.Load(this.Context, "PLN_SUPPLYMANAGER", true) as FormMetadata;
            DynamicObject[] objs = AppServiceContext.ViewService.LoadFromCache(this.Context, supplySourceIds, meta.BusinessInfo.GetDynamicObjectType());

            foreach (DynamicObject dataentity in rstSql)
            {
                // If the loaded set holds no bill with that id, FirstOrDefault gives null, and
                // null is stored for the material.
                DynamicObject objSupplyManageData = objs.Where(s => Convert.ToInt64(s["id"]) == Convert.ToInt64(dataentity["supplysourceid"])).FirstOrDefault();
                // Dictionary.Add throws if the query returns the same material id twice.
                DctSupplyManageData.Add(Convert.ToInt64(dataentity["materialid"]), objSupplyManageData);
            }
        }
    }
}
