/*
 * Drives the MRP planning-compute wizard, from opening the form to building the calc bill that is
 * handed on for computation. On initialization it queues background warm-up work, reads the wizard
 * options the parent form stored under "FormInputParam", wires up the field, step, button and menu
 * handlers, and creates a per-instance task id that is also put in the view session. Loading then
 * picks a plan scheme, fills the compute number and reads the multi-org write-off profile.
 * GenerateMrpDataObject reuses that task id as the calc bill Id, so OnInitialize must run before
 * it. Priority and scheme helpers read and write source-bill data around the compute.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading;
using Kingdee.BOS;
using Kingdee.BOS.Contracts;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.Bill;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.DynamicForm.PlugIn.ControlModel;
using Kingdee.BOS.Core.DynamicForm.PlugIn.WizardForm;
using Kingdee.BOS.Core.Interaction;
using Kingdee.BOS.Core.List;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Core.SqlBuilder;
using Kingdee.BOS.JSON;
using Kingdee.BOS.KDThread;
using Kingdee.BOS.Log;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Util;
using Kingdee.BOS.VerificationHelper;
using IxbeNo.Core.BD;
using IxbeNo.Core.MFG;
using IxbeNo.Core.MFG.EntityHelper;
using IxbeNo.Core.MFG.PLN.ParamOption;
using IxbeNo.Core.MFG.PLN.Priority;
using IxbeNo.Core.MFG.Utils;
using IxbeNo.MFG.BusinessCommon;
using IxbeNo.MFG.Common.BusinessEntity.PLN;
using IxbeNo.MFG.ServiceHelper;
using IxbeNo.MFG.ServiceHelper.PLN;

namespace IxbeNo.MFG.PLN.Business.PlugIn.DynamicForm.WizardForm
{
    /// <summary>
    /// 计划运算向导表单插件
    /// </summary>
    public partial class MrpComputeWizardPlugIn : AbstractWizardFormPlugIn
    {

        protected CancellationTokenSource MrpCancellationTokenSource { get; set; }

        protected List<string> CalScopeFormIds { get; set; }

        public override void PreOpenForm(PreOpenFormEventArgs e)
        {
            base.PreOpenForm(e);
            MFGLicenseVerifier.CheckViewOnlyOperation(e.Context);
        }

        public override void OnInitialize(InitializeEventArgs e)
        {
            base.OnInitialize(e);
          
            // MFGToolsUtil.IsAcceleratedMfgData is reached through the type, so it is shared by
            // every wizard instance in the process, and the acceleration call is queued at most
            // once while the flag stays true.
            if (!MFGToolsUtil.IsAcceleratedMfgData)
            {
                // The flag is raised before the task is queued, so a second wizard opened while
                // acceleration is still running will not queue it again. Because the flag stays
                // true even when AccelerateMrpCompute fails, the call is not retried.
                MFGToolsUtil.IsAcceleratedMfgData = true;
                MainWorker.QuequeTask(this.Context, () =>
                {
                    try
                    {
                        // Exceptions are logged and swallowed inside the task, so a failed
                        // acceleration never reaches the wizard UI.
                        MrpComputeServiceHelper.AccelerateMrpCompute(this.Context);
                    }
                    catch (Exception ex)
                    {
                        LoggerWithContext.Error(this.Context, "PLN", "IxbeNo.MFG.PLN.Business.PlugIn.DynamicForm.WizardForm.MrpComputeWizardPlugIn.OnInitialize,Call Method (AccelerateMrpCompute)", ex);
                    }
                    return;
                }, result => { MFGToolsUtil.IsAcceleratedMfgData = true; return; });
            }
            // 使用向导界面插件开启异步线程;
            MainWorker.QuequeTask(this.Context,
            () =>
            {
                try
                {
                    // The BOM cache refresh is queued on every open, unlike the acceleration
                    // above, and its errors are caught and logged here.
                    PLNCommonServiceHelper.PreRefreshDefBomCache(this.Context);
                }
                catch (Exception ex)
                {
                    LoggerWithContext.Error(this.Context, "PLN", "IxbeNo.MFG.PLN.Business.PlugIn.DynamicForm.WizardForm.MrpComputeWizardPlugIn.OnInitialize,Call Method (PreRefreshDefBomCache)", ex);
                }
                return;
            },
            result =>
            {
                // PreRefreshDefBomCache errors are already caught inside the task, so this branch
                // logs only failures that the worker itself reports in the result.
                if (!result.Success && result.Exception != null)
                {
                    LoggerWithContext.Error(this.Context, "PLN", "IxbeNo.MFG.PLN.Business.PlugIn.DynamicForm.WizardForm.MrpComputeWizardPlugIn.OnInitialize,Call Method (PreRefreshDefBomCache)", result.Exception);
                }
                return;
            });
            // showOption is null when the parent session holds no ShowMRPWizardOption under
            // "FormInputParam". OnLoad uses that null to choose between the scene-based path and
            // the plain "MRP" path.
            showOption = MFGBillUtil.GetParentFormSession<object>(this.View, "FormInputParam") as ShowMRPWizardOption;
            // 初始化运行完毕标志;
            isRunMrp = false;
            // 值改变事件监听;
            AddFieldDataChangedHandler();
            // 步骤正在更改事件监听;
            AddStepChangingEventHandler();
            // 步骤已经更改事件监听;
            AddStepChangedEventHandler();
            // 按钮点击事件监听;
            AddButtonClickEventHandler();
            // 菜单点击事件监听;
            AddBarItemClickEventHandler();

            // The "N" format gives 32 hex digits with no hyphens. The same value becomes the Id of
            // the calc bill built in GenerateMrpDataObject, and it is published in the session as
            // "ComputerId".
            CST_MRPTASKID = SequentialGuid.NewGuid().ToString("N");
          
            this.View.Session.Add("ComputerId", CST_MRPTASKID);
        }

        /// <summary>
        /// 插件调用时，与此插件有关事件的顺序:
        /// 1).BeforeBindData;
        /// 2).AfterBindData;
        /// 3).”向导界面初始化完成后“;
        /// 4).OnStepChanging
        /// 5).OnStepChanged;
        /// 其中第4步和第5步为”当且仅当”用户触发: "向导步骤按钮点击事件”才触发
        /// </summary>
        #region 创建BusinessInfo对象

        public override void OnSetBusinessInfo(SetBusinessInfoArgs e)
        {
            base.OnSetBusinessInfo(e);
            // 不重新注册实体会导致表头是已计算通知单的界面，也可以添加"运算范围";
            UpdateSelPlanObjMetaInfo();

            // The view's business info is handed back after re-registration, so the form is built
            // from the updated selection-object metadata and not from the original.
            e.BillBusinessInfo = View.BillBusinessInfo;
            e.BusinessInfo = View.BusinessInfo;
        }

        #endregion

        #region 加载数据给界面赋初始值

        public override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            // Scheme choice with options: the scene default comes first, and the option's
            // PlanSchemaId is used only when that default is 0. For example, a default of 0 with
            // PlanSchemaId 1001 gives 1001.
            long planSchemeId = 0;
            if (this.showOption != null)
            {
                // 计划方案获取逻辑：1、先使用MRP默认方案内码；2、前端序时簿菜单打开时，使用选择的方案；
                planSchemeId = IxbeNo.MFG.ServiceHelper.PLN.PlanSchemaServiceHelper.GetMrpDefaultSchemeIdByScene(this.Context, this.showOption.SceneKey);
                this.IsSimCal = this.showOption.IsSimMrpCal;
                if (planSchemeId == 0 && this.showOption.PlanSchemaId > 0)
                {
                    planSchemeId = this.showOption.PlanSchemaId;
                }
                // When both sources give 0, the user is warned and FSchemaId stays unset.
                // FillOrderListFromOtherForm is still called, with 0.
                if (planSchemeId == 0)
                {
                    this.View.ShowMessage(ResManager.LoadKDString("请选择运算范围包含对应单据的计划方案！", "015098000002951", SubSystemType.MFG));
                }
                else
                {
                    this.View.Model.SetValue("FSchemaId", planSchemeId);
                }
                FillOrderListFromOtherForm(planSchemeId);
            }
            else
            {
                // Without wizard options only the "MRP" scene default is tried, and a result of 0
                // is ignored silently, with no message.
                planSchemeId = IxbeNo.MFG.ServiceHelper.PLN.PlanSchemaServiceHelper.GetMrpDefaultSchemeIdByScene(this.Context, "MRP");
                if (planSchemeId != 0)
                {
                    this.View.Model.SetValue("FSchemaId", planSchemeId);
                }
            }
            // 手动编号 --- 计划运算编号可在计划运算参数设置，编号设置方式;
            // UI得到后设置，UI构造后无法设置，否则无法编辑，NewBillNo方法为void，没有返回值，无法判断当前是否允许编辑了;
            // 要么拿到控制状态再控制不能编辑，要么直接根据编码设置来控制;
            // 文本框中的焦点消失触发此事件,选择方案会直接触发编号获取。
            if (planSchemeId != 0)
                SetComputeNoByCodeRule();
            // The profile is read as an int with default 0 for organization 0. Convert.ToBoolean
            // treats any nonzero value as true.
            this.isEnableMultiOrgWriteOff = Convert.ToBoolean(IxbeNo.MFG.ServiceHelper.MFGServiceHelper.GetSystemProfile<int>(this.Context, 0L, "MFG_PLNParam", "IsEnableMultiOrgWriteOff", 0));
        }

        #endregion

        #region 取数据保存生成计算通知单后台操作

        /// <summary>
        /// Builds an unsaved PLN_MRPCALCBILL object from the wizard. The header fields are copied,
        /// each FEntity row becomes a compute row and, for hierarchical schemes, each FEntityPWS
        /// row becomes a plan area row. Locking the lower plan areas happens as a side effect while
        /// the object is being built, before anything is saved.
        /// </summary>
        private MrpCalcBillView GenerateMrpDataObject()
        {
            MrpWizardView wizbill = (MrpWizardView)View.Model.DataObject;
            PlanSchemaDataView schemaInfo = (PlanSchemaDataView)PlanSchemaServiceHelper.LoadSchemaData(this.Context, wizbill.FSchemaId_Id);

            // 取不到主窗体ID，无法获取主键，这里如何没有通过UpdateDbDataObject直接保存，则无法建立模型数据与实体对象的关系型数据包;
            // 只能硬编码了;
            FormMetadata metadata = MetaDataServiceHelper.GetFormMetaData(this.Context, "PLN_MRPCALCBILL");

            // The object is created from PLN_MRPCALCBILL metadata, so properties set by name
            // below, such as IsPreciseSelBill, FIsSimCal and MrpModelId_Id, resolve against that
            // bill's type and not the wizard's.
            DynamicObject billObj = new DynamicObject(metadata.BusinessInfo.GetDynamicObjectType());
            MrpCalcBillView billView = new MrpCalcBillView(billObj);
            billView.Id = this.CST_MRPTASKID;
            billView.FFormId = "PLN_MRPCALCBILL";
            billView.BillNo = wizbill.BillNo;
            billView.EndDate = wizbill.FEndDate;
            billView.IsMpsPlan = wizbill.IsMpsPlan;
            billView.IsMrpPlan = wizbill.IsMrpPlan;
            billView.PlanSchemaId_Id = wizbill.FSchemaId_Id;
            billObj.SetDynamicObjectItemValue("IsPreciseSelBill", wizbill.IsPreciseSelBill);
            // 取上一轮保存的“仅因变动清除因子异常”参数;
            billObj["ClearRLException"] = this.View.Model.DataObject.GetDynamicValue<bool>("ClearRLException", false);
            billObj["FIsSimCal"] = this.IsSimCal;
            if (IsSimCal)
            {
                // A simulated run forces the standard simulation algorithm model. Otherwise
                // MrpModelId_Id is left as created.
                billObj["MrpModelId_Id"] = MFGDataMapIdConst.T_MRP_BIZMODEL.BillId_STD_SIM_ALG_ID;
            }
            // The context is serialized and encoded with Encoding.Default, which depends on the
            // platform code page, so whoever reads ContextXml must decode it with the same
            // encoding.
            billView.ContextXml = System.Text.Encoding.Default.GetBytes(KDObjectConverter.SerializeObject(this.Context));

            EntryEntity entity = this.View.BillBusinessInfo.GetEntryEntity("FEntity");
            var datas = entity.DynamicProperty.GetValue<DynamicObjectCollection>(this.Model.DataObject);
            foreach (DynamicObject row in datas)
            {
                var item = (MrpWizardView.SelBillData)row;
                var newRow = billView.ComputeDataList.AddNew();
                newRow.RelationBillNo = item.RelationBillNo;
                // Source inter ids and entry ids are stored as strings on the compute rows, while
                // material, BOM and demand org stay numeric ids.
                newRow.RelationEntryId = item.RelationEntryId.ToString();
                newRow.RelationEntrySeq = item.RelationSeqNo;
                newRow.RelationFormId_Id = item.RelationFormId_Id;
                newRow.RelationInterId = item.RelationInterId.ToString();
                newRow.RelationMaterialId_Id = item.MaterialId_Id;
                newRow.BomId_Id = item.BomId_Id;
                newRow.DemandOrgId_Id = item.DemandOrgId_Id;
                // AuxPropID is read from the raw row by property name, with default 0, instead of
                // through the typed SelBillData wrapper.
                newRow.AuxPropID = row.GetDynamicValue<long>("AuxPropID_Id", 0);
            }

            if (schemaInfo.IsHierPlan)
            {
                EntryEntity entityPWS = this.View.BillBusinessInfo.GetEntryEntity("FEntityPWS");
                var datasPWS = entityPWS.DynamicProperty.GetValue<DynamicObjectCollection>(this.Model.DataObject);
                List<long> planAreaIds = new List<long>();
                foreach (DynamicObject row in datasPWS)
                {
                    var item = (MrpWizardView.PlanWorkShopData)row;
                    var newRow = billView.PlanAreaDataList.AddNew();
                    newRow.PlanAreaId_Id = item.PwsId_Id;
                    planAreaIds.Add(item.PwsId_Id);
                }
                // UpdateAllLowerPlanAreaToLockStatus is called only when at least one plan area
                // row exists, so an empty FEntityPWS grid locks nothing.
                if (planAreaIds.Count > 0)
                {
                    PlanAreaServiceHelper.UpdateAllLowerPlanAreaToLockStatus(this.Context, planAreaIds);
                }
            }
            return billView;
        }

        #endregion
        #region MRP特有方法

        /// <summary>
        /// Splits the FEntity rows into sales order rows and forecast rows, queries the current
        /// FPriority of their source entries, and writes any value found into each row's Priority.
        /// Rows with no matching result, or an empty priority, keep their existing value.
        /// </summary>
        private void RefreshPriority()
        {
            Entity entity = this.View.BillBusinessInfo.GetEntity("FEntity") as Entity;
            DynamicObjectCollection collection = this.View.Model.GetEntityDataObject(entity) as DynamicObjectCollection;
            // These Where results are deferred, so they are re-evaluated by Count() and by the
            // loops below against the live collection.
            IEnumerable<DynamicObject> saleOrders = collection.Where(c => (string)c["RelationFormId_Id"] == "SAL_SaleOrder");
            IEnumerable<DynamicObject> forecasts = collection.Where(c => (string)c["RelationFormId_Id"] == "PLN_FORECAST");

            List<DynamicObject> dynamicObjectsTemp = new List<DynamicObject>();

            // 订单  
            if (saleOrders != null && saleOrders.Count() > 0)
            {
                dynamicObjectsTemp = new List<DynamicObject>();
              
                var getOrderPriorityBuilder = new QueryBuilderParemeter()
                {
                    FormId = "SAL_SaleOrder",
                    SelectItems = SelectorItemInfo.CreateItems(new string[] { "FID as FId", "FOBJECTTYPEID as FFormId", "FSaleOrderEntry_FEntryId as FEntryId", "FPriority as FPriority" })
                };


                // The split table built from @spPKValue is joined on the entry key, which limits
                // the query to the listed entry ids.
                var joinChildTable = new ExtJoinTableDescription()
                {
                    TableName = "table(fn_StrSplit(@spPKValue,',',1))",
                    TableNameAs = "sp",
                    FieldName = "FId",
                    ScourceKey = "FSaleOrderEntry_FEntryId",
                };
                getOrderPriorityBuilder.ExtJoinTables.Add(joinChildTable);

                // Entry ids are de-duplicated before binding. Two wizard rows that point at entry
                // 501 send 501 once, and both rows later pick up the same result.
                getOrderPriorityBuilder.SqlParams.Add(new SqlParam("@spPKValue", KDDbType.udt_inttable, saleOrders.Select(x => x["RelationEntryId"]).Distinct().ToArray()));
              

                dynamicObjectsTemp.AddRange(Kingdee.BOS.ServiceHelper.QueryServiceHelper.GetDynamicObjectCollection(this.View.Context, getOrderPriorityBuilder)
                    .Select(c => c).ToList());

                foreach (DynamicObject data in saleOrders)
                {
                    // A result matches a row only when the bill id, the form id and the entry id
                    // all agree. The unboxing casts require these values to be stored as long. The
                    // search is linear, so its cost is rows times results.
                    object priotity = dynamicObjectsTemp.Where(c => (long)c["FId"] == (long)data["RelationInterId"] && (string)c["FFormId"] == (string)data["RelationFormId_Id"] && (long)c["FEntryId"] == (long)data["RelationEntryId"])
                        .Select(c => c["FPriority"])
                        .FirstOrDefault();

                    if (!ObjectUtils.IsNullOrEmpty(priotity))
                    {
                        data["Priority"] = Convert.ToInt32(priotity);
                    }
                }
            }

            // 预测   
            if (forecasts != null && forecasts.Count() > 0)
            {
                dynamicObjectsTemp = new List<DynamicObject>();
                QueryBuilderParemeter getForecastPriorityBuilder = new QueryBuilderParemeter()
                {
                    FormId = "PLN_FORECAST",
                    SelectItems = SelectorItemInfo.CreateItems(new string[] { "FID as FId", "FFORMID as FFormId", "FEntity_FEntryId as FEntryId", "FPriority as FPriority" })
                };

          

                var joinChildTable2 = new ExtJoinTableDescription()
                {
                    TableName = "table(fn_StrSplit(@spPKValue,',',1))",
                    TableNameAs = "sp",
                    FieldName = "FId",
                    ScourceKey = "FEntity_FEntryId",
                };
                getForecastPriorityBuilder.ExtJoinTables.Add(joinChildTable2);

                getForecastPriorityBuilder.SqlParams.Add(new SqlParam("@spPKValue", KDDbType.udt_inttable, forecasts.Select(x => x["RelationEntryId"]).Distinct().ToArray()));
               

                dynamicObjectsTemp.AddRange(Kingdee.BOS.ServiceHelper.QueryServiceHelper.GetDynamicObjectCollection(this.View.Context, getForecastPriorityBuilder)
                    .Select(c => c).ToList());

                foreach (var data in forecasts)
                {
                    object priotity = dynamicObjectsTemp.Where(c => (long)c["FId"] == (long)data["RelationInterId"] && (string)c["FFormId"] == (string)data["RelationFormId_Id"] && (long)c["FEntryId"] == (long)data["RelationEntryId"])
                       .Select(c => c["FPriority"])
                       .FirstOrDefault();

                    if (!ObjectUtils.IsNullOrEmpty(priotity))
                    {
                        data["Priority"] = Convert.ToInt32(priotity);
                    }
                }
            }
            // Priorities were written straight into the data objects without going through
            // Model.SetValue, so the grid has to be refreshed to show them.
            this.View.UpdateView("FEntity");
        }

        private void SavePriority()
        {
            // Simulated runs return here before anything is sent, so the source bills' priorities
            // are left untouched.
            if (this.IsSimCal)
                return;
            Entity mainEntity = this.View.BillBusinessInfo.GetEntity("FEntity") as Entity;
            DynamicObjectCollection collection = this.View.Model.GetEntityDataObject(mainEntity) as DynamicObjectCollection;
            // Only sales order and forecast rows are sent. Convert.ToInt32 turns a null Priority
            // into 0, so such a row flushes 0.
            var getBillList = collection.Where(c => (string)c["RelationFormId_Id"] == "SAL_SaleOrder" || (string)c["RelationFormId_Id"] == "PLN_FORECAST")
                .Select(c => new BillInfoWithPrioriyt(Convert.ToString(c["RelationFormId_Id"]), Convert.ToString(c["RelationInterId"]), Convert.ToString(c["RelationEntryId"]), Convert.ToInt32(c["Priority"]))).ToList();
            if (!ListUtils.IsEmpty(getBillList))
            {
                PriorityCalcServiceHelper.FlushPriorityField(this.Context, getBillList);
            }
        }

        /// <summary>
        /// Only the sub business info for FAutoWriteOff and FWriteOffScheme is loaded, so the
        /// returned scheme object carries just those fields.
        /// </summary>
        private DynamicObject GetPlanScheme()
        {
            var fieldSchemeId = this.View.BillBusinessInfo.GetField("FSchemaId") as BaseDataField;
            var planSchemeId = this.Model.GetValue<long>(fieldSchemeId.Key);

            var forminfoPlan = MetaDataServiceHelper.Load(Context, "PLN_PLANSCHEME", true) as FormMetadata;
            return BusinessDataServiceHelper.LoadSingle(Context, planSchemeId, forminfoPlan.BusinessInfo.GetSubBusinessInfo(new List<string>() { "FAutoWriteOff", "FWriteOffScheme" }).GetDynamicObjectType());
        }

        private DynamicObject GetWriteOffScheme()
        {
            var planSchemeDo = GetPlanScheme();
            // The write-off scheme id sits on the first OtherOption row of the plan scheme, and an
            // unset value comes back as 0.
            long writeOffSchemeId = planSchemeDo.GetDynamicObjectItemValue<DynamicObjectCollection>("OtherOption")
                .FirstOrDefault().GetDynamicObjectItemValue<long>("WriteOffScheme_Id", 0);

            // Callers get null when the scheme has no write-off scheme and must handle that before
            // reading the result.
            if (writeOffSchemeId <= 0)
            {
                return null;
            }
            var forminfo = MetaDataServiceHelper.Load(Context, "REQ_WRITEOFFSCHEME", true) as FormMetadata;
            return BusinessDataServiceHelper.LoadSingle(Context, writeOffSchemeId, forminfo.BusinessInfo.GetDynamicObjectType());
        }

        /// <summary>
        /// 检查精确选单计算设置是否可用
        /// </summary>
        /// <returns>是否继续后续操作</returns>
        private bool CheckPreciseSelCal()
        {
            bool result = true;
            var planSchemeId = Convert.ToInt64(this.View.Model.DataObject["FSchemaId_Id"]);
            // With no scheme selected the check passes and leaves the decision to later
            // validation.
            if (planSchemeId <= 0)
            {
                return result;
            }

            Entity entity = (Entity)this.View.Model.BillBusinessInfo.GetEntity("FEntity");
            DynamicObjectCollection datas = this.View.Model.GetEntityDataObject(entity) as DynamicObjectCollection;
            bool noEntry = ListUtils.IsEmpty(datas);

            var field = this.View.BillBusinessInfo.GetField("FComputeStyle");
            var computeStyle = Convert.ToInt32(field.DynamicProperty.GetValue(this.Model.DataObject));

            //是否勾选精确选单计算
            var isPreciseSelBill = this.View.Model.GetValue<bool>("FIsPreciseSelBill", -1);
            //如果选择精确选单计算，但未选择运算范围，不允许运算
            if (isPreciseSelBill && noEntry && !isWriteOff && computeStyle == 1)
            {
                this.View.ShowErrMessage(ResManager.LoadKDString("选单计算作为需求来源，如果勾选精确选单计算，请先选单！", "015098000025385", SubSystemType.MFG));
                result = false;
            }
            return result;
        }
        #endregion
    }
}
