/*
 * Drives the planning-parameter form: it keeps field locks and default values in step with
 * checkboxes, checks the input before a save, and runs reserve-link and priority service calls.
 * OnInitialize reads the organization id and registers data-change rules. OnLoad and AfterBindData
 * then fill and lock the organization-level view from values stored under zero ids. On Save,
 * BeforeDoOperation registers an MRP conflict point and runs SaveValidator and then
 * ValidatePriorityCalc. It may ask for confirmation and re-invoke Save through the _canSave flag.
 * Then updateMetaData runs before the platform saves. The conflict point is deregistered in
 * BeforeDoOperation and again in AfterDoOperation.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Text;
using Kingdee.BOS;
using Kingdee.BOS.Contracts;
using Kingdee.BOS.Core.DependencyRules;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.Operation;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.DynamicForm.PlugIn.ControlModel;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.ProductModel;
using Kingdee.BOS.Resource;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Util;
using Kingdee.BOS.VerificationHelper;
using IxbeNo.Core.MFG.PLN.MrpEntity;
using IxbeNo.Core.MFG.Utils;
using IxbeNo.MFG.BusinessCommon.BillPlugIn;
using IxbeNo.MFG.ServiceHelper;
using IxbeNo.MFG.ServiceHelper.PLN;
using Kingdee.BOS.VerificationHelper.Verifiers;

namespace IxbeNo.MFG.PLN.Business.PlugIn.PLNSystemParam
{
    /// <summary>
    /// Form plug-in whose behaviour splits on _orgId: zero takes the group-level path in
    /// updateMetaData and IsEnableReserveDataChangeEvent, non-zero loads and locks the group-held
    /// fields.
    /// </summary>
    [Description("计划管理系统参数插件")]
    public class PLNSystemParamEdit : BaseMFGSysParamEditPlugIn
    {
        /// <summary>
        /// Comes from the "OrgId" custom parameter; it stays 0 when that parameter is absent,
        /// because Convert.ToInt64 of a null object returns 0.
        /// </summary>
        private long _orgId = 0;

        /// <summary>
        /// Set only after the user confirms the safe-stock warning, so the re-invoked Save passes
        /// the prompt. Nothing clears it afterwards, so later saves in the same form also skip the
        /// prompt.
        /// </summary>
        private bool _canSave = false;

        /// <summary>
        /// 冲突检查数据
        /// </summary>
        private MrpConflictData _mrpConflictData = new MrpConflictData()
        {
            Message = ResManager.LoadKDString("正在保存计划系统参数信息，请稍候再进行MRP运算", "015098000002976", SubSystemType.MFG)
                            ,
            Source = ResManager.LoadKDString("计划管理模块", "015098000002977", SubSystemType.MFG)
        };

        #region 动态表单事件

        public override void DataChanged(DataChangedEventArgs e)
        {
            base.DataChanged(e);
        }

        /// <summary>
        /// 按钮点击
        /// </summary>
        /// <param name="e"></param>
        public override void ButtonClick(ButtonClickEventArgs e)
        {
            // Keys are compared case-insensitively here and in the next branch. The early return
            // keeps a priority click from also reaching the reserve-link branch.
            base.ButtonClick(e);
            if (e.Key.ToUpper() == "FCalcPriorityBtn".ToUpper())
            {
                // Runs the priority calculation for the current context. Only the success flag is
                // used, so the user sees either a fixed success or a fixed failure text and no
                // detail.
                IOperationResult result = PriorityCalcServiceHelper.CalcPriority(this.Context);
                if (result.IsSuccess)
                {
                    View.ShowMessage(ResManager.LoadKDString("需求优先级计算完成.", "015098000002978", SubSystemType.MFG), MessageBoxType.Advise);
                }
                else
                {
                    View.ShowErrMessage(ResManager.LoadKDString("未完成优先级计算.", "015098000002979", SubSystemType.MFG), "", MessageBoxType.Advise);
                }
                return;
            }

            if (StringUtils.EqualsIgnoreCase(e.Key, "FBtnDelReserveLink"))
            {
                // The deletion happens only inside the callback and only on Yes. No other answer
                // changes any data.
                this.View.ShowMessage(ResManager.LoadKDString("是否清除所有预留关系？", "015098000014527", SubSystemType.MFG),
                    MessageBoxOptions.YesNo,
                    (result) =>
                    {
                        if (result == MessageBoxResult.Yes)
                        {
                            var operateResults = new OperateResultCollection();
                            // The return value is not inspected, so the success message and the
                            // log entry follow whenever this call returns without throwing.
                            ReserveLinkServiceHelper.DeleteAllReserveLink(View.Context);
                            string msg = ResManager.LoadKDString("清除预留关系成功!", "015098000014528", SubSystemType.MFG);
                            View.ShowMessage(msg, MessageBoxType.Advise);
                            var operateResult = new OperateResult
                            {
                                Message = msg,
                                SuccessStatus = true
                            };
                            operateResults.Add(operateResult);

                            // The audit entry uses the clicked button's caption as the operation
                            // name and carries the single success result built above.
                            MFGCommonUtil.WriteSystemOperateLog(View.Context, View.BillBusinessInfo.GetForm().SubsysId,
                                View.BillBusinessInfo.GetForm().Id, View.GetControl(e.Key).Text, operateResults);//记录审计日志
                        }
                    }, "", MessageBoxType.Advise);
            }
        }
        
        public override void OnInitialize(InitializeEventArgs e)
        {
            base.OnInitialize(e);
            // 获取组织id
            _orgId = Convert.ToInt64(e.Paramter.GetCustomParameter("OrgId"));

            // Each plugin rule calls its handler when one of the listed header fields changes. The
            // handlers read current model values and do not use their arguments.
            View.RuleContainer.AddPluginRule("FBillHead", RaiseEventType.DataChange, IsEnableReserveDataChangeEvent, new string[] { "FIsEnableReserve" });

            // 联动规则-是否启用优先级
            View.RuleContainer.AddPluginRule("FBillHead", RaiseEventType.DataChange, IsEnablePriorityDataChangeEvent, new string[] { "FIsEnablePriority" });

            // The displayed formula is rebuilt when any of the three weights changes. Clearing a
            // weight through LockWeightField is also a change of that weight.
            View.RuleContainer.AddPluginRule("FBillHead", RaiseEventType.DataChange, ShowPriorityFormulaDataChangeEvent, new string[] { "FAmountWeight", "FCustomerWeight", "FTimeWeight" });

            // Each factor checkbox gets its own small handler, and all three delegate to
            // LockWeightField with the checkbox key.
            View.RuleContainer.AddPluginRule("FBillHead", RaiseEventType.DataChange, LockCustWeightFieldDataChangeEvent, new string[] { "FIsCalcCustomer" });
            View.RuleContainer.AddPluginRule("FBillHead", RaiseEventType.DataChange, LockAmtWeightFieldDataChangeEvent, new string[] { "FIsCalcAmountLoad" });
            View.RuleContainer.AddPluginRule("FBillHead", RaiseEventType.DataChange, LockTimeWeightFieldDataChangeEvent, new string[] { "FIsCalcTimePress" });
        }

        public override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            // Only the organization-level view fills these fields. The values are read with zero
            // ids, so the view shows the group-held setting, and AfterBindData later makes these
            // same fields read-only.
            if (_orgId != 0)
            {
                // 启用预留
                object value = SystemParameterServiceHelper.GetParamter(this.Context, 0, 0, "MFG_PLNParam", "IsEnableReserve", 0);
                Model.SetValue("FIsEnableReserve", value);
                // 虚拟物料需求分配预留
                value = SystemParameterServiceHelper.GetParamter(this.Context, 0, 0, "MFG_PLNParam", "VirtualMtrlNoDemand", 0);
                Model.SetValue("FVirtualMtrlNoDemand", value);
                // 支持多组织核销
                value = MFGServiceHelper.GetSystemProfile<int>(this.Context, 0, "MFG_PLNParam", "IsEnableMultiOrgWriteOff", 0);
                Model.SetValue("FIsEnableMultiOrgWriteOff", value);
                //供应商寄售
                value = MFGServiceHelper.GetSystemProfile<int>(this.Context, 0, "MFG_PLNParam", "IsConsign", 0);
                Model.SetValue("FIsConsign", value);

                // 安全库存预留优先级 
                value = MFGServiceHelper.GetSystemProfile<string>(this.Context, 0, "MFG_PLNParam", "SafeStockPriority", "H");
                Model.SetValue("FSafeStockPriority", value);

                // 计划中保留已占预留量
                value = MFGServiceHelper.GetSystemProfile<string>(this.Context, 0, "MFG_PLNParam", "HoldReserveInMrp", "A");
                Model.SetValue("FHoldReserveInMrp", value);

                // 删除预测单预留关系
                value = MFGServiceHelper.GetSystemProfile<bool>(this.Context, 0, "MFG_PLNParam", "DeleteForecastReserveLink", false);
                Model.SetValue("FDeleteForecastReserveLink", value);

                // 删除安全库存预留关系
                value = MFGServiceHelper.GetSystemProfile<bool>(this.Context, 0, "MFG_PLNParam", "DeleteSafeStockReserveLink", false);
                Model.SetValue("FDeleteSafeStockReserveLink", value);

                // 运算时如果BOM发现停用时终止运算
                value = MFGServiceHelper.GetSystemProfile<bool>(this.Context, 0, "MFG_PLNParam", "CalAbortWhenDSBomInvalid", false);
                Model.SetValue("FCalAbortWhenDSBomInvalid", value);

                // 选择物料低层码计算范围
                value = MFGServiceHelper.GetSystemProfile<string>(this.Context, 0, "MFG_PLNParam", "SelCalBomIntCtrlLevel", "1");
                Model.SetValue("FSelCalBomIntCtrlLevel", value);

                // 全面计算物料低层码计算范围
                value = MFGServiceHelper.GetSystemProfile<string>(this.Context, 0, "MFG_PLNParam", "FullCalBomIntCtrlLevel", "1");
                Model.SetValue("FFullCalBomIntCtrlLevel", value);

                // ECN检查生效ECN
                value = MFGServiceHelper.GetSystemProfile<string>(this.Context, 0, "MFG_PLNParam", "CheckBomUnEffectECN", "1");
                Model.SetValue("FCheckBomUnEffectECN", value);

                // 预测设置使用日均 当明细行未设置供应日期时间使用计划日均填充供应日期
                value = MFGServiceHelper.GetSystemProfile<bool>(this.Context, 0, "MFG_PLNParam", "InvSupplyDateSetCD", false);
                Model.SetValue("FInvSupplyDateSetCD", value);

                // Values set from the code-behind are pushed to the client one field at a time,
                // and then the whole header is refreshed.
                View.UpdateView("FIsEnableReserve");
                View.UpdateView("FVirtualMtrlNoDemand");
                View.UpdateView("FSafeStockPriority");
                View.UpdateView("FHoldReserveInMrp");
                View.UpdateView("FDeleteForecastReserveLink");
                View.UpdateView("FDeleteSafeStockReserveLink");
                View.UpdateView("FIsEnableMultiOrgWriteOff");
                View.UpdateView("FIsConsign");
                View.UpdateView("FSelCalBomIntCtrlLevel");
                View.UpdateView("FSelCalBomIntCtrlLevel");
                View.UpdateView("FFullCalBomIntCtrlLevel");
                View.UpdateView("FCheckBomUnEffectECN");
                View.UpdateView("FInvSupplyDateSetCD");

                View.UpdateView("FBillHead");
            }
        }
        
        public override void AfterBindData(EventArgs e)
        {
            base.AfterBindData(e);
            // In the standard edition the multi-organization write-off option is locked no matter
            // which level is open.
            if (Context.IsStandardEdition())
            {
                FormUtils.StdLockField(this.View, "FIsEnableMultiOrgWriteOff");
            }
            // Rule handlers fire only on change, so after binding the weight fields must be
            // matched to their checkboxes once. Otherwise stored unchecked factors would leave
            // editable weights.
            InitUI();

            // Row index -1 reads a header field, and the default false covers an empty value.
            var isEnableReserve = MFGBillUtil.GetValue<bool>(this.View.Model, "FIsEnableReserve", -1, false, null);
            // The second argument follows the flag: enabled reserve leaves the control level
            // editable, and disabled reserve locks it, as the region comment below uses false to
            // lock.
            View.LockField("FReserveControlLevel", isEnableReserve);

            // At organization level the group-held options are shown read-only, matching the
            // values loaded in OnLoad.
            if (_orgId != 0)
            {
                #region 锁定组织级不支持设置的启用功能

                View.LockField("FIsEnableReserve", false);
                View.LockField("FVirtualMtrlNoDemand", false);
                View.LockField("FIsEnableMultiOrgWriteOff", false);
                View.LockField("FIsConsign", false);
                View.LockField("FSafeStockPriority", false);
                View.LockField("FHoldReserveInMrp", false);
                View.LockField("FDeleteForecastReserveLink", false);
                View.LockField("FDeleteSafeStockReserveLink", false);
                View.LockField("FCalAbortWhenDSBomInvalid", false);
                View.LockField("FSelCalBomIntCtrlLevel", false);
                View.LockField("FFullCalBomIntCtrlLevel", false);
                View.LockField("FCheckBomUnEffectECN", false);
                View.LockField("FInvSupplyDateSetCD", false);

                #endregion
            }
        }

        public override void BeforeDoOperation(BeforeDoOperationEventArgs e)
        {
            base.BeforeDoOperation(e);
            // Only the Save operation is handled, and all other operations pass through with the
            // base behaviour.
            switch (e.Operation.FormOperation.Id)
            {
                case "Save":
                    // The conflict point is registered before validation, so an MRP run started
                    // meanwhile sees the save in progress. It is deregistered below whether or not
                    // the save is cancelled.
                    MrpComputeServiceHelper.RegisterMrpConflictPoint(Context, _mrpConflictData);
                    // The || short-circuits: ValidatePriorityCalc runs only when SaveValidator
                    // passes, so the user sees at most one error message.
                    e.Cancel = !SaveValidator() || !ValidatePriorityCalc();
                    // A save that passed validation still stops when the safe-stock priority is
                    // "H" and safe-stock reserve deletion is checked, unless the user already
                    // confirmed.
                    if (!e.Cancel && !this._canSave)
                    {
                        string value = MFGBillUtil.GetValue<string>(this.View.Model, "FSafeStockPriority", -1, null, null);
                        if (StringUtils.EqualsIgnoreCase(value, "H") &&
                            MFGBillUtil.GetValue<bool>(this.View.Model, "FDeleteSafeStockReserveLink", -1, false, null))
                        {
                            // Cancelling before the prompt matters because the dialog is
                            // asynchronous. The save continues only through the callback, which
                            // sets _canSave and invokes Save again, re-entering this method and
                            // skipping the prompt.
                            e.Cancel = true;
                            View.ShowMessage("安全库存需求优先级设置为最高时，安全库存预留不保留的选项建议不要勾选，否则安全库存可能得不到优先保障。请确认是否继续保存？", MessageBoxOptions.YesNo,
                                p =>
                                {
                                    if (p == MessageBoxResult.Yes)
                                    {
                                        // The callback may run after the form is gone, so it does
                                        // nothing without a view.
                                        if (View == null)
                                            return;
                                        _canSave = true;
                                        View.InvokeFormOperation(FormOperationEnum.Save);
                                    }
                                }, "", MessageBoxType.Advise);
                        }
                    }
                    if (!e.Cancel)
                    {
                        // This runs before the platform writes the parameters. The stored values
                        // that updateMetaData reads therefore still hold the previous setting.
                        this.updateMetaData();
                    }
                    MrpComputeServiceHelper.DeregisterMrpConflictPoint(Context, _mrpConflictData);
                    break;
            }
        }

        public override void AfterDoOperation(AfterDoOperationEventArgs e)
        {
            base.AfterDoOperation(e);
            switch (e.Operation.Id)
            {
                case "Save":
                    // A completed save deregisters the conflict point again, after the operation
                    // itself.
                    MrpComputeServiceHelper.DeregisterMrpConflictPoint(Context, _mrpConflictData);
                    break;
            }
        }

        #endregion

        #region 私有方法

        /// <summary>
        /// Two steps use the reserve flag. At group level (_orgId 0) the flag is passed to the
        /// metadata update. Then, when the form enables reserve, the stored parameter is reloaded.
        /// Because this runs before the save, a stored false with a form value of true means
        /// reserve is being switched on, and every reserve link is deleted. For example, stored
        /// false and form true deletes the links, while stored true and form true deletes nothing.
        /// </summary>
        private void updateMetaData()
        {
            // 集团级时按启用预留参数更新元数据
            if (!ObjectUtils.IsNullOrEmpty(MFGBillUtil.GetValue<bool>(this.View.Model, "FIsEnableReserve", -1, false, null)) && _orgId == 0)
            {
                PLNCommonServiceHelper.UpdateMetadataByReserveParam(this.Context, MFGBillUtil.GetValue<bool>(this.View.Model, "FIsEnableReserve", -1, false, null));
            }
            // This reads the data-object property name, not the field key used elsewhere.
            if (Convert.ToBoolean(this.Model.DataObject["IsEnableReserve"]))
            {
                DynamicObject param = SystemParameterServiceHelper.Load(this.Context, 0, 0, "MFG_PLNParam", 0, true);
                if (!Convert.ToBoolean(param["IsEnableReserve"]))
                {
                    // 调整为启用预留时，无论以前是否启用过预留，都清除预留关系
                    ReserveLinkServiceHelper.DeleteAllReserveLink(this.Context);
                }
            }
        }

        /// <summary>
        /// The checks run in a fixed order, and the first failure shows its message and returns
        /// false. The order is control level, then organization priority range, then the running
        /// MRP task, then licenses.
        /// </summary>
        private bool SaveValidator()
        {
            // FReserveControlLevel is read as an int with a default of 0, so an empty level with
            // reserve enabled fails here.
            if (MFGBillUtil.GetValue<bool>(this.View.Model, "FIsEnableReserve", -1, false, null) && MFGBillUtil.GetValue<int>(this.View.Model, "FReserveControlLevel", -1, 0, null) == 0)
            {
                View.ShowErrMessage(ResManager.LoadKDString("保存失败，启用预留时必须维护占用低优先级预留控制层级",
                    "015098000002980", SubSystemType.MFG), "", MessageBoxType.Advise);
                return false;
            }

            // 启用优先级，判断组织优先级必须是1-99
            if (MFGBillUtil.GetValue<bool>(this.View.Model, "FIsEnablePriority", -1, false, null))
            {
                // The range is inclusive. For example, 1 and 99 pass, while 0 and 100 fail. The 0
                // that IsEnablePriorityDataChangeEvent writes occurs only when priority is off, so
                // this check skips it.
                if (MFGBillUtil.GetValue<int>(this.View.Model, "FOrgPriority", -1, 0, null) < 1 || MFGBillUtil.GetValue<int>(this.View.Model, "FOrgPriority", -1, 0, null) > 99)
                {
                    View.ShowErrMessage(ResManager.LoadKDString("保存失败，组织优先级范围为[1,99]",
                    "015098000002981", SubSystemType.MFG), "", MessageBoxType.Advise);
                    return false;
                }
            }

            // 判断是否运行计算任务，正在运算中时不允许切换参数
            if (MrpComputeServiceHelper.IsRunning(Context))
            {
                View.ShowErrMessage(ResManager.LoadKDString("保存失败，MRP计算任务正在运行，不允许调整参数", "015098000002982", SubSystemType.MFG), "", MessageBoxType.Advise);
                return false;
            }
            
            if (MFGBillUtil.GetValue<bool>(this.View.Model, "FIsEnableReserve", -1, false, null))//开启预留，需要判断有没有制造版和计划系统
            {
                // Any exception from either license check counts as a missing license, and a
                // single message is shown for both.
                try
                {
                    LicenseVerifier.CheckSystemLicense(Context, "PLN");
                    LicenseVerifier.CheckSystemLicense(Context, "MFG");
                }
                catch
                {
                    string textHasNoPlan = ResManager.LoadKDString("对不起，您没有购买计划管理，无法启用预留！", "015098000016816", SubSystemType.MFG);
                    View.ShowErrMessage(textHasNoPlan, "", MessageBoxType.Advise);
                    return false;
                }

                // Demo versions skip this check. A missing MFG application group also passes, and
                // only a known group with a licensed amount of zero fails.
                KDProduct kDProduct = ProductModelContainerFactory.TryGetCurrent(Context).KDProduct;
                if (!kDProduct.BOS.IsDemoVersion)   //非演示版
                {
                    KDApplicationGroup applicationGroup = kDProduct.FindApplicationGroup("MFG");
                    if (applicationGroup != null && LicenseVerifier.GetAppGroupAmount(Context, "MFG") == 0)
                    {
                        string textHasNoSMY = ResManager.LoadKDString("对不起，您没有购买智能制造云，无法启用预留！", "015098000016817", SubSystemType.MFG);
                        View.ShowErrMessage(textHasNoSMY, "", MessageBoxType.Advise);
                        return false;
                    }
                }
            }
            return true;
        }

        #endregion

        #region 控制变化UI事件

        /// <summary>
        /// 是否启用预留更新UI事件
        /// </summary>
        /// <param name="paramData"></param>
        /// <param name="paramObject"></param>
        private void IsEnableReserveDataChangeEvent(DynamicObject paramData, object paramObject)
        {
            // Reserve drives both the control level and the priority switch, so turning reserve
            // off also switches priority off below.
            bool isEnableReserve = MFGBillUtil.GetValue<bool>(this.View.Model, "FIsEnableReserve", -1, false, null);
            // 启用预留后，预留控制层级、启用优先级都进行联动
            View.LockField("FReserveControlLevel", isEnableReserve);
            View.LockField("FIsEnablePriority", isEnableReserve);
            
            // 组织级如果下方字段没有值，设置默认值
            if (_orgId == 0
                && MFGBillUtil.GetValue<string>(this.View.Model, "FReserveControlLevel", 0, null, null) != "1" && MFGBillUtil.GetValue<string>(this.View.Model, "FReserveControlLevel", 0, null, null) != "2")
            {
                 this.View.Model.SetValue("FReserveControlLevel", '1');
               
            }

            // 不启用预留时，初始化预留控制层级
            if (!isEnableReserve)
            {
                // Clearing the level here keeps SaveValidator's zero-level check from applying
                // once reserve is re-enabled, because the default above then refills it at group
                // level.
                View.Model.SetValue("FReserveControlLevel", null);
                View.Model.SetValue("FIsEnablePriority", false);
            }

            View.UpdateView("FReserveControlLevel");
        }

        /// <summary>
        /// 是否启用优先级更新UI事件
        /// </summary>
        /// <param name="paramData"></param>
        /// <param name="paramObject"></param>
        private void IsEnablePriorityDataChangeEvent(DynamicObject paramData, object paramObject)
        {
            // The flag sets the editable state of the organization priority, the three factor
            // checkboxes and the calculation button together.
            bool isEnablePriority = MFGBillUtil.GetValue<bool>(this.View.Model, "FIsEnablePriority", -1, false, null);
            this.View.LockField("FOrgPriority", isEnablePriority);
            this.View.LockField("FIsCalcCustomer", isEnablePriority);
            this.View.LockField("FIsCalcTimePress", isEnablePriority);
            this.View.LockField("FIsCalcAmountLoad", isEnablePriority);
            this.View.GetControl<Button>("FCalcPriorityBtn").Enabled = isEnablePriority;
            // Switching priority off resets these fields, so a later re-enable starts from
            // priority 0 with no factor checked.
            if (!isEnablePriority)
            {
                // 清除信息
                this.View.Model.SetValue("FOrgPriority", 0);
                this.View.Model.SetValue("FIsCalcCustomer", false);
                this.View.Model.SetValue("FIsCalcTimePress", false);
                this.View.Model.SetValue("FIsCalcAmountLoad", false);
            }
        }

        /// <summary>
        /// 锁定客户优先级权重
        /// </summary>
        /// <param name="paramData"></param>
        /// <param name="paramObject"></param>
        private void LockCustWeightFieldDataChangeEvent(DynamicObject paramData, object paramObject)
        {
            this.LockWeightField("FIsCalcCustomer");
        }

        /// <summary>
        /// 锁定数量负荷系数权重
        /// </summary>
        /// <param name="paramData"></param>
        /// <param name="paramObject"></param>
        private void LockAmtWeightFieldDataChangeEvent(DynamicObject paramData, object paramObject)
        {
            this.LockWeightField("FIsCalcAmountLoad");
        }

        /// <summary>
        /// 锁定时间紧迫系数权重
        /// </summary>
        /// <param name="paramData"></param>
        /// <param name="paramObject"></param>
        private void LockTimeWeightFieldDataChangeEvent(DynamicObject paramData, object paramObject)
        {
            this.LockWeightField("FIsCalcTimePress");
        }

        /// <summary>
        /// 锁定计算公式权重字段
        /// </summary>
        /// <param name="fireFieldKey">是否计算公式勾选框字段key</param>
        private void LockWeightField(string fireFieldKey)
        {
            // The checkbox value sets the editable state of its weight. Unchecking it resets the
            // weight to 0, so ValidatePriorityCalc sums only the weights of checked factors. A key
            // not listed falls to default and does nothing.
            bool lockFlag = MFGBillUtil.GetValue<bool>(this.View.Model, fireFieldKey, -1, false, null);
            switch (fireFieldKey)
            {
                case "FIsCalcCustomer":
                    this.View.LockField("FCustomerWeight", lockFlag);    //客户优先级 
                    if (!lockFlag)
                    {
                        // 清除权重
                        this.View.Model.SetValue("FCustomerWeight", 0);
                    }
                    break;
                case "FIsCalcAmountLoad":
                    this.View.LockField("FAmountWeight", lockFlag);    //数量负荷系数
                    if (!lockFlag)
                    {
                        // 清除权重
                        this.View.Model.SetValue("FAmountWeight", 0);
                    }
                    break;
                case "FIsCalcTimePress":
                    this.View.LockField("FTimeWeight", lockFlag);    //时间紧迫系数
                    if (!lockFlag)
                    {
                        // 清除权重
                        this.View.Model.SetValue("FTimeWeight", 0);
                    }
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Applies LockWeightField to each factor checkbox in turn. AfterBindData uses this to
        /// match the weight fields to the loaded values.
        /// </summary>
        private void InitUI()
        {
            this.LockWeightField("FIsCalcCustomer");    //客户优先级
            this.LockWeightField("FIsCalcAmountLoad");  //数量负荷系数
            this.LockWeightField("FIsCalcTimePress");    //时间紧迫系数
        }

        /// <summary>
        /// 更新删除安全库存预留关系UI事件
        /// </summary>
        /// <param name="paramData"></param>
        /// <param name="paramObject"></param>
        private void LockDeleteSafeStockReserveLink(DynamicObject paramData, object paramObject)
        {
            // Only priority "L" leaves the safe-stock deletion option editable. Any other value,
            // including an empty one, unchecks it and then locks it.
            string safeStockPriority = MFGBillUtil.GetValue<string>(View.Model, "FSafeStockPriority", -1, null, null);
            if (StringUtils.EqualsIgnoreCase(safeStockPriority, "L"))
            {
                View.LockField("FDeleteSafeStockReserveLink", true);
            }
            else
            {
                this.Model.SetValue("FDeleteSafeStockReserveLink", false);
                View.LockField("FDeleteSafeStockReserveLink", false);
            }
        }

        /// <summary>
        /// 生成展示的优先级计算公式
        /// </summary>
        /// <param name="paramData"></param>
        /// <param name="paramObject"></param>
        private void ShowPriorityFormulaDataChangeEvent(DynamicObject paramData, object paramObject)
        {
            // Each checked factor adds its localized term times its weight. A " + " separator goes
            // in only when the builder already holds text. For example, customer 0.5 and time 0.5
            // give the customer term *0.5 + the time term *0.5, and no checked factor gives an
            // empty formula. Decimal formatting follows the current culture.
            StringBuilder formula = new StringBuilder("");
            if (MFGBillUtil.GetValue<bool>(View.Model, "FIsCalcCustomer", -1, false, null))
            {
                formula.AppendFormat(ResManager.LoadKDString("[客户优先级]*{0}"
                    , "015098000002983", SubSystemType.MFG), MFGBillUtil.GetValue<decimal>(View.Model, "FCustomerWeight", -1, 0, null));
            }

            if (MFGBillUtil.GetValue<bool>(View.Model, "FIsCalcAmountLoad", -1, false, null))
            {
                formula.Append(formula.Length == 0 ? "" : " + ");
                formula.AppendFormat(ResManager.LoadKDString("[数量负荷系数]*{0}", "015098000002984", SubSystemType.MFG), MFGBillUtil.GetValue<decimal>(View.Model, "FAmountWeight", -1, 0, null));
            }

            if (MFGBillUtil.GetValue<bool>(View.Model, "FIsCalcTimePress", -1, false, null))
            {
                formula.Append(formula.Length == 0 ? "" : " + ");
                formula.AppendFormat(ResManager.LoadKDString("[时间紧迫系数]*{0}", "015098000002985", SubSystemType.MFG), MFGBillUtil.GetValue<decimal>(View.Model, "FTimeWeight", -1, 0, null));
            }

            this.View.Model.SetValue("FFormula", formula.ToString());
        }

        #endregion

        #region 保存前校验

        private bool ValidatePriorityCalc()
        {
            // With priority off, the factor and weight rules do not apply.
            if (!MFGBillUtil.GetValue<bool>(View.Model, "FIsEnablePriority", -1, false, null))
            {
                return true;
            }
            // The |= combines the three checkboxes, so any single checked factor satisfies this
            // rule.
            bool anyFactorChecked = MFGBillUtil.GetValue<bool>(View.Model, "FIsCalcCustomer", -1, false, null);
            anyFactorChecked |= MFGBillUtil.GetValue<bool>(View.Model, "FIsCalcAmountLoad", -1, false, null);
            anyFactorChecked |= MFGBillUtil.GetValue<bool>(View.Model, "FIsCalcTimePress", -1, false, null);
            if (!anyFactorChecked)
            {
                View.ShowErrMessage(ResManager.LoadKDString("保存失败，优先级计算公式中请至少应勾选一项参数。",
                    "015098000002986", SubSystemType.MFG), "", MessageBoxType.Advise);
                return false;
            }

            // 权重之和必须等于1
            decimal value = MFGBillUtil.GetValue<decimal>(View.Model, "FCustomerWeight", -1, (decimal)0, null);
            value += MFGBillUtil.GetValue<decimal>(View.Model, "FAmountWeight", -1, (decimal)0, null);
            value += MFGBillUtil.GetValue<decimal>(View.Model, "FTimeWeight", -1, (decimal)0, null);
            if (value != (decimal)1)
            {
                View.ShowErrMessage(ResManager.LoadKDString("保存失败，优先级计算公式中各参数权重之和不等于100%。",
                    "015098000002987", SubSystemType.MFG), "", MessageBoxType.Advise);
                return false;
            }

            return true;
        }


        #endregion
    }
}
