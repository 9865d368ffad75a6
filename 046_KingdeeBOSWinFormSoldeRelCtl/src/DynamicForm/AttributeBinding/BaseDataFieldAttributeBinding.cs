/*
 * Connects a base-data lookup field to its KDBizPromptBox control on the form. Initialisation
 * wires button click and double click to ButtonClick, and F8 in KeyDown opens the same lookup.
 * ButtonClick checks permission, lets the form cancel or add a filter, shows the selection list,
 * writes the chosen row through the form's ValueBindingManager, and then shows the stored Number
 * in the box. GotFocus copies the bound object's Number into the box, and GetControlValue hands
 * the typed text back as a Number-typed value. Each handler detaches itself while it runs and
 * reattaches on every exit path, so the event cannot call it again before it finishes.
 */
using System;
using System.Windows.Forms;

using DevExpress.XtraEditors.Controls;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Util;
using Kingdee.BOS.WinForm.Ctrl;
using Kingdee.BOS.WinForm.GARTEDORCommon.Helper;
using Kingdee.BOS.WinForm.SoldeRelCtl.DynamicForm.ValueBinding;

namespace Kingdee.BOS.WinForm.SoldeRelCtl.DynamicForm.AttributeBinding
{
    /// <summary>
    /// 基础资料字段事件绑定类
    /// </summary>
    public class BaseDataFieldAttributeBinding : BaseAttributeBinding
    {
        public BaseDataFieldAttributeBinding(GARTEDORDynamicForm form, BaseDataField field)
            : base(form, field)
        {
        }

        /// <summary>
        /// 初始化事件处理程序
        /// </summary>
        /// <param name="proxyFieldKey">存在代理字段，则传入代理字段的Key</param>
        public override void InitEventHandlder(string proxyFieldKey = "")
        {
            // Base wiring runs first, and the lookup-specific handlers are added on top of it.
            base.InitEventHandlder(proxyFieldKey);

            // A proxy key takes precedence; an empty or whitespace key falls back to Field.Key,
            // and with no field nothing is wired.
            string key = proxyFieldKey;
            if (key.IsNullOrEmptyOrWhiteSpace())
            {
                if (Field == null)
                {
                    return;
                }
                key = Field.Key;
            }

            // Only a KDBizPromptBox inside the field's container gets the click handlers; any
            // other control is left alone.
            KDItemContainer ctrlContainer = GARTEDORDynamicForm.GetRealControl<KDItemContainer>(key);
            KDBizPromptBox f7Box = ctrlContainer.Control as KDBizPromptBox;
            if (f7Box == null)
            {
                return;
            }

            f7Box.ButtonClick += ButtonClick;
            f7Box.DoubleClick += DoubleClick;
        }

        /// <summary>
        /// 按键
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public override void KeyDown(object sender, KeyEventArgs e)
        {
            base.KeyDown(sender, e);

            KDBizPromptBox f7Box = sender as KDBizPromptBox;
            if (f7Box == null)
            {
                return;
            }

            f7Box.KeyDown -= KeyDown;

            // F8 opens the lookup exactly as the button does, after the base key handling has run.
            if (e.KeyCode == Keys.F8)
            {
                ButtonClick(sender, new EventArgs());
            }

            f7Box.KeyDown += KeyDown;
        }

        /// <summary>
        /// 焦点获得事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public override void GotFocus(object sender, EventArgs e)
        {
            KDBizPromptBox f7Box = sender as KDBizPromptBox;
            if (f7Box == null)
            {
                return;
            }

            // Removed while the box's values are changed and restored on each of the early returns
            // below.
            f7Box.GotFocus -= GotFocus;

            //数据对象为空，则不处理数据
            if (GARTEDORDynamicForm.DataObject[Field.PropertyName] == null)
            {
                f7Box.GotFocus += GotFocus;
                return;
            }

            DynamicObject baseObj = GARTEDORDynamicForm.DataObject[Field.PropertyName] as DynamicObject;
            if (baseObj == null)
            {
                f7Box.GotFocus += GotFocus;
                return;
            }

            // If the stored object's Number is "A001", both EditValue and Text become "A001"; a
            // missing object or Number leaves the box as it is.
            object number = baseObj["Number"];
            if (number == null)
            {
                f7Box.GotFocus += GotFocus;
                return;
            }

            f7Box.EditValue = number.ToString();
            f7Box.Text = number.ToString();

            f7Box.GotFocus += GotFocus;
        }

