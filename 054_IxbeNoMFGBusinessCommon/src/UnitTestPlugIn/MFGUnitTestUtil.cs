/*
 * Static test helpers. Three builders create unsaved PRD_MO, REM_MixedFlowPlan and
 * REM_IndepenReqPlan bill objects: each applies the header defaults from a model of the form, then
 * overwrites chosen fields with fixed IDs and quantities. SetWorkCal drives the work-calendar UI
 * through a plugin. It picks a tree node, switches to ENG_WorkCalCustom, creates and saves a
 * calendar, checks for success, then unaudits and deletes the saved bill. SwitchView opens a form
 * as a child of the plugin's current page.
 */
using Kingdee.BOS;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.ServiceHelper;
using IxbeNo.Core.MFG.ENG.Calendar;
using IxbeNo.Core.MFG.ENG.ParamOption;
using IxbeNo.MFG.ServiceHelper.ENG;
using static IxbeNo.Core.MFG.ENG.ParamOption.DiffCalendarOption;
using static IxbeNo.Core.MFG.EnumConst.Enums;
using System;
using System.Linq;

namespace IxbeNo.MFG.BusinessCommon.UnitTestPlugIn
{

    /// <summary>
    ///  制造领域单元测试工具类
    /// </summary>
    public static class MFGUnitTestUtil
    {

