/*
 * Control models that let plugin code change client-side controls by writing named properties, or
 * invoking methods, through FormState, keyed by the control's appearance or its key. ColPager adds
 * nothing to Control. FilterGrid and BatchFilterGrid push filter fields, entities, rows, compare
 * types and compare values. PictureScroll pushes image data. FieldEditor ties a field control to a
 * row, and when a row data entity is given, enablement and decimal scale go through StyleManager
 * for that single cell. The decimal and integer editors add typed min, max, scale and style
 * properties that are read back from FormState by unboxing.
 */
using System;
using Kingdee.BOS.Core.Metadata.ControlElement;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Core.Const;
using System.Data;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Resource;

namespace Kingdee.BOS.Core.DynamicForm.PlugIn.ControlModel
{
    /// <summary>
    /// 分页器控件模型
    /// </summary>
    public class ColPager : Control
    {
    }


    /// <summary>
    /// Every setter forwards its argument unchanged to FormState under a fixed property name;
    /// nothing is checked or kept on this object.
    /// </summary>
    public class FilterGrid : Control
    {
        public void SetFilterFields(JSONArray FilterFields)
        {
            FormState.SetControlProperty(ControlAppearance, "setFilterFields", FilterFields);
        }

        public void SetSelectEntities(string entities)
        {
            // Entities are sent as one string, while the fields and rows setters send JSON arrays.
            FormState.SetControlProperty(ControlAppearance, "setSelectEntities", entities );
        }

        public void SetFilterRows(JSONArray FilterRows)
        {
            FormState.SetControlProperty(ControlAppearance, "setFilterRows", FilterRows);
        }

        public void SetCompareTypes(object compareTypes)
        {
            // compareTypes and logicData are typed object, so any value reaches the client as
            // given.
            FormState.SetControlProperty(ControlAppearance, "compareTypeGroup", compareTypes );
        }

        public void SetLogicData(object logicData)
        {
            FormState.SetControlProperty(ControlAppearance, "logicData", logicData);
        }

        /// <summary>
        /// The value is wrapped together with its row, so row 2 with value 100 is sent as an object
        /// holding row 2 and value 100 under "CompareValue".
        /// </summary>
        public void SetCompareValue(int row, object value)
        {
            JSONObject obj = new JSONObject();
            obj.Put("row", row);
            obj.Put("value", value);
            FormState.SetControlProperty(ControlAppearance, "CompareValue", obj);
        }
    }

    public class BatchFilterGrid : FilterGrid
    {
        
        /// <summary>
        /// This overload adds a key to the same "CompareValue" property, so row 0, key "F", value 5
        /// sends row, key and value together; the base overload is not hidden because the signature
        /// differs.
        /// </summary>
        public void SetCompareValue(int row, string key, object value)
        {
            JSONObject obj = new JSONObject();
            obj.Put("row", row);
            obj.Put("key", key);
            obj.Put("value", value);
            FormState.SetControlProperty(ControlAppearance, "CompareValue", obj);
        }

        /// <summary>
        /// Takes object rather than JSONArray, unlike SetFilterRows, and uses its own property
        /// name.
        /// </summary>
        public void SetFilterRowsWithMakeUpType(object FilterRows)
        {
            FormState.SetControlProperty(ControlAppearance, "setFilterRowsWithMakeUpType", FilterRows);
        }
    }


    /// <summary>
    /// 相册动画控件。
    /// </summary>
    public class PictureScroll : Control
    {
        public void SetImagesData(JSONObject data)
        {
            // Unlike most setters here, this passes the appearance's Key string rather than the
            // appearance object.
            FormState.SetControlProperty(this.ControlAppearance.Key, "imagesdata", data);
        }
    }

    /// <summary>
    /// 普通编辑器字段。
    /// </summary>
    public class FieldEditor : Control
    {
        /// <summary>
        /// 文本编辑器是否开启编辑
        /// </summary>
        public enum TextEditStyle
        {
            /// <summary>
            /// 编辑 按钮 编辑
            /// </summary>
            TextAndButtonEnabled,
            /// <summary>
            /// 不编辑 按钮 不编辑
            /// </summary>
            TextAndButtonDisabled,
            /// <summary>
            /// 不编辑 按钮 编辑
            /// </summary>
            OnlyButtonEnabled,
            /// <summary>
            /// 编辑 按钮 不编辑
            /// </summary>
            OnlyTextEnabled
        }

