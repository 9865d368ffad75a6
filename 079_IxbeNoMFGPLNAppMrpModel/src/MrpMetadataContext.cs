/*
 * Builds and caches, one per database cache key, an object holding the form metadata,
 * field-mapping handles and planning parameters that MRP runs read repeatedly. Instance looks up
 * the static dictionary and calls CreateInstance only on a miss. CreateInstance loads the forms,
 * builds the material dynamic type and the mapping handles from data-policy records, then reads
 * the parameters through SetMfgCommonParamForMrp before storing the result. The cached object and
 * its Context are shared by every caller on the same database until ClearMetadataCache removes it,
 * after which the next Instance call rebuilds everything and re-reads the parameters.
 */
using Kingdee.BOS;
using Kingdee.BOS.Contracts;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Log;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.Util;
using IxbeNo.Core.MFG;
using IxbeNo.Core.MFG.Common;
using IxbeNo.Core.MFG.EntityHelper;
using IxbeNo.Core.MFG.EnumConst;
using IxbeNo.Core.MFG.PLN.ParamOption;
using IxbeNo.MFG.App;
using IxbeNo.MFG.PLN.App.MrpModel.Util;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
namespace IxbeNo.MFG.PLN.App.MrpModel
{
    /// <summary>
    /// MRP元数据上下文
    /// 主要用于加载MRP相关的元数据
    /// 需要使用时，只需调用instance即可
    /// 避免每条需求都取数据库MRP元数据，提高性能
    /// </summary>
    public class MrpMetadataContext
    {
        /// <summary>
        /// Shared across all threads and contexts; keyed by "&lt;DB cache
        /// key&gt;_MRP_METADATACONTEXT", so contexts on the same database get the same instance.
        /// </summary>
        private static ConcurrentDictionary<string, MrpMetadataContext> _dicInstance = new ConcurrentDictionary<string, MrpMetadataContext>();
        private const string CONST_MRP_METACACHEKEY = "MRP_METADATACONTEXT";

        /// <summary>
        /// Dynamic type built from a subset of the material form's fields in CreateInstance, so
        /// material rows can be loaded without the full material form; also passed to
        /// ClearDataEntityCache.
        /// </summary>
        public DynamicObjectType MaterialDTLite { get; private set; }
        /// <summary>
        /// Clears cached entities of the MaterialDTLite type using the stored Context, which is
        /// whichever context last went through Instance or CreateInstance.
        /// </summary>
        public void ClearDataEntityCache()
        {
            MFGDataManagerUtil.ClearDataEntityCache(this.Context, this.MaterialDTLite);
        }
        /// <summary>
        /// Private so that instances come only from CreateInstance, which fills every member before
        /// the object is cached.
        /// </summary>
        private MrpMetadataContext() { }

