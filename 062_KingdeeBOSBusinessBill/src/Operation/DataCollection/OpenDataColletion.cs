/*
 * Shows the collected detail rows in the floating "BOS_F8DataBuffer" form and acts on the toolbar
 * key that form sends back. The form is opened only from a list view whose session already has
 * "Detail_Data_Collection", which AddDataCollection fills. When the form returns,
 * "tbButton_ReturnToF8" or "tbButton_Remove" refreshes this list. "tbButton_ReturnAndCloseF8"
 * sends the returned rows to this list's parent window and then closes the list.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Kingdee.BOS.Core.Bill;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.List;

using Kingdee.BOS.JSON;
using Kingdee.BOS.Core;


namespace Kingdee.BOS.Business.Bill.Operation.DataCollection
{
    //用途：暂存打开数据
    public class OpenDataColletion : AbstractBillOperation
    {
        public override IFormOperation GetNewInstance()
        {
            return new OpenDataColletion();
        }

        protected override bool ExecuteOperation()
        {
            #region 数据暂存的汇总列表
            object detail_bufferData;
            // If the detail collection has never been stored, the operation does nothing and still
            // succeeds.
            if (this.View is IListView && base.ListView.Session.TryGetValue("Detail_Data_Collection", out detail_bufferData))
            {
                Dictionary<string, JSONArray> datas_bill = detail_bufferData as Dictionary<string, JSONArray>;
                DynamicFormShowParameter showParam = new DynamicFormShowParameter();
                showParam.FormId = "BOS_F8DataBuffer";//数据暂存页面
                // The session dictionary itself is passed, not a copy.
                showParam.CustomComplexParams.Add("F8BufferData", datas_bill);
                // The list type this list was opened with is passed on unchanged, so the buffer
                // form can tell report lists from bill lists.
                showParam.CustomComplexParams.Add("ListType", this.View.OpenParameter.GetCustomParameter("listtype"));
                showParam.Height = 600;
                showParam.Width = 800;
                showParam.ParentPageId = this.View.PageId;
                showParam.OpenStyle.ShowType = ShowType.Floating;

                // This callback runs when the buffer form hands back its result. A result that is
                // not a dictionary, or that has no "FBarItemKey", changes nothing.
                this.View.ShowForm(showParam, FormResult =>
                {
                    Dictionary<string, object> resultData = FormResult.ReturnData as Dictionary<string, object>;
                    object value;
                    if (resultData != null && resultData.TryGetValue("FBarItemKey", out value))
                    {
                        string action_flag = value.ToString();
                        // This key is compared case-sensitively, while the two keys below ignore
                        // case.
                        if (action_flag.Equals("tbButton_ReturnToF8"))
                        {
                            this.View.Refresh();
                        }
                        if (action_flag.Equals("tbButton_Remove", StringComparison.OrdinalIgnoreCase))//数据暂存页面上删除操作后关闭界面
                        {
                            this.View.Refresh();
                        }
                        //回写父界面数据并关闭数据暂存页面
                        if (action_flag.Equals("tbButton_ReturnAndCloseF8", StringComparison.OrdinalIgnoreCase))
                        {
                            object resultFilter;
                            // "ReturnData" is read as a dictionary of ListSelectedRow and only its
                            // values are used, so the keys do not reach the parent.
                            if (resultData.TryGetValue("ReturnData", out resultFilter))
                            {
                                Dictionary<string, ListSelectedRow> dicSelResult = resultFilter as Dictionary<string, ListSelectedRow>;
                                //回写数据，并关闭当前界面
                                CloseReturnDatas(dicSelResult.Values.ToArray());
                            }
                        }
                    }
                });
            }
            #endregion

            return true;
        }

        #region 回写内容
        /// <summary>
        /// 数据回写父界面、关闭数据暂存界面
        /// </summary>
        /// <param name="data">行对象集合[内部ID，分录内部ID]</param>
        private void CloseReturnDatas(ListSelectedRow[] data)
        {
            // If there is no parent view, no rows are returned and this list stays open.
            if (base.ListView.ParentFormView != null)
            {
                // The array is copied into a ListSelectedRowCollection because that is the type
                // passed to ReturnToParentWindow.
                ListSelectedRowCollection selFilter = new ListSelectedRowCollection();
                foreach (var row in data)
                {
                    selFilter.Add(row);
                }

                //回写父界面数据
                this.View.ReturnToParentWindow(selFilter);

                //设置关闭方法
                ViewUtils.SetFormClosedCallBackDisabled(this.View);
                //关闭当前数据暂存界面
                this.View.Close();
            }
        }
        #endregion
    }
}
