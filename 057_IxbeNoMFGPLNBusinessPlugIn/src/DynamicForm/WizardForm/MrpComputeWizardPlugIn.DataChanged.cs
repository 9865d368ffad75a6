using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.DependencyRules;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.DynamicForm.PlugIn.ControlModel;
using Kingdee.BOS.Core.DynamicForm.PlugIn.WizardForm;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Util;
using IxbeNo.Core.MFG.Utils;
using IxbeNo.MFG.Common.BusinessEntity;
using IxbeNo.MFG.Common.BusinessEntity.PLN;
using IxbeNo.MFG.ServiceHelper;
using IxbeNo.MFG.ServiceHelper.PLN;
using System.ComponentModel;

namespace IxbeNo.MFG.PLN.Business.PlugIn.DynamicForm.WizardForm
{
    /// <summary>
    /// 计划运算向导表单插件
    /// </summary>
    public partial class MrpComputeWizardPlugIn : AbstractWizardFormPlugIn
    {
        //在此构建事件委托对象
        #region Class Methods


        public virtual void AddButtonClickEventHandler()
        {
            // Each registration maps a control key to its handler, and the update delegate returns
            // the value already stored. So if a key is already in the dictionary, its earlier
            // handler stays and the new one is dropped. Calling this method twice therefore
            // changes nothing.
            this._buttonClickEventHandlers.AddOrUpdate("FBtnBomNestCheck", new Action<ButtonClickEventArgs>(this.ButtonClick_FBtnBomNestCheck), (string key, Action<ButtonClickEventArgs> instance) =>
            {
                return instance;
            });
            this._buttonClickEventHandlers.AddOrUpdate("FBtnPwsNestCheck", new Action<ButtonClickEventArgs>(this.ButtonClick_FBtnPwsNestCheck), (string key, Action<ButtonClickEventArgs> instance) =>
            {
                return instance;
            });
            // Wizard navigation buttons (next, cancel, finish) go through the same dictionary as
            // the tool buttons, so one lookup by control key serves every button on the form.
            this._buttonClickEventHandlers.AddOrUpdate("FNext", new Action<ButtonClickEventArgs>(this.ButtonClick_FNext), (string key, Action<ButtonClickEventArgs> instance) =>
            {
                return instance;
            });
            this._buttonClickEventHandlers.AddOrUpdate("FBtnCalcPriority", new Action<ButtonClickEventArgs>(this.ButtonClick_FBtnCalcPriority), (string key, Action<ButtonClickEventArgs> instance) =>
            {
                return instance;
            });
            this._buttonClickEventHandlers.AddOrUpdate("FQueryMrpLog", new Action<ButtonClickEventArgs>(this.ButtonClick_FQueryMrpLog), (string key, Action<ButtonClickEventArgs> instance) =>
            {
                return instance;
            });
            this._buttonClickEventHandlers.AddOrUpdate("FBtnDireCalc", new Action<ButtonClickEventArgs>(this.ButtonClick_FBtnDireCalc), (string key, Action<ButtonClickEventArgs> instance) =>
            {
                return instance;
            });
            this._buttonClickEventHandlers.AddOrUpdate("FAdvScheduleOpt", new Action<ButtonClickEventArgs>(this.ButtonClick_FAdvScheduleOpt), (string key, Action<ButtonClickEventArgs> instance) =>
            {
                return instance;
            });
            this._buttonClickEventHandlers.AddOrUpdate("FClearMrpCache", new Action<ButtonClickEventArgs>(this.ButtonClick_FClearMrpCache), (string key, Action<ButtonClickEventArgs> instance) =>
            {
                return instance;
            });
            this._buttonClickEventHandlers.AddOrUpdate("FBtnDelReserveLink", new Action<ButtonClickEventArgs>(this.ButtonClick_FBtnDelReserveLink), (string key, Action<ButtonClickEventArgs> instance) =>
            {
                return instance;
            });
            this._buttonClickEventHandlers.AddOrUpdate("FBtnAnalyData", new Action<ButtonClickEventArgs>(this.ButtonClick_FBtnAnalyData), (string key, Action<ButtonClickEventArgs> instance) =>
            {
                return instance;
            });
            this._buttonClickEventHandlers.AddOrUpdate("FBtnUpdateOrderIsMrp", new Action<ButtonClickEventArgs>(this.ButtonClick_FBtnUpdateOrderIsMrp), (string key, Action<ButtonClickEventArgs> instance) =>
            {
                return instance;
            });
            this._buttonClickEventHandlers.AddOrUpdate("FCancel", new Action<ButtonClickEventArgs>(this.ButtonClick_FCancel), (string key, Action<ButtonClickEventArgs> instance) =>
            {
                return instance;
            });
            this._buttonClickEventHandlers.AddOrUpdate("FBtnViewMFGPatrol", new Action<ButtonClickEventArgs>(this.ButtonClick_FBtnViewMFGPatrol), (string key, Action<ButtonClickEventArgs> instance) =>
            {
                return instance;
            });
            this._buttonClickEventHandlers.AddOrUpdate("FBomCheck", new Action<ButtonClickEventArgs>(this.ButtonClick_FBomCheck), (string key, Action<ButtonClickEventArgs> instance) =>
            {
                return instance;
            });
            this._buttonClickEventHandlers.AddOrUpdate("FFinish", new Action<ButtonClickEventArgs>(this.ButtonClick_FFinish), (string key, Action<ButtonClickEventArgs> instance) =>
            {
                return instance;
            });
        }

