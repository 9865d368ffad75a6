/*
 * Reorders the rows of one entity in the bill being edited and renumbers their sequence values.
 * When the operation parameter is not enabled it opens the BOS_ResetEntityNo form with the same
 * parameters. Otherwise it parses the sort expression, chains one ordering per valid field through
 * OrderDataUtil, writes the ordered rows back into the entity collection and refreshes the view.
 * The operation works only in bill views.
 */
using Kingdee.BOS.Core.Bill;
using Kingdee.BOS.Core.CommonFilter;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Core.Util;
using Kingdee.BOS.Orm.DataEntity;
using System.Collections.Generic;
using System.Text;
using Kingdee.BOS.Util;
using System.Linq;

namespace Kingdee.BOS.Business.Bill.Operation
{
    public class ResetEntityNo : Core.DynamicForm.AbstractDynamicFormOperation
    {
        /// <summary>
        /// This and the properties below read the operation's parameter and fall back to an empty
        /// string or false when no parameter is set.
        /// </summary>
        protected string OperationObjectKey
        {
            get { return base.FormOperation.Parmeter == null ? string.Empty : base.FormOperation.Parmeter.OperationObjectKey; }
        }

        private bool IsEnabledPara
        {
            get { return base.FormOperation.Parmeter == null ? false : base.FormOperation.Parmeter.IsEnabledPara; }
        }

        private string ExpressValue
        {
            get { return base.FormOperation.Parmeter == null ? string.Empty : base.FormOperation.Parmeter.ExpressValue; }
        }

        private string CustomerPara
        {
            get { return base.FormOperation.Parmeter == null ? string.Empty : base.FormOperation.Parmeter.CustomerPara; }
        }

        public override Core.DynamicForm.IFormOperation GetNewInstance()
        {
            return new ResetEntityNo();
        }

        /// <summary>
        /// Non-bill views only get a warning; in every case the base operation's result is
        /// returned.
        /// </summary>
        protected override Core.DynamicForm.IOperationResult ExecuteOperation()
        {
            if(View is IBillView)
            {
                // A disabled parameter means the user picks the sort in a dialog; an enabled one
                // sorts at once with the configured ExpressValue.
                if(!IsEnabledPara)
                {
                    ShowResetNoForm();
                }
                else
                {
                    SortEntityData();
                }
               
            }
            else
            {
                View.ShowWarnningMessage(ResManager.LoadKDString("重置单据体序号功能只支持单据视图", "002012030034772", SubSystemType.FORM));
            }
            return base.ExecuteOperation();
            
        }

