namespace IxbeNo.Core.SCM.Mobile
{
    /// <summary>
    /// 销售控制台模块对象(V5)
    /// </summary>
    public class MobSalConsoleModulesV5
    {
        /// <summary>
        /// 模块业务Key
        /// </summary>
        public string Key { get; set; }
        /// <summary>
        /// 模块名称
        /// </summary>
        public string Name { get; set; }
        /// <summary>
        /// 是否为报表，如果是，将打开动态表格弹层
        /// </summary>
        public bool IsReport { get; set; }
        /// <summary>
        /// 如果不是报表，则打开前端表单的FormID
        /// </summary>
        public string ViewFormId { get; set; }
        /// <summary>
        /// 用于接口权限校验
        /// </summary>
        public string Permission { get; set; }
        /// <summary>
        /// 如果不是报表，则查询表单权限的参数
        /// </summary>
        public string ViewPermissionOperate { get; set; }
        /// <summary>
        /// 输出源档案表单
        /// </summary>
        public string OperateFormId { get; set; }
        /// <summary>
        /// 输出源档案表单的权限操作
        /// </summary>
        public string OperatePermissionOperate { get; set; }
        /// <summary>
        /// 模块图标
        /// </summary>
        public string Icon { get; set; }
        /// <summary>
        /// 是否需要校验权限，默认需要
        /// </summary>
        public bool NeedCheckPermission { get; set; }

        /// <summary>
        /// Every string starts empty and the flags match the V5 docs: not a report, permission
        /// check on.
        /// </summary>
        public MobSalConsoleModulesV5()
        {
            this.Key = string.Empty;
            this.Name = string.Empty;
            this.IsReport = false;
            this.ViewFormId = string.Empty;
            this.ViewPermissionOperate = string.Empty;
            this.Permission = string.Empty;
            this.OperateFormId = string.Empty;
            this.OperatePermissionOperate = string.Empty;
            this.Icon = string.Empty;
            // A module must set this false on purpose to skip the check.
            this.NeedCheckPermission = true;
        }
    }
}