        public virtual void AddBarItemClickEventHandler()
        {
            // The first six toolbar items all call one selection routine and differ only in the
            // form id they pass. For example, tbSelSOBill passes SAL_SaleOrder and tbSelMo passes
            // PRD_MO. As with buttons, an existing key keeps its first registered action.
            this._barItemClickEventHandlers.AddOrUpdate("tbSelSOBill", delegate
            {
                this.BarItemClick_SelDemandCommAction("SAL_SaleOrder");
            }, (string key, Action instance) =>
            {
                return instance;
            });
            this._barItemClickEventHandlers.AddOrUpdate("tbSelFOBill", delegate
            {
                this.BarItemClick_SelDemandCommAction("PLN_FORECAST");
            }, (string key, Action instance) =>
            {
                return instance;
            });
            this._barItemClickEventHandlers.AddOrUpdate("tbSelPLBill", delegate
            {
                this.BarItemClick_SelDemandCommAction("PLN_PLANORDER");
            }, (string key, Action instance) =>
            {
                return instance;
            });
            this._barItemClickEventHandlers.AddOrUpdate("tbSelRoBill", delegate
            {
                this.BarItemClick_SelDemandCommAction("PLN_REQUIREMENTORDER");
            }, (string key, Action instance) =>
            {
                return instance;
            });
            this._barItemClickEventHandlers.AddOrUpdate("tbSelMo", delegate
            {
                this.BarItemClick_SelDemandCommAction("PRD_MO");
            }, (string key, Action instance) =>
            {
                return instance;
            });
            this._barItemClickEventHandlers.AddOrUpdate("tbSelSubReqOrder", delegate
            {
                this.BarItemClick_SelDemandCommAction("SUB_SUBREQORDER");
            }, (string key, Action instance) =>
            {
                return instance;
            });
            // The last three toolbar items have their own handler methods instead of the shared
            // form-id routine.
            this._barItemClickEventHandlers.AddOrUpdate("tbSelMaterialBill", new Action(this.BarItemClick_SelMaterialBill), (string key, Action instance) =>
            {
                return instance;
            });
            this._barItemClickEventHandlers.AddOrUpdate("tbDelEntity", new Action(this.BarItemClick_DelEntity), (string key, Action instance) =>
            {
                return instance;
            });
            this._barItemClickEventHandlers.AddOrUpdate("tbSelectPA", new Action(this.BarItemClick_SelPA), (string key, Action instance) =>
            {
                return instance;
            });
        }

        /// <summary>
        /// Points the FEntity entry at the table T_PLN_MRPWIZARDSELOBJDATA, with FEntryId as its
        /// row key. Every field's column name is set equal to its field key, and the dynamic object
        /// type is then requested again with true so that later entry data follows the changed
        /// metadata.
        /// </summary>
        private void UpdateSelPlanObjMetaInfo()
        {
            EntryEntity entryEntity = base.View.BillBusinessInfo.GetEntryEntity("FEntity");
            Entity entity = entryEntity;
            entity.TableName = "T_PLN_MRPWIZARDSELOBJDATA";
            entity.EntryPkFieldName = "FEntryId";
            foreach (Field element in entity.Fields)
            {
                // After this loop a field keyed FMaterialId is stored in a column named
                // FMaterialId, so the table's columns must match the field keys exactly.
                element.FieldName = element.Key;
            }
            base.View.BillBusinessInfo.GetDynamicObjectType(true);
        }
        /// <summary>
        /// 计算范围单据选择内容
        /// </summary>
        /// <param name="row"></param>
        /// <param name="cancel"></param>
        /// <returns></returns>
        private string GetSchSelFormIdFilter(int row, ref bool cancel)
        {
            // Builds the lookup filter for the bill-name column from CalScopeFormIds. With no ids,
            // the result is " 1=0 ", which matches nothing, and cancel is set false so the lookup
            // still opens, just empty.
            string whereStr = string.Empty;
            if (ListUtils.IsEmpty<string>(this.CalScopeFormIds))
            {
                cancel = false;
                whereStr = " 1=0 ";
            }
            else if (this.CalScopeFormIds.Count == 1)
            {
                // With one id, the filter is a plain equality, e.g. {"SAL_SaleOrder"} gives "
                // FID='SAL_SaleOrder' ".
                whereStr = string.Format(" FID='{0}' ", this.CalScopeFormIds.First<string>());
            }
            else
            {
                // With several ids, they are joined into an IN list, e.g. {"A","B"} gives " FID
                // IN('A','B') ".
                whereStr = string.Format(" FID IN('{0}') ", string.Join("','", this.CalScopeFormIds));
            }
            return whereStr;
        }

