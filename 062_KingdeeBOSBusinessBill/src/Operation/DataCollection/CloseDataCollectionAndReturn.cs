/*
 * Closes a data collection list and sends the collected rows back to the window that opened it.
 * ExecuteOperation acts only on list views and reports success in every case. CloseReturnDatas
 * gathers rows from the list session. When a returnData entry is present it is used (the
 * entry-level collection). Otherwise the keys of Detail_Data_Collection are matched against
 * Data_Collection (the header-level collection). Rows are returned only if at least one was found,
 * and the list closes whenever a parent view exists.
 */
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.List;
using System.Collections.Generic;
using Kingdee.BOS.Core.Bill;
using Kingdee.BOS.JSON;


namespace Kingdee.BOS.Business.Bill.Operation.DataCollection
{
    /// <summary>
    /// 返回数据并关闭数据收集窗口
    /// </summary>
    public class CloseDataCollectionAndReturn: AbstractBillOperation
    {
        public override IFormOperation GetNewInstance()
        {
            return new CloseDataCollectionAndReturn();
        }
        /// <summary>
        /// Returns true even on a non-list view, where nothing is done.
        /// </summary>
        protected override bool ExecuteOperation()
        {
            if (this.View is IListView)
            {
                CloseReturnDatas();
            }
            return true;
        }

        /// <summary>
        /// 关闭数据收集窗口返回数据给父级窗口
        /// </summary>
        protected void CloseReturnDatas()
        {
            // Without a parent view there is no window to receive the rows, so the list is neither
            // returned nor closed.
            if (this.ListView.ParentFormView != null)
            {
                ListSelectedRowCollection selectedRowCollection = new ListSelectedRowCollection();
                //单据体
                if (this.ListView.Session.ContainsKey("returnData") && this.ListView.Session["returnData"] != null)
                {
                    Dictionary<string, object> returnData = this.ListView.Session["returnData"] as Dictionary<string, object>;
                    if (returnData.ContainsKey("ReturnData"))
                    {
                        Dictionary<string, ListSelectedRow> returnObj = returnData["ReturnData"] as Dictionary<string, ListSelectedRow>;
                        if (returnObj != null)
                        {
                            foreach (var item in returnObj.Values)
                            {
                                selectedRowCollection.Add(item);
                            }
                        }
                    }
                }
                //单据头
                else if (this.ListView.Session.TryGetValue("Detail_Data_Collection", out object str)
                    && this.ListView.Session.TryGetValue("Data_Collection", out object collectedData))
                {
                    var keysStr = str as Dictionary<string, JSONArray>;
                    var keys = collectedData as Dictionary<string, ListSelectedRow>;
                    if (keysStr != null && keys != null)
                    {
                        // Only keys present in both dictionaries are returned. For example, detail
                        // keys A and B with collected rows for B and C return only B.
                        foreach (var key in keysStr.Keys)
                        {
                            if (keys.ContainsKey(key))
                            {
                                selectedRowCollection.Add(keys[key]);
                            }
                        }
                    }
                }
                // With nothing collected, no data is sent to the parent, but the close below still
                // happens.
                if (selectedRowCollection.Count > 0)
                {
                    View.ReturnToParentWindow(selectedRowCollection);
                }

                View.Close();
            }
        }
    }
}