        /// <summary>
        /// 初始化状态
        /// </summary>
        public FieldEditor() : base()
        {
            // Row starts at -1 and stays there until the row overload of Initializtion sets it;
            // every setter that passes Row then sends -1.
            this.Row = -1;
        }

        /// <summary>
        /// 当前编辑的行编号
        /// </summary>
        public int Row { get; protected set; }

        /// <summary>
        /// 当前编辑的行数据。如果为单据头则为null
        /// </summary>
        public Kingdee.BOS.Orm.DataEntity.DynamicObject RowDataEntity { get; protected set; }

        /// <summary>
        /// Stores the row first, then runs the base initialization with the state, appearance and
        /// style manager.
        /// </summary>
        public void Initializtion(IDynamicFormState formState, FieldAppearance ctl, IStyleManager styleManager, int row)
        {
            this.Row = row;
            base.Initializtion(formState, ctl, styleManager);
        }

        /// <summary>
        /// Sets RowDataEntity and then delegates to the row overload; once RowDataEntity is
        /// non-null, Enabled, SetEnabled, Scale and Visible switch to per-cell behaviour.
        /// </summary>
        public void Initializtion(IDynamicFormState formState, FieldAppearance ctl, IStyleManager styleManager, int row, Kingdee.BOS.Orm.DataEntity.DynamicObject rowDataEntity)
        {
            this.RowDataEntity = rowDataEntity;
            this.Initializtion(formState, ctl, styleManager, row);
        }

        /// <summary>
        /// 绑定的控件是否必录
        /// </summary>
        public bool MustInput
        {
            get;
            set;
        }

        /// <summary>
        /// 设置光标到当前控件
        /// </summary>
        public override void SetFocus()
        {
            // The cast throws if the editor was initialized with an appearance that is not a
            // FieldAppearance.
            FieldAppearance ctl = (FieldAppearance)ControlAppearance;

            // Fields of an entry entity, including its subclasses, focus a grid cell through an
            // object holding the entity key, the row and the column key, with both keys
            // upper-cased using the invariant culture; header fields fall back to the base focus.
            if (ctl.Field.Entity is EntryEntity)
            {
                JSONObject obj = new JSONObject();
                obj.Put("key", ctl.Field.EntityKey.ToUpperInvariant());
                obj.Put("row", Row);
                obj.Put("colKey", ctl.Key.ToUpperInvariant());
                FormState.SetFocus(obj);
            }
            else
            {
                base.SetFocus();
            }
        }

        public override bool Enabled
        {
            get
            {
                // With a row data entity, enablement is read for that cell from StyleManager;
                // otherwise it is the control-level value.
                if (this.RowDataEntity != null)
                {
                    return this.StyleManager.GetEnabled((FieldAppearance)this.ControlAppearance, this.RowDataEntity);
                }
                else
                {
                    return base.Enabled;
                }
            }
            set
            {
                if (this.RowDataEntity != null)
                {
                    // Passes a null policy key, whereas SetEnabled passes the caller's key through
                    // to StyleManager.
                    this.StyleManager.SetEnabled((FieldAppearance)this.ControlAppearance, this.RowDataEntity, null, value);
                }
                else
                {
                    base.Enabled = value;
                }
            }
        }

        public override void SetEnabled(string policyKey, bool value)
        {
            if (this.RowDataEntity != null)
            {
                this.StyleManager.SetEnabled((FieldAppearance)this.ControlAppearance, this.RowDataEntity, policyKey, value);
            }
            else
            {
                base.SetEnabled(policyKey, value);
            }
        }

        public override bool Visible
        {
            get
            {
                return base.Visible;
            }
            set
            {
                if (this.RowDataEntity != null)
                {
                    // A cell cannot be hidden on its own, so setting Visible with a row data
                    // entity throws a business exception; reading Visible always uses the
                    // control-level value.
                    throw new KDBusinessException("NotSuppertCellVisible", ResManager.LoadKDString("不支持对单元格进行Visible的设置。", "002024030011629", SubSystemType.BOS));
                }
                else
                {
                    base.Visible = value;
                }
            }
        }

