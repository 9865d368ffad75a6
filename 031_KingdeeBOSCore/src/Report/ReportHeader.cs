/*
 * Builds report column headers as a tree on top of ListHeader. Each constructor sets the column
 * type to Nvarchar, and the parameterless one also makes the header visible. The AddChild
 * overloads create ReportHeader children one level deeper than the parent and set their ColIndex,
 * either appending them or inserting them at a given position.
 */
using System;
using System.Collections.Generic;
using Kingdee.BOS.Core.List;
using Kingdee.BOS.Core.DynamicForm;


namespace Kingdee.BOS.Core.Report
{
    /// <summary>
    /// 报表表头
    /// </summary>
    [Serializable]
    public class ReportHeader : ListHeader
    {

        /// <summary>
        /// 带参数的构造函数
        /// </summary>
        /// <param name="fieldName"></param>
        /// <param name="caption"></param>
        /// <param name="visible"></param>
        public ReportHeader(string fieldName, LocaleValue caption, bool visible = true)
            : base(fieldName, caption, visible)
        {
            this.ColType = SqlStorageType.Nvarchar;
        }

        public ReportHeader()
            : base()
        {
            this.ColType = SqlStorageType.Nvarchar;
            this.Visible = true;
        }

        public override ListHeader AddChild()
        {
            return this.AddChild("", new LocaleValue());
        }

        public override ListHeader AddChild(string fieldName, LocaleValue caption)
        {
            ReportHeader child = new ReportHeader(fieldName, caption, true);
            child.level = this.level + 1;
            if (this.childs == null)
            {
                this.childs = new List<ListHeader>();
            }
            // ColIndex is GetChildCount() plus one, read before the child is added. If
            // GetChildCount reports 2 before the add, the new child gets 3.
            child.ColIndex = this.GetChildCount() + 1;
            this.childs.Add(child);
            return child;
        }

        public override ListHeader AddChild(string fieldName, LocaleValue caption, SqlStorageType dataType = SqlStorageType.Nvarchar, bool visible = true)
        {
            // Here ColIndex is read after the base call returns with the new child, and no one is
            // added, unlike in the two-argument overload.
            ListHeader header = base.AddChild(fieldName, caption, dataType, visible);
            header.ColIndex = this.GetChildCount();
            return header;
        }

        /// <summary>
        /// 按照指定的索引
        /// </summary>
        /// <param name="index"></param>
        /// <returns></returns>
        public override ListHeader AddChild(int index)
        {
            return AddChild("", new LocaleValue(), index);
        }

        /// <summary>
        /// 按照指定的索引
        /// </summary>
        /// <param name="fieldName"></param>
        /// <param name="caption"></param>
        /// <param name="index"></param>
        /// <returns></returns>
        public override ListHeader AddChild(string fieldName, LocaleValue caption, int index)
        {
            ReportHeader child = new ReportHeader(fieldName, caption, true);
            child.level = this.level + 1;
            //设置位置
            child.ColIndex = index;
            if (this.childs == null)
            {
                this.childs = new List<ListHeader>();
            }
            //按照指定的索引设置
            this.childs.Insert(index, child);
            return child;
        }
    }
}
