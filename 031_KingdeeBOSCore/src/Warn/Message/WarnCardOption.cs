/*
 * Plain data holders for one card option row, naming the user, warning, solution, subsystem,
 * region, card ID and status and whether it is selected, plus a list type. The trailing comment on
 * each property only restates its type.
 */
using System.Collections.Generic;
namespace Kingdee.BOS.Core.Warn.Message
{
    /// <summary>
    /// 卡片表单开发卡片选项——选项配置界面「卡片选项」字段或卡片请求的结构
    /// </summary>
    public class WarnCardOption
    {
        public long UserId { get; set; }//long
        public string WarnId { get; set; }//string
        public string WarnSolutionName { get; set; }//string
        public string SubsystemId { get; set; }//string
        public string Subsystem { get; set; }//string
        public string Region { get; set; }//string
        public bool IsSelected { get; set; }//bool
        public long CardId { get; set; }//long
        public string Status { get; set; }//string

        public WarnCardOption()
        {

        }
    }
    /// <summary>
    /// 卡片表单开发卡片选项集合
    /// </summary>
    public class WarnCardOptionCollection:List<WarnCardOption>
    {
        public WarnCardOptionCollection() 
        {

        }
    }
}
