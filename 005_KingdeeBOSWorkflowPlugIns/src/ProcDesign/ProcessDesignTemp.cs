/*
 * Runs as a list dialog for picking one process. Queries exclude rows whose FENABLESTATUS is 1 and
 * list the newest first. The confirm button and a row double-click both return the primary key of
 * exactly one selected row with an OK result. Cancel returns an empty string with a Cancel result.
 */
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.List;
using Kingdee.BOS.Core.List.PlugIn.Args;
using Kingdee.BOS.Core.List.PlugIn;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Util;
using Kingdee.BOS.Workflow.Models;
using Kingdee.BOS.Workflow.ServiceHelper;
using System;

namespace Kingdee.BOS.Workflow.PlugIns.ProcDesign
{
    public class ProcessDesignTemp : AbstractListPlugIn
    {
        /// <summary>
        /// 准备过滤条件。
        /// 通过扩展此事件，实现在列表界面查询之前对过滤字段 ListFilterParameter.Filter 进行二次拼接处理。
        /// </summary>
        public override void PrepareFilterParameter(FilterArgs e)
        {
            base.PrepareFilterParameter(e);
            // Rows with FENABLESTATUS equal to 1 are excluded from every query.
            e.AppendQueryFilter("FENABLESTATUS<>1");
            // Sorting by creation time descending shows the newest processes first.
            e.AppendQueryOrderby("FCreateTime Desc ");
        }

        #region 重写按钮

        /// <summary>
        /// 工具栏按钮单击事件
        /// </summary>
        public override void BarItemClick(BarItemClickEventArgs e)
        {
            base.ToolBarItemClick(e);
            // Keys are upper-cased, so any casing of TBSURE or TBCANCLE matches.
            switch (e.BarItemKey.ToUpper())
            {
                //确定
                case "TBSURE":
                    SetReturnValue();
                    break;

                //取消
                case "TBCANCLE":
                    //关闭弹窗
                    this.View.SetClientDialogResult(Core.DynamicForm.MessageBoxResult.Cancel);
                    // An empty string is returned on cancel, distinct from the primary key
                    // returned on confirm.
                    this.View.SetClientReturnData("");
                    this.View.Close();
                    break;
            }
        }

        /// <summary>
        /// 行双击
        /// </summary>
        public override void ListRowDoubleClick(ListRowDoubleClickArgs e)
        {
            base.ListRowDoubleClick(e);
            // A double-click confirms the same way as the confirm button, using the current
            // selection.
            SetReturnValue();
            
        }

        #endregion

        /// <summary>
        /// 设定返回值
        /// </summary>
        private void SetReturnValue()
        {
            //收集选中行的数据
            ListSelectedRowCollection svList = this.ListView.SelectedRowsInfo;

            // Zero or several selected rows show a notice and keep the dialog open, so only a
            // single pick can be returned.
            if (svList.Count != 1)
            {
                this.View.ShowMessage(ResManager.LoadKDString("请选择一个流程！","002406030017665", SubSystemType.WF), Core.DynamicForm.MessageBoxType.Notice);
                return;
            }
            string pk = svList[0].PrimaryKeyValue;

            //关闭弹窗并传递数据至调用界面
            this.View.SetClientDialogResult(Core.DynamicForm.MessageBoxResult.OK);
            // Only the primary key is returned, and the caller receives it together with the OK
            // result.
            this.View.SetClientReturnData(pk);
            this.View.Close();

        }
    }
}