        /// <summary>
        /// 创建一个生产订单用于测试
        /// </summary>
        /// <param name="ctx"></param>
        public static DynamicObject CreateMOObjectData(Context ctx, string BillTypeId, FormMetadata metadata = null)
        {

            // Uses the cached PRD_MO metadata when the caller passes none.
            if (metadata == null)
            {
                metadata = FormMetaDataCache.GetCachedFormMetaData(ctx, "PRD_MO");
            }
            DynamicObject moObj = new DynamicObject(metadata.BusinessInfo.GetDynamicObjectType());

            // A model of the same form supplies the default-value calculator. It must be
            // initialized before defaults are applied, and only the FBillHead entity receives
            // defaults.
            IDynamicFormModel tmpModel = GetModelServiceHelper.GetModel(ctx, "PRD_MO");
            IDefaultValueCalculator tmpDefaultVal = tmpModel.GetService<IDefaultValueCalculator>();
            tmpDefaultVal.Initialize(tmpModel);
            Entity tmpEntity = metadata.BusinessInfo.GetEntity("FBillHead");
            tmpDefaultVal.ApplyDefaultValue(tmpEntity, moObj);

            moObj["FFormId"] = "PRD_MO"; //推荐
            // The header fields set after the defaults overwrite any default value for the same
            // key.
            moObj["BillType_Id"] = BillTypeId; //默认标准，// 单据类型 10008
            moObj["PrdOrgId_Id"] = 1; //推荐
            moObj["OwnerTypeId"] = "BD_OwnerOrg"; //推荐
            moObj["Date"] = DateTime.Now; //单据日期

            // The single tree-entry row gets no defaults; every value it carries is set explicitly
            // below.
            Entity treeEntity = metadata.BusinessInfo.GetEntity("FTreeEntity");
            //FTreeEntity
            DynamicObject tmpRow = new DynamicObject(treeEntity.DynamicObjectType);
            tmpRow["MaterialId_Id"] = 10583;//推荐 加湿器
            tmpRow["UnitId_Id"] = 10101;//推荐 件
            tmpRow["PlanStartDate"] = DateTime.Now;//计划开始时间
            tmpRow["PlanFinishDate"] = DateTime.Now;//计划完工日期
            // Qty and BaseUnitQty are both 10, consistent with unit 10101 used for the row.
            tmpRow["Qty"] = 10;//推荐 生产数量
            tmpRow["BaseUnitQty"] = 10; //推荐 换算基本单位关系用的生产数量
            tmpRow["RoutingId_Id"] = 10001;//推荐 标准工艺路线
            tmpRow["WorkShopID_Id"] = 50107;//推荐 包装车间
            tmpRow["StockInOrgId_Id"] = 1;//推荐 申请组织
            tmpRow["REMWorkShopId_Id"] = 40001;//推荐 生产仓库
            tmpRow["CreateType"] = "1";//推荐 需求库存 需求类型
            tmpRow["PickMtrlStatus"] = "1";//推荐 未领料
            tmpRow["ReqType"] = "1";//推荐 正常
            tmpRow["ProductType"] = "1";//推荐 普通
            tmpRow["StockInLimitH"] = 100;//推荐，入库超欠量上限(%)
            // RowId and ParentRowId are two separate new GUIDs, so the row's parent id never
            // equals its own id.
            tmpRow["RowId"] = Guid.NewGuid().ToString();
            tmpRow["ParentRowId"] = Guid.NewGuid().ToString();
            tmpRow["Status"] = "1"; //下达状态

            // If TreeEntity is not a collection, the as-cast gives null and Add throws.
            DynamicObjectCollection moTreeCol = moObj["TreeEntity"] as DynamicObjectCollection;
            moTreeCol.Add(tmpRow);
            // The object is only built in memory; the caller must save it.
            return moObj;
        }
        /// <summary>
        /// 创建一个混合流水计划BillObjectData
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="BillTypeId"></param>
        /// <param name="metadata"></param>
        /// <returns></returns>
        public static DynamicObject CreateMixedFlowPlanObjectData(Context ctx, string BillTypeId, FormMetadata metadata = null)
        {

            if (metadata == null)
            {
                metadata = FormMetaDataCache.GetCachedFormMetaData(ctx, "REM_MixedFlowPlan");
            }
            // Header only: unlike the MO builder, no entry rows are added.
            DynamicObject moObj = new DynamicObject(metadata.BusinessInfo.GetDynamicObjectType());

            IDynamicFormModel tmpModel = GetModelServiceHelper.GetModel(ctx, "REM_MixedFlowPlan");
            IDefaultValueCalculator tmpDefaultVal = tmpModel.GetService<IDefaultValueCalculator>();
            tmpDefaultVal.Initialize(tmpModel);
            Entity tmpEntity = metadata.BusinessInfo.GetEntity("FBillHead");
            tmpDefaultVal.ApplyDefaultValue(tmpEntity, moObj);

            moObj["FFormId"] = "REM_MixedFlowPlan"; //推荐
            moObj["BillTypeID_Id"] = BillTypeId; //推荐 // 单据类型 10008
            moObj["PrdOrgId_Id"] = 1; //推荐
            moObj["OwnerTypeId"] = "BD_OwnerOrg"; //推荐
            moObj["ProductLineId_Id"] = 40987;// 推荐
            // NeedDate and EndDate are both one day after now.
            moObj["NeedDate"] = DateTime.Now.AddDays(1); //需求日期
            moObj["MaterialId_Id"] = 40997;//推荐
            moObj["UnitID_Id"] = 10101;//推荐
            moObj["BomId_Id"] = 41046;//推荐
            moObj["EndDate"] = DateTime.Now.AddDays(1);//需求结束日期
            moObj["NeedOrgId_Id"] = 1;//推荐
            moObj["StockInOrgId_Id"] = 1;//推荐
            moObj["OwnerId_Id"] = 1;//推荐
            moObj["PriorityNumber"] = 10; //推荐
            moObj["PlanQuantity"] = 10;//需求数量
            moObj["BaseUnitID_Id"] = 10101;//推荐
            // PlanQuantity and BasePlanQuantity are both 10 in unit 10101.
            moObj["BasePlanQuantity"] = 10; //推荐
            return moObj;
        }
        /// <summary>
        /// 创建一个独立需求计划BillObjectData
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="BillTypeId"></param>
        /// <param name="metadata"></param>
        /// <returns></returns>
        public static DynamicObject CreateIndReqPlanObjectData(Context ctx, string BillTypeId, FormMetadata metadata = null)
        {

            if (metadata == null)
            {
                metadata = FormMetaDataCache.GetCachedFormMetaData(ctx, "REM_IndepenReqPlan");
            }
            // Same pattern as the mixed-flow plan, but the quantities go into RequiredQuantity and
            // BaseNeedQty.
            DynamicObject moObj = new DynamicObject(metadata.BusinessInfo.GetDynamicObjectType());

            IDynamicFormModel tmpModel = GetModelServiceHelper.GetModel(ctx, "REM_IndepenReqPlan");
            IDefaultValueCalculator tmpDefaultVal = tmpModel.GetService<IDefaultValueCalculator>();
            tmpDefaultVal.Initialize(tmpModel);
            Entity tmpEntity = metadata.BusinessInfo.GetEntity("FBillHead");
            tmpDefaultVal.ApplyDefaultValue(tmpEntity, moObj);

            moObj["FFormId"] = "REM_IndepenReqPlan"; //推荐
            moObj["BillTypeID_Id"] = BillTypeId; //推荐 // 单据类型 10008
            moObj["PrdOrgId_Id"] = 1; //推荐
            moObj["OwnerTypeId"] = "BD_OwnerOrg"; //推荐
            moObj["ProductLineId_Id"] = 40987;// 推荐
            moObj["NeedDate"] = DateTime.Now.AddDays(1); //需求日期
            moObj["MaterialId_Id"] = 40997;//推荐
            moObj["UnitID_Id"] = 10101;//推荐
            moObj["BomId_Id"] = 41046;//推荐
            moObj["EndDate"] = DateTime.Now.AddDays(1);//需求结束日期
            moObj["NeedOrgId_Id"] = 1;//推荐
            moObj["StockInOrgId_Id"] = 1;//推荐
            moObj["OwnerId_Id"] = 1;//推荐
            moObj["RequiredQuantity"] = 10;//需求数量
            moObj["BaseUnitID_Id"] = 10101;//推荐
            // BaseNeedQty matches RequiredQuantity, 10 in unit 10101.
            moObj["BaseNeedQty"] = 10; //推荐
            return moObj;
        }

        #region 工作日历快捷设置

