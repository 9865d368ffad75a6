using System;
using System.Collections.Generic;

namespace Kingdee.BOS.Core.NotePrint
{
    /// <summary>
    /// 套打打印任务的持久化页面信息
    /// </summary>
    [Serializable]
    public class NotePagePersistentInfo
    {
        /// <param name="printJobId">打印任务（或账簿数据）的标识</param>
        /// <param name="type">持久化的类型</param>
        public NotePagePersistentInfo(string printJobId, PagePersistentType type)
        {
            this.PrintJobId = printJobId;
            this.PersistentType = type;
        }

        public string PrintJobId { get; set; }

        public PagePersistentType PersistentType { get; set; }

        /// <summary>
        /// 页号与页数据
        /// </summary>
        public List<Tuple<int, string>> PrintData { get; set; }

        /// <summary>
        /// 各页的明细
        /// </summary>
        public List<PrintDetail> PrintDetails { get; set; }
    }

    /// <summary>
    /// 一页打印数据：序号、页数据与页面XAML
    /// </summary>
    [Serializable]
    public class PrintDetail
    {
        public int Seq { get; set; }

        public string PageData { get; set; }

        public string XamlData { get; set; }
    }
}
