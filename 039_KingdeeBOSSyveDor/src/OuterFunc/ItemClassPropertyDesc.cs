/*
 * A string parameter whose value is picked from a lookup list, where the form to list comes from
 * the value of a sibling parameter named by ItemClassTypeFieldKey. Validate reports this parameter
 * as invalid until that sibling has a value, and EditValue does nothing in that case. When a
 * selection comes back from the list, it is stored in Value and written to the model as text that
 * ValueToString builds according to SelectType.
 */
using System;
using System.Linq;
using Kingdee.BOS.SyveDor.OuterFunc.PropertyDesc;
using Kingdee.BOS.MeldaRo.Util;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Core.List;
using Kingdee.BOS.Core.DynamicForm;

namespace Kingdee.BOS.SyveDor.OuterFunc
{
    public class ItemClassPropertyDesc : StringPropertyDesc, ICustomPropertyDesc
    {
        /// <summary>
        /// Mode codes compared against SelectType; any other value formats only the first selected
        /// row. The default here is MultipleSelect.
        /// </summary>
        private const int IntervalMultipleSelect = 2;
        private const int MultipleSelect = 3;

        private string _formId = string.Empty;
        private int _selectType = MultipleSelect;
        private string _itemClassTypeFieldKey;
        private GARTEDORPropertyDescBase _itemClassTypeProperty;

        public string ItemClassTypeFieldKey
        {
            get
            {
                return _itemClassTypeFieldKey;
            }
            set
            {
                // Changing the key clears the cached sibling so that the next access searches
                // again.
                _itemClassTypeFieldKey = value;
                _itemClassTypeProperty = null;
            }
        }

        private GARTEDORPropertyDescBase ItemClassTypePropertyDesc
        {
            get
            {
                // The lookup is lazy: a leading '@' is dropped from the key, and the first
                // property in ElementAdpter.PropertyDescCollection with that Id is cached. If none
                // matches, the result stays null and the search repeats on every access;
                // ItemClassTypeFieldKey must be set before this runs.
                if (_itemClassTypeProperty == null)
                {
                    foreach (GARTEDORPropertyDescBase pDesc in this.ElementAdpter.PropertyDescCollection)
                    {
                        if (pDesc.ElementProperty.Id.SequenceEqual(this.ItemClassTypeFieldKey.TrimStart('@')))
                        {
                            _itemClassTypeProperty = pDesc;
                            break;
                        }
                    }
                }
                return _itemClassTypeProperty;
            }
        }

        public virtual int SelectType { get { return _selectType; } set { _selectType = value; } }

        public override Tuple<bool, string> Validate(FunctionElementAdpter adpter)
        {
            // A missing sibling and a blank sibling value both count as not yet entered.
            if (string.IsNullOrWhiteSpace(GetItemClassTypeValue()))
            {
                var msg = ResManager.LoadKDString("请先输入参数“{0}”。", "002410030026282", SubSystemType.REPORTENGINE);
                // When the sibling property is not found, the field key is shown instead of its name.
                var itemClassTypeDesc = this.ItemClassTypePropertyDesc;
                var paramName = itemClassTypeDesc == null ? this.ItemClassTypeFieldKey : itemClassTypeDesc.ElementProperty.Name;
                return new Tuple<bool, string>(false, string.Format(msg, paramName));
            }
            return new Tuple<bool, string>(true, string.Empty);
        }

        private string GetItemClassTypeValue()
        {
            if (this.ItemClassTypePropertyDesc == null)
            {
                return string.Empty;
            }

            return this.ItemClassTypePropertyDesc.ValueToString;
        }

        /// <summary>
        /// 是否存在编辑器
        /// </summary>
        public override bool ShowEditButton
        {
            get
            {
                return true;
            }
        }
        public void EditValue(IDynamicFormView view, FunctionElementAdpter adpter)
        {
            // The sibling's current value is used as the form id of the list to open.
            var formID = GetItemClassTypeValue();

            if (string.IsNullOrWhiteSpace(formID))
            {
                return;
            }

            ListShowParameter listShowParam = new ListShowParameter();
            listShowParam.FormId = formID;
            listShowParam.OpenStyle.ShowType = ShowType.Modal;
            listShowParam.IsLookUp = true;
            listShowParam.Height = 550;
            listShowParam.Width = 800;
            // The callback sets Value first because ValueToString reads it when the text is
            // written to the model field FieldKey; a lookup that returns no ReturnData leaves both
            // unchanged.
            view.ShowForm(listShowParam, p =>
            {
                if (p.ReturnData != null)
                {
                    Value = p.ReturnData;
                    view.Model.SetValue(FieldKey, ValueToString);
                }
            });
        }
        /// <summary>
        /// 值转为字符串显示（多选时，将实体 Number 用逗号 "," 拼接）
        /// </summary>
        public override string ValueToString
        {
            // Example with selected rows numbered A01, A02, A05: MultipleSelect gives
            // "A01,A02,A05", IntervalMultipleSelect gives "A01:A05", and any other mode gives
            // "A01". An empty collection gives an empty string, and any other Value falls back to
            // the base text.
            get
            {
                string val = string.Empty;
                if (Value is ListSelectedRowCollection)
                {
                    ListSelectedRowCollection list = Value as ListSelectedRowCollection;
                    if (list.Count > 0)
                    {
                        switch (SelectType)
                        {
                            case MultipleSelect:
                                val = string.Join(",", list.Select(p => p.Number));
                                break;
                            case IntervalMultipleSelect:
                                val = string.Format("{0}:{1}", list[0].Number, list[list.Count - 1].Number);
                                break;
                            default:
                                val = list[0].Number;
                                break;
                        }
                    }
                }
                else
                {
                    val = base.ValueToString;
                }
                return val;
            }
        }
    }
}
