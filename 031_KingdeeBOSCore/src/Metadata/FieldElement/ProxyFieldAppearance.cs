/*
 * Renders a proxy field on the client by borrowing the editor, value and state of the appearance
 * it proxies, ControlFieldAppearance. The editor is the control field's editor without its
 * must-input flag, or a read-only textfield when no control field is attached. Values and state
 * are read from the control field's entity, and a proxy on the header follows the current row of
 * the control field's entry. Precision, number format, enabled and visible flags, file URLs and
 * lookup settings are copied onto the result so the client treats the proxy like the real field.
 */
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.Metadata.ControlElement;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Util;
using System;
using System.Collections.Generic;
using System.Web.UI;

namespace Kingdee.BOS.Core.Metadata.FieldElement
{
    [Serializable]
    public class ProxyFieldAppearance : FieldAppearance
    {
        public ProxyFieldAppearance() : this("")
        {
        }

        public ProxyFieldAppearance(string key) : base(key)
        {
            base.ElementType = 39;
        }

        [SimpleProperty]
        [System.ComponentModel.DefaultValue(39)]
        public override int ElementType
        {
            get
            {
                return base.ElementType;
            }
            set
            {
                base.ElementType = value;
            }
        }


        /// <summary>
        /// 创建显示端控件
        /// </summary>
        /// <returns></returns>
        public override JSONObject CreateEditorControl()
        {
            JSONObject o;
            if (this.ControlFieldAppearance != null)
            {
                o = this.ControlFieldAppearance.CreateEditorControl();
                // The control field's editor is reused and adjusted: fireUpdate is set and
                // mustinput is removed, because CreateControl decides must-input separately.
                o.Put("fireUpdate", 1);
                if(o.ContainsKey("mustinput"))
                {
                    o.Remove("mustinput");
                }
                return o;
            }
            o = base.CreateEditorControl();
            // Without a control field the proxy falls back to a non-editable text box.
            // GetEditorXType returns the same xtype in this case, so type-based lookups stay
            // consistent.
            o.Put("xtype", "textfield");
            o.Put("editable", false);
            return o;
        }

        /// <summary>
        /// 获得客户端控件的xtype，用于基于类型的查找
        /// </summary>
        /// <returns></returns>
        public override string GetEditorXType()
        {
            if (this.ControlFieldAppearance != null)
            {
                return this.ControlFieldAppearance.GetEditorXType();
            }
            return "textfield";
        }

        #region virtuals

        /// <summary>
        /// 获得显示数据(全量)
        /// </summary>
        /// <returns></returns>
        public override JSONObject GetBindStateCore(IDynamicFormView view)
        {
            DynamicObject row;
            int rowIndex;
            // TryGetRealRow succeeds only when ControlFieldAppearance is set and a current row
            // exists, so the appearance is non-null below. Any failure returns empty state.
            if (TryGetRealRow(view, out row, out rowIndex))
            {
                IStyleManager viewStyleManager = view.StyleManager;
                var controlField = this.ControlFieldAppearance.Field;
                JSONObject result = ControlFieldAppearance.GetCellBindStateCore(view, row, rowIndex);

                // Precision and number format are added only for decimal control fields.
                if (ControlFieldAppearance is DecimalFieldAppearance)
                {
                    bool controlPrecision = true;
                    // A quantity field can switch precision control off. Every other decimal field
                    // keeps it on.
                    if(Field.ControlField is QtyField)
                    {
                        controlPrecision = (Field.ControlField as QtyField).IsControlPrecision;
                    }
                    if (controlPrecision)
                    {
                        short precision = 0;
                        precision = ((DecimalFieldAppearance)ControlFieldAppearance).GetScale(view, rowIndex);
                        // A scale of 0 or more from the row is sent as is. A negative scale falls
                        // back to the field's fixed FieldScale, but only when NeedUpdateScale
                        // reports false.
                        if (precision >= 0)
                        {
                            result.Put(FS_PRECISION, precision);
                        }
                        else
                        {
                            if (!((DecimalFieldAppearance)ControlFieldAppearance).NeedUpdateScale())
                            {
                                result.Put(FS_PRECISION, ((DecimalFieldAppearance)ControlFieldAppearance).Field.FieldScale);
                            }
                        }
                    }

                    JSONObject numberInfo = ((DecimalFieldAppearance)ControlFieldAppearance).GetNumberFormatInfoJSONObject(view, rowIndex);
                    object v;
                    // Only the FS_NUMFMTINFO entry is copied from the number format object, and
                    // its other entries are ignored.
                    if (numberInfo.TryGetValue(FS_NUMFMTINFO, out v))
                    {
                        result.Put(FS_NUMFMTINFO, v);
                    }
                }

                // The proxy is disabled when the control field is disabled for this row or as a
                // whole control.
                if (viewStyleManager.GetEnabled(ControlFieldAppearance, row) == false || viewStyleManager.GetEnabled((ControlAppearance)ControlFieldAppearance) == false)
                {
                    result.Put(FS_DISABLED, true);
                }
                else
                {
                    result.Put(FS_DISABLED, false);
                }

                // Unlike the enabled state, visibility comes from the proxy's own appearance
                // rather than the control field's.
                if (viewStyleManager.GetVisible(this) == false)
                {
                    result.Put(FS_VISIBLE, false);
                }
                else
                {
                    result.Put(FS_VISIBLE, true);
                }

                // This runs last, so it can overwrite FS_DISABLED set above. For example, a file
                // appearance whose field is not a FileServerField ends up disabled.
                HandleControlField(this.ControlFieldAppearance, view, result);
                return result;
            }
            else
            {
                return new JSONObject();
            }
        }

