/*
 * Shows where the selected base data rows are referenced. The operation requires a selection,
 * queries references for the selected keys, and warns when there are none. Otherwise it stores a
 * tuple in the view session and opens a list form, which receives the session key as a custom
 * parameter.
 */
using Kingdee.BOS.Core.Base.Object;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.List;
using Kingdee.BOS.Core.Metadata.FormElement;
using Kingdee.BOS.Resource;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Util;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Kingdee.BOS.Business.Bill.Operation
{
    public class BaseDataRefList : AbstractFormOperation
    {
		/// <summary>
        /// 获取操作类型副本
        /// </summary>
        /// <returns></returns>
        public override IFormOperation GetNewInstance()
        {
            // Returns a fresh instance, so no state is shared between runs.
            return new BaseDataRefList();
        }

        protected override bool ExecuteOperation()
        {
            //非空校验
			if (ListUtils.IsEmpty(this.SelectedRows))
			{
                View.ShowWarnningMessage(ResManager.LoadKDString("没有选择任何数据，请先选择数据！", "002012030003253", SubSystemType.BOS, new object[0]), "", MessageBoxOptions.OK, null, MessageBoxType.Notice);
				return false;
			}
            #region 数据检查

            //获取选中的行的信息
            var result = GetBaseDataRefInfo();
            //无引用数据时跳转
            if (ListUtils.IsEmpty(result.Item1))
            {
                View.ShowWarnningMessage(ResManager.LoadKDString("没有任何引用数据！", "002012030035733", SubSystemType.BOS, new object[0]), "", MessageBoxOptions.OK, null, MessageBoxType.Notice);
                return false;
            }

            #endregion

            #region 显示主界面

            //显示引用数据界面
            var param = new DynamicFormShowParameter();
            // The opened form receives only the session key name through _ResultSessionKey and
            // reads the tuple from View.Session.
            param.FormId = "BOS_ListBaseDataRef";
            param.ParentPageId = View.PageId;
            View.Session["OperationResult"] = result;
            param.CustomParams.Add("_ResultSessionKey", "OperationResult");
            View.ShowForm(param);

            #endregion

            return true;
        }

        /// <summary>
        /// 获取引用数据
        /// </summary>
        private Tuple<List<BaseDataRefResult>, List<BaseDataRefResult>, string, Type> GetBaseDataRefInfo()
        {
            // Item1 holds the references, Item2 the selected rows, Item3 the form id and Item4 the
            // key type. A non-list view yields empty lists, so ExecuteOperation shows the
            // no-reference warning.
            var result = new List<BaseDataRefResult>();
            var selectedRowStr = new List<BaseDataRefResult>();
            string formId = string.Empty;
            Type pkType = null;
            if (View is IListView)
            {
                Form form = ((IListView)View).BillBusinessInfo.GetForm();
                formId = form.Id;
                // The detail form id is swapped for the select form id before querying.
                if (formId == "BOS_ASSISTANTDATA_DETAIL")
                {
                    formId = "BOS_ASSISTANTDATA_SELECT";
                }
                pkType = form.GetPkFieldType();
                result = BaseDataServiceHelper.GetBaseDataRefList(View.Context, formId, SelectedRows.Select(m => m.PrimaryKeyValue).ToArray(), pkType, null, 100);
                if (!ListUtils.IsEmpty(result))
                {
                    foreach (ListSelectedRow row in SelectedRows)
                    {
                        // Copies the row's Number and Name onto each reference whose Id text
                        // matches the row key, ignoring case. Selected rows are listed only when
                        // some reference exists.
                        result.Where(m => row.PrimaryKeyValue.EqualsIgnoreCase(m.Id.ToString())).ToList().ForEach(m => {
                            m.BDNumber = row.Number;
                            m.BDName = row.Name;
                        });
                        string pk = row.PrimaryKeyValue;
                        selectedRowStr.Add(new BaseDataRefResult() { Id = pk, BDNumber = row.Number, BDName = row.Name });
                    }
                }
            }
            return Tuple.Create(result, selectedRowStr, formId, pkType);
        }
    }
    
}
