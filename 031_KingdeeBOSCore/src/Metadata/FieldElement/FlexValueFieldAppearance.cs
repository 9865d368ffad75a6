/*
 * Describes how a flex-value field is rendered and bound on the client, choosing between two
 * shapes by where the field lives. On an entry entity it uses the bosf7field lookup with the
 * two-column grid from BuildLookupConfig, and binds a nested name and number object through
 * GetF7ControlValue. Anywhere else it uses a kdcombo drop-down that carries the lookup object ID
 * and binds the referenced object's Id. Filter editors always use the lookup shape as a text box.
 * All of these read Field, which must hold a FlexValueField with its Entity set.
 */
namespace Kingdee.BOS.Core.Metadata.FieldElement
{
    using System;
    using System.ComponentModel;
    using System.Data;
    using Kingdee.BOS;
    using Kingdee.BOS.JSON;
    using Kingdee.BOS.Orm.DataEntity;
    using Kingdee.BOS.Util;
    using Kingdee.BOS.Orm.Metadata.DataEntity;
    using Kingdee.BOS.Core.DynamicForm;
    using Kingdee.BOS.Core.CommonFilter;
    using Kingdee.BOS.Resource;
    using Kingdee.BOS.Core.DependencyRules;
    using Kingdee.BOS.Core.Const;
    using Kingdee.BOS.Core.Metadata.EntityElement;

    /// <summary>
    /// 辅助资料外观
    /// </summary>
    [Serializable]
    public class FlexValueFieldAppearance : FieldAppearance
    {

        public FlexValueFieldAppearance()
            : this("")
        {
        }

        public FlexValueFieldAppearance(string key)
            : base(key)
        {
            this.ElementType = 49;
        }

        /// <summary>
        /// 元素类型
        /// </summary>
        [SimpleProperty]
        [DefaultValue(49)]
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
        /// 元素控属性
        /// </summary>
        public new FlexValueField Field
        {
            get
            {
                // Casts the base field, so an assigned field of another type makes this getter
                // throw InvalidCastException.
                return (FlexValueField)base.Field;
            }
            set
            {
                base.Field = value;
            }
        }

        public override string GetEditorXType()
        {
            // Uses the same entry-entity test as CreateEditorControl and GetBindValue, so the
            // reported type and the built control stay consistent.
            Kingdee.BOS.Core.Metadata.EntityElement.Entity entity = Field.Entity;
            if (entity is EntryEntity)
            {
                return "bosf7field";
            }
            else
            {
                return "kdcombo";
            }
        }

        /// <summary>
        /// 获取控件类型
        /// </summary>
        /// <returns></returns>
        public override JSONObject CreateFilterEditorControl()
        {
            // Starts from the normal editor, not the base filter editor, then forces the lookup
            // type whatever the field's entity. Setting istext makes the filter show a text box.
            JSONObject ctlRet = base.CreateEditorControl();
            ctlRet.Put("xtype", "bosf7field");
            ctlRet.Put("IsLableHyperlink", this.LableHyperlink);
            ctlRet.Put("istext", true);//列表过滤条件使用文本框
            BuildLookupConfig(ctlRet);
            return ctlRet;
        }

        /// <summary>
        /// 获取控件类型
        /// </summary>
        /// <returns></returns>
        public override JSONObject CreateEditorControl()
        {
            JSONObject ctlRet = base.CreateEditorControl();

            Kingdee.BOS.Core.Metadata.EntityElement.Entity entity = Field.Entity;
            // Entry rows get the lookup with its column grid; all other entities get the
            // drop-down, and only that branch sets the combo options below.
            if (entity is EntryEntity)
            {
                ctlRet.Put("xtype", "bosf7field");
                BuildLookupConfig(ctlRet);
            }
            else
            {
                ctlRet.Put("xtype", "kdcombo");
                ctlRet.Put("lazyRender", true);
                ctlRet.Put("triggerAction", "all");
                ctlRet.Put("typeAhead", true);

                // 必须设置可编辑，否则click监听无效
                if (ctlRet.ContainsKey("editable"))
                {
                    ctlRet["editable"] = false;
                }
                else
                {
                    ctlRet.Put("editable", false);
                }

                // 下拉框需要传参数，否则默认会带过来当前基础资料，导致下拉无数据
                FlexValueField f = this.Field;
                if (f != null)
                {
                    // isAssistData用来前端判断下拉框的值是否已经初始化完成，该值变换后才开始渲染下拉，否则第一次渲染取得底层元数据信息还没有更新
                    ctlRet.Put("isAssistData", 1);
                    // The drop-down is told which lookup object to list through LookUpObjectID;
                    // the control-field key is added only when one is configured.
                    ctlRet.Put("assistDataType", f.LookUpObjectID);

                    if (!StringUtils.IsEmpty(f.ControlFieldKey))
                    {
                        // 需要带ctrlFieldKey，而不是ctrlField，否则前端pageCache中取不到当前行的辅助资料字段值
                        ctlRet.Put("ctrlFieldKey", f.ControlFieldKey);
                    }
                }
            }

            return ctlRet;
        }