        public static MrpMetadataContext CreateInstance(Context ctx)
        {

            // For example, a DB cache key of "db1" gives "db1_MRP_METADATACONTEXT"; Instance and
            // ClearMetadataCache build the same string, so all three must stay identical.
            string metaKey = string.Format("{0}_{1}", ctx.GetDBCacheKey(), CONST_MRP_METACACHEKEY);
            MrpMetadataContext inst = new MrpMetadataContext();
            // Context is set first because BomMetadata and ClearDataEntityCache read it later.
            inst.Context = ctx;
            // 各种元数据
            inst.ForecastMetadata = AppMetadataContext.LoadWithNoVerCheck(ctx, "PLN_FORECAST");
            inst.MaterialMetadata = AppMetadataContext.LoadWithNoVerCheck(ctx, "BD_MATERIAL");
            inst.SubRelationMetadata = AppMetadataContext.LoadWithNoVerCheck(ctx, "ENG_Substitution");
            inst.OrgMetadata = AppMetadataContext.LoadWithNoVerCheck(ctx, "ORG_Organizations");
            inst.PlanSchemeMetadata = AppMetadataContext.LoadWithNoVerCheck(ctx, "PLN_PLANSCHEME");
            inst.SupplyManageMetadata = AppMetadataContext.LoadWithNoVerCheck(ctx, "PLN_SUPPLYMANAGER");
            inst.DemandSplitSetMetadata = AppMetadataContext.LoadWithNoVerCheck(ctx, "PLN_DEMANDSPLITSET");


            // The match option uses the KdAllFlexItem match type and carries the flex
            // auxiliary-property definition and value metadata loaded just below.
            DSMatchOption dsMatchOption = new DSMatchOption() { MatchType = Enums.Enu_AuxPropIdMatchType.KdAllFlexItem };
            dsMatchOption.AuxPropertyDefMetadata = AppMetadataContext.LoadWithNoVerCheck(ctx, "BD_FLEXAUXPROPERTY");
            dsMatchOption.AuxPropertyValueMetadata = AppMetadataContext.LoadWithNoVerCheck(ctx, "BD_FLEXSITEMDETAILV");
            inst.DSMatchOption = dsMatchOption;

            // 物料的动态对象
            inst.MaterialDTLite = inst.MaterialMetadata.BusinessInfo.GetSubBusinessInfo(new List<string>()
            {
               "FErpClsID",
               "FBaseUnitId", // 用于精度控制
               "FUseOrgId", // 影响单位
               "FDefaultVendor", // 供应商参与PO合并
               "FPurchaseUnitId", // 采购也影响单位转换
               "FWorkShopId", // 车间
               "FProduceUnitId",
                "FSubconUnitId"
            }).GetDynamicObjectType();

            // Each data-policy record is loaded by id from MRP_DATAPOLICY and later turned into a
            // list of field-mapping handles on the instance.
            DynamicObject objPLSupply = MFGBillFieldLinkUtil.LoadDataMapObjectById(ctx, "MRP_DATAPOLICY", "40277");
            DynamicObject objBomRstToDemand = MFGBillFieldLinkUtil.LoadDataMapObjectById(ctx, "MRP_DATAPOLICY", "40224");
            DynamicObject objBomRstToPLBom = MFGBillFieldLinkUtil.LoadDataMapObjectById(ctx, "MRP_DATAPOLICY", "40225");
            // Uses the same policy id as objPLSupply, so SupplyFieldMapHandle and
            // BomResult2SupplyFieldMapHandles are built from the same policy record.
            DynamicObject objPLSupplyLocal = MFGBillFieldLinkUtil.LoadDataMapObjectById(ctx, "MRP_DATAPOLICY", "40277");
            DynamicObject plSupplyPolicy = MFGBillFieldLinkUtil.LoadDataMapObjectById(ctx, "MRP_DATAPOLICY", "40326");
            DynamicObject objROSupply = MFGBillFieldLinkUtil.LoadDataMapObjectById(ctx, "MRP_DATAPOLICY", "40270");
            DynamicObject objCob = MFGBillFieldLinkUtil.LoadDataMapObjectById(ctx, "MRP_DATAPOLICY", "40076");
            DynamicObject objPLBomDemand = MFGBillFieldLinkUtil.LoadDataMapObjectById(ctx, "MRP_DATAPOLICY", "40064");
            // The policy is cloned before filtering so the removal below changes the clone's
            // LinkEntity rows, which feed only PLBomDemandFieldMapHandles.
            var plBomDemanderObj = objPLBomDemand.Clone(false, true) as DynamicObject;
            DynamicObjectCollection plBomDemandLinkEntityColl = plBomDemanderObj["LinkEntity"] as DynamicObjectCollection;
            // Drops every LinkEntity row whose MapType is "2"; ToList snapshots the matches first,
            // because removing from the collection while enumerating it would throw.
            plBomDemandLinkEntityColl.Where(w => Convert.ToString(w["MapType"]) == "2").ToList().ForEach(p => plBomDemandLinkEntityColl.Remove(p));


            #region 关联字段映射
            // Unlike the policies above, this mapping comes from the MFG_BILLFIELDLINK form and is
            // converted by MFGBillFieldLinkUtil rather than MrpDataPolicyUtil.
            DynamicObject objBomToResult = MFGBillFieldLinkUtil.LoadDataMapObject(ctx, "MFG_BILLFIELDLINK", MFGDataMapIdConst.T_MFG_BILLLINK.BillId_ENG_BomExpandBill_B_R);

            inst.BomToResultMapHandle = MFGBillFieldLinkUtil.GetFieldMappingHandle(ctx, objBomToResult);
            // Every MrpDataPolicyUtil call passes false as the third argument.
            inst.BomResult2SupplyFieldMapHandles = MrpDataPolicyUtil.GetFieldMappingHandle(ctx, objPLSupply, false);
            inst.BomResult2DemandFieldMapHandles = MrpDataPolicyUtil.GetFieldMappingHandle(ctx, objBomRstToDemand, false);
            inst.BomResult2PLBomFieldMapHandles = MrpDataPolicyUtil.GetFieldMappingHandle(ctx, objBomRstToPLBom, false);
            inst.SupplyFieldMapHandle = MrpDataPolicyUtil.GetFieldMappingHandle(ctx, objPLSupplyLocal, false);
            inst.PLSupplyFieldMapHandles = MrpDataPolicyUtil.GetFieldMappingHandle(ctx, plSupplyPolicy, false);
            inst.ROSupplyFieldMapHandles = MrpDataPolicyUtil.GetFieldMappingHandle(ctx, objROSupply, false);
            inst.CobyFieldMapHandle = MrpDataPolicyUtil.GetFieldMappingHandle(ctx, objCob, false);
            inst.PLBomDemandFieldMapHandles = MrpDataPolicyUtil.GetFieldMappingHandle(ctx, plBomDemanderObj, false);
            #endregion
            // Parameters are read before the instance is stored, so a cached instance never exists
            // without them.
            SetMfgCommonParamForMrp(ctx, inst);

            // If another thread stored an instance under this key first, the update delegate keeps
            // that stored one, yet this call still returns its own newly built inst.
            _dicInstance.AddOrUpdate(metaKey, inst, (k, v) => { return v; });

            return inst;
        }

