namespace Kingdee.BOS.Core.ThreadVarialbe
{
    /// <summary>
    /// 菜单线程变量
    /// </summary>
    public class MenuItemThreadVariable : AbstractThreadVariableEntity
    {
        /// <summary>
        /// 构造
        /// </summary>
        /// <param name="isMultiOrg"></param>
        public MenuItemThreadVariable(bool isMultiOrg)
        {
            // Only the multi-organization flag is carried; it can still be changed through the
            // setter.
            this.IsMultiOrg = isMultiOrg;
        }

        /// <summary>
        /// 多组织
        /// </summary>
        public bool IsMultiOrg { get; set; }
    }
}
