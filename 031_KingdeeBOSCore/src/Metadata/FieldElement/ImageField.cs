/*
 * Defines an image field whose value is held as a byte array, together with its grid appearance
 * element. ImageField registers a byte[] property on the dynamic type and turns Base64 text
 * written into the model back into bytes. It also strips certain function-control flags and builds
 * the select column used by queries. ImageFieldAppearance works the other way for display: it
 * reads the bytes through its Field and sends them to the client as Base64 text. This holds both
 * for the edit control's bound value and for list cells, and an empty string stands for no image.
 */
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.List;
using Kingdee.BOS.Core.Metadata.QueryElement;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.Util;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;

namespace Kingdee.BOS.Core.Metadata.FieldElement
{
    /// <summary>
    /// 图片字段元素
    /// </summary>
    [Serializable]
    public class ImageField : Field
    {
        public ImageField() : this("") { }

        /// <summary>
        /// Backing store for FunControl. The constructor assigns FunControl through the setter, so
        /// the stored value is the filtered one, not just this initializer.
        /// </summary>
        private int _funControl = 62542;
        public ImageField(string key) : base(key)
        {
            this.ElementType = 1011;
            this.FunControl = 62542;
            this.ConditionType = "380";
        }

        /// <summary>
        /// The value type is byte[], matching the property registered in
        /// RegisterNoteDynamicProperty and the PropertyType given to the select field.
        /// </summary>
        public override Type GetPropertyType()
        {
            return typeof(byte[]);
        }


        [SimpleProperty]
        [DefaultValue(62542)]
        public override int FunControl
        {
            get
            {
                return _funControl;
            }
            set
            {
                // Order matters: disallowed flags are stripped first and the result is then passed
                // to MustIncludeFunControl. Whatever that call returns is stored and is not
                // filtered again.
                _funControl = FilterFunControl(value);
                _funControl = MustIncludeFunControl(_funControl);
            }
        }

        [DefaultValue(1011)]
        [SimpleProperty]
        public override int ElementType
        {
            get
            {
                // The getter ignores any assigned value and always reports 1011. The setter still
                // forwards to the base, so base state is updated.
                return 1011;
            }
            set
            {
                base.ElementType = value;
            }
        }


        protected override int DefaultFunControl
        {
            get
            {
                return 62542;
            }
        }

        protected override int FilterFunControl(int funControl)
        {
            // A flag is removed only when all of its bits are set, by subtraction. A value holding
            // FUNCONTROL_BULK_EDIT loses exactly that constant, while a value without it is left
            // unchanged.
            if ((funControl & FUNCONTROL_MULTI) == FUNCONTROL_MULTI) { funControl -= FUNCONTROL_MULTI; };
            if ((funControl & FUNCONTROL_IMPORT_FIELD) == FUNCONTROL_IMPORT_FIELD) { funControl -= FUNCONTROL_IMPORT_FIELD; };
            if ((funControl & FUNCONTROL_EXPORT_FIELD_TEMPLATE) == FUNCONTROL_EXPORT_FIELD_TEMPLATE) { funControl -= FUNCONTROL_EXPORT_FIELD_TEMPLATE; };
            if ((funControl & FUNCONTROL_DEFAULT_EXPORT_FIELD_TEMPLATE) == FUNCONTROL_DEFAULT_EXPORT_FIELD_TEMPLATE) { funControl -= FUNCONTROL_DEFAULT_EXPORT_FIELD_TEMPLATE; };
            if ((funControl & FUNCONTROL_CROSS_REPORT) == FUNCONTROL_CROSS_REPORT) { funControl -= FUNCONTROL_CROSS_REPORT; };
            if ((funControl & FUNCONTROL_SERIES_NEW_TOTE) == FUNCONTROL_SERIES_NEW_TOTE) { funControl -= FUNCONTROL_SERIES_NEW_TOTE; };
            if ((funControl & FUNCONTROL_BULK_EDIT) == FUNCONTROL_BULK_EDIT) { funControl -= FUNCONTROL_BULK_EDIT; };
            return funControl;
        }

        public override void RegisterNoteDynamicProperty(DynamicObjectType dt)
        {
            // Returns early when a property with this Key is already registered, so repeated calls
            // on the same type add no duplicate.
            if (dt.Properties.Contains(this.Key))
                return;

            // Registered as byte[] with a null default and the Key as its alias.
            dt.RegisterSimpleProperty(this.Key, typeof(byte[]), null, false, new[] { new SimplePropertyAttribute() { Alias = Key } });
        }


