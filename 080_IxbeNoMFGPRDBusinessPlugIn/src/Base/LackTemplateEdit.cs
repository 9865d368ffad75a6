/*
 * Edit-form plug-in for a lack-analysis template bill. It keeps the paired match and supply
 * checkboxes consistent, limits the FReserved combo items by FBusinessType, and fills the
 * FLKScopeEntity warehouse scope entry. A new bill opened from a PRD_LackAnalyeBill parent copies
 * that bill's header and two entries. Any other new bill that was not created by copy loads the
 * warehouses of its UseOrgId_Id. On load (unless DocumentStatus is B or C) and after UnAudit or
 * CancelAssign, warehouses missing from the entry are appended. Both warehouse routines query
 * MFGServiceHelper.GetStockInfosByBizOrgRel with the same arguments and deduplicate by warehouse
 * Id.
 */
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Core.Metadata.EntityElement;
using IxbeNo.MFG.BusinessCommon.BillPlugIn;
using Kingdee.BOS.Core.DependencyRules;
using Kingdee.BOS.Util;
using Kingdee.BOS.Orm.DataEntity;
using IxbeNo.Core.MFG.EntityHelper;
using Kingdee.BOS;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using System;
using System.Collections.Generic;
using System.Linq;
using Kingdee.BOS.Core.DynamicForm.PlugIn.ControlModel;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Core.Metadata;
using IxbeNo.MFG.ServiceHelper;
using System.ComponentModel;

namespace IxbeNo.MFG.PRD.Business.PlugIn.Base
{
    [Description("缺料分析模板")]
    public class LackTemplateEdit : AbstractMFGBillPlugIn
    {
        /// <summary>
        /// Paired with match by index: supply[i] belongs to match[i], so FPurSupplyed (index 1)
        /// pairs with FMatchPurInStk. Both lists must keep the same length and order.
        /// </summary>
        private List<string> supply = new List<string>()
        {
            "FMoSupplyed",
            "FPurSupplyed",
            "FSubPurSupplyed"
        };

        private List<string> match = new List<string>()
        {
            "FMatchInMoStk",
            "FMatchPurInStk",
            "FMatchSubInStk"
        };
        /// <summary>
        /// Target property names that GetFieldValueCallback flags with IsCancel when header values
        /// are copied from the parent lack-analysis bill.
        /// </summary>
        private readonly List<string> ignorePropertyOnCopy = new List<string>
        {
            "CreateOrgId",
            "CreateOrgId_Id",
            "UseOrgId",
            "UseOrgId_Id",
            "CreatorId",
            "ModifierId",
            "ApproverId",
            "ForbidderId",
            "CreatorId_Id",
            "ModifierId_Id",
            "ApproverId_Id",
            "ForbidderId_Id",
            "CreateDate",
            "ModifyDate",
            "ApproveDate",
            "ForbidDate",
            "ForbidStatus",
            "DocumentStatus",
        };
        /// <summary>
        /// 界面初始化
        /// </summary>
        /// <param name="e"></param>
        public override void OnInitialize(InitializeEventArgs e)
        {
            base.OnInitialize(e);

            //勾选匹配时，自动勾选对应的供应
            this.View.RuleContainer.AddPluginRule("FBillHead", RaiseEventType.ValueChanged, dataView =>
            {
                // The rule fires when any match field changes and rechecks all three pairs. A
                // checked match forces its supply on; an unchecked match leaves the supply as it
                // is.
                supply.ForEach(x =>
                {
                    // A null or non-boolean value counts as unchecked.
                    bool matchChecked = OtherExtend.ConvertTo<bool>(this.Model.GetValue(match[supply.IndexOf(x)]), false);

                    if (matchChecked)
                    {
                        this.Model.SetValue(x, true);
                    }
                });
            }, match.ToArray());

            //取消供应时，自动取消对应的匹配
            this.View.RuleContainer.AddPluginRule("FBillHead", RaiseEventType.ValueChanged, dataView =>
            {
                // The reverse rule fires on any supply change. Each match whose paired supply is
                // unchecked is cleared, so together with the rule above a match is never left
                // checked without its supply.
                match.ForEach(x =>
                {
                    if (!(OtherExtend.ConvertTo<bool>(this.Model.GetValue(supply[match.IndexOf(x)]), false)))
                    {
                        this.Model.SetValue(x, false);
                    }
                });
            }, supply.ToArray());

            // Rebuilds the FReserved combo items when FBusinessType raises a value-changed or
            // item-added event.
            this.View.RuleContainer.AddPluginRule("FBillHead", RaiseEventType.ValueChanged | RaiseEventType.ItemAdded, dataView =>
            {
                ComboFieldEditor control = this.View.GetControl<ComboFieldEditor>("FReserved");
                ComboField comboField = this.View.BusinessInfo.GetField("FReserved") as ComboField;
                var valuesCollection = comboField.EnumObject["Items"] as DynamicObjectCollection;
                // The list is rebuilt each time from the field's enum metadata, with the items
                // cloned and sorted by Seq. Because of this, switching back to business type 4
                // brings item 3 back.
                List<EnumItem> comboItems = valuesCollection.Select(item => new EnumItem(OrmUtils.Clone(item, false, true) as DynamicObject)).OrderBy(x => x.Seq).ToList();
                if (this.Model.GetValue("FBusinessType").ToString() != "4")//非台账模式，不提供“虚拟物料供应”类型
                {
                    comboItems = comboItems.Where(x => x.Value != "3").ToList();
                }
                control.SetComboItems(comboItems);
            }, "FBusinessType");
        }

