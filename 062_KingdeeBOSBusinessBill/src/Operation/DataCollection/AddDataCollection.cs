/*
 * Accumulates the rows picked on a list view into session state so that selections made across
 * several refreshes add up instead of replacing each other. Each run merges the current selection
 * into the "Data_Collection" dictionary, keyed by bill and entry id, and keeps rows that are
 * already there. On the first run it also stores the list's header columns under "ListHeaders". If
 * "List_SelectedRowData" holds data, it is copied into "Detail_Data_Collection", which is the
 * entry OpenDataColletion looks for.
 */
using System.Collections.Generic;

using Kingdee.BOS.Core.Bill;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.List;

using Kingdee.BOS.JSON;


namespace Kingdee.BOS.Business.Bill.Operation.DataCollection
{
    //用途：存储当前页面已选择的数据[两种类型的汇总功能(单据体汇总、单据头和单据体都汇总)]
    public class AddDataCollection : AbstractBillOperation
    {
        public override IFormOperation GetNewInstance()
        {
            return new AddDataCollection();
        }

        protected override bool ExecuteOperation()
        {
            #region 将List界面的选择数据存储到临时变量
            // Views that are not lists store nothing but still report success.
            if (!(this.View is IListView))
                return true;

            //将List界面上的所有字段添加到缓存中;修改F7List界面后，导致List界面上的显示列较少，在数据缓存中查询列不存在时会报错；将头部添加在数据缓存中，就是为了防止上述情况
            if (!this.View.Session.ContainsKey("ListHeaders"))
            {
                // The headers are stored only on the first run, so later runs keep that first
                // snapshot even if the visible columns change.
                this.View.Session.Add("ListHeaders", base.ListView.Model.Header.GetChilds());
            }

            //引入类型,1:List单据列表;2报表列表;3:查询界面列表
            int typeForm = (int)(this.View.OpenParameter.GetCustomParameter("listtype"));

            //单据行的选择行
            ListSelectedRowCollection selectRow = base.ListView.SelectedRowsInfo;
            // The dictionary from the session is reused when one exists, so new rows merge into
            // earlier selections rather than starting over.
            Dictionary<string, ListSelectedRow> dicSelRow = new Dictionary<string, ListSelectedRow>();
            if (this.View.Session.ContainsKey("Data_Collection"))
                dicSelRow = this.View.Session["Data_Collection"] as Dictionary<string, ListSelectedRow>;
            if (selectRow != null && selectRow.Count > 0)
            {
                AddSelectRowInfo(dicSelRow, typeForm, selectRow);
            }
            // The dictionary is written back even when nothing is selected, so the session key
            // exists after the first run.
            this.View.Session["Data_Collection"] = dicSelRow;
            #endregion

            #region 处理存储全部单据体数据的数据缓存
            Dictionary<string, JSONArray> allDatas = new Dictionary<string, JSONArray>();

            if (this.View.Session.ContainsKey("List_SelectedRowData"))
                allDatas = this.View.Session["List_SelectedRowData"] as Dictionary<string, JSONArray>;
            if (allDatas != null && allDatas.Count > 0)
            {
                // A new dictionary holding the same JSONArray references is stored, so adding or
                // removing keys in one dictionary does not affect the other.
                Dictionary<string, JSONArray> key_allDatas = new Dictionary<string, JSONArray>();
                foreach (string key in allDatas.Keys)
                {
                    key_allDatas.Add(key, allDatas[key]);
                }
                this.View.Session["Detail_Data_Collection"] = key_allDatas;
            }

            #endregion
            return true;
        }

        /// <summary>
        /// 按行的key(内部ID&分录ID)存储选择行
        /// </summary>
        /// <param name="dicSelRow">行数据信息</param>
        /// <param name="listType">单据列表类型(List\报表)</param>
        /// <param name="curLstSelRow">列表选择集合</param>
        private static void AddSelectRowInfo(Dictionary<string, ListSelectedRow> dicSelRow, int listType, ListSelectedRowCollection curLstSelRow)
        {
            string rowKey;
            // Report lists key each row by its bill primary key alone.
            if (listType == 2)//单据报表形式,直接取行的内部主键即可
            {
                foreach (var selRow in curLstSelRow)
                {
                    if (!dicSelRow.ContainsKey(selRow.PrimaryKeyValue))
                        dicSelRow[selRow.PrimaryKeyValue] = selRow;

                }
            }
            else//单据(主界面列表、下查主界面单据列表、下查列表查询界面单据列表)
            {
                foreach (var selRow in curLstSelRow)
                {
                    // A PrimaryKeyValue of "100" with an EntryPrimaryKeyValue of "5" gives the key
                    // "100&5". A blank entry id leaves the key as "100".
                    rowKey = selRow.PrimaryKeyValue;
                    if (!string.IsNullOrWhiteSpace(selRow.EntryPrimaryKeyValue))
                        rowKey += "&" + selRow.EntryPrimaryKeyValue;

                    // When a key is selected again, the row object stored first is kept.
                    if (!dicSelRow.ContainsKey(rowKey))
                        dicSelRow[rowKey] = selRow;

                }
            }
        }
    }
}
