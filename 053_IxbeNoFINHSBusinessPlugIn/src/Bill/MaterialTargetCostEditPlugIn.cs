/*
 * Drives the edit form of a material target cost bill: it fills in the accounting system,
 * accounting organization and accounting policy, then reacts to header and entry edits through
 * rules registered in OnInitialize. A new bill takes these defaults from the current organization,
 * and OnLoad can replace them with IDs passed in the form's ParentId. Whenever the policy or
 * material changes, the form looks for another saved bill with the same system, organization,
 * policy and material and offers to open it. The cost dimension letters decide which entry columns
 * are editable and are packed into a bitmask. Entry rows whose cost source type is "1" or "2" lock
 * the header keys. GetSetBaseDataFilter builds the SQL filters used by both F7 lookups and lookups
 * by number.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Kingdee.BOS;
using Kingdee.BOS.Business.PlugIn;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.Bill;
using Kingdee.BOS.Core.Bill.PlugIn;
using Kingdee.BOS.Core.Bill.PlugIn.Args;
using Kingdee.BOS.Core.DependencyRules;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.List;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Core.SqlBuilder;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Util;
using IxbeNo.FIN.Core;
using IxbeNo.FIN.Core.Util;
using IxbeNo.FIN.HS.ServiceHelper;
using IxbeNo.FIN.ServiceHelper;

namespace IxbeNo.FIN.HS.Business.PlugIn.Bill
{
    /// <summary>
    /// 物料目标成本：编辑界面插件
    /// </summary>
    [Description("物料目标成本单据插件")]
    public class MaterialTargetCostEditPlugIn : AbstractBillPlugIn
    {
        /// <summary>
        /// 核算体系ID
        /// </summary>
        public long AcctgSystemId
        {
            get
            {
                // Reads the ID from header row 0 on every access, so the value always reflects the
                // model's current content; the two properties below follow the same pattern.
                return this.View.Model.GetBaseDataID("FAcctgSystemId", 0);
            }
        }
        /// <summary>
        /// 核算组织ID
        /// </summary>
        public long AcctgOrgId
        {
            get
            {
                return this.View.Model.GetBaseDataID("FAcctgOrgId", 0);
            }
        }
        /// <summary>
        /// 会计政策，账簿ID
        /// </summary>
        public long AcctgPolicyId
        {
            get
            {
                return this.View.Model.GetBaseDataID("FAcctgPolicyId", 0);
            }
        }

        /// <summary>
        /// Rules registered on FBillHead with a field list run only when one of the listed fields
        /// is involved. FAcctgPolicyId alone triggers three handlers: SetCurrencyId after data
        /// binding, and LoadExistBillPolicy and AcctgPolicyChange on data change.
        /// </summary>
        public override void OnInitialize(InitializeEventArgs e)
        {
            base.OnInitialize(e);
            //会计政策改变时，自动带出记账本位币
            this.View.RuleContainer.AddPluginRule("FBillHead", RaiseEventType.AfterBindData, this.SetCurrencyId, new String[] { "FAcctgPolicyId" });
            //核算体系、核算组织、会计政策、物料都录入后，检查该单据是否已经存在
            this.View.RuleContainer.AddPluginRule("FBillHead", RaiseEventType.DataChanged, this.LoadExistBillPolicy, new string[] { "FAcctgPolicyId" });
            // A material change runs the same duplicate check as a policy change. If no duplicate
            // is found, this handler also clears the entry rows.
            this.View.RuleContainer.AddPluginRule("FBillHead", RaiseEventType.DataChanged, this.LoadExistBillMaterial, new string[] { "FMaterialId" });
            //成本对象变更时目标成本分录重新生成
            this.View.RuleContainer.AddPluginRule("FBillHead", RaiseEventType.DataChanged, this.SetTargetCostEntry, new string[] { "FCostDimension" });
            //成本对象界面显示状态
            this.View.RuleContainer.AddPluginRule("FBillHead", RaiseEventType.AfterBindData, this.SetTargetCostEntryEnabled, new string[] { "FCostDimension" });

            // Re-applies the header lock after an entry row is removed. The AfterDeleteRow
            // override calls the same parameterless method, and running it twice simply sets the
            // same enabled state again.
            base.View.RuleContainer.AddPluginRule("FEntity", RaiseEventType.AfterDeleteRow, this.SetCostDimensionEnabled);
            this.View.RuleContainer.AddPluginRule("FBillHead", RaiseEventType.DataChanged, this.SetCostDimensionEnabled, new string[] { "FCostSrcType" });
            // AcctgPolicyChange writes FCostDimension, which is the trigger field of
            // SetTargetCostEntry and SetTargetCostEntryEnabled.
            this.View.RuleContainer.AddPluginRule("FBillHead", RaiseEventType.DataChanged, this.AcctgPolicyChange, new string[] { "FAcctgPolicyId" });
            // Changing a row's stock organization re-resolves which material record that
            // organization uses (see StockOrgChange).
            this.View.RuleContainer.AddPluginRule("FEntity", RaiseEventType.DataChanged, this.StockOrgChange, new string[] { "FStockOrgId"});
            // 标准版锁定核算体系、核算组织
            this.View.RuleContainer.AddPluginRule("FBillHead", RaiseEventType.Initialize, this.SetStdEditionLocked);
        }

        /// <summary>
        /// Runs at form initialization and hands both header fields to the shared standard-edition
        /// locking helper.
        /// </summary>
        private void SetStdEditionLocked(DynamicObject dyObject, object dy)
        {
            FinUtil.FINStdLockField(this.View, "FAcctgSystemId", "FAcctgOrgId");
        }

        public override void AfterCreateNewData(EventArgs e)
        {
            base.AfterCreateNewData(e);

            // Only brand-new bills get the defaults. OnLoad may overwrite them later with IDs
            // taken from the open parameter.
            this.SetDefaultValue();
        }

        /// <summary>
        /// 设置默认值
        /// </summary>
        protected void SetDefaultValue()
        {
            // The default account system is combined with the main organization that owns the
            // user's current organization. The query below checks that this organization is an
            // accounting organization within that system.
            long defaultAccSys = CommonServiceHelper.GetDefaultAccountSystemID(this.Context);

            long currentUserCompanyId = CommonServiceHelper.GetMainOrgIDBySubOrgID(this.Context,
                this.View.Context.CurrentOrganizationInfo.ID);

            QueryBuilderParemeter orgSetting = new QueryBuilderParemeter()
            {
                FormId = "ORG_Organizations",
                SelectItems = SelectorItemInfo.CreateItems("FORGID"),
                FilterClauseWihtKey = CommonBusinessUtils.GetAcctOrgFilter(this.Context, this.View, defaultAccSys, true, null) +
                string.Format(" and FOrgID = {0}", currentUserCompanyId)
            };

            // An empty result means the current main organization is not a valid accounting
            // organization for the default system, so no defaults are set.
            DynamicObjectCollection orgCollection = QueryServiceHelper.GetDynamicObjectCollection(this.Context, orgSetting);

            // All three header values are written together or not at all, so the header never ends
            // up with only part of the accounting keys filled in.
            if (defaultAccSys != 0 && currentUserCompanyId != 0 && orgCollection != null && orgCollection.Count > 0)
            {
                long acctPolicyId = CommonServiceHelper.GetDefaultAccountPolicyID(this.Context, currentUserCompanyId, defaultAccSys);

                if (acctPolicyId != 0)
                {
                    this.View.Model.SetValue("FAcctgSystemId", defaultAccSys);
                    this.View.Model.SetValue("FAcctgOrgId", currentUserCompanyId);
                    this.View.Model.SetValue("FAcctgPolicyId", acctPolicyId);
                }
            }
        }

        public override void DataChanged(DataChangedEventArgs e)
        {
            base.DataChanged(e);

            // The field key is upper-cased so the case label matches whatever casing the metadata
            // uses.
            switch (e.Field.Key.ToUpperInvariant())
            {
                case "FSTOCKID":
                    // 当仓库改变时，货位默认为空
                    if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(e.NewValue) && !e.NewValue.Equals(e.OldValue))
                    {
                        // 清空当前行仓位
                        this.Model.SetValue("FSTOCKLOCID", 0, e.Row);
                    }

                    // Any other field falls through with no extra handling here; header-level
                    // reactions are handled by the registered rules.
                    break;
            }
        }

        public override void AfterDeleteRow(AfterDeleteRowEventArgs e)
        {
            base.AfterDeleteRow(e);
            // Deleting a row can remove the last row whose CostSrcType is "1" or "2", so the
            // header fields may need to be unlocked again.
            this.SetCostDimensionEnabled();
        }

        public override void AfterCreateNewEntryRow(CreateNewEntryEventArgs e)
        {
            base.AfterCreateNewEntryRow(e);
            // In the standard edition, a new row's stock organization follows the cost dimension.
            // For example, "A,G" contains "G", so the row gets the current organization's ID; "A"
            // alone gives 0.
            if (this.Context.IsStandardEdition())
            {
                // 如果库存组织被选中，默认库存组织为当前组织
                string currentCostDimension = Convert.ToString(this.View.Model.GetValue("FCostDimension"));
                long stockOrgId = currentCostDimension.Contains("G") ? this.Context.CurrentOrganizationInfo.ID : 0;
                this.View.Model.SetValue("FStockOrgId", stockOrgId, e.Row);
            }
        }

        public override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            // ParentId is read as a '|'-separated list whose order runs from policy up to system.
            // For "300|200|100", the system is 100, the organization is 200 and the policy is 300.
            // For "200|100", only the organization and system are set. A single part sets only the
            // system.
            if (this.View.OpenParameter.Status == OperationStatus.ADDNEW)
            {
                string paramStr = Convert.ToString(this.View.OpenParameter.ParentId);
                string[] parents = paramStr.Split(new string[] { "|" }, StringSplitOptions.RemoveEmptyEntries);

                // With RemoveEmptyEntries, an empty or separator-only ParentId leaves nothing to
                // parse, so the new bill keeps whatever values it already had.
                if (ListUtils.IsEmpty(parents))
                {
                    return;
                }
                long acctSysId = 0;
                long acctOrgId = 0;
                long acctPolicyId = 0;
                // Any other count of parts leaves all three IDs at 0, and none of the SetValue
                // calls below run.
                if (parents.Count() == 3)
                {
                    acctSysId = Convert.ToInt64(parents[2]);
                    acctOrgId = Convert.ToInt64(parents[1]);
                    acctPolicyId = Convert.ToInt64(parents[0]);
                }
                else if (parents.Count() == 2)
                {
                    acctSysId = Convert.ToInt64(parents[1]);
                    acctOrgId = Convert.ToInt64(parents[0]);
                }
                else if (parents.Count() == 1)
                {
                    acctSysId = Convert.ToInt64(parents[0]);
                }
                // Only positive IDs are written, so a missing or zero part never overwrites a
                // default that was already set.
                if (acctSysId > 0)
                {
                    this.View.Model.SetValue("FAcctgSystemId", acctSysId);
                }
                if (acctOrgId > 0)
                {
                    this.View.Model.SetValue("FAcctgOrgId", acctOrgId);
                }
                if (acctPolicyId > 0)
                {
                    this.View.Model.SetValue("FAcctgPolicyId", acctPolicyId);
                }
            }
        }

        public override void BeforeSetItemValueByNumber(BeforeSetItemValueByNumberArgs e)
        {
            base.BeforeSetItemValueByNumber(e);
            // The shared helper decides filters for the accounting fields themselves. A non-empty
            // result is used as is and skips the form-specific filter below.
            string hsFilter = CommonBusinessUtils.GetAcctgFilter(this.View, e.BaseDataFieldKey.ToUpperInvariant());
            if (!string.IsNullOrEmpty(hsFilter))
            {
                e.Filter = hsFilter;
                return;
            }
            if (e.BaseDataFieldKey.Equals("FMATERIALID", StringComparison.InvariantCultureIgnoreCase))
            {
                // Clearing the isolation organizations lets a material typed by number be found
                // outside the user's own business organization. The accounting-scope filter from
                // GetMaterialFilter then limits the result instead.
                e.QueryBuilderParemeter.IsolationOrgList.Clear();
            }
            // For fields not handled by GetSetBaseDataFilter, this assigns an empty string. A "
            // 1=2 " result is not cancelled here; it just makes the lookup match nothing.
            e.Filter = this.GetSetBaseDataFilter(e.BaseDataFieldKey.ToUpperInvariant(), e.Row);
        }

        public override void BeforeF7Select(BeforeF7SelectEventArgs e)
        {
            base.BeforeF7Select(e);
            string hsFilter = CommonBusinessUtils.GetAcctgFilter(this.View, e.FieldKey.ToUpperInvariant());
            if (!string.IsNullOrEmpty(hsFilter))
            {
                // Unlike lookup by number, an always-false filter here cancels the selection
                // dialog instead of opening an empty list.
                if (hsFilter.Trim().Equals("1=2"))
                {
                    e.Cancel = true;
                    return;
                }
                e.ListFilterParameter.Filter = hsFilter;
                return;
            }
            ListShowParameter param = e.DynamicFormShowParameter as ListShowParameter;
            // 取消物料表的物料业务组织过滤
            if (e.FieldKey.Equals("FMATERIALID", StringComparison.InvariantCultureIgnoreCase))
            {
                // This mirrors the isolation-list clearing in BeforeSetItemValueByNumber, so that
                // the F7 list and lookup by number give the same material scope.
                param.IsIsolationOrg = false;
            }
            hsFilter = this.GetSetBaseDataFilter(e.FieldKey.ToUpperInvariant(), e.Row);
            // GetSetBaseDataFilter returns " 1=2 " after it has already shown the user why, so the
            // dialog is simply cancelled.
            if (hsFilter.Trim().Equals("1=2"))
            {
                e.Cancel = true;
                return;
            }
            e.ListFilterParameter.Filter = hsFilter;
        }

        /// <summary>
        /// 会计政策改变时，自动带出记账本位币
        /// </summary>
        /// <param name="dyObject"></param>
        /// <param name="dy"></param>
        private void SetCurrencyId(DynamicObject dyObject, object dy)
        {
            // The policy field holds a loaded base-data object. Its CurrencyId_Id becomes the
            // header currency, and nothing changes when no policy is selected.
            DynamicObject acctPolicy = dyObject["AcctgPolicyId"] as DynamicObject;
            if (acctPolicy != null)
            {
                this.View.Model.SetValue("FCurrencyId", acctPolicy["CurrencyId_Id"]);
            }
        }

        /// <summary>
        /// 核算体系、核算组织、会计政策、物料都录入后，检查该单据是否已经存在
        /// </summary>
        /// <param name="dyObject"></param>
        /// <param name="dy"></param>
        private void LoadExistBillMaterial(DynamicObject dyObject, object dy)
        {
            // The check needs both a policy and a material; the system and organization are read
            // only after that and passed through as they are.
            long acctgPolicyId = Convert.ToInt64(dyObject["AcctgPolicyId_Id"]);
            long materialId = Convert.ToInt64(dyObject["MaterialId_Id"]);
            if (materialId == 0 || acctgPolicyId == 0)
            {
                return;
            }
            long acctgSystemId = Convert.ToInt64(dyObject["AcctgSystemId_Id"]);
            long acctgOrgId = Convert.ToInt64(dyObject["AcctgOrgId_Id"]);
            long pkId = CostMonitorServiceHelper.LoadExistsBillPkId(this.Context,
                acctgSystemId, acctgOrgId, acctgPolicyId, materialId);
            // 当前单据ID
            long currentPkId = Convert.ToInt64(this.View.Model.GetPKValue());
            // A match with the bill's own primary key is the bill itself and is not a conflict.
            // Only a different saved bill triggers the prompt.
            if (pkId > 0 && pkId != currentPkId)
            {
                // 提示，是否需要打开原单据
                this.View.ShowMessage(ResManager.LoadKDString("单据按照体系、组织、会计政策、物料不能重复", "003043000033761", SubSystemType.FIN),
                        MessageBoxOptions.YesNo, delegate (MessageBoxResult result)
                        {
                            // Yes replaces the whole form with the existing bill. No resets only
                            // the material, inside BeginIniti/EndIniti initialization mode, so the
                            // reset is not handled as a fresh user edit. UpdateView runs in both
                            // cases to refresh the screen.
                            if (result == MessageBoxResult.Yes)
                            {
                                // load bill
                                this.View.Model.Load(pkId);
                            }
                            else
                            {
                                // 取消操作，界面设置材料为0
                                this.View.Model.BeginIniti();
                                this.View.Model.SetValue("FMaterialId", 0);
                                this.View.Model.EndIniti();
                            }
                            this.View.UpdateView();
                        }, ResManager.LoadKDString("当前体系、组织、会计政策、物料，已经设置了目标成本，是否直接加载？", "003043000033762", SubSystemType.FIN), MessageBoxType.Advise);
                // When a duplicate is found, the method returns before the entry rows are cleared,
                // so the rows stay in place while the user decides.
                return;
            }
            // Entry rows depend on the material, so a new material with no conflicting bill starts
            // with an empty entry.
            this.View.Model.DeleteEntryData("FEntity");
        }

        /// <summary>
        /// 核算体系、核算组织、会计政策、物料都录入后，检查该单据是否已经存在
        /// </summary>
        /// <param name="dyObject"></param>
        /// <param name="dy"></param>
        private void LoadExistBillPolicy(DynamicObject dyObject, object dy)
        {
            long acctgPolicyId = Convert.ToInt64(dyObject["AcctgPolicyId_Id"]);
            long materialId = Convert.ToInt64(dyObject["MaterialId_Id"]);
            // Unlike the material handler, this one clears the entry rows before any check. A
            // policy change always discards the existing rows, even when the material is still
            // empty or a duplicate is found.
            this.View.Model.DeleteEntryData("FEntity");
            if (materialId == 0 || acctgPolicyId == 0)
            {
                return;
            }
            long acctgSystemId = Convert.ToInt64(dyObject["AcctgSystemId_Id"]);
            long acctgOrgId = Convert.ToInt64(dyObject["AcctgOrgId_Id"]);
            long pkId = CostMonitorServiceHelper.LoadExistsBillPkId(this.Context,
                acctgSystemId, acctgOrgId, acctgPolicyId, materialId);
            // 当前单据ID
            long currentPkId = Convert.ToInt64(this.View.Model.GetPKValue());
            if (pkId > 0 && pkId != currentPkId)
            {
                // 提示，是否需要打开原单据
                this.View.ShowMessage(ResManager.LoadKDString("单据按照体系、组织、会计政策、物料不能重复", "003043000033761", SubSystemType.FIN),
                        MessageBoxOptions.YesNo, delegate (MessageBoxResult result)
                        {
                            if (result == MessageBoxResult.Yes)
                            {
                                // load bill
                                this.View.Model.Load(pkId);
                            }
                            else
                            {
                                // 取消操作，界面设置会计政策为0
                                this.View.Model.BeginIniti();
                                // On No, it is the policy, not the material, that is reset to 0.
                                // This is the field that triggered this rule.
                                this.View.Model.SetValue("FAcctgPolicyId", 0);
                                this.View.Model.EndIniti();
                            }
                            this.View.UpdateView();
                        }, ResManager.LoadKDString("当前体系、组织、会计政策、物料，已经设置了目标成本，是否直接加载？", "003043000033762", SubSystemType.FIN), MessageBoxType.Advise);
            }
        }

        /// <summary>
        /// 成本对象变更时目标成本分录重新生成
        /// </summary>
        /// <param name="dyObject"></param>
        /// <param name="dy"></param>
        private void SetTargetCostEntry(DynamicObject dyObject, object dy)
        {
            // Any change of cost dimension discards every entry row, because the rows' dimension
            // columns may no longer be editable or valid.
            this.View.Model.DeleteEntryData("FEntity");
        }
        /// <summary>
        /// 成本对象界面显示状态
        /// </summary>
        /// <param name="dyObject"></param>
        /// <param name="dy"></param>
        private void SetTargetCostEntryEnabled(DynamicObject dyObject, object dy)
        {
            // Each letter enables one entry column under the "DimeLock" lock key, and a missing
            // letter disables it. Contains is a substring test, so "A,G" and "AG" behave the same.
            // An empty value disables all eight columns.
            string costDimension = Convert.ToString(dyObject["CostDimension"]);
            this.View.StyleManager.SetEnabled("FStockId", "DimeLock", costDimension.Contains("A"));
            this.View.StyleManager.SetEnabled("FStockLocId", "DimeLock", costDimension.Contains("B"));
            this.View.StyleManager.SetEnabled("FBomId", "DimeLock", costDimension.Contains("C"));
            this.View.StyleManager.SetEnabled("FLot", "DimeLock", costDimension.Contains("D"));
            this.View.StyleManager.SetEnabled("FMTONO", "DimeLock", costDimension.Contains("E"));
            this.View.StyleManager.SetEnabled("FAuxPropId", "DimeLock", costDimension.Contains("F"));
            this.View.StyleManager.SetEnabled("FStockOrgId", "DimeLock", costDimension.Contains("G"));
            this.View.StyleManager.SetEnabled("FOwnerId", "DimeLock", costDimension.Contains("H"));
            // The letters are turned into bit flags that do not follow alphabetical order: A=1,
            // B=2, D=4, E=8, F=16, C=32, G=64, H=128. For example, "A,G" gives 1|64 = 65, and
            // "A,C,G" gives 1|32|64 = 97.
            long costDimeInter = 0;
            if (costDimension.Contains("A"))
            {
                costDimeInter |= 1L;
            }
            if (costDimension.Contains("B"))
            {
                costDimeInter |= 2L;
            }
            if (costDimension.Contains("C"))
            {
                costDimeInter |= 32L;
            }
            if (costDimension.Contains("D"))
            {
                costDimeInter |= 4L;
            }
            if (costDimension.Contains("E"))
            {
                costDimeInter |= 8L;
            }
            if (costDimension.Contains("F"))
            {
                costDimeInter |= 16L;
            }
            if (costDimension.Contains("G"))
            {
                costDimeInter |= 64L;
            }
            if (costDimension.Contains("H"))
            {
                costDimeInter |= 128L;
            }
            // The bitmask is written on every data bind, so FCostDimeInter always matches the
            // current FCostDimension letters.
            this.Model.SetValue("FCostDimeInter", costDimeInter);
        }

        private void SetCostDimensionEnabled(DynamicObject dyObject, object dy)
        {
            this.SetCostDimensionEnabled();
        }

        /// <summary>
        /// Rows with cost source type "1" or "2" lock the five header fields that the rows depend
        /// on, under the "TargetCostSrcLock" key. An empty entry, or one with only other types,
        /// unlocks them again.
        /// </summary>
        private void SetCostDimensionEnabled()
        {
            Entity entity = this.View.BusinessInfo.GetEntity("FEntity");
            DynamicObjectCollection entityCol = this.View.Model.GetEntityDataObject(entity);
            bool hasDataRow = entityCol.Any(o =>
            {
                return StringUtils.EqualsIgnoreCase(Convert.ToString(o["CostSrcType"]), "1")
                    || StringUtils.EqualsIgnoreCase(Convert.ToString(o["CostSrcType"]), "2");
            });
            this.View.StyleManager.SetEnabled("FAcctgSystemId", "TargetCostSrcLock", !hasDataRow);
            this.View.StyleManager.SetEnabled("FAcctgOrgId", "TargetCostSrcLock", !hasDataRow);
            this.View.StyleManager.SetEnabled("FAcctgPolicyId", "TargetCostSrcLock", !hasDataRow);
            this.View.StyleManager.SetEnabled("FMaterialId", "TargetCostSrcLock", !hasDataRow);
            this.View.StyleManager.SetEnabled("FCostDimension", "TargetCostSrcLock", !hasDataRow);
        }

        private void AcctgPolicyChange(DynamicObject dyObjRow, object dy)
        {
            long acctSys = Convert.ToInt64(dyObjRow["AcctgSystemId_Id"]);
            long acctOrg = Convert.ToInt64(dyObjRow["AcctgOrgId_Id"]);
            long acctPolicy = Convert.ToInt64(dyObjRow["AcctgPolicyId_Id"]);
            // The inventory calculation basis of the system, organization and policy combination
            // selects the default cost dimension letters.
            int inventoryCalType = HSPublicServiceHelper.GetDividBasic(this.Context, acctSys, acctOrg, acctPolicy);
            List<string> enableItems = new List<string>();
            // For example, type 4 produces "A,G,H", which later binds to a bitmask of 1|64|128 =
            // 193. A type outside 0 to 4 leaves the list empty, and FCostDimension becomes an
            // empty string.
            switch (inventoryCalType)
            {
                case 0:
                    enableItems.Add("G");
                    break;
                case 1:
                    enableItems.Add("A");
                    enableItems.Add("G");
                    break;
                case 2:
                    enableItems.Add("H");
                    break;
                case 3:
                    enableItems.Add("G");
                    enableItems.Add("H");
                    break;
                case 4:
                    enableItems.Add("A");
                    enableItems.Add("G");
                    enableItems.Add("H");
                    break;
            }
            this.View.Model.SetValue("FCostDimension", string.Join(",", enableItems));
        }

        private void StockOrgChange(DynamicObject dyObjRow, object dy)
        {
            // Without a header material there is nothing to resolve, so FStockMaterialId is left
            // unchanged.
            DynamicObject material = this.View.Model.GetValue("FMaterialId") as DynamicObject;
            if (material == null)
            {
                return;
            }
            long stockOrgId = Convert.ToInt64(dyObjRow["StockOrgId_Id"]);
            if (stockOrgId == 0)
            {
                this.View.Model.SetValue("FStockMaterialId", 0);
            }
            // Materials that share the master ID are copies of one material assigned to different
            // organizations. The query picks the copy whose use organization equals the row's
            // stock organization.
            long masterId = Convert.ToInt64(material["MsterId"]);
            QueryBuilderParemeter parameter = new QueryBuilderParemeter();
            parameter.FormId = "BD_MATERIAL";
            parameter.SelectItems.Add(new SelectorItemInfo("FNumber"));
            parameter.SelectItems.Add(new SelectorItemInfo("FMaterialId"));
            parameter.FilterClauseWihtKey = string.Format(" FMASTERID = {0} AND FUSEORGID = {1} ", masterId, stockOrgId);
            DynamicObjectCollection stockMaterial = QueryServiceHelper.GetDynamicObjectCollection(this.Context, parameter);
            // When the stock organization has no copy of the material, the previous
            // FStockMaterialId is kept. Otherwise the first returned record is used.
            if (ListUtils.IsEmpty(stockMaterial))
            {
                return;
            }
            this.View.Model.SetValue("FStockMaterialId", stockMaterial.First()["FMaterialId"]);
        }

        /// <summary>
        /// Returns a SQL filter for the lookup of fieldKey. " 1=2 " matches no rows and, after an
        /// explanatory message where one is shown, signals callers to block the lookup. Fields not
        /// handled here get an empty filter.
        /// </summary>
        private string GetSetBaseDataFilter(string fieldKey, int row)
        {
            string filter = string.Empty;
            object acctSysObj = this.View.Model.GetValue("FAcctgSystemId");
            object acctOrgObj = this.View.Model.GetValue("FAcctgOrgId");
            long acctSysId = 0;
            long acctOrgId = 0;
            switch (fieldKey.ToUpperInvariant())
            {
                // A material may only be chosen once the system and organization exist, because
                // CommonBusinessUtils.GetMaterialFilter scopes materials by both of them.
                case "FMATERIALID":
                    if (acctSysObj == null)
                    {
                        this.View.ShowMessage(ResManager.LoadKDString("请先录入核算体系！", "003043000033763", SubSystemType.FIN), MessageBoxType.Notice);
                        return " 1=2 ";
                    }
                    if (acctOrgObj == null)
                    {
                        this.View.ShowMessage(ResManager.LoadKDString("请先录入核算组织！", "003043000033764", SubSystemType.FIN), MessageBoxType.Notice);
                        return " 1=2 ";
                    }
                    acctSysId = Convert.ToInt64((acctSysObj as DynamicObject)["Id"]);
                    acctOrgId = Convert.ToInt64((acctOrgObj as DynamicObject)["Id"]);
                    filter = CommonBusinessUtils.GetMaterialFilter(this.Context, acctSysId, acctOrgId);
                    break;
                // Owners are limited to business organizations that both belong to the accounting
                // organization and use this material. For example, if the material is used by 101,
                // 102 and 205 and the accounting organization covers 101, 102 and 103, the filter
                // is " FORGID IN (101,102) ".
                case "FOWNERID":
                    object materialObj = this.View.Model.GetValue("FMaterialId");
                    if (materialObj == null)
                    {
                        this.View.ShowMessage(ResManager.LoadKDString("请先录入物料！", "003043000033765", SubSystemType.FIN), MessageBoxType.Notice);
                        return " 1=2 ";
                    }
                    if (acctSysObj == null)
                    {
                        this.View.ShowMessage(ResManager.LoadKDString("请先录入核算体系！", "003043000033763", SubSystemType.FIN), MessageBoxType.Notice);
                        return " 1=2 ";
                    }
                    if (acctOrgObj == null)
                    {
                        this.View.ShowMessage(ResManager.LoadKDString("请先录入核算组织！", "003043000033764", SubSystemType.FIN), MessageBoxType.Notice);
                        return " 1=2 ";
                    }
                    acctSysId = Convert.ToInt64((acctSysObj as DynamicObject)["Id"]);
                    acctOrgId = Convert.ToInt64((acctOrgObj as DynamicObject)["Id"]);
                    List<long> orgIds = CommonServiceHelper.GetOrgIdsdByAccountOrgId(this.Context, acctSysId, acctOrgId);
                    long masterId = Convert.ToInt64((materialObj as DynamicObject)["MsterID"]);
                    QueryBuilderParemeter parameter = new QueryBuilderParemeter();
                    parameter.FormId = "BD_MATERIAL";
                    parameter.FilterClauseWihtKey = string.Format(" FMASTERID = {0} ", masterId);
                    parameter.SelectItems.Add(new SelectorItemInfo("FUSEORGID"));
                    DynamicObjectCollection materialOrg = QueryServiceHelper.GetDynamicObjectCollection(this.Context, parameter);
                    if (ListUtils.IsEmpty(materialOrg))
                    {
                        filter = " 1=2 ";
                        break;
                    }
                    // Intersect also removes duplicate IDs, so each organization appears once in
                    // the IN list.
                    IEnumerable<long> bizOrgIds = materialOrg.Select(o =>
                    {
                        return Convert.ToInt64(o["FUSEORGID"]);
                    }).Intersect(orgIds);
                    if (ListUtils.IsEmpty(bizOrgIds))
                    {
                        this.View.ShowMessage(ResManager.LoadKDString("当前物料未分配给当前核算组织下的任何业务组织！", "003043000033766", SubSystemType.FIN), MessageBoxType.Notice);
                        filter = " 1=2 ";
                        break;
                    }
                    filter = string.Format(" FORGID IN ({0}) ", string.Join(",", bizOrgIds));
                    break;
                // Lots are filtered by the use organization equal to the stock organization.
                // Without a stock organization, nothing can be chosen.
                case "FLOT":
                    object stockOrgObj = this.View.Model.GetValue("FStockOrgId");
                    if (stockOrgObj == null)
                    {
                        filter = " 1=2 ";
                        break;
                    }
                    filter = string.Format(" FUSEORGID = {0} ", Convert.ToInt64((stockOrgObj as DynamicObject)["Id"]));
                    break;
                // BOMs are limited to the material record resolved for the stock organization by
                // StockOrgChange, not to the header material itself.
                case "FBOMID":
                    object stockMaterialObj = this.View.Model.GetValue("FStockMaterialId");
                    if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(stockMaterialObj))
                    {
                        filter = " 1=2 ";
                        break;
                    }
                    filter = string.Format(" FMATERIALID = {0} ", Convert.ToInt64((stockMaterialObj as DynamicObject)["Id"]));
                    break;
            }
            return filter;
        }
    }
}