        internal override void SetFieldValue(IDynamicFormModel model, DynamicObject activeRow, object value)
        {
            byte[] val = null;
            // Text is treated as Base64 and decoded; null, empty or whitespace-only text stores
            // null rather than an empty array. Any other value, including a byte array, is passed
            // to the base unchanged.
            if (value is string)
            {
                var base64 = (string)value;
                if (!string.IsNullOrWhiteSpace(base64))
                    val = (value as string).Base64ToBytes();

                base.SetFieldValue(model, activeRow, val);
            }
            else
            {
                base.SetFieldValue(model, activeRow, value);
            }

        }

        public override bool ValueEqual(object newValue, DynamicObject activeRow, out object oldValue)
        {
            // The old value is read first so it is returned through oldValue on every path.
            oldValue = DynamicProperty.GetValueFast(activeRow);

            //如果两个都为空直接返回成功
            if (newValue == null && oldValue == null)
                return true;

            //如果新旧都不是空且Equals下相等，返回成功
            if (newValue != null && oldValue != null && Object.Equals(oldValue, newValue))
            {
                return true;
            }

            // One null and one non-null value count as changed. Arrays do not override Equals, so
            // two distinct byte arrays with the same content also compare as unequal here.
            return false;
        }

        internal override List<SelectField> GetSelectFields(QueryInfo queryInfo, EntityTable entityTable)
        {
            List<SelectField> list = new List<SelectField>();
            // The list stays empty when FieldName is empty or no entity table is given.
            if (!string.IsNullOrEmpty(FieldName) && entityTable != null)
            {
                // The column is addressed by table alias plus the upper-cased database field name,
                // e.g. alias t0 with FieldName fimage gives t0.FIMAGE. FieldName on the select
                // field is the upper-cased Key.
                var elementField = new SelectImageField()
                {
                    EntityTable = entityTable, //FieldTable
                    Caption = this.Name,
                    FieldName = this.Key.ToUpperInvariant(),
                    FullFieldName = entityTable.TableNameAs + "." + this.FieldName.ToUpperInvariant(), //TableAS.FieldDataBaseName
                    FieldType = (SqlStorageType)this.FieldType,
                    PropertyType = GetPropertyType(),
                    Key = Key,
                    Visible = Enu_SelectFieldVisble.All,
                    DatabaseType = this.DatabaseType
                };
                list.Add(elementField);
            }
            return list;
        }
    }

    /// <summary>
    /// 图片-表格设置元素
    /// </summary>
    [Serializable]
    public class ImageFieldAppearance : FieldAppearance
    {
        public ImageFieldAppearance() : this("") { }
        public ImageFieldAppearance(string key) : base(key)
        {
            // These defaults match the DefaultValue attributes on Visible and MaxSize below.
            this.Visible = 253;
            this.MaxSize = 0;
            this.AutoHeight = false;
        }

        public override Kingdee.BOS.JSON.JSONObject CreateEditorControl()
        {
            var c = base.CreateEditorControl();
            // The client file limit is MaxSize multiplied by VIS_DEFAULT; with the default MaxSize
            // of 0 this sends 0.
            c.Put("MaxFileLength", MaxSize * VIS_DEFAULT);
            c.Put("xtype", "kdpicfield");
            return c;
        }

        public override string GetEditorXType()
        {
            return "kdpicfield";
        }

        public override JSONObject GetBindValue(ControlBindValueArgs arg)
        {
            var o = base.GetBindValue(arg);

            // The field value is cast directly to byte[] and sent as Base64. A null value becomes
            // an empty string, so the client always receives text.
            var val = (byte[])this.Field.GetFieldValue(arg.RowData);
            if (val == null)
                o.Set(FS_VALUE, "");
            else
                o.Set(FS_VALUE, val.ToBase64());

            return o;
        }

        public override string FormatListCellValue(object value, IDynamicFormView view, IDataRow dr)
        {
            // Strings are returned as they are, byte arrays are encoded to Base64, and any other
            // value, including null, yields an empty string.
            if (value is string)
                return ObjectUtils.GetString(value);

            var b = value as byte[];
            if (b == null)
                return "";

            return (b as byte[]).ToBase64();
        }


        public override Func<IDataRow, object, string> GetFormatListCellValueHandle(ListHeader lh, ListRow listRow, IDynamicFormView view)
        {
            // The delegate captures view and forwards each cell to FormatListCellValue, so list
            // cells follow the same rules.
            return (dr, value) => this.FormatListCellValue(value, view, dr);
        }

        /// <summary>
        /// 反射用
        /// </summary>
        [SimpleProperty]
        [DefaultValue(253)]
        public override int Visible
        {
            // The accessors only delegate to the base; the override adds the serialization
            // attribute and the default of 253 matching the constructor.
            get
            {
                return base.Visible;
            }
            set
            {
                base.Visible = value;
            }
        }

        /// <summary>
        /// Used only when building the editor control, where it scales the MaxFileLength sent to
        /// the client.
        /// </summary>
        [SimpleProperty]
        [DefaultValue(0)]
        public int MaxSize { get; set; }
    }
}
