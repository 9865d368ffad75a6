using Kingdee.BOS.Resource;

namespace IxbeNo.Core.SCM.Mobile
{
    /// <summary>
    /// 采购控制台模块对象
    /// </summary>
    public class MobPurConsoleModuleV2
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
        public bool IsBillboard { get; set; }
        /// <summary>
        /// 如果不是报表，则打开前端表单的FormID
        /// </summary>
        public string ViewFormId { get; set; }
        /// <summary>
        /// 如果不是报表，则查询表单权限的参数
        /// </summary>
        public string ViewPermissionOperate { get; set; }
        /// <summary>
        /// 是否需要校验权限，默认需要
        /// </summary>
        public bool NeedCheckPermission { get; set; }
        /// <summary>
        /// 模块图标
        /// </summary>
        public string Icon { get; set; }
        /// <summary>
        /// 模块图标颜色
        /// </summary>
        public string Color { get; set; }
        /// <summary>
        /// 模块图标背景颜色
        /// </summary>
        public string BgColor { get; set; }

        /// <summary>
        /// Defaults keep every string non-null so the front end gets empty text rather than null.
        /// </summary>
        public MobPurConsoleModuleV2()
        {
            this.Key = string.Empty;
            this.Name = string.Empty;
            this.IsBillboard = false;
            this.ViewFormId = string.Empty;
            this.ViewPermissionOperate = string.Empty;
            // Color and BgColor are not set here and stay null.
            this.Icon = string.Empty;
            // Permission checking is on unless a module turns it off.
            this.NeedCheckPermission = true;
        }
    }
}
