/*
 * Sets up the shortage analysis bill form when it initializes by registering view rules and
 * creating a business service bound to the view. Two header rules keep the paired supply and match
 * checkbox fields consistent by list position. An entry rule reruns CalcDateWithCalendar when any
 * of the four listed row fields changes. A header rule rebuilds the FReserved combo options after
 * binding and whenever FBusinessType changes.
 */
using Kingdee.BOS.Core.Bill.PlugIn;
using Kingdee.BOS.Core.DependencyRules;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.DynamicForm.PlugIn.ControlModel;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Core.Metadata.FormElement;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using IxbeNo.Core.MFG.EntityHelper;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace IxbeNo.MFG.PRD.Business.PlugIn.Bill
{
    /// <summary>
    /// 缺料分析单表单插件
    /// </summary>
    [Description("缺料分析单表单插件")]
    public partial class LackBillEdit : AbstractBillPlugIn
    {
        /// <summary>
        /// Bound to this view at the end of OnInitialize.
        /// </summary>
        private DefaultFormBusinessService defaultFormBusinessService;

        /// <summary>
        /// 临时库存可用量
        /// </summary>
        private DynamicObjectCollection lackEntityDataTmpStock;

        /// <summary>
        /// 工作日历计算
        /// </summary>
        private FormBusinessService workCalendarCalcService;

        public override void OnInitialize(InitializeEventArgs e)
        {
            base.OnInitialize(e);
            // Fires when any match field changes: checking match[i] also checks supply[i], so a
            // match is never left on without its supply.
            this.View.RuleContainer.AddPluginRule("FBillHead", RaiseEventType.ValueChanged, delegate (BOSActionExecuteContext dataView)
            {
                this.supply.ForEach(delegate (string x)
                {
                    // Pairing uses IndexOf, so each supply field is paired with the match at the
                    // same position; values that do not convert to bool count as false.
                    if (OtherExtend.ConvertTo<bool>(this.Model.GetValue(this.match[this.supply.IndexOf(x)]), false))
                    {
                        this.Model.SetValue(x, true);
                    }
                });
            }, this.match.ToArray());

            // Reverse rule, fired by supply changes: unchecking supply[i] clears match[i].
            // Together the two rules keep match true only where supply is true.
            this.View.RuleContainer.AddPluginRule("FBillHead", RaiseEventType.ValueChanged, delegate (BOSActionExecuteContext dataView)
            {
                this.match.ForEach(delegate (string x)
                {
                    if (!OtherExtend.ConvertTo<bool>(this.Model.GetValue(this.supply[this.match.IndexOf(x)]), false))
                    {
                        this.Model.SetValue(x, false);
                    }
                });
            }, this.supply.ToArray());

            // Registered on the entry, so it runs for the row whose production org, material,
            // quantity or planned start date changed.
            this.View.RuleContainer.AddPluginRule("FEntity", RaiseEventType.ValueChanged
                , CalcDateWithCalendar, new string[] { "FPrdOrgId", "FMaterialId", "FQty", "FPlanStartDate" });

            this.View.RuleContainer.AddPluginRule("FBillHead", RaiseEventType.OnAfterBind, delegate (BOSActionExecuteContext dataView)
            {
                ComboFieldEditor control = this.View.GetControl<ComboFieldEditor>("FReserved");
                ComboField comboField = this.View.BusinessInfo.GetField("FReserved") as ComboField;
                DynamicObjectCollection collection = comboField.EnumObject["Items"] as DynamicObjectCollection;
                // Options are rebuilt from the field's enum metadata in Seq order each time, so an
                // item removed earlier comes back once the business type allows it.
                List<EnumItem> enumItems = (from item in collection
                                            select new EnumItem(OrmUtils.Clone(item, false, true) as DynamicObject)
                                            into x
                                            orderby x.Seq
                                            select x).ToList();
                // Option "3" is offered only when the business type is "4"; for any other type it
                // is dropped, e.g. type "1" shows every option except "3".
                if (this.Model.GetValue("FBusinessType").ToString() != "4")
                {
                    enumItems = enumItems.Where(x => x.Value != "3").ToList();
                }
                control.SetComboItems(enumItems);
            }, new string[] { "FBusinessType" });

            this.defaultFormBusinessService = new DefaultFormBusinessService();
            this.defaultFormBusinessService.Initialize(this.View);
            // Makes FTab raise selection-changed events when the user switches tabs.
            this.View.GetControl<TabControl>("FTab").SetFireSelChanged(true);

        }
    }
}
