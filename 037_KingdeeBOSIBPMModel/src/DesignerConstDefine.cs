namespace Kingdee.BOS.IBPM.Model
{
    /// <summary>
    /// IBPM动作模型设计器的关联单据常量定义
    /// 通用缓存的Key值
    /// </summary>
    public class DesignerConstDefine
    {
        /// <summary>
        /// 缓存Key—动作定义
        /// </summary>
        public const string IBPM_ActionConfig = "IBPM_ActionConfig";

        /// <summary>
        /// 缓存Key—动作的变量
        /// </summary>
        public const string IBPM_ActionVariables = "IBPM_ActionVariables";

        /// <summary>
        /// 缓存Key—动作的参与方定义
        /// </summary>
        public const string IBPM_ActionParticipants = "IBPM_ActionParticipants";
    }
}