        /// <summary>
        /// 编辑按钮的显示与隐藏
        /// </summary>
        /// <param name="visible">true 显示 false 隐藏</param>
        public void SetEditButtonVisible(bool visible)
        {
            FormState.SetControlProperty(this.ControlAppearance, "showEditButton", visible);
        }

        /// <summary>
        ///       设置新地址地区之类的下拉框可编辑但不可选
        /// </summary>
        /// <param name="enabled">true 可编辑 false 不可编辑</param>
        public void SetEditButtonEnabledOnly(bool enabled)
        {
            // The flag is inverted: true sends TextEditable=false and false sends
            // TextEditable=true.
            FormState.SetControlProperty(this.ControlAppearance, "TextEditable", !enabled);
        }

        /// <summary>
        /// 设置绑定字段是否必录
        /// </summary>
        /// <param name="mustInput"></param>
        public void SetMustInput(bool mustInput)
        {
            FormState.SetControlProperty(this.ControlAppearance, "MustInput", mustInput);
        }

        /// <summary>
        /// 设置必录标签展示
        /// </summary>
        /// <param name="hasError">true 必录背景展示 false 必录背景隐藏</param>
        public void SetHasError(bool hasError)
        {
            FormState.SetControlProperty(this.ControlAppearance, "HasError", hasError);
        }

        /// <summary>
        /// Maps each style to an editable and showEditButton pair; for example, OnlyButtonEnabled
        /// sends editable=false and showEditButton=true, and an undefined enum value leaves both
        /// true.
        /// </summary>
        public void SetTextEditStyle(TextEditStyle editStyle)
        {
            bool setTextEditable = true;
            bool setShowEditButton = true;
            switch (editStyle)
            {
                case TextEditStyle.TextAndButtonEnabled:
                    {
                        setTextEditable = true;
                        setShowEditButton = true;
                        break;
                    }
                case TextEditStyle.TextAndButtonDisabled:
                    {
                        setTextEditable = false;
                        setShowEditButton = false;
                        break;
                    }
                case TextEditStyle.OnlyButtonEnabled:
                    {
                        setTextEditable = false;
                        setShowEditButton = true;
                        break;
                    }
                case TextEditStyle.OnlyTextEnabled:
                    {
                        setTextEditable = true;
                        setShowEditButton = false;
                        break;
                    }
            }
            FormState.SetControlProperty(this.ControlAppearance, "editable", setTextEditable);
            // Both properties are always sent, even when only one of them changes from its current
            // client state.
            FormState.SetControlProperty(this.ControlAppearance, "showEditButton", setShowEditButton);
        }

        public override void SetValue(object value)
        {
            // Value, composite store, custom properties and title are sent with Row, so they
            // target the current row's cell, or row -1 when no row was given.
            FormState.SetControlProperty(this.ControlAppearance, this.Row, "value", value);
        }

        public void SetComPositeValue(object value)
        {
            FormState.SetControlProperty(this.ControlAppearance, this.Row, "Store", value);
        }

        public void SetEmptyTip(string emptyTip)
        {
            // The empty tip is sent without a row, so it applies to the whole control.
            FormState.SetControlProperty(this.ControlAppearance, KeyConst.EMPTYTIP, emptyTip);
        }

        public override void SetCustomPropertyValue(string propertyName, object value)
        {
            FormState.SetControlProperty(this.ControlAppearance, this.Row, propertyName, value);
        }

        public void SetTitle(string title)
        {
            FormState.SetControlProperty(this.ControlAppearance, this.Row, "Title", title);
        }
    }




    /// <summary>
    /// 数值类型编辑器字段。
    /// </summary>
    public class DecimalFieldEditor : FieldEditor
    {
        private const string PROPNAME_PRECISION = "decimalPrecision";

        /// <summary>The decimal field's appearance the editor is bound to (its Field is the DecimalField).</summary>
        public new DecimalFieldAppearance ControlAppearance
        {
            // This property hides the base one, and the as cast makes it return null when the
            // appearance is not a DecimalFieldAppearance; the Scale accessors cast explicitly and
            // would throw instead.
            get { return base.ControlAppearance as DecimalFieldAppearance; }
        }

        private const string PROPNAME_SCALE = "decimalScale";