        private void ButtonClick(object sender, EventArgs e)
        {
            KDBizPromptBox f7Box = sender as KDBizPromptBox;
            if (f7Box == null)
            {
                return;
            }

            f7Box.ButtonClick -= ButtonClick;

            // Without lookup permission for the lookup object's form, no dialog opens and the
            // field is unchanged.
            if (!PermissionAuthHelper.F8FunFunPermissionAuth(((BaseDataField)Field).LookUpObject.FormId))
            {
                f7Box.ButtonClick += ButtonClick;
                return;
            }

            //F7选择前事件
            BeforeF7SelectEventArgs beforeF7SelectEventArgs = new BeforeF7SelectEventArgs()
                {
                    Field = Field
                };
            // The form may cancel the lookup or supply an extra Filter through these event
            // arguments.
            GARTEDORDynamicForm.BeforeF7Select(beforeF7SelectEventArgs);
            if (beforeF7SelectEventArgs.IsCancle)
            {
                f7Box.ButtonClick += ButtonClick;
                return;
            }

            //默认过滤 已审核 未禁用的单据
            string defaultFilter = "FDocumentStatus = 'C' And FForbidStatus = 'A'";
            if (!beforeF7SelectEventArgs.Filter.IsNullOrEmptyOrWhiteSpace())
            {
                // A caller filter of "FNumber like 'A%'" gives " (FDocumentStatus = 'C' And
                // FForbidStatus = 'A') AND (FNumber like 'A%') ".
                defaultFilter = string.Format(" ({0}) AND ({1}) ", defaultFilter, beforeF7SelectEventArgs.Filter);
            }

            DynamicObject dataRow = CommonHelper.GetF7SelectedRow(((BaseDataField)Field).LookUpObject.FormId, defaultFilter);
            // A null row means nothing was picked, so the field keeps its previous value.
            if (dataRow == null)
            {
                f7Box.ButtonClick += ButtonClick;
                return;
            }

            //设置数据值到控件
            GARTEDORDynamicForm.ValueBindingManager.SetValue(Field, new BaseDataFieldValue()
            {
                ValueType = BaseDataFieldValueType.DynamicObject,
                Value = dataRow
            });

            //设置控件值
            DynamicObject fieldValue = GARTEDORDynamicForm.ValueBindingManager.GetValue(Field) as DynamicObject;
            string val = string.Empty;
            if (fieldValue != null)
            {
                object number = fieldValue["Number"];
                val = number == null ? string.Empty : number.ToString();
            }
            f7Box.Text = val;

            f7Box.ButtonClick += ButtonClick;
        }

        private void DoubleClick(object sender, EventArgs e)
        {
            // Double-click handling goes through CommonHelper with ButtonClick passed as the
            // action to run.
            CommonHelper.F8MouseDoubleClick(sender, ButtonClick);
        }

        public override object GetControlValue(object sender)
        {
            // Any sender other than a KDBizPromptBox yields null instead of a value.
            KDBizPromptBox f7Box = sender as KDBizPromptBox;
            if (f7Box == null)
            {
                return null;
            }

            // The raw text is passed on tagged as a Number, for the value binding to resolve into
            // a base-data object.
            return new BaseDataFieldValue()
            {
                ValueType = BaseDataFieldValueType.Number,
                Value = f7Box.Text
            };
        }
    }
}
