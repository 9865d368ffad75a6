/*
 * Base for data rule analysis plug-ins: SetContext stores the user context and the metadata being
 * analyzed, and must run before the hook if an override reads them, while BeforeAnalyzeDataRule is
 * an empty hook meant to be overridden.
 */
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Permission.Args;

namespace Kingdee.BOS.Core.Permission.PlugIn
{
    /// <summary>
    /// 数据权限解析服务插件抽象类
    /// </summary>
    public abstract class AbstractDataRuleServicePlugIn: IDataRuleServicePlugIn
    {
        /// <summary>
        /// 当前正在解析的元数据
        /// </summary>
        public BusinessInfo BusinessInfo 
        {
            get;
            private set;
        }

        /// <summary>
        /// Set only through SetContext and null until that is called.
        /// </summary>
        public Context Context 
        { 
            get; private set;
        }

        /// <summary>
        /// 服务端插件的上下文环境
        /// </summary>
        /// <param name="ctx">用户上下文</param>
        /// <param name="businessInfo">当前正在解析的元数据</param>
        public void SetContext(Context ctx, BusinessInfo businessInfo)
        {
            this.BusinessInfo = businessInfo;
            this.Context = ctx;
        }

        public virtual void BeforeAnalyzeDataRule(DataRuleArgs e)
        {
           
        }
    }
}