        /// <summary>
        /// 不要加缓存逻辑，因为这些参数改了要立即生效。
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="metaContext"></param>
        private static void SetMfgCommonParamForMrp(Context ctx, MrpMetadataContext metaContext)
        {
            // Reset to false first, so an empty option result leaves cross-organization supply
            // off.
            metaContext.IsRoCrossOrgSupply = false;
            // Reads the ISROCROSSORGSUPPLY option; 10 is passed unchanged to GetMFGOptionParam.
            DynamicObjectCollection suppyCrossOption = AppServiceContext.CommonService.GetMFGOptionParam(ctx, 10, "ISROCROSSORGSUPPLY");
            // With no rows the value stays false; with rows, any value other than "0" turns it on.
            if (!ListUtils.IsEmpty(suppyCrossOption))
            {
                string paramValue = DataEntityExtend.GetDynamicValue<string>(suppyCrossOption.FirstOrDefault(), "FPARAMVALUE", null);
                // paramValue comes from the first row only; a null value leaves the option off.
                metaContext.IsRoCrossOrgSupply = (paramValue != null && !paramValue.Equals("0")) ? true : false;
            }

            //计划参数-计算过程参数
            metaContext.MrpCommitCount = AppServiceContext.Utils.GetMfgCommonParamByMeta<int>(ctx, "MFG_COMMONPARAMSET", "PLNPARAMSET", "MRPCOMMITCOUNT", 1000);
            // All of these parameters come from the MFG_COMMONPARAMSET form's PLNPARAMSET group;
            // the last argument of each call is the fallback value passed in, e.g. 1000 for
            // MrpCommitCount.
            metaContext.IsLoadAllMaterial = AppServiceContext.Utils.GetMfgCommonParamByMeta<bool>(ctx, "MFG_COMMONPARAMSET", "PLNPARAMSET", "IsLoadAllMaterial", false);
            metaContext.PPBomSubCalFilter = AppServiceContext.Utils.GetMfgCommonParamByMeta<string>(ctx, "MFG_COMMONPARAMSET", "PLNPARAMSET", "PPBomSubCalFilter", "0");
            metaContext.IsEnablePlanDimMinPoQty = AppServiceContext.Utils.GetMfgCommonParamByMeta<bool>(ctx, "MFG_COMMONPARAMSET", "PLNPARAMSET", "IsEnablePlanDimMinPoQty", false);
            metaContext.PlBomSubRestore = AppServiceContext.Utils.GetMfgCommonParamByMeta<string>(ctx, "MFG_COMMONPARAMSET", "PLNPARAMSET", "PlBomSubRestore", "0");
            metaContext.IsDelRlWhenNoEnabled = AppServiceContext.Utils.GetMfgCommonParamByMeta<string>(ctx, "MFG_COMMONPARAMSET", "PLNPARAMSET", "IsDelRlWhenNoEnabled", "0");
            // The only parameter read from the RESERVEPARAMSET group instead of PLNPARAMSET.
            metaContext.HoldIndDemRLD = AppServiceContext.Utils.GetMfgCommonParamByMeta<string>(ctx, "MFG_COMMONPARAMSET", "RESERVEPARAMSET", "HoldIndDemRLD", "");
            metaContext.IsNetDemandQtyOnlyMainQty = AppServiceContext.Utils.GetMfgCommonParamByMeta<bool>(ctx, "MFG_COMMONPARAMSET", "PLNPARAMSET", "IsNetDemandQtyOnlyMainQty", false);
            metaContext.MTOINVEmptyMapLast = AppServiceContext.Utils.GetMfgCommonParamByMeta<bool>(ctx, "MFG_COMMONPARAMSET", "PLNPARAMSET", "MTOINVEmptyMapLast", false);
            metaContext.IsCreatePlOrderByVirtulMtr = AppServiceContext.Utils.GetMfgCommonParamByMeta<bool>(ctx, "MFG_COMMONPARAMSET", "PLNPARAMSET", "IsCreatePlOrderByVirtulMtr", true);
            metaContext.IsResetPpBomReplaceRate = AppServiceContext.Utils.GetMfgCommonParamByMeta<string>(ctx, "MFG_COMMONPARAMSET", "PLNPARAMSET", "IsResetPpBomReplaceRate", "0");

            metaContext.NoAbortWhenMtrlWithoutLLC = AppServiceContext.Utils.GetMfgCommonParamByMeta<bool>(ctx, "MFG_COMMONPARAMSET", "PLNPARAMSET", "NoAbortWhenMtrlWithoutLLC", false);
            metaContext.OnlySaveLastestExpMsg = AppServiceContext.Utils.GetMfgCommonParamByMeta<bool>(ctx, "MFG_COMMONPARAMSET", "PLNPARAMSET", "OnlySaveLastestExpMsg", false);
            // Read as an int; the property's own comment documents the values 0, 1 and 2.
            metaContext.DoSavePlanOrderCount = AppServiceContext.Utils.GetMfgCommonParamByMeta<int>(ctx, "MFG_COMMONPARAMSET", "PLNPARAMSET", "DoSavePlanOrderCount", 0);
            metaContext.SafeStockNeedLeadDate = AppServiceContext.Utils.GetMfgCommonParamByMeta<bool>(ctx, "MFG_COMMONPARAMSET", "PLNPARAMSET", "SafeStockNeedLeadDate", false);
            metaContext.NoAbortWhenPPBomSubCalNC = AppServiceContext.Utils.GetMfgCommonParamByMeta<bool>(ctx, "MFG_COMMONPARAMSET", "PLNPARAMSET", "NoAbortWhenPPBomSubCalNC", false);
            metaContext.PreciseSelSSRelatDemand = AppServiceContext.Utils.GetMfgCommonParamByMeta<bool>(ctx, "MFG_COMMONPARAMSET", "PLNPARAMSET", "PreciseSelSSRelatDemand", false);
            metaContext.DemandOrgNoSupplyOneself = AppServiceContext.Utils.GetMfgCommonParamByMeta<bool>(ctx, "MFG_COMMONPARAMSET", "PLNPARAMSET", "DemandOrgNoSupplyOneself", false);
        }

