/*
 * Shows help search results ten at a time. Search resets to page one and replaces the list, and
 * the list's next-page link appends the following page for the same keyword. GetKnowledgeList
 * refreshes the total through its ref argument, and that total decides when no more pages are
 * fetched.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Kingdee.BOS.WinForm.Globalization;

namespace Kingdee.BOS.WinForm.Ctrl.HelpCtrl
{
    /// <summary>
    /// 帮助搜索结果控件：按关键字分页查询知识库，列表底部的“加载更多”追加下一页
    /// </summary>
    public class HelpSearchCtrl : HelpBaseControl
    {
        private const int PageSize = 10;

        private HelpListViewCtrl listView;

        private string _keyword = "";

        private int _page = 1;

        private int _totalCount;

        public HelpSearchCtrl()
        {
            this.BackColor = System.Drawing.Color.White;
            this.Size = new System.Drawing.Size(430, 566);
            this.listView = new HelpListViewCtrl();
            this.listView.DisplayType = 1;
            this.listView.Dock = DockStyle.Fill;
            this.listView.NextPageEvent = new LinkLabelLinkClickedEventHandler(this.NextPage);
            this.Controls.Add(this.listView);
        }

        /// <summary>
        /// 按关键字查询第一页
        /// </summary>
        public void Search(string keyword)
        {
            this._keyword = keyword;
            this._page = 1;
            this._totalCount = 0;
            this.listView.DataSource = this.GetKnowledgeList("Search", ref this._totalCount, keyword, PageSize, this._page);
        }

        private void NextPage(object sender, LinkLabelLinkClickedEventArgs e)
        {
            // 已加载全部结果时不再请求
            if (this._page * PageSize >= this._totalCount)
            {
                return;
            }
            this._page++;
            List<KnowledgeInfo> items = this.GetKnowledgeList("Search", ref this._totalCount, this._keyword, PageSize, this._page);
            this.listView.AppendNextPage(items);
        }
    }
}