        /// <summary>
        /// 获取被代理的实际行
        /// </summary>
        /// <param name="view"></param>
        /// <param name="row"></param>
        /// <param name="rowIndex"></param>
        /// <returns></returns>
        protected virtual bool TryGetRealRow(IDynamicFormView view, out DynamicObject row, out int rowIndex)
        {
            // Only a control field bound to an entity key can resolve a row. Every failure path
            // resets the outputs to null and -1.
            if (this.ControlFieldAppearance != null && !string.IsNullOrEmpty(this.ControlFieldAppearance.EntityKey))
            {
                string entityKey = this.ControlFieldAppearance.EntityKey;
                // The call's return value is ignored, and success is judged by the row being
                // non-null.
                view.Model.TryGetEntryCurrentRow(entityKey, out row, out rowIndex);

                if (row != null)
                {
                    return true;
                }
            }
            row = null;
            rowIndex = -1;
            return false;
        }

        /// <summary>
        /// Height is fixed, so the proxy never grows with its content.
        /// </summary>
        public override bool AutoHeight
        {
            get
            {
                return false;
            }
        }

        public override JSONObject GetBindValue(ControlBindValueArgs arg)
        {
            if (this.ControlFieldAppearance != null)
            {
                // A header proxy follows the current row of the control field's entry, while any
                // other proxy uses the row being bound.
                int rowIndex = 0;
                if (this.Field.Entity is HeadEntity)
                {
                    rowIndex = arg.View.Model.GetEntryCurrentRowIndex(this.ControlFieldAppearance.EntityKey);
                    // The control field is looked up again by key to see whether it lives in an
                    // entry. An entry with no rows forces row -1, and the enabled check below then
                    // reports the field disabled.
                    Field controlField = arg.View.BusinessInfo.GetField(this.Field.ControlFieldKey);
                    if (controlField.Entity is EntryEntity)
                    {
                        int rowCount = arg.View.Model.GetEntryRowCount(controlField.EntityKey);
                        if (rowCount == 0)
                        {
                            rowIndex = -1;
                        }
                    }
                }
                else
                {
                    rowIndex = arg.RowIndex;
                }
                ControlBindValueArgs cArg = new ControlBindValueArgs(arg.View, rowIndex, arg.View.Model.GetEntityDataObject(this.ControlFieldAppearance.Field.Entity, rowIndex), arg.ShowMskData);
                JSONObject value = this.ControlFieldAppearance.GetBindValue(cArg);
                // Only positive indexes are written, so "row" is absent for the first row.
                if (rowIndex > 0)
                {
                    value.Put("row", rowIndex);
                }
                bool enabled = false;
                // Enabled state needs a real row. The whole column (row -1) must be enabled before
                // the single row is checked, and with row -1 the field is reported disabled.
                if (rowIndex >= 0)
                {
                    enabled = arg.View.GetFieldEditor(this.ControlFieldAppearance.Key, -1).Enabled;
                    if (enabled) //整列可写
                    {
                        enabled = arg.View.GetFieldEditor(this.ControlFieldAppearance.Key, rowIndex).Enabled;
                    }
                }
                value.Put(FS_DISABLED, !enabled);
                return value;
            }
            else if (!string.IsNullOrWhiteSpace(this.Field.ControlFieldKey) && this.Field.ControlFieldKey.IndexOf(".") != -1)
            {
                //处理关联属性的ControlKey，类似测试方法.Seq
                int rowIndex = 0;
                // Only the text before the first dot is used as an entity key. Example:
                // FEntity.Seq looks up entity FEntity, and the value shown is always that row's
                // Seq whatever follows the dot.
                string currentEntityKey = this.Field.ControlFieldKey.Split('.')[0];
                Entity entity = arg.View.BusinessInfo.GetEntity(currentEntityKey);
                if (this.Field.Entity is HeadEntity)
                {
                    rowIndex = arg.View.Model.GetEntryCurrentRowIndex(currentEntityKey);
                }
                else
                {
                    rowIndex = arg.RowIndex;
                }
                DynamicObject rowObj = arg.View.Model.GetEntityDataObject(entity, rowIndex);
                JSONObject value = new JSONObject();
                // With no row object the JSON stays empty, with no value or disabled flag.
                // Otherwise the sequence number is shown read-only.
                if (rowObj != null)
                {
                    value[FS_VALUE] = rowObj["Seq"];
                    if (rowIndex > 0)
                    {
                        value.Put("row", rowIndex);
                    }
                    value.Put(FS_DISABLED, true);
                }
                return value;
            }
            else
            {
                // With neither a control appearance nor a dotted key, the base binding is kept but
                // its value is blanked.
                JSONObject value = base.GetBindValue(arg);
                value[FS_VALUE] = "";
                return value;
            }
        }
        #endregion


