/*
 * Base operation plug-in for manufacturing forms that adds a secondary-quantity validator when
 * Save runs on one of a fixed set of pick, return, feed, in-stock and consumption forms.
 * OnAddValidators checks the operation and calls AddTaskValidator. AddTaskValidator maps the form
 * id to a setting string naming the material property, the secondary quantity key, the secondary
 * unit property and the entity key. The class also offers helpers that read a draft flag from the
 * operation option and return the key or property name of the main organization field.
 */
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Util;
using IxbeNo.Core.MFG.EntityHelper;
using IxbeNo.MFG.App.ServiceValidator;
using System.Collections.Generic;

namespace IxbeNo.MFG.App.ServicePlugIn
{
    /// <summary>
    /// 生产领域业务对象操作服务插件基类
    /// </summary>
    public class AbstractMfgOperationPlugIn : AbstractOperationServicePlugIn
    {
        /// <summary>
        /// 检查是否操作按钮为暂存并新增
        /// 领料单的暂存并新增,不触发暂存检查
        /// </summary>
        protected bool IsAllocateDraft()
        {
            bool result = false;
            this.Option.TryGetVariableValue<bool>("AllocateSave", out result);
            return result;
        }

        /// <summary>
        /// 添加操作校验规则
        /// </summary>
        /// <param name="e"></param>
        public override void OnAddValidators(AddValidatorsEventArgs e)
        {
            base.OnAddValidators(e);
            // The base validators are added first, and only a Save operation, in any letter case,
            // gets the secondary-quantity check.
            if (FormOperation.Operation.EqualsIgnoreCase("Save"))
            {
                AddTaskValidator(e);
            }
        }

        /// <summary>
        /// 获取单据主业务组织字段Key
        /// </summary>
        /// <returns></returns>
        protected string GetMainOrgKey()
        {
            // Returns null when the form has no main organization field, so callers must handle
            // null.
            return this.BusinessInfo.MainOrgField == null ? null :
                this.BusinessInfo.MainOrgField.Key;
        }

        /// <summary>
        /// 获取单据主业务组织属性名
        /// </summary>
        /// <returns></returns>
        protected string GetMainOrgPropertyName()
        {
            return this.BusinessInfo.MainOrgField == null ?
                null : this.BusinessInfo.MainOrgField.PropertyName;
        }

        private void AddTaskValidator(AddValidatorsEventArgs e)
        {
            // Without business info or a form there is no form id to look up, so no validator is
            // added.
            if (this.BusinessInfo == null || this.BusinessInfo.GetForm() == null)
            {
                return;
            }
            // IsNotSecQtyValidator defaults to true when it is absent, and setting it to false
            // turns the check off for this operation.
            bool value = this.Option.GetVariableValue("IsNotSecQtyValidator", true);
            if (!value)
            {
                return;
            }
            // Forms mapped to an empty string use the default setting below. Forms not in the map
            // get no validator.
            Dictionary<string, string> dictionary = new Dictionary<string, string>();
            dictionary.Add("PRD_PickMtrl", "");
            dictionary.Add("PRD_ReturnMtrl", "MaterialId|FSecStockQty|SecUnitId|FEntity");
            dictionary.Add("PRD_FeedMtrl", "");
            dictionary.Add("PRD_INSTOCK", "MaterialId|FSecRealQty|SecUnitId|FEntity");
            dictionary.Add("PRD_RetStock", "MaterialId|FSecRealQty|SecUnitId|FEntity");

            dictionary.Add("SUB_PickMtrl", "");
            dictionary.Add("SUB_RETURNMTRL", "MaterialId|FSecStockQty|SecUnitId|FEntity");
            dictionary.Add("SUB_FEEDMTRL", "");

            dictionary.Add("SUB_EXCONSUME", "");
            string key = this.BusinessInfo.GetForm().Id;
            string validatorSetting = string.Empty;
            bool hasSetting = dictionary.TryGetValue(key, out validatorSetting);
            if (hasSetting)
            {
                // Example: "MaterialId|FSecStockQty|SecUnitId|FEntity" splits into four parts that
                // are used in order. An empty string splits into one part, so the default with
                // FSecActualQty is used instead.
                string[] array = validatorSetting.Split(new char[] { '|' });
                if (array.Length < 4)
                {
                    array = new string[] {
                        "MaterialId",
                        "FSecActualQty",
                        "SecUnitId",
                        "FEntity"
                    };
                }
                // AlwaysValidate is true for every form, and the current Option and form id are
                // handed to the validator.
                SecQtyValidator item = new SecQtyValidator
                {
                    MaterialOrmName = array[0],
                    SecQtyKey = array[1],
                    SecUnitOrmName = array[2],
                    AlwaysValidate = true,
                    FormId = key,
                    Option = this.Option,
                    EntityKey = array[3]
                };
                e.Validators.Add(item);
            }
        }
    }
}
