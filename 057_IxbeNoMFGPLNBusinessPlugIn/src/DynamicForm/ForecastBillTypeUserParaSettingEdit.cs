/*
 * Edits the per-user forecast bill type parameters grid. Before binding, the stored rows are
 * reconciled with the bill types returned for PLN_FORECAST: renamed types get their new name,
 * vanished types are dropped, and new types are appended. A rule registered at initialization runs
 * whenever a row's default flag changes, and clears the flag on default rows of other bill types.
 * Data access uses the BillTypeEntity/ISDEFAULT keys, while the rule and view refresh use the grid
 * keys FBillTypeEntity/FISDEFAULT.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Kingdee.BOS.Core.DependencyRules;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.DynamicForm.PlugIn.ControlModel;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Util;
using IxbeNo.Core.MFG.EntityHelper;
using IxbeNo.MFG.ServiceHelper.PRD;


namespace IxbeNo.MFG.PLN.Business.PlugIn.DynamicForm
{   
    [Description("预测单用户参数表单插件")]
    public class ForecastBillTypeUserParaSettingEdit : AbstractDynamicFormPlugIn
    {   
        /// <summary>
        /// 界面初始化事件
        /// </summary>
        /// <param name="e"></param>
        public override void OnInitialize(InitializeEventArgs e)
        {   
            // The rule fires on a value update of FISDEFAULT in the FBillTypeEntity grid and
            // passes the changed row's data object to ClearOldDefaultRow.
            base.OnInitialize(e);
            //注册单据类型规则 当是否默认字段值变更时触发 清除旧行默认值
            View.RuleContainer.AddPluginRule(entity_FBillType, RaiseEventType.ValueUpdate, (data, row) => ClearOldDefaultRow(data, row), field_FIsDefault);
        }

        /// <summary>
        /// 绑定数据前事件
        /// </summary>
        /// <param name="e"></param>
        public override void BeforeBindData(EventArgs e)
        {
            base.BeforeBindData(e);
            // 获取数据对象集合
            DynamicObjectCollection docUserParamBillType = this.Model.DataObject["BillTypeEntity"] as DynamicObjectCollection;
            // The current bill types are keyed by NUMBER; Dictionary.Add throws if the service
            // returns two types with the same number.
            DynamicObjectCollection docBillType = IxbeNo.MFG.ServiceHelper.PRD.PRDSystemParaServiceHelper.GetBillTypeUserParam(this.View.Context, "PLN_FORECAST");
            Dictionary<string, DynamicObject> dicBillType = new Dictionary<string, DynamicObject>();
            docBillType.ToList().ForEach(item => {
                dicBillType.Add(Convert.ToString(item["NUMBER"]), item);
            });

            // This becomes true if any stored row is already default, and it is never set back to
            // false.
            bool isDefault = false;
            // Looping over a ToList copy lets rows be removed from the live collection without
            // disturbing the loop.
            docUserParamBillType.ToList().ForEach(item => {
                if (Convert.ToBoolean(item["ISDEFAULT"]))
                {
                    isDefault = Convert.ToBoolean(item["ISDEFAULT"]);
                }
                if (dicBillType.ContainsKey(Convert.ToString(item["NUMBER"])))
                {
                    DynamicObject attrBillType = null;
                    dicBillType.TryGetValue(Convert.ToString(item["NUMBER"]), out attrBillType);
                    //如果名称有变更更新下
                    if (!Convert.ToString(item["NAME"]).Equals(attrBillType["NAME"].ToString()))
                    {
                        item.SetDynamicObjectItemValue("NAME", attrBillType["NAME"]);
                    }
                    // A matched type is removed from the dictionary, so only types with no stored
                    // row are left for appending below.
                    dicBillType.Remove(Convert.ToString(item["NUMBER"]));
                }
                else
                {
                    //如果表格中存在，而单据类型已不存在，则删除该行
                    docUserParamBillType.Remove(item);
                }
            });
            // Each leftover bill type becomes a new row built with the collection's own item type.
            dicBillType.Values.ToList().ForEach(item => {
                DynamicObject foreCastBillType = new DynamicObject(docUserParamBillType.DynamicCollectionItemPropertyType);
                foreCastBillType["NUMBER"] = item["NUMBER"];
                foreCastBillType["NAME"] = item["NAME"];
                //表格中已有默认行时，新增行不设为默认。
                foreCastBillType["ISDEFAULT"] = (!isDefault) && Convert.ToBoolean(Convert.ToInt16(item["ISDEFAULT"]));
                foreCastBillType["BILLTYPEID"] = item["BILLTYPEID"];
                docUserParamBillType.Add(foreCastBillType);
            });
        }  
        #region 界面表体默认值更新
        // 字段标识
        private readonly string field_isDefault = "ISDEFAULT";    // 是否默认
        private readonly string field_FIsDefault = "FISDEFAULT";  // FIsDefault
        private readonly string field_billTypeId = "BillTypeId";  // 单据类型ID
        // 实体标识
        private readonly string entity_billType = "BillTypeEntity";    // 用户参数分录
        private readonly string entity_FBillType = "FBillTypeEntity";  // 用户参数分录（表格的实体标识）
        /// <summary>
        /// 清除原默认行的默认值
        /// </summary>
        /// <param name="currentRowData">当前行对象</param>
        /// <param name="row">当前行index</param>
        private void ClearOldDefaultRow(DynamicObject currentRowData, object row)
        {
            // The value is read after the update, so unticking a row returns here and leaves the
            // other rows alone.
            bool isDefault = currentRowData.GetDynamicObjectItemValue<bool>(field_isDefault, false);
            // 当前行不是默认值直接返回
            if (!isDefault)
            {
                return;
            }
            // 单据类型ID             
            string billTypeId = currentRowData.GetDynamicObjectItemValue<string>(field_billTypeId, null);
            // Without a bill type id there is nothing to compare, so no rows are changed.
            if (ObjectUtils.IsNullOrEmpty(billTypeId))
            {
                return;
            }
            DynamicObjectCollection billTypes = this.Model.DataObject[this.entity_billType] as DynamicObjectCollection;
            for (int rowIndex = 0; rowIndex < billTypes.Count; ++rowIndex)
            {
                string entryBillTypeId = billTypes[rowIndex].GetDynamicObjectItemValue<string>(field_billTypeId, null);
                bool entryIsDefault = billTypes[rowIndex].GetDynamicObjectItemValue<bool>(field_isDefault, false);
                // Only default rows with a different bill type id are unticked. For example,
                // ticking type B while type A is default clears A, and rows sharing B's id,
                // including the current one, keep their flag.
                if ((entryBillTypeId != billTypeId) && entryIsDefault)
                {
                    // 将之前的默认行取消默认
                    billTypes[rowIndex][field_isDefault] = false;
                    // The data object was changed directly, so that row's FISDEFAULT cell is
                    // refreshed by index to show the new value.
                    this.View.UpdateView(field_FIsDefault, rowIndex);
                }
            }
        }
        #endregion
    }
}
