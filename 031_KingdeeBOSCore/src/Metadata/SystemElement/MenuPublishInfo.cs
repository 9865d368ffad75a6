using System;

namespace Kingdee.BOS.Core.Metadata.SystemElement
{
    /// <summary>
    /// Publishing state of one form. Which of SubFuncID, SubClassID and DetailFuncID carry meaning
    /// depends on PublishType.
    /// </summary>
    [Serializable]

    public class MenuPublishInfo
    {
        /// <summary>
        /// 功能FormID
        /// </summary>
        public string FormID { get; set; }

        /// <summary>
        /// 功能的默认名称
        /// </summary>
        public string FormName { get; set; }
        /// <summary>
        /// 功能的名称的全名-层级、父级名称
        /// </summary>
        public string FormFullName { get; set; }

        /// <summary>
        /// 发布类型 -1 无发布信息-未发布 ， 0 子系统  ， 1 ，二级系统， 2 功能明细
        /// </summary>
        public int PublishType { get; set; }
        /// <summary>
        /// 如果功能是发布，并且发布类型为子系统类型， 则显示
        /// </summary>
        public string SubFuncID { get; set; }
        /// <summary>
        /// 发布的子系统的名称， 用来绑定的
        /// </summary>
        public LocaleValue SubFuncName { get; set; }
        /// <summary>
        /// 分类类型
        /// </summary>
        public string SubClassID { get; set; }
        /// <summary>
        /// 发布明细，如果发布类型为功能明细
        /// </summary>
        public string DetailFuncID { get; set; }
        /// <summary>
        /// 功能明细的名称
        /// </summary>
        public LocaleValue DetailFuncName { get; set; }
    }
}
