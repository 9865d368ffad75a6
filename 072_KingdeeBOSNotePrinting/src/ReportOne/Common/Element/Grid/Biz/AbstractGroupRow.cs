/*
 * Defines the base group row, which is an AbstractRow that holds one R1DataGridGroup set and read
 * through plain accessors, and whose type prompt is the localized group-row text.
 */
using System;
using Kingdee.BOS.NotePrinting.ReportOne.Common.GUI.Editor;
using Kingdee.BOS.NotePrinting.ReportOne.Print;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Util;

namespace Kingdee.BOS.NotePrinting.ReportOne.Common.Element.Grid.Biz
{
    /// <summary>
    /// 该类是一个分组行类。是带有分组功能的基本元素行。
    /// </summary>
    [Serializable]
    public abstract class AbstractGroupRow : AbstractRow
    {
        /// <summary>
        /// 分组类的行中可以包含一个分组属性。
        /// </summary>
        private Element.Grid.Group.R1DataGridGroup _group;


        public AbstractGroupRow(int size)
            : base(size)
        {
        }

        /// <summary>
        /// 设置分组。
        /// </summary>
        /// <param name="group">分组。</param>
        public void setGroup(Element.Grid.Group.R1DataGridGroup group)
        {
            // No check is made, so null clears the group.
            this._group = group;
        }

        /// <summary>
        /// 返回分组。
        /// </summary>
        /// <returns>分组。</returns>
        public Element.Grid.Group.R1DataGridGroup getGroup()
        {
            return _group;
        }

        /// <summary>
        /// Loads the prompt text by resource key from the BOS resources.
        /// </summary>
        public override string GetTypePrompt()
        {
            return ResManager.LoadKDString("分组行", "002024030006658", SubSystemType.BOS);
        }
    }
}
