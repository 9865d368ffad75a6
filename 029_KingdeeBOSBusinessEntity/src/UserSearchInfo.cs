using Kingdee.BOS.DataEntity;

namespace Kingdee.BOS.BusinessEntity
{
    /// <summary>
    /// Carries one user's menu search or open context between the console and its consumers.
    /// </summary>
    public class UserSearchInfo
    {
        /// <summary>
        /// 控制台明细Id。
        /// </summary>
        public string ConsoleDetailId { get; set; }

        /// <summary>
        /// 当前菜单表单Id。
        /// </summary>
        public string FormId { get; set; }

        /// <summary>
        /// 用户Id。
        /// </summary>
        public long UserId { get; set; }
        /// <summary>
        /// 子系统Id。
        /// </summary>
        public string SubSysId { get; set; }
        /// <summary>
        /// 菜单顶级类目Id。
        /// </summary>
        public string TopClassId { get; set; }

        /// <summary>
        /// 是否为最近使用的菜单操作。
        /// 
        /// False:常规操作
        /// True：最近使用菜单进行的操作
        /// 
        /// 在语义上,看似应该放到菜单最近使用记录里面到，但由于担心循环调用到问题，故使用预处理到方式将其放置成用户搜索信息，
        /// 由使用者自行区分此下具体用处为何（比如：如果全部用户搜索信息都是IsRecentUseMenu，那就只是当前控件都随便查询都是最近
        /// 使用的菜单，可自行排除这种特殊情况）
        /// </summary>
        public bool IsRecentUseMenu { get; set; }

        /// <summary>
        /// 点击菜单的操作类型设置，用于打开菜单的来源分类设定
        /// </summary>
        public MenuClickSourceType SourceType { get; set; }
    }
}