        /// <summary>
        /// 选择方案界面计算范围方案过滤条件
        /// </summary>
        /// <param name="row"></param>
        /// <param name="cancel"></param>
        /// <returns></returns>
        private string GetSchSelSchemeIdFilter(int row, ref bool cancel)
        {
            string whereStr = string.Empty;

            // The scheme lookup depends on the bill name chosen in the same row, so that value is
            // read first.
            string calScopeFormValue = MFGBillUtil.GetValue<string>(base.View.Model, "FSchSelFormId", row, (string)null, (string)null);
            // Without a bill name, the user is told to enter one and the lookup is cancelled. The
            // 1=0 filter also guarantees an empty result.
            if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(calScopeFormValue))
            {
                base.View.ShowMessage("请先录入单据名称！");
                cancel = true;
                whereStr = " 1=0 ";
            }
            else
            {
                // Only schemes of the chosen form are listed, the one named Default Scheme is
                // excluded, and single quotes in the form id are doubled. The user clause admits
                // three cases: schemes with FUserID of zero or less, the current user's own
                // schemes, and other users' schemes that are shared and whose FShareUser text
                // contains the current user id. ISNULL turns a null share list into a space, so it
                // never matches.
                whereStr = string.Format(" FFormID='{0}' AND FSchemeName<>'Default Scheme'" + // 方案名称不为Default Scheme
                                                " AND (FUserID<=0" +// 管理员不限制个人类型的方案
                                                " OR FUserID={1}" +// 当前用户为自己创建的方案可以查询出来
                                                " OR (FUserID<>{1} AND FIsShare='1' AND ISNULL(FShareUser, ' ') LIKE '%{1}%')) "// 查询出其他人共享给当前用户的方案
                    , calScopeFormValue.Replace("'", "''"), base.Context.UserId);
            }

