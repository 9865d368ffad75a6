using Kingdee.BOS.Core.Language.PlugIn.Args;

namespace Kingdee.BOS.Core.Language.PlugIn
{
    /// <summary> 
    /// 多语言翻译服务插件
    /// </summary>
    public interface ILangTextTransServicePlugIn
    {

        /// <summary>
        /// 翻译前事件
        /// </summary>
        void BeforeTrans(BeforeTransEventArgs e);


        /// <summary>
        /// 翻译后事件
        /// </summary>
        void AfterTrans(AfterTransEventArgs e);
    }
}