        public override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
        }

        public override void AfterLoadData(EventArgs e)
        {
            // Any status other than C and B, including a missing status, tops up the warehouse
            // scope.
            if (DataEntityExtend.GetDynamicValue<string>(this.Model.DataObject, "DocumentStatus", null) != "C" &&
                DataEntityExtend.GetDynamicValue<string>(this.Model.DataObject, "DocumentStatus", null) != "B")//非已审核、审核中状态，则读取启用中的仓库
            {
                this.AppendStockEntry();
                // Resetting DataChanged keeps the automatic append from marking the bill as
                // edited.
                this.Model.DataChanged = false;
            }
        }

        public override void AfterDoOperation(AfterDoOperationEventArgs e)
        {
            switch (e.Operation.Operation)
            {
                // After either of these operations, the scope entry is topped up the same way as
                // on load.
                case "UnAudit":
                case "CancelAssign":
                    this.AppendStockEntry();
                    this.Model.DataChanged = false;
                    break;
            }
        }

        public override void AfterCreateNewData(EventArgs e)
        {
            base.AfterCreateNewData(e);
            // Copies the parent's header through GetFieldValueCallback, then replaces the
            // bill-type and scope entries with the parent's rows. The early return skips InitData,
            // so no warehouses are loaded on top of the copied scope.
            if (this.View.ParentFormView != null && "PRD_LackAnalyeBill".Equals(this.View.ParentFormView.BusinessInfo.GetForm().Id))//从缺料分析单新增时，复制缺料分析单上的数据
            {
                var targetDataObject = this.View.ParentFormView.Model.DataObject;
                this.Model.DataObject.CopyAllPropertyValues(targetDataObject, this.GetFieldValueCallback, null);

                DynamicObjectCollection dynamicValue = DataEntityExtend.GetDynamicValue<DynamicObjectCollection>(this.Model.DataObject, "BillTypeEntity", null);
                dynamicValue.FromDataSource(DataEntityExtend.GetDynamicValue<DynamicObjectCollection>(targetDataObject, "BillTypeEntity", null), true, null, null, null);

                DynamicObjectCollection lkScopeRows = DataEntityExtend.GetDynamicValue<DynamicObjectCollection>(this.Model.DataObject, "LKScopeEntity", null);
                lkScopeRows.FromDataSource(DataEntityExtend.GetDynamicValue<DynamicObjectCollection>(targetDataObject, "LKScopeEntity", null), true, null, null, null);

                return;
            }
            // Any other new bill loads its warehouse scope unless it was created by copy.
            InitData();
        }

        public override void AfterBindData(EventArgs e)
        {
        }

        public override void BeforeF7Select(BeforeF7SelectEventArgs e)
        {
            base.BeforeF7Select(e);
            
            switch (e.FieldKey.ToUpperInvariant())
            {
                case "FSUPPLYBILLTYPEID":
                    // The IN clause is prefixed with AND only when a filter already exists. An
                    // empty filter becomes just the IN clause, while a filter "X" becomes "X AND
                    // FBILLFORMID IN (...)".
                    e.ListFilterParameter.Filter += ObjectUtils.IsNullOrEmptyOrWhiteSpace(e.ListFilterParameter.Filter) ? " FBILLFORMID IN ('PRD_MO','SUB_SUBREQORDER','PUR_PurchaseOrder','PUR_Requisition','PUR_ReceiveBill') " : " AND FBILLFORMID IN ('PRD_MO','SUB_SUBREQORDER','PUR_PurchaseOrder','PUR_Requisition','PUR_ReceiveBill') ";
                    break;
            }
        }

        protected void InitData()
        {
            // A copied bill keeps the scope rows it copied, so no warehouses are loaded.
            if (this.View.OpenParameter.CreateFrom == CreateFrom.Copy)
            {
                return;
            }

            this.LoadStockSolution();
        }

