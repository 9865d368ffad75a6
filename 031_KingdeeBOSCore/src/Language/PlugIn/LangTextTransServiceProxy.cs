/*
 * Collects translation plug-ins and calls each one's BeforeTrans or AfterTrans in registration
 * order, passing every plug-in the same argument object. FireBeforeTrans does not check Cancel
 * between calls, so later plug-ins still run after one sets it.
 */
using System.Collections.Generic;
using Kingdee.BOS.Core.Language.PlugIn.Args;
using Kingdee.BOS.Util;

namespace Kingdee.BOS.Core.Language.PlugIn
{
    /// <summary>
    /// 文本翻译插件代理类
    /// </summary>
    public class LangTextTransServiceProxy
    {
        private List<ILangTextTransServicePlugIn> plugIns;

        protected List<ILangTextTransServicePlugIn> PlugIns
        {
            get { return plugIns; }
        }

        public LangTextTransServiceProxy()
        {
            this.plugIns = new List<ILangTextTransServicePlugIn>();
        }

        /// <summary>
        /// Appends in list order. Passing a null list makes AddRange throw ArgumentNullException.
        /// </summary>
        public void RegisterPlugIns(List<ILangTextTransServicePlugIn> list)
        {
            this.plugIns.AddRange(list);
        }

        public void RegisterPlugIn(ILangTextTransServicePlugIn plugIn)
        {
            PlugIns.Add(plugIn);
        }

        /// <summary>
        /// True once at least one plug-in is registered.
        /// </summary>
        public bool NeedFireAction
        {
            get { return !ListUtils.IsEmpty<ILangTextTransServicePlugIn>(plugIns); }
        }

        public void FireBeforeTrans(BeforeTransEventArgs e)
        {
            foreach (ILangTextTransServicePlugIn plugIn in PlugIns)
            {
                plugIn.BeforeTrans(e);
            }
        }

        public void FireAfterTrans(AfterTransEventArgs e)
        {
            foreach (ILangTextTransServicePlugIn plugIn in PlugIns)
            {
                plugIn.AfterTrans(e);
            }
        }
    }
}
