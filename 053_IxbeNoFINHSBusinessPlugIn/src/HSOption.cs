/*
 * Stores the value of every field on this option form as one JSON array in an HSOptionObject, and
 * puts those values back when the form loads. On load, every field is first set to null. The
 * stored object is then looked up by Key, which is the form id unless a key was assigned. If it is
 * found, each field receives the stored value whose key matches its own, ignoring case. Any data
 * change marks the form dirty. SaveOption writes all current values back and clears that mark, and
 * closing asks whether to save first only while the mark is set.
 */
using Kingdee.BOS;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.DynamicForm.PlugIn.ControlModel;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Core.SqlBuilder;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Exceptions;
using Kingdee.BOS.Resource;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Util;
using IxbeNo.FIN.Business.PlugIn;
using IxbeNo.FIN.Core;
using IxbeNo.BD.ServiceHelper;
using IxbeNo.FIN.HS.Common.BusinessEntity;
using IxbeNo.FIN.HS.Common.Core;
using IxbeNo.FIN.HS.ServiceHelper;
using IxbeNo.FIN.ServiceHelper;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq.Expressions;

namespace IxbeNo.FIN.HS.Business.PlugIn
{
    public class HSOption : AbstractDynamicFormPlugIn
    {
        /// <summary>
        /// Holds the option record found at load time, so a later save reuses it instead of
        /// building a new one; it is created on the first save when nothing was found.
        /// </summary>
        private HSOptionObject _optionObject;

        /// <summary>
        /// Set by every DataChanged and cleared only at the end of SaveOption; it decides whether
        /// closing shows the save prompt.
        /// </summary>
        private bool haveChange;

        // 生成用来保存选项值的单据的主键
        private string key;

        /// <summary>
        /// The key under which options are loaded and saved: the assigned key, or the current
        /// form's id when none is set (null or empty). The setter is internal, so only this
        /// assembly can redirect storage.
        /// </summary>
        public virtual string Key
        {
            get
            {
                return string.IsNullOrEmpty(this.key) ? this.Model.BusinessInfo.GetForm().Id : this.key;
            }

            internal set
            {
                this.key = value;
            }
        }

        public override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            this.LoadOption();
        }

        public override void DataChanged(DataChangedEventArgs e)
        {
            base.DataChanged(e);
            this.haveChange = true;
        }

        public override void BarItemClick(BarItemClickEventArgs e)
        {
            base.BarItemClick(e);
            switch (e.BarItemKey.ToUpperInvariant())
            {
                case "TBBTNCLOSE":
                    if (this.haveChange)
                    {
                        // CloseForm runs after the user answers, so both answers end in closing
                        // the form, and Yes saves first.
                        this.View.ShowMessage(ResManager.LoadKDString("选项值已经被更改，是否先保存后再退出？", "003043000000628", SubSystemType.GL), MessageBoxOptions.YesNo, new Action<MessageBoxResult>(this.CloseForm), ResManager.LoadKDString("提示", "003043000000880", SubSystemType.GL));
                    }
                    else
                    {
                        this.View.InvokeFormOperation(FormOperationEnum.Close);
                    }

                    break;
                case "TBBTNSAVE":
                    this.SaveOption();
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Message-box callback: a Yes answer saves first, and every answer closes the form.
        /// </summary>
        private void CloseForm(MessageBoxResult e)
        {
            if (e == MessageBoxResult.Yes)
            {
                this.SaveOption();
            }

            this.View.InvokeFormOperation(FormOperationEnum.Close);
        }

        public override void ToolBarItemClick(BarItemClickEventArgs e)
        {
            base.BarItemClick(e);
        }

        /// <summary>
        /// 保存此界面上的选项值
        /// </summary>
        public virtual void SaveOption()
        {
            // Each entry has the shape {"Key": lower-cased field key, "Value": current model
            // value}; for example, a field FQty holding 2 becomes {"Key":"fqty","Value":2}.
            // Lower-casing the key pairs with the case-insensitive match in GetKeyValue.
            JSONArray lstFields = new JSONArray();
            List<Field> lstModelFields = this.Model.BillBusinessInfo.GetFieldList();
            foreach (Field f in lstModelFields)
            {
                object value = this.Model.GetValue(f.Key);
                JSONObject jObj = new JSONObject();
                jObj.Put("Key", f.Key.ToLowerInvariant());
                jObj.Put("Value", value);
                lstFields.Add(jObj);
            }

            if (this._optionObject == null)
            {
                this._optionObject = new HSOptionObject();
            }

            // The record is given the current Key on every save, so a newly created object is
            // stored under the same identity that LoadOption reads.
            this._optionObject.Key = this.Key;
            this._optionObject.Option = lstFields.ToJSONString();
            BusinessDataServiceHelper.Save(this.Context, this._optionObject);
            this.View.ShowMessage(ResManager.LoadKDString("保存成功", "003043000000631", SubSystemType.GL), MessageBoxType.Notice);
            // The mark is cleared only after Save returns; if Save throws, the form stays dirty
            // and closing still prompts.
            this.haveChange = false;
        }

        /// <summary>
        /// 为所有选项控件赋值
        /// </summary>
        public void LoadOption()
        {
            // 加载默认建
            this.SetDefualtValue();
            List<SelectorItemInfo> selectList = new List<SelectorItemInfo>();
            selectList.Add(new SelectorItemInfo("FOption"));
            // An ORMArgInvalidException from the lookup is ignored. _optionObject then stays unset
            // and the fields keep their null defaults; every other exception propagates.
            try
            {
                this._optionObject = (HSOptionObject)BusinessDataServiceHelper.LoadSingle(this.Context, this.Key, HSOptionObject.HSOptionObjectType);
            }
            catch (ORMArgInvalidException)
            {
            }
            catch (Exception exi)
            {
                throw exi;
            }

            // 没有当前业务对象的选项信息对象，跳过！
            if (this._optionObject == null || string.IsNullOrEmpty(this._optionObject.Option))
            {
                return;
            }

            // Option holds the array text written by SaveOption.
            var jsonArr = new JSONArray(this._optionObject.Option);

            // 为每一个选项项赋值
            List<Field> lstModelFields = this.Model.BillBusinessInfo.GetFieldList();
            foreach (var f in lstModelFields)
            {
                // A field with no stored entry gets null, so a field added after the last save
                // shows empty.
                var value = this.GetKeyValue(jsonArr, f.Key);
                this.View.Model.SetValue(f.Key, value);
            }
        }

        /// <summary>
        /// Scans the stored entries in order, compares keys ignoring case, and returns the first
        /// match's value, or null when no entry matches.
        /// </summary>
        private object GetKeyValue(JSONArray lst, string Key)
        {
            foreach (Dictionary<string, object> jsonObj in lst)
            {
                if (jsonObj["Key"].ToString().Equals(Key.ToLowerInvariant(), StringComparison.OrdinalIgnoreCase))
                {
                    return jsonObj["Value"];
                }
            }

            return null;
        }

        /// <summary>
        /// 设置默认值
        /// </summary>
        public virtual void SetDefualtValue()
        {
            // Every field is cleared, so when no stored options exist the form shows nulls rather
            // than its metadata defaults.
            List<Field> lstModelFields = this.Model.BillBusinessInfo.GetFieldList();
            foreach (Field f in lstModelFields)
            {
                this.View.Model.SetValue(f.Key, null);
            }
        }
    }
}