        /// <summary>
        /// Scale is read and written through StyleManager, for the cell when a row data entity is
        /// present and for the control otherwise; nothing is cached here.
        /// </summary>
        public short Scale
        {
            get
            {
                if (this.RowDataEntity != null)
                {
                    return StyleManager.GetScale((DecimalFieldAppearance)this.ControlAppearance, this.RowDataEntity);
                }
                else
                {
                    return StyleManager.GetScale((DecimalFieldAppearance)this.ControlAppearance);
                }
            }
            set
            {
                if (this.RowDataEntity != null)
                {
                    StyleManager.SetScale((DecimalFieldAppearance)this.ControlAppearance, this.RowDataEntity, value);
                }
                else
                {
                    StyleManager.SetScale((DecimalFieldAppearance)this.ControlAppearance, value);
                }
            }
        }

        private static int _Decimal = -1;


        /// <summary>
        ///     获取或设置最大值。
        /// </summary>
        [Obsolete("该属性类型有误，已废弃，建议使用decimal类型的DecimalMaxValue.")]
        public double MaxValue
        {
            // The getter unboxes the stored value directly, so it only works if a double was
            // stored under "maxValue" for this row; a missing property or another boxed type
            // throws.
            get { return (double)this.FormState.GetControlProperty(this.ControlAppearance.Key, Row, "maxValue"); }
            set { FormState.SetControlProperty(this.ControlAppearance, this.Row, "maxValue", value); }
        }

        /// <summary>
        ///     获取或设置最大小值。
        /// </summary>
        [Obsolete("该属性类型有误，已废弃，建议使用decimal类型的DecimalMinValue.")]
        public double MinValue
        {
            get { return (double)this.FormState.GetControlProperty(this.ControlAppearance.Key, Row, "minValue"); }
            set { FormState.SetControlProperty(this.ControlAppearance, this.Row, "minValue", value); }
        }

        /// <summary>
        ///     获取或设置最大值。
        /// </summary>
        public decimal DecimalMaxValue
        {
            // Shares the "maxValue" property with MaxValue, so a value stored through one accessor
            // must be read through the same-typed accessor; a decimal set here cannot be unboxed
            // as double by MaxValue.
            get { return (decimal)this.FormState.GetControlProperty(this.ControlAppearance.Key, Row, "maxValue"); }
            set { FormState.SetControlProperty(this.ControlAppearance, this.Row, "maxValue", value); }
        }

        /// <summary>
        ///     获取或设置最大小值。
        /// </summary>
        public decimal DecimalMinValue
        {
            // Same rule for "minValue": the getter needs a decimal to have been stored for this
            // row.
            get { return (decimal)this.FormState.GetControlProperty(this.ControlAppearance.Key, Row, "minValue"); }
            set { FormState.SetControlProperty(this.ControlAppearance, this.Row, "minValue", value); }
        }

        /// <summary>
        ///     获取或设置红蓝字状态
        /// </summary>
        public bool IsRedBlue
        {
            // Like the min and max accessors, this throws on read unless a bool was stored first
            // for this row.
            get { return (bool)this.FormState.GetControlProperty(this.ControlAppearance.Key, Row, "isRedBlue"); }
            set { FormState.SetControlProperty(this.ControlAppearance, this.Row, "isRedBlue", value); }
        }

        /// <summary>
        ///     获取或设置控件精度,若为true则会丢弃超出精度范围内的数据；若为false则只会四舍五入；
        /// </summary>
        public bool IsControlPrecision
        {
            get { return (bool)this.FormState.GetControlProperty(this.ControlAppearance.Key, Row, "isControlPrecision"); }
            set { FormState.SetControlProperty(this.ControlAppearance, this.Row, "isControlPrecision", value); }
        }
    }

    /// <summary>
    ///     整数编辑器。
    /// </summary>
    public class IntegerFieldEditor : DecimalFieldEditor
    {
        /// <summary>
        ///     获取或设置样式标识。
        /// </summary>
        public string StyleKey
        {
            // StyleKey is also per row; the string cast returns null when the property holds null.
            get { return (string)this.FormState.GetControlProperty(this.ControlAppearance.Key, Row, "StyleKey"); }
            set { this.FormState.SetControlProperty(this.ControlAppearance, this.Row, "StyleKey", value); }
        }
    }
} 