        /// <summary>
        /// Returns the cached instance for the database, building it on a miss; parameters are
        /// therefore re-read only when CreateInstance runs again, typically after
        /// ClearMetadataCache.
        /// </summary>
        public static MrpMetadataContext Instance(Context ctx)
        {
            string metaKey = string.Format("{0}_{1}", ctx.GetDBCacheKey(), CONST_MRP_METACACHEKEY);
            MrpMetadataContext metaContext = null;
            // Two threads missing at once will each build an instance; each gets its own, and the
            // dictionary keeps the first one stored.
            if (!_dicInstance.TryGetValue(metaKey, out metaContext))
            {
                metaContext = CreateInstance(ctx);
            }

            // Overwrites Context on the shared instance, so BomMetadata and ClearDataEntityCache
            // then act with the most recent caller's context.
            metaContext.Context = ctx;
            return metaContext;
        }
        /// <summary>
        /// Removes the database's cached instance; TryRemove simply returns false when no instance
        /// is cached, and the next Instance call builds a fresh one.
        /// </summary>
        public static void ClearMetadataCache(Context ctx)
        {
            string metaKey = string.Format("{0}_{1}", ctx.GetDBCacheKey(), CONST_MRP_METACACHEKEY);
            MrpMetadataContext val = null;
            _dicInstance.TryRemove(metaKey, out val);
        }
        /// <summary>
        /// Private; written only by CreateInstance and Instance.
        /// </summary>
        private Context Context { get; set; }

