/*
 * Repeat-entry variant of the data collection return. It runs the same return-and-close as its
 * base class, then removes Data_Collection, Detail_Data_Collection and ListHeaders from the list
 * session.
 */
using System.Collections.Generic;
using Kingdee.BOS.Core.Bill;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.List;
using Kingdee.BOS.Core.Metadata;

namespace Kingdee.BOS.Business.Bill.Operation.DataCollection
{
    //重复录入
    public class ReturnAndClearDataCollection: CloseDataCollectionAndReturn
    {

        public override IFormOperation GetNewInstance()
        {
            return new ReturnAndClearDataCollection();
        }
        protected override bool ExecuteOperation()
        {
            if (this.View is IListView)
            {
                CloseReturnDatas();
            }
            // Runs even when the view is not a list view, unlike the return step above.
            ClearDataCollectionSession();
            return true;
        }

        /// <summary>
        /// 清除数据收集涉及到的变量
        /// </summary>
        private void ClearDataCollectionSession()
        {
            // Each key is checked before removal, so keys that are absent are simply skipped.
            if (ListView.Session.ContainsKey("Data_Collection"))
            {
                ListView.Session.Remove("Data_Collection");
            }
            if (ListView.Session.ContainsKey("Detail_Data_Collection"))
            {
                ListView.Session.Remove("Detail_Data_Collection");
            }
            if (ListView.Session.ContainsKey("ListHeaders"))
            {
                ListView.Session.Remove("ListHeaders");
            }
        }
    }

}
