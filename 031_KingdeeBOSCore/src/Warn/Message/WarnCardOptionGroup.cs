/*
 * A group of card options with an ID and a title, plus a list type for many groups.
 * WarnCardOptionCol is not created by the constructor, so it is null until a caller assigns one.
 */
using System.Collections.Generic;

namespace Kingdee.BOS.Core.Warn.Message
{
    /// <summary>
    /// 卡片表单开发卡片选项——选项配置界面「卡片选项」分组实体
    /// </summary>
    public class WarnCardOptionGroup
    {
        /// <summary>
        /// 卡片表单开发卡片选项的分组Id
        /// </summary>
        public string Id { get; set; }
        /// <summary>
        /// 卡片表单开发卡片选项的分组标题
        /// </summary>
        public string Title { get; set; }
        public WarnCardOptionCollection WarnCardOptionCol { get; set; }

        public WarnCardOptionGroup()
        {
        }
    }
    /// <summary>
    /// 卡片表单开发卡片选项的分组信息集合
    /// </summary>
    public class WarnCardOptionGroupCollection:List<WarnCardOptionGroup>
    {

        public WarnCardOptionGroupCollection()
        {

        }
    }
}