            return whereStr;
        }
        /// <summary>
        /// 参照计划方案变更时，影响策略页的
        /// 变更数据方案是否直接开启
        /// </summary>
        private void DataChanged_FSchemaId(BOSActionExecuteContext actionContext)
        {
            // Nothing is refreshed unless the change carries at least one data entity.
            if (actionContext == null || actionContext.DataEntities == null || actionContext.DataEntities.OfType<DynamicObject>().FirstOrDefault() == null)
            {
                return;
            }
            // A scheme id of 0 means the scheme was cleared. Direct calculation is disabled and
            // the method returns, leaving the other wizard settings as they were.
            long planScheId = MFGBillUtil.GetValue<long>(base.View.Model, "FSchemaId", -1, 0L, (string)null);
            if (planScheId == 0)
            {
                base.View.GetControl<Button>("FBtnDireCalc").Enabled = false;
                return;
            }
            // The scheme is loaded through a sub business info limited to the listed fields. The
            // Set* helpers below may only read these fields from dynamicObject.
            FormMetadata meta = (FormMetadata)MetaDataServiceHelper.Load(base.Context, "PLN_PLANSCHEME", true);
            DynamicObject dynamicObject = BusinessDataServiceHelper.LoadSingle(base.Context, (object)planScheId, meta.BusinessInfo.GetSubBusinessInfo(new List<string>
                {
                    "FID",
                    "FName",
                    "FNumber",
                    "FPlanModel",
                    "FPlanHorizon",
                    "FPHTimeUnit",
                    "FDSEntity",
                    "FEntryID",
                    "FDSIsSelect",
                    "FDSFormType",
                    "FDSFormId",
                    "FDSBillTypeId",
                    "FCsdNoApprove",
                    "FIsHierPlan",
                    "FIsPreciseSelBill",
                    "FIsRopPlan",
                    "FIsMPSOnly",
                    "FIsMRPOnly",
                    "FIsOnlyNoCalDemandBill",
                    "FIsOnlyShowUnCalcSO"
                }).GetDynamicObjectType(), (OperateOption)null);
            // Direct calculation is offered only for schemes that are not hierarchical plans.
            base.View.GetControl<Button>("FBtnDireCalc").Enabled = !((PlanSchemaDataView)dynamicObject).IsHierPlan;
            // These calls copy scheme settings into the wizard, in this order: end date, precise
            // bill selection, MPS/MRP flags, calculation options, toolbar locking, then a new
            // compute number.
            SetEndTime(dynamicObject);
            SetIsPreciseSelBill(dynamicObject);
            SetIsMpsOrMrpPlan(dynamicObject);
            SetSchemeCalParas(dynamicObject);
            LockSelBar(dynamicObject);
            SetComputeNoByCodeRule();
            // The delete-entry handler runs before FillOrderListFromOtherForm, so rows chosen
            // under the previous scheme are not mixed with the list for the new one.
            BarItemClick_DelEntity();
            FillOrderListFromOtherForm(planScheId);
            // The scheme is loaded again through the plan-scheme service, keyed by the model's
            // FSchemaId_Id, to get its typed demand-source options.
            PlanSchemaDataView planSchemaData = (PlanSchemaDataView)PlanSchemaServiceHelper.LoadSchemaData(base.Context, ((MrpWizardView)base.View.Model.DataObject).FSchemaId_Id);
            // 3.ToString() is "3", so this keeps the demand-source options that are selected and
            // have form type "3".
            IEnumerable<PlanSchemaDataView.DSOption> writeSelect = from c in planSchemaData.DSOptionList
                                                             where c.IsSelect && c.FormType == 3.ToString()
                                                             select c;
            // isWriteOff is true when at least one such option exists. writeOffScheme is then
            // refreshed for the current scheme.
            isWriteOff = writeSelect.ToList().Count > 0;
            writeOffScheme = GetWriteOffScheme();
        }

        private void SetSchemeCalParas(DynamicObject shemaData)
        {
            // Both flags come from the first calculation-option row, so the scheme must have at
            // least one such row, or the index throws.
            base.Model.SetValue("FIsOnlyNoCalDemandBill", ((PlanSchemaDataView)shemaData).CalcOptionList[0].IsOnlyNoCalDemandBill);
            base.Model.SetValue("FIsOnlyShowUnCalcSO", ((PlanSchemaDataView)shemaData).CalcOptionList[0].IsOnlyShowUnCalcSO);
        }

        private void SetIsPreciseSelBill(DynamicObject shemaData)
        {
            base.Model.SetValue("FIsPreciseSelBill", ((PlanSchemaDataView)shemaData).CalcOptionList[0].IsPreciseSelBill);
        }

        private void DataChanged_FComputeStyle(BOSActionExecuteContext actionContext)
        {
            if (actionContext == null || actionContext.DataEntities.OfType<DynamicObject>().Count() <= 0)
            {
                return;
            }
            // Changing the compute style only re-labels the next button for the FPanelStep2 page.
            this.AutoSetNextButtonText("FPanelStep2");
        }
        #endregion

        #region 页面事件-计划方案

        /// <summary>
        /// 计算策略变更影响需求来源页的
        /// 计算范围；默认选单方案
        /// </summary>
        /// <param name="actionContext"></param>
        private void DataChanged_FIsMrpOrFIsMps(BOSActionExecuteContext actionContext)
        {
            // A new compute number is generated on every change of either flag, even when there
            // are no rows to filter.
            SetComputeNoByCodeRule();
            // With an empty FEntity there is nothing to filter or clear.
            if (base.View.Model.GetEntryRowCount("FEntity") < 1)
            {
                return;
            }
            bool isMrpPlan = MFGBillUtil.GetValue<bool>(base.View.Model, "FIsMrpPlan", -1, false, (string)null);
            bool isMpsPlan = MFGBillUtil.GetValue<bool>(base.View.Model, "FIsMpsPlan", -1, false, (string)null);

            //虚设方案与MRP计算策略联动
            if (!isMrpPlan)
            {
                // When only MPS is checked, rows are kept only if their material's plan strategy
                // is "0". Every other row is removed.
                if (isMpsPlan)
                {
                    Entity entity = base.View.BillBusinessInfo.GetEntity("FEntity");
                    DynamicObjectCollection entityDataObject = base.View.Model.GetEntityDataObject(entity);
                    for (int i = 0; i < entityDataObject.Count; i++)
                    {
                        // The strategy is read from the first MaterialPlan row of the row's
                        // material. Each row therefore needs a material with at least one plan
                        // row, or FirstOrDefault yields null and the indexer throws.
                        if ((string)((DynamicObjectCollection)((DynamicObject)entityDataObject[i]["MaterialId"])["MaterialPlan"]).FirstOrDefault()["PlanningStrategy"] != "0")
                        {
                            entityDataObject.RemoveAt(i);
                            // Stepping i back makes the row that moved into slot i get checked
                            // next. Example: with rows a, b, c, removing b at i=1 shifts c to 1,
                            // and i-- followed by i++ checks index 1 again.
                            i--;
                        }
                    }
                    // The rows were removed straight from the collection, so the grid is redrawn.
                    // The return also skips the clearing below.
                    this.View.UpdateView("FEntity");
                    return;
                }
            }
            // With neither MRP nor MPS checked, all selected rows are deleted. With MRP checked,
            // the rows are kept unchanged.
            if (!isMrpPlan && !isMpsPlan)
            {
                base.Model.DeleteEntryData("FEntity");
            }
        }

