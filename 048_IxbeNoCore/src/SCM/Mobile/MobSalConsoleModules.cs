using IxbeNo.Core.Mobile.Objects;

namespace IxbeNo.Core.SCM.Mobile
{
    /// <summary>
    /// 销售模块Agr
    /// </summary>
    public class MobSalConsoleModules
    {
        /// <summary>
        /// 模块Key
        /// </summary>
        public string Key { get; set; }
        /// <summary>
        /// web url
        /// </summary>
        public string Url { get; set; }
        /// <summary>
        /// tipandiv的文案
        /// </summary>
        public string Message { get; set; }

        /// <summary>
        /// 名称
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// 点击后 是否打开动态表单
        /// </summary>
        public bool IsReport { get; set; }
        /// <summary>
        /// 是动态表单则填入动态表单的编号
        /// </summary>
        public string FormId { get; set; }

        /// <summary>
        /// Permission key for this module; unlike the V5 class it has no default and can be null.
        /// </summary>
        public string Permission { get; set; }
        /// <summary>
        /// 已经弃用
        /// </summary>
        public bool Enable { get; set; }
        /// <summary>
        /// Jump arguments for opening a light app from this module; null unless set.
        /// </summary>
        public LightAppJumpArgs LightAppJumpArgs { get; set; }
    }
}
