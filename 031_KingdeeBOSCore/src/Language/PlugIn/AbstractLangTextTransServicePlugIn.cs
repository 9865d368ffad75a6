/*
 * Base class for translation-service plug-ins. It holds the context, business info and operate
 * option, and offers BeforeTrans and AfterTrans hooks that do nothing unless overridden.
 */
using Kingdee.BOS.Core.Language.PlugIn.Args;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.Util;

namespace Kingdee.BOS.Core.Language.PlugIn
{
    /// <summary>
    /// 多语言文本翻译服务的插件
    /// 文本翻译后，可能需要做进一步的数据处理，如：TextProperty.DynamicPropertyName名称属性有变动，需要处理相关的验证
    /// 或个别情况下某些字段的输出映射值；
    /// </summary>
    public class AbstractLangTextTransServicePlugIn : ILangTextTransServicePlugIn
    {
        public Context Context { get; private set; }
        public BusinessInfo BusinessInfo { get; private set; }
        public OperateOption Option { get; private set; }

        /// <param name="ctx">服务端上下文</param>
        /// <param name="info">单据BusinessInfo</param>
        /// <param name="option">操作选项</param>
        private void SetContext(Context ctx, BusinessInfo info, OperateOption option)
        {
            this.Context = ctx;
            BusinessInfo = info;
            Option = option;
        }

        public virtual void BeforeTrans(BeforeTransEventArgs e) { }

        public virtual void AfterTrans(AfterTransEventArgs e) { }
    
    }
}
