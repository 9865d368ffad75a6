/*
 * Edits the production order user parameters. It keeps the BillTypeEntity rows in step with the
 * bill types returned for PRD_MO, and lets only one row be the default. It also fills the
 * FConvertDefaultBill drop-down with the forms that PRD_MO and PRD_PPBOM can convert to.
 * OnInitialize registers the default rule and, when a parent view exists, builds the drop-down.
 * BeforeBindData then reconciles the rows in Model.DataObject before they are shown. SetIsDefault
 * later edits that same collection as the user ticks FIsDefault.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel;
using Kingdee.BOS;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.DynamicForm.PlugIn; //DynamicFormPlugin
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.DynamicForm.PlugIn.ControlModel;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.ConvertElement;
using Kingdee.BOS.Orm.DataEntity; //DynamicObject
using Kingdee.BOS.Util;
using Kingdee.BOS.ServiceHelper;
using IxbeNo.Core.MFG.EntityHelper;
using IxbeNo.MFG.PRD.Business.PlugIn.DynamicForm;
using IxbeNo.MFG.ServiceHelper.PRD;
namespace IxbeNo.MFG.PRD.Business.PlugIn.DynamicForm
{
    /// <summary>
    /// 生产订单用户参数编辑界面插件
    /// </summary>
    [Description("生产订单用户参数表单插件")]
    public class MoBillTypeUserParaSettingEdit : AbstractDynamicFormPlugIn
    {
        public override void OnInitialize(InitializeEventArgs e)
        {
            base.OnInitialize(e);
            // After FIsDefault changes on a FBillTypeEntity row, SetIsDefault runs so that the
            // other rows can be cleared.
            this.View.RuleContainer.AddPluginRule("FBillTypeEntity", Kingdee.BOS.Core.DependencyRules.RaiseEventType.AfterChange,
                SetIsDefault,"FIsDefault"); 
            // The drop-down is filled only when this form is opened from a parent view.
            if (this.View.ParentFormView != null)
            {
                this.SetPushComboItems();
            }
        }
        /// <summary>
        /// 数据绑定前
        /// </summary>
        /// <param name="e"></param>
        public override void BeforeBindData(EventArgs e)
        {
            base.BeforeBindData(e);
             DynamicObjectCollection docUserParamBillType = Model.DataObject["BillTypeEntity"] as DynamicObjectCollection;
            // Rows are matched to the returned bill types by NUMBER. Names and ids are refreshed,
            // rows with no match are dropped, and bill types with no row are appended.
            DynamicObjectCollection billTypes = PRDSystemParaServiceHelper.GetBillTypeUserParam(this.View.Context, "PRD_MO");
            Dictionary<string, DynamicObject> dicBillType = new Dictionary<string, DynamicObject>();
            // Dictionary.Add throws if two returned bill types share a NUMBER.
            billTypes.ToList().ForEach(item => dicBillType.Add(Convert.ToString(item["NUMBER"]), item));
            // Records whether any existing row is already the default, so appended rows cannot add
            // a second one.
            bool isDefault = false;
            docUserParamBillType.ToList().ForEach(item =>
            {
                if (Convert.ToBoolean(item["ISDEFAULT"]))
                {
                    isDefault = Convert.ToBoolean(item["ISDEFAULT"]);
                }
                if (dicBillType.ContainsKey(Convert.ToString(item["NUMBER"])))
                {
                    DynamicObject dic = null;
                    if (dicBillType.TryGetValue(Convert.ToString(item["NUMBER"]), out dic))
                    {
                        if (!Convert.ToString(item["NAME"]).Equals(dic["NAME"].ToString()))
                        {
                            item.SetDynamicObjectItemValue("NAME", dic["NAME"]);
                        }
                        if (!Convert.ToString(item["BILLTYPEID"]).Equals(dic["BILLTYPEID"].ToString()))
                        {
                            item.SetDynamicObjectItemValue("BILLTYPEID", dic["BILLTYPEID"]);
                        }
                    }
                    // Removing matched entries leaves only the bill types that have no row yet;
                    // the loop below appends them.
                    dicBillType.Remove(Convert.ToString(item["NUMBER"]));
                }
                else
                {
                    // The loop walks a ToList snapshot, so removing from the live collection does
                    // not upset the iteration.
                    docUserParamBillType.Remove(item);
                }
            });
            dicBillType.Values.ToList().ForEach(item =>
            {
                DynamicObject newRow = new DynamicObject(docUserParamBillType.DynamicCollectionItemPropertyType);
                newRow["NUMBER"] = item["NUMBER"];
                newRow["NAME"] = item["NAME"];
                // With an existing default, every new row gets false. Without one, a returned
                // ISDEFAULT of 1 gives true and 0 gives false.
                newRow["ISDEFAULT"] = !isDefault && Convert.ToBoolean(Convert.ToInt16(item["ISDEFAULT"]));
                newRow["ISHIDDEN"] = false;
                newRow["BILLTYPEID"] = item["BILLTYPEID"];
                docUserParamBillType.Add(newRow);
            });
        }

        private void SetIsDefault(DynamicObject obj, object row)
        {
            // Only switching a row on needs work; clearing a row leaves the others as they are.
            if (!Convert.ToBoolean(obj["ISDEFAULT"]))
            {
                return;
            }
            DynamicObjectCollection docUserParamBillType = Model.DataObject["BillTypeEntity"] as DynamicObjectCollection;
            for (int i = 0; i < docUserParamBillType.Count; i++)
            {
                // Each other row still marked default is cleared, and its FIsDefault cell is
                // redrawn at that row index.
                if (docUserParamBillType[i]["BILLTYPEID"] != obj["BILLTYPEID"]&&Convert.ToBoolean(docUserParamBillType[i]["ISDEFAULT"]))
                {
                    docUserParamBillType[i]["ISDEFAULT"] = false;
                    this.View.UpdateView("FIsDefault", i);
                }
            }
        }
            
        /// <summary>
        /// 设置下推，重计算下拉框下拉项
        /// </summary>
        private void SetPushComboItems()
        {
            List<EnumItem> items = new List<EnumItem>();
            // The blank first item lets the user leave the default convert bill empty.
            items.Add(new EnumItem { Caption = null, Value = "", EnumId = "" });
            //先获取下拉字段的项
            System.Collections.Generic.List<ConvertBillElement> targets = ConvertServiceHelper.GetTargetForms(this.View.Context, "PRD_MO", true);
            System.Collections.Generic.List<ConvertBillElement> pushForms = ConvertServiceHelper.GetTargetForms(this.Context, "PRD_PPBOM", true);
            // PRD_MO targets with these form ids are left out of the list.
            HashSet<string> transConvers = new HashSet<string> { "PRD_MOVEMTRL", "PRD_MonEndTransfer" };
            foreach (var item in targets)
            {
                if (!transConvers.Contains(item.FormID))
                {
                    //倒冲领料单、月末结转单 不能下推
                    EnumItem current = new EnumItem();
                    current.Caption = item.Name;
                    current.Value = item.FormID;
                    current.EnumId = item.FormID;
                    items.Add(current);
                }
            }
            // The PRD_PPBOM target PRD_PPBOMChange is left out; its other targets follow the
            // PRD_MO ones.
            HashSet<string> pushConvers = new HashSet<string> { "PRD_PPBOMChange" };
            foreach (var item in pushForms)
            {
                if (!pushConvers.Contains(item.FormID))
                {
                    //BOM 变更
                    EnumItem current = new EnumItem();
                    current.Caption = item.Name;
                    current.Value = item.FormID;
                    current.EnumId = item.FormID;
                    items.Add(current);
                }
            }
            //设置下拉列表的项
            ComboFieldEditor combo = this.View.GetControl<ComboFieldEditor>("FConvertDefaultBill");
            // The built list becomes the item set of the FConvertDefaultBill field.
            combo.SetComboItems(items);
        }
    }
}
