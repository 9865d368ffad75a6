/*
 * Configures form limiting for forms opened under the BOS_RqSample form: any depth and ten per
 * console. Its items can be marked as the main form and are then not evicted.
 */
using System.Collections.Generic;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Util;

namespace Kingdee.BOS.Core.Util.FormLimit
{
    public class RqFormHandler : FormLimitUtil
    {
        public readonly static RqFormHandler Instance = new RqFormHandler("BOS_RqSample", -1, 10);

        private RqFormHandler(string formId, int level, int maxCount)
            : base(formId, level, maxCount)
        {
        }

        internal override OpenFormItem CreateOpenFormItem(List<string> pathList, IDynamicFormView view)
        {
            return new RqOpenFormItem(pathList);
        }

        /// <summary>
        /// Only views whose direct parent is that form are counted, compared case-insensitively by
        /// form id.
        /// </summary>
        protected override bool Check(IDynamicFormView view)
        {
            if (view == null || view.ParentFormView == null)
            {
                return false;
            }
            return StringUtils.EqualsIgnoreCase(view.ParentFormView.BillBusinessInfo.GetForm().Id, this.FormId);
        }

        /// <summary>
        /// Both setters match the Action&lt;OpenFormItem&gt; shape taken by RefreshForm and
        /// UpdateOpenFormItem, and ignore items that are not RqOpenFormItem.
        /// </summary>
        public static void SetOpenFormIsMainForm(OpenFormItem openFormItem)
        {
            var openItem = openFormItem as RqOpenFormItem;
            if (openItem == null)
            {
                return;
            }
            openItem.IsMainForm = true;
        }

        public static void SetOpenFormNotMainForm(OpenFormItem openFormItem)
        {
            var openItem = openFormItem as RqOpenFormItem;
            if (openItem == null)
            {
                return;
            }
            openItem.IsMainForm = false;
        }
    }

    public class RqOpenFormItem : OpenFormItem
    {
        public RqOpenFormItem(List<string> pathList) : base(pathList)
        {
        }
        /// <summary>
        /// 是否主窗口
        /// </summary>
        public bool IsMainForm { get; set; }

        /// <summary>
        /// A main form reports false, so eviction rotates it to the tail instead of removing it.
        /// </summary>
        public override bool CanDelete()
        {
            return !this.IsMainForm;
        }
    }
}