        #region 计划参数本身(改造前需逐一确定使用的地方)

        /// <summary>
        /// 是否允许齐套取数量，否则表示允许跨组织数量。
        ///<para>供应预测是否限制需求和供应组织必须相同，参考视窗参数：是否允许跨组织生成齐套需求量</para>
        /// </summary>
        public bool IsRoCrossOrgSupply { get; set; }

        /// <summary>
        /// 是否全量物料
        /// </summary>
        public bool IsLoadAllMaterial { get; set; }

        /// <summary>
        /// MRP批量提交每批数量
        /// </summary>
        public int MrpCommitCount { get; private set; }

        /// <summary>
        /// 生产用料保留替代料（关联性）的计算类型 0不限制 1计算部分替代 2计算全部替代
        /// </summary>
        public string PPBomSubCalFilter { get; set; }

        /// <summary>
        /// 重置物料替代率(0不重置，1按替代关系(生产),2按替代关系(计划),3按替代关系(销售))
        /// </summary>
        public string IsResetPpBomReplaceRate { get; set; }

        /// <summary>
        /// 允许在计划维护规格尺寸订货批量
        /// </summary>
        public bool IsEnablePlanDimMinPoQty { get; set; }

        /// <summary>
        /// 计划维护中当替代方式为恢复BOM类型时，替代关系失效时的处理方式
        /// </summary>
        public string PlBomSubRestore { get; set; }

        /// <summary>
        /// 禁用用料清单时是否删除来自用料清单的需求
        /// </summary>
        public string IsDelRlWhenNoEnabled { get; set; }

        /// <summary>
        /// 计算时保留独立需求(MM-不保留，D-保留，M-物料本层保留)
        /// </summary>
        public string HoldIndDemRLD { get; set; }

        /// <summary>
        /// BomExpandByMutilSupply(结构展开) 参数是否仅取父项数量类型
        /// </summary>
        public bool IsNetDemandQtyOnlyMainQty { get; set; }

        /// <summary>
        /// 是否生成供应参考表
        /// </summary>
        public bool IsCreatePlOrderByVirtulMtr { get; set; }


        /// <summary>
        ///  储配环节MTO启用物料清单结果为空时映射未最后一层
        /// </summary>
        public bool MTOINVEmptyMapLast { get; set; }

        /// <summary>
        /// 物料无低层码是否中断运算
        /// </summary>
        public bool NoAbortWhenMtrlWithoutLLC { get; set; }

        /// <summary>
        /// 仅导入最新消息参数
        /// </summary>
        public bool OnlySaveLastestExpMsg { get; set; }