        /// <summary>
        /// 计算截止日
        /// </summary>
        private void SetEndTime(DynamicObject shemaData)
        {
            // The end date counts from the server's system date, not the client clock.
            DateTime sysDate = MFGServiceHelper.GetSysDate(base.Context);
            long planHorizon = ((PlanSchemaDataView)shemaData).PlanHorizon;
            // A horizon of 0 leaves FEndDate unchanged. Otherwise the unit decides the step: for
            // example, horizon 2 with unit "W" adds 14 days. An unrecognised unit still writes
            // today's date. Month and year horizons must fit in an int for Convert.ToInt32.
            if (planHorizon != 0)
            {
                string pHTimeUnit = ((PlanSchemaDataView)shemaData).PHTimeUnit;
                switch (pHTimeUnit)
                {
                    case "D":
                        sysDate = sysDate.AddDays(planHorizon);
                        break;
                    case "M":
                        sysDate = sysDate.AddMonths(Convert.ToInt32(planHorizon));
                        break;
                    case "W":
                        sysDate = sysDate.AddDays(7 * planHorizon);
                        break;
                    case "Y":
                        sysDate = sysDate.AddYears(Convert.ToInt32(planHorizon));
                        break;
                }
                base.View.Model.SetValue("FEndDate", (object)sysDate);
            }
        }

        /// <summary>
        /// 设置是否MPS还是MRP
        /// </summary>
        private void SetIsMpsOrMrpPlan(DynamicObject shemaData)
        {
            // Reads the first other-option row, so the scheme must have one. MPS-only is checked
            // first and wins if both flags are set. In the two single-mode branches, LockField
            // gets false for both flags. In the remaining branches it gets true.
            if (((PlanSchemaDataView)shemaData).OtherOptionList.First().IsMPSOnly)
            {
                base.View.Model.SetValue("FIsMpsPlan", (object)true);
                base.View.LockField("FIsMpsPlan", false);
                base.View.Model.SetValue("FIsMrpPlan", (object)false);
                base.View.LockField("FIsMrpPlan", false);
            }
            else if (((PlanSchemaDataView)shemaData).OtherOptionList.First().IsMRPOnly)
            {
                base.View.Model.SetValue("FIsMrpPlan", (object)true);
                base.View.LockField("FIsMrpPlan", false);
                base.View.Model.SetValue("FIsMpsPlan", (object)false);
                base.View.LockField("FIsMpsPlan", false);
            }
            else
            {
                // The demand-source options with form type "5" that are selected (the dummy scheme
                // in the inline note) decide the mixed case.
                IEnumerable<PlanSchemaDataView.DSOption> dssouce = from c in ((PlanSchemaDataView)shemaData).DSOptionList
                                                                   where c.FormType == "5" && c.IsSelect//虚设方案
                                                               select c;
                // If any such option is selected, MRP is turned on and MPS off. Otherwise both are
                // turned on.
                if (dssouce.ToList().Count() > 0)
                {
                    base.View.Model.SetValue("FIsMrpPlan", (object)true);
                    base.View.Model.SetValue("FIsMpsPlan", (object)false);
                    base.View.LockField("FIsMrpPlan", true);
                    base.View.LockField("FIsMpsPlan", true);
                }
                else
                {
                    base.View.Model.SetValue("FIsMrpPlan", (object)true);
                    base.View.LockField("FIsMrpPlan", true);
                    base.View.Model.SetValue("FIsMpsPlan", (object)true);
                    base.View.LockField("FIsMpsPlan", true);
                }
            }
        }
        #endregion
    }
}