        private void SortEntityData()
        {
            // Without an expression there is nothing to sort by, so the rows are left untouched.
            if (string.IsNullOrWhiteSpace(ExpressValue))
            {
                return;
            }
            var billView = this.View as IBillView;
            if(null == billView)
            {
                return;
            }
            var entity = billView.BusinessInfo.GetEntity(OperationObjectKey);
            var objs = billView.Model.GetEntityDataObject(entity);
            //小于2条排序时没什么意义
            if (null == objs || objs.Count < 2)
            {
                return;
            }
           
            int count = 0; //记录排序字段的个数
            IEnumerable<DynamicObject> dosEnumerable = null;
            // ExpressValue is a comma-separated list of "fieldKey direction" pairs, for example
            // "FQty Ascending,FDate Descending"; the order of the pairs sets their priority.
            foreach (var expressValue in ExpressValue.Split(','))
            {
                if (string.IsNullOrWhiteSpace(expressValue)) continue;
                // Items that do not split into exactly two parts on single spaces are skipped, so
                // an extra space drops that item.
                if (expressValue.Split(' ').Length != 2) continue;
                string key = expressValue.Split(' ')[0];
                string sort = expressValue.Split(' ')[1];
                // Only "Ascending", in any case, sorts ascending; any other direction word sorts
                // descending.
                Enu_SortType sortType = sort.EqualsIgnoreCase(Enu_SortType.Ascending.ToString()) ? Enu_SortType.ASC : Enu_SortType.DESC;
                var field = this.View.BusinessInfo.GetField(key);
                Field flexField = null;
                bool isFlexField = false;
                string flexPropertyName = string.Empty;
                //启用辅助资料
                int index = key.IndexOf("__");
                // For a flexible field, the key text from its third character up to the first "__"
                // names the group field, and the text after "__" names the field inside that
                // group.
                if (this.View.Model.IsFlexField(key) && index > 0)
                {
                    RelatedFlexGroupField flex = this.View.BusinessInfo.GetField(key.Substring(2, index - 2)) as RelatedFlexGroupField;
                    string flexName = key.Substring(index + 2, key.Length - index - 2);
                    //辅助资料基础资料
                    if (flex != null)
                    {
                        flexPropertyName = flex.PropertyName;
                        flexField = flex.RelateFlexBusinessInfo.GetField(flexName);
                    }
                    isFlexField = true;
                }
                else if (field == null)
                {
                    continue;
                }
                //是否基础资料类型
                bool isBaseData = field is BaseDataField || field is BasePropertyField;
                // count rises only for items that were used, so the first usable item starts from
                // the original rows even when earlier items were skipped.
                bool isFirstOrderField = count == 0;
                if (isFirstOrderField)
                {
                    dosEnumerable = objs;
                }

                //普通类型
                if (!isBaseData && !isFlexField)
                {
                    // Each call receives the result of the previous one, and isFirstOrderField
                    // tells OrderDataUtil whether this is the first ordering or a later one added
                    // on top.
                    dosEnumerable = OrderDataUtil.OrderNormalDataObject(dosEnumerable, sortType, field.PropertyName, isFirstOrderField);
                }
                //辅助资料类型
                else if (isFlexField)
                {
                    dosEnumerable = OrderDataUtil.OrderFlexDataObject(dosEnumerable, sortType, flexPropertyName, flexField, isFirstOrderField);
                }
                //基础资料类型
                else
                {
                    dosEnumerable = OrderDataUtil.OrderComplexDataObject(dosEnumerable, sortType, field, isFirstOrderField);
                }
                count++;
            }
            // dosEnumerable stays null when no item was usable, and then the rows, sequence
            // numbers and view stay as they were.
            if (dosEnumerable != null)
            {
                bool hasChange = false;
                List<DynamicObject> dos = dosEnumerable.ToList();
                // Sorted rows are written back into the original collection slot by slot, so the
                // model keeps the same collection object.
                for (int i = 0; i < objs.Count; i++)
                {
                    objs[i] = dos[i];
                    if (entity.SeqDynamicProperty != null)
                    {
                        // DataChanged is set only if some row's sequence value was not already its
                        // new position; for example, rows already numbered 1, 2, 3 in sorted order
                        // leave the bill unchanged.
                        if (!ObjectUtils.GetString(objs[i][entity.SeqDynamicProperty.Name]).Equals((i + 1).ToString()))
                        {
                            hasChange = true;
                        }
                        objs[i][entity.SeqDynamicProperty.Name] = i + 1;
                    }
                }
                if (hasChange)
                {
                    billView.Model.DataChanged = true;
                }
                // Blank rows are cleared before the entity grid is redrawn and the update is sent
                // to the client.
                billView.Model.ClearNoDataRow();
                billView.UpdateView(entity.Key);
                View.SendAynDynamicFormAction(billView);
            }
        }

        /// <summary>
        /// Hands the entity key, expression and customer parameter to the dialog, which performs
        /// the reset itself.
        /// </summary>
        private void ShowResetNoForm()
        {
            DynamicFormShowParameter para = new DynamicFormShowParameter()
            {
                OpenStyle = { ShowType = ShowType.Default },
                FormId = "BOS_ResetEntityNo",
                PageId = string.Format("{0}_{1}", this.View.PageId, OperationObjectKey),
                Width = 800,
                Height = 500
            };
            // The page id and cache id both join the view's page id with the entity key, so one
            // view and entity always open the dialog under the same id.
            para.OpenStyle.CacheId = para.PageId;
            para.CustomParams.Add("OperationObjectKey", OperationObjectKey);
            para.CustomParams.Add("ExpressValue", ExpressValue);
            para.CustomParams.Add("CustomerPara", CustomerPara);
            this.View.ShowForm(para);
        }
    }
}