        /// <summary>
        /// 快速通过单元测试设置工作日历
        /// 创建指定树节点类型的工作日历
        /// </summary>
        /// <param name="plugin"></param>
        /// <param name="pkId">指定的内码</param>
        /// <param name="orgId">指定的组织内码</param>
        /// <param name="calendarOwnerLayerType">指定的树节点类型</param>
        public static void SetWorkCal(AbstractMFGUnitTestPlugIn plugin,
            long pkId,
            long orgId,
            Enu_CalendarOwnerLayerType calendarOwnerLayerType = Enu_CalendarOwnerLayerType.KdOrgan)
        {
            // The target node id is built from the layer type and pkId, and the use organization
            // from orgId.
            var treeNodeParam = new T_WorkCalSetupFormParam();
            treeNodeParam.useOrg = orgId;
            treeNodeParam.treeNodeId = new NodeInfo(calendarOwnerLayerType, pkId).FullNodeId;
            WorkCalTreeData workCalTreeData = CalendarServiceHelper.GetWorkCalendarSetupTreeData(plugin.View.Context, true);
            // 设置默认传入的计算对象(默认选中→默认显示默认节点的页面数据)
            TreeNode defaultTreeNodeObj = null;
            // treeNodeParam was just created, so this effectively tests only useOrg != 0.
            if (treeNodeParam != null && treeNodeParam.useOrg != 0)
            {
                // When the organization is found, a tree holding just that organization is built.
                // Otherwise the whole tree is used below.
                var filterOrg = workCalTreeData.Organizations.Where(w => w.Id == treeNodeParam.useOrg).FirstOrDefault();
                if (filterOrg != null)
                {
                    defaultTreeNodeObj = (new WorkCalTreeData
                    {
                        Organizations = { filterOrg }
                    }).ToTreeNodeObject();
                }
            }

            // Fallback to the whole tree when orgId is 0 or not found.
            if (treeNodeParam == null || defaultTreeNodeObj == null)
            {
                defaultTreeNodeObj = workCalTreeData.ToTreeNodeObject();
            }
            // 根据树节点类型查找树节点对象
            AbstractBaseDataView findView = workCalTreeData.FindObjectByTreeNode(defaultTreeNodeObj.children.FirstOrDefault());
            (plugin.View.Session)["FormInputParam"] = findView;
            // 构造点击新增时附带的参数，注意key必须为View.Session[FormInputParam]
            IDynamicFormView parentView = plugin.View;
            // After this call, plugin.View is the calendar form, so parentView keeps the earlier
            // view.
            MFGUnitTestUtil.SwitchView(plugin, "ENG_WorkCalCustom");
            // tbNew opens a new calendar bill, which can read FormInputParam from its parent's
            // session.
            plugin.ViewService.MainBarItemClick("tbNew");
            // The new view's parent is set back to the earlier view, and the session value is
            // stored there again before refresh.
            plugin.View.ParentFormView = parentView;
            (plugin.View.ParentFormView.Session)["FormInputParam"] = findView;
            plugin.View.Refresh();

            // The -1 row argument targets header fields.
            plugin.ViewService.SetItemValueByID("FCalUserId", pkId, -1); //日历作用于
            plugin.ViewService.SetItemValueByID("FUseOrgId", orgId, -1);//使用组织
            plugin.ViewService.SetItemValueByID("FCreateOrgId", plugin.View.Context.CurrentOrganizationInfo.ID, -1);//创建组织
            // The base calendar 11253 and the work calendar rule 10008 are fixed IDs.
            plugin.ViewService.SetItemValueByID("FStdCalId", 11253, -1); //基础日历
            plugin.ViewService.SetItemValueByID("FWorkCalRuleId", 10008, -1); //工作日历规则
            plugin.ViewService.MainBarItemClick("tbSave");
            // 保存和审核应成功，发生意外的情况下抛异常
            plugin.CheckAction(ResManager.LoadKDString("成功", "015065000002557", SubSystemType.MFG), ResManager.LoadKDString("设置工作日历出现错误!", "015065000020354", SubSystemType.MFG));
            // A positive Id means the bill was saved. It is then unaudited and deleted, and the
            // results of those calls are not checked.
            long fID = Convert.ToInt64(plugin.View.Model.DataObject["Id"]);
            if (fID > 0)
            {
                BusinessDataServiceHelper.UnAudit(plugin.View.Context, plugin.View.BillBusinessInfo, new object[] { fID }, null);
                BusinessDataServiceHelper.Delete(plugin.View.Context, plugin.View.BillBusinessInfo, new object[] { fID });
            }
        }

        /// <summary>
        /// 跳转到新界面
        /// </summary>
        /// <param name="plugin"></param>
        /// <param name="targetFormId"></param>
        public static void SwitchView(AbstractMFGUnitTestPlugIn plugin, string targetFormId)
        {
            // 查看基础资料界面
            DynamicFormShowParameter baseInfoOpt = new DynamicFormShowParameter();
            // The parent page is the plugin's current page. The switch goes through
            // AbstractMFGUnitTestPlugIn.SwitchToNewView, so the current organization is kept.
            baseInfoOpt.FormId = targetFormId;
            baseInfoOpt.ParentPageId = plugin.View.PageId;
            plugin.SwitchToNewView(baseInfoOpt);
        }
        #endregion


    }


}