        /// <summary>
        /// Adds one scope row per distinct warehouse returned for the bill's use organization,
        /// writing _Id values straight into the row objects.
        /// </summary>
        private void LoadStockSolution()//加载分析仓库范围
        {
            List<long> rootIds = new List<long>();
            long valueOfInit = DataEntityExtend.GetDynamicValue<long>(this.Model.DataObject, "UseOrgId_Id", 0L);
            rootIds.Add(valueOfInit);
            // If the query returns null or no rows, the entry is left untouched.
            List<DynamicObject> stockInfos = MFGServiceHelper.GetStockInfosByBizOrgRel(base.Context, valueOfInit, 102L, true);
            if (stockInfos == null || stockInfos.Count() <= 0)
            {
                return;
            }
            string key = "FLKScopeEntity";
            Entity parentEntity = base.View.BusinessInfo.GetEntity(key);
            HashSet<long> loadedStocks = new HashSet<long>();
            foreach (DynamicObject item in stockInfos)
            {
                long orgId = DataEntityExtend.GetDynamicObjectItemValue<long>(item, "UseOrgId_Id", 0L);
                long stockId = DataEntityExtend.GetDynamicObjectItemValue<long>(item, "Id", 0L);
                bool allowMrpPlan = DataEntityExtend.GetDynamicObjectItemValue<long>(item, "AllowMrpPlan", 0L) == 1;
                string pro = OtherExtend.ConvertTo<string>(item["StockProperty"], null);
                // A warehouse Id that appears more than once in the result gets only one row.
                if (!loadedStocks.Contains(stockId))
                {
                    int indexOfNewRow = 0;
                    Model.CreateNewEntryRow(key);
                    // The new row's index is read back as the entry's current row.
                    indexOfNewRow = Model.GetEntryCurrentRowIndex(key);

                    DynamicObject entry = Model.GetEntityDataObject(parentEntity, indexOfNewRow);
                    entry["StockOrgId_Id"] = orgId;
                    entry["StockId_Id"] = stockId;
                    // Selected only when AllowMrpPlan is 1, the warehouse belongs to the use
                    // organization and StockProperty is not "2". For example, a warehouse of
                    // another organization with AllowMrpPlan 1 is added unselected.
                    entry["Selected"] = allowMrpPlan && orgId == valueOfInit && pro!="2";
                    loadedStocks.Add(stockId);
                }
            }
            DynamicObjectCollection objs = Model.GetEntityDataObject(parentEntity);
            // The rows were filled with raw _Id values and not through SetValue, so the referenced
            // organization and warehouse objects are loaded here for every scope row.
            Kingdee.BOS.ServiceHelper.DBServiceHelper.LoadReferenceObject(base.Context, objs.ToArray(), parentEntity.DynamicObjectType, false);
        }

        /// <summary>
        /// Runs for each property during CopyAllPropertyValues. Names in ignorePropertyOnCopy get
        /// IsCancel set. The source value is returned when both the source property and the source
        /// entity exist; otherwise null is returned.
        /// </summary>
        private object GetFieldValueCallback(GetFieldValueCallbackParam param)
        {
            var targetName = ((DynamicMetadata)param.TargetProperty).Name;
            if (this.ignorePropertyOnCopy.Contains(targetName))
            {
                param.IsCancel = true;
            }
            //标准的取数逻辑
            if (param.SourceProperty != null && param.SourceDataEntity != null)
            {
                return param.SourceProperty.GetValue(param.SourceDataEntity);
            }
            return null;
        }

        /// <summary>
        /// Keeps the existing scope rows and adds only warehouses whose Id is not in the entry yet.
        /// Values are set through SetValue, and Selected is not set on the added rows.
        /// </summary>
        private void AppendStockEntry()
        {
            long valueOfInit = DataEntityExtend.GetDynamicValue<long>(this.Model.DataObject, "UseOrgId_Id", 0L);
            List<DynamicObject> stockInfos = MFGServiceHelper.GetStockInfosByBizOrgRel(base.Context, valueOfInit, 102L, true);
            if (stockInfos == null || stockInfos.Count() <= 0)
            {
                return;
            }
            string key = "FLKScopeEntity";
            Entity parentEntity = base.View.BusinessInfo.GetEntity(key);
            HashSet<long> currentStocks = new HashSet<long>();
            DynamicObjectCollection objs = this.Model.GetEntityDataObject(parentEntity);
            // Rows with no warehouse add Id 0 to the set.
            if (!objs.IsEmpty())
            {
                foreach (DynamicObject scopeRow in objs)
                {
                    long stockId = DataEntityExtend.GetDynamicValue<long>(scopeRow, "StockId_Id", 0L);
                    currentStocks.Add(stockId);
                }
            }

            var appendStocks = stockInfos.Where(x => !currentStocks.Contains(DataEntityExtend.GetDynamicValue<long>(x, "Id", 0L))).ToList();
            // New rows are counted from the end of the entry. With 3 existing rows, the first
            // appended row gets index 3.
            int rowIndex = Model.GetEntryRowCount(key) - 1;
            foreach (DynamicObject item in appendStocks)
            {
                long orgId = DataEntityExtend.GetDynamicObjectItemValue<long>(item, "UseOrgId_Id", 0L);
                long stockId = DataEntityExtend.GetDynamicObjectItemValue<long>(item, "Id", 0L);
                // Add returns false for an Id already handled, so repeated warehouses in the query
                // result do not create extra rows.
                if (!currentStocks.Add(stockId))
                {
                    continue;
                }
                this.Model.CreateNewEntryRow(key);
                rowIndex++;
                this.Model.SetValue("FStockOrgId", orgId, rowIndex);
                this.Model.SetValue("FStockId", stockId, rowIndex);
            }
        }
    }

}