        /// <summary>
        /// 保存计划订单类型，无供应参考表时生效
        /// 0：保存采购订单和生产订单
        /// 1：保存规划建议
        /// 2：采购订单：保存规划建议；生产订单：保存生产订单
        /// </summary>
        public int DoSavePlanOrderCount { get; set; }
        /// <summary>
        /// 安全库存预测时考虑提前期
        /// </summary>
        public bool SafeStockNeedLeadDate { get; set; }
        /// <summary>
        /// 生产用料清单子项替代计算不通过时忽略提示
        /// </summary>
        public bool NoAbortWhenPPBomSubCalNC { get; set; }

        /// <summary>
        /// 精确匹配独立需求
        /// </summary>
        public bool PreciseSelSSRelatDemand { get; set; }
        /// <summary>
        /// 需求组织不能做自己的供应组织
        /// </summary>
        public bool DemandOrgNoSupplyOneself { get; set; }

        #endregion 计划参数本身(改造前需逐一确定使用的地方)

        #region 一些其他我们在整个MRP过程经常需要用到的元数据/数据
        /// <summary>
        /// 物料类型
        /// </summary>
        public FormMetadata MaterialMetadata { get; private set; }

        /// <summary>
        /// 预测表
        /// </summary>
        public FormMetadata ForecastMetadata { get; private set; }

        /// <summary>
        /// 替代关系
        /// </summary>
        public FormMetadata SubRelationMetadata { get; private set; }

        /// <summary>
        ///  物料清单表
        /// </summary>
        public FormMetadata BomMetadata
        {
            // Not stored: each read loads ENG_BOM through MetadataService with the current
            // Context, so repeated reads repeat the load call.
            get
            {
                return AppServiceContext.MetadataService.Load(this.Context, "ENG_BOM", true) as FormMetadata;
            }
        }

        /// <summary>
        /// 组织
        /// </summary>
        public FormMetadata OrgMetadata { get; private set; }

        /// <summary>
        /// 规划方案
        /// </summary>
        public FormMetadata PlanSchemeMetadata { get; private set; }

        /// <summary>
        ///  选择供应关系
        /// </summary>
        public FormMetadata SupplyManageMetadata { get; private set; }

        /// <summary>
        /// 需求自动分割表
        /// </summary>
        public FormMetadata DemandSplitSetMetadata { get; private set; }

        /// <summary>
        ///  辅助属性Match选项
        /// </summary>
        [Obsolete("属性已作废，请用MrpGlobalDataContext同名属性")]
        public DSMatchOption DSMatchOption { get; private set; }

        /// <summary>
        /// Built in CreateInstance from policy 40277; the public setter lets callers replace the
        /// list on the shared instance, affecting every user of the same database key.
        /// </summary>
        public List<FieldMapHandle> BomResult2SupplyFieldMapHandles { get; set; }
        public List<FieldMapHandle> BomResult2DemandFieldMapHandles { get; set; }
        public List<FieldMapHandle> BomResult2PLBomFieldMapHandles { get; set; }
        /// <summary>
        /// Built from the MFG_BILLFIELDLINK bill-link mapping, not from an MRP_DATAPOLICY record
        /// like the other handle lists.
        /// </summary>
        public List<FieldMapHandle> BomToResultMapHandle { get; set; }
        /// <summary>
        /// Built from the same policy id as BomResult2SupplyFieldMapHandles.
        /// </summary>
        public List<FieldMapHandle> SupplyFieldMapHandle { get; set; }
        public List<FieldMapHandle> PLSupplyFieldMapHandles { get; set; }
        /// <summary>
        /// 齐套结果转供应字段映射集合
        /// </summary>
        public List<FieldMapHandle> ROSupplyFieldMapHandles { get; set; }
        /// <summary>
        /// Built from policy 40076 in CreateInstance.
        /// </summary>
        public List<FieldMapHandle> CobyFieldMapHandle { get; set; }
        /// <summary>
        /// Built from the filtered clone of policy 40064, so it excludes the LinkEntity rows with
        /// MapType "2".
        /// </summary>
        public List<FieldMapHandle> PLBomDemandFieldMapHandles { get; set; }
        #endregion 一些其他我们在整个MRP过程经常需要用到的元数据/数据


    }
}