        /// <summary>
        /// 辅助资料必须根据关联的辅助资料有相同的结构
        /// </summary>
        /// <param name="ctlRet"></param>
        private void BuildLookupConfig(JSONObject ctlRet)
        {
            // Builds the lookup popup as a 400 by 500 non-editable grid with two columns: FNumber
            // at index 0, 150 wide, under the code caption, and FName at index 1, 200 wide, under
            // the name caption.
            JSONObject lookup = new JSONObject();
            ctlRet.Put("lookup", lookup);
            lookup.Put("editable", false);

            JSONArray columns = new JSONArray();
            lookup.Put("columns", columns);
            lookup.Put("width", 400);
            lookup.Put("height", 500);

            JSONObject columItem = new JSONObject();
            columItem.Put("dataIndex", "FNumber");
            columItem.Put("header", ResCacheManager.CODE);
            columItem.Put("colIndex", 0);
            columItem.Put("width", 150);
            columns.Add(columItem);

            columItem = new JSONObject();
            columItem.Put("dataIndex", "FName");
            columItem.Put("colIndex", 1);
            columItem.Put("header", ResCacheManager.NAME);
            columItem.Put("width", 200);
            columns.Add(columItem);
        }

        public override JSONObject GetBindValue(ControlBindValueArgs arg)
        {
            Kingdee.BOS.Core.Metadata.EntityElement.Entity entity = Field.Entity;
            // Entry rows bind a name-and-number pair for the lookup. Elsewhere the bound value is
            // just the referenced object's Id, or an empty string when the field holds no object.
            if (entity is EntryEntity)
            {
                return this.GetF7ControlValue(arg);
            }
            else
            {
                JSONObject ctlRet = base.GetBindValue(arg);
                DynamicObject dyobj = (DynamicObject)this.Field.GetFieldValue(arg.RowData);
                if (dyobj != null)
                {
                    ctlRet[FS_VALUE] = dyobj["Id"];
                }
                else
                {
                    ctlRet[FS_VALUE] = "";
                }
                return ctlRet;
            }
        }

        private JSONObject GetF7ControlValue(ControlBindValueArgs arg)
        {
            JSONObject ctlRet = base.GetBindValue(arg);
            // Uses as rather than a cast, so a value that is not a DynamicObject is treated like
            // no value and yields an empty name and number.
            DynamicObject dyobj = this.Field.GetFieldValue(arg.RowData) as DynamicObject;
            JSONObject fspPram = new JSONObject();
            ctlRet.Put(FS_VALUE, fspPram);

            if (dyobj != null)
            {
                // 后面的刷新会使用到，所以需要返回值中包含字段值，另外fsp.pram要传给DynamicFormView.Paint用的
                object value = string.Empty;

                // 值为Name，但是可能存在Zh_TW等其他语言的名称字段
                value = dyobj[this.Field.GetRefPropertyNameByKey(this.Field.LookUpObject.NameFieldName)];
                // The property name is resolved from the lookup object's NameFieldName through
                // GetRefPropertyNameByKey. A LocaleValue result is flattened with ToString so the
                // client receives plain text, and the number is read the same way below.
                if (value is LocaleValue)
                {
                    value = value.ToString();
                }

                fspPram[FS_NAME] = value;

                value = string.Empty;

                // 值为Number
                value = dyobj[this.Field.GetRefPropertyNameByKey(this.Field.LookUpObject.NumberFieldName)];
                if (value is LocaleValue)
                {
                    value = value.ToString();
                }

                fspPram[FS_NUMBER] = value;
            }
            else
            {
                // With no referenced object both keys still exist as empty strings, so the client
                // always finds FS_NAME and FS_NUMBER under FS_VALUE.
                fspPram[FS_NAME] = "";
                fspPram[FS_NUMBER] = "";
            }

            return ctlRet;
        }
    }
}