        #region properties

        /// <summary>
        /// 代理字段对应的FieldAppearance
        /// </summary>
        public FieldAppearance ControlFieldAppearance { get; set; }

        #endregion

        public override JSONObject CreateControl()
        {
            JSONObject obj=base.CreateControl();
            // Must-input is copied from the control field only when the base has not set it and
            // the control field sits on a header or sub-header entity. An entry control field adds
            // no must-input here.
            if(!obj.ContainsKey("mustinput") && this.ControlFieldAppearance !=null && this.ControlFieldAppearance.Field!=null)
            {
                    if(this.ControlFieldAppearance.Field.Entity is HeadEntity || this.ControlFieldAppearance.Field.Entity is SubHeadEntity)
                    {
                        if (this.ControlFieldAppearance.Field.IsMustInput())
                        {
                            obj.Put("mustinput", true);
                        }
                    }
            }
            return obj;
        }

        /// <summary>
        /// 处理控制字段的特殊属性
        /// </summary>
        /// <param name="fieldAppearance"></param>
        private void HandleControlField(FieldAppearance fieldAppearance, IDynamicFormView view, JSONObject json,int depth = 1)
        {
            // A file-server appearance copies its extend, upload and download URLs. If its field
            // is not a FileServerField, the proxy is disabled instead.
            if (fieldAppearance is FileServerFieldApperance)
            {
                var fileField = fieldAppearance.Field as FileServerField;
                if (fileField != null)
                {
                    json.Put("extandurl", fileField.ExtandUrl);
                    json.Put("upurl", fileField.UpUrl);
                    json.Put("exdownloadurl", fileField.ExDownLoadUrl);
                    return;
                }
                else
                {
                    json.Put(FS_DISABLED, true);
                }
            }
            else if (fieldAppearance is BaseDataFieldAppearance)
            {
                // Lookup settings are added only when the view returns a configuration.
                var lookupConfig = view.GetLookupConfig(fieldAppearance);
                if (lookupConfig != null)
                {
                    json.Put("lookup", lookupConfig);
                }
            }
            else if (fieldAppearance is BasePropertyFieldAppearance)
            {
                var propField = fieldAppearance as BasePropertyFieldAppearance;
                // A base-property appearance is followed to its source appearance, so a chain of
                // property fields reaches the field that supplies URLs or lookup settings. The
                // depth and a limit of 100 are handed to RecursionLimitUtils.Run.
                RecursionLimitUtils.Run(ref depth, 100, () =>
                {
                    HandleControlField(propField.SourceFieldAppearance, view, json, depth);
                });
            }
        }
    }
}
