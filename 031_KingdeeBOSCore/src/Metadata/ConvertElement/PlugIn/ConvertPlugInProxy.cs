/*
 * Fans each conversion event out to a list of registered conversion plug-ins. Plug-ins are added
 * through the two register methods and kept in one list. Every Fire method walks that list in
 * registration order and calls the matching handler with the same event-argument object, so a
 * later plug-in sees whatever earlier ones changed on it. There is no sorting, filtering or error
 * handling, so an exception from one plug-in skips the rest and reaches the caller.
 */
using System.Collections.Generic;
using Kingdee.BOS.Core.Metadata.ConvertElement;
using Kingdee.BOS.Core.Metadata.ConvertElement.PlugIn.Args;

namespace Kingdee.BOS.Core.Metadata.ConvertElement.PlugIn
{
    /// <summary>
    /// 单据转换插入式代理类
    /// </summary>
    public class ConvertPlugInProxy
    {
        /// <summary>
        /// Created empty in the constructor and never reassigned by this class, so the Fire methods
        /// iterate it without a null check; entries keep their registration order.
        /// </summary>
        private List<IConvertPlugIn> plugIns;

        /// <summary>
        /// Protected, so derived proxies can read or change the list. Changing it while a Fire
        /// method is iterating makes List&lt;T&gt; throw InvalidOperationException.
        /// </summary>
        protected List<IConvertPlugIn> PlugIns
        {
            get { return plugIns; }
        }

        /// <summary>
        /// 构造函数
        /// </summary>
        public ConvertPlugInProxy()
        {
            plugIns = new List<IConvertPlugIn>();
        }

        /// <summary>
        /// 注册转换插件
        /// </summary>
        /// <param name="list">插件集合</param>
        public void RegisterPlugIns(List<IConvertPlugIn> list)
        {
            // Appends in the list's own order without removing duplicates, so a plug-in registered
            // twice is called twice per event. A null list makes AddRange throw
            // ArgumentNullException, and null entries are stored as is.
            plugIns.AddRange(list);
        }

        /// <summary>
        /// 注册转换插件
        /// </summary>
        /// <param name="plugIn">插件对象</param>
        public void RegisterPlugIn(IConvertPlugIn plugIn)
        {
            // Adds one plug-in at the end, so it runs after every plug-in already registered.
            this.PlugIns.Add(plugIn);
        }

        /// <summary>
        /// 生成下游单据前初始化变量参数
        /// </summary>
        /// <param name="e">事件参数</param>
        public void FireOnInitVariable(InitVariableEventArgs e)
        {
            // Example: with plug-ins A then B registered, A.OnInitVariable runs first and
            // B.OnInitVariable second, both on the same e.
            foreach (IConvertPlugIn plugIn in this.PlugIns)
            {
                plugIn.OnInitVariable(e);
            }
        }

        /// <summary>
        /// 扩展产生源单构建参数事件
        /// </summary>
        /// <param name="e">事件参数</param>
        public void FireOnQueryBuilderParemeter(QueryBuilderParemeterEventArgs e)
        {
            foreach (IConvertPlugIn plugIn in this.PlugIns)
            {
                plugIn.OnQueryBuilderParemeter(e);
            }
        }

        /// <summary>
        /// 获取源单数据前事件
        /// </summary>
        /// <param name="e">事件参数</param>
        public void FireOnBeforeGetSourceData(BeforeGetSourceDataEventArgs e)
        {
            foreach (IConvertPlugIn plugIn in this.PlugIns)
            {
                plugIn.OnBeforeGetSourceData(e);
            }
        }

        /// <summary>
        /// 向下游单据赋值计算明细行前事件
        /// </summary>
        /// <param name="e">事件参数</param>
        public void FireOnInSelectedRow(InSelectedRowEventArgs e)
        {
            foreach (IConvertPlugIn plugIn in this.PlugIns)
            {
                plugIn.OnInSelectedRow(e);
            }
        }

        /// <summary>
        /// 向下游单据赋值前事件
        /// </summary>
        /// <param name="e">事件参数</param>
        public void FireOnBeforeFieldMapping(BeforeFieldMappingEventArgs e)
        {
            // Every plug-in is called whatever flags a handler sets on e; the loop has no early
            // exit.
            foreach (IConvertPlugIn plugIn in this.PlugIns)
            {
                plugIn.OnBeforeFieldMapping(e);
            }

        }

        /// <summary>
        /// 向下游单据赋值计算后事件
        /// </summary>
        /// <param name="e">事件参数</param>
        public void FireOnFieldMapping(FieldMappingEventArgs e)
        {
            foreach (IConvertPlugIn plugIn in this.PlugIns)
            {
                plugIn.OnFieldMapping(e);
            }
        }

        /// <summary>
        /// 向下游单据赋值后事件
        /// </summary>
        /// <param name="e">事件参数</param>
        public void FireOnAfterFieldMapping(AfterFieldMappingEventArgs e)
        {
            foreach (IConvertPlugIn plugIn in this.PlugIns)
            {
                plugIn.OnAfterFieldMapping(e);
            }
        }

        /// <summary>
        /// 向下游单据反写关联关系前事件
        /// </summary>
        /// <param name="e">事件参数</param>
        public void FireOnCreateLink(CreateLinkEventArgs e)
        {
            // FireOnCreateLink and FireOnAfterCreateLink take the same CreateLinkEventArgs type,
            // so if the raising code passes one instance to both, values set during the first
            // reach the second.
            foreach (IConvertPlugIn plugIn in this.PlugIns)
            {
                plugIn.OnCreateLink(e);
            }
        }

        /// <summary>
        /// 向下游单据反写数量关联关系前事件
        /// </summary>
        /// <param name="e">事件参数</param>
        public void FireOnSetLinkAmount(SetLinkAmountEventArgs e)
        {
            foreach (IConvertPlugIn plugIn in this.PlugIns)
            {
                plugIn.OnSetLinkAmount(e);
            }
        }

        /// <summary>
        /// 向下游单据反写关联关系后事件
        /// </summary>
        /// <param name="e">事件参数</param>
        public void FireOnAfterCreateLink(CreateLinkEventArgs e)
        {
            foreach (IConvertPlugIn plugIn in this.PlugIns)
            {
                plugIn.OnAfterCreateLink(e);
            }
        }

        /// <summary>
        /// 获取数据后事件
        /// </summary>
        /// <param name="e">事件参数</param>
        public void FireOnGetSourceData(GetSourceDataEventArgs e)
        {
            // A plug-in may replace e.SourceData here, and the plug-ins after it receive the
            // replacement rather than the fetched data.
            foreach (IConvertPlugIn plugIn in this.PlugIns)
            {
                plugIn.OnGetSourceData(e);
            }
        }

        /// <summary>
        /// 创建下游单据集合前事件
        /// </summary>
        /// <param name="e">事件参数</param>
        public void FireOnCreateTarget(CreateTargetEventArgs e)
        {
            foreach (IConvertPlugIn plugIn in this.PlugIns)
            {
                plugIn.OnCreateTarget(e);
            }
        }

        /// <summary>
        /// 解析投影获取字段和过滤方式
        /// </summary>
        /// <param name="e">事件参数</param>
        public void FireOnParseFilterOptions(ParseFilterOptionsEventArgs e)
        {
            foreach (IConvertPlugIn plugIn in this.PlugIns)
            {
                plugIn.OnParseFilterOptions(e);
            }
        }

        /// <summary>
        /// 查找满足禁忌符规则单据前事件
        /// </summary>
        /// <param name="e">事件参数</param>
        public void FireOnGetDrawSourceData(GetDrawSourceDataEventArgs e)
        {
            foreach (IConvertPlugIn plugIn in this.PlugIns)
            {
                plugIn.OnGetDrawSourceData(e);
            }
        }

        /// <summary>
        /// 写入禁忌符到来源单据前事件
        /// </summary>
        /// <param name="e">事件参数</param>
        public void FireOnCreateDrawTarget(CreateDrawTargetEventArgs e)
        {
            foreach (IConvertPlugIn plugIn in this.PlugIns)
            {
                plugIn.OnCreateDrawTarget(e);
            }
        }

        /// <summary>
        /// 引用分组前事件
        /// </summary>
        /// <param name="e">事件参数</param>
        public void FireOnBeforeGroupBy(BeforeGroupByEventArgs e)
        {
            foreach (IConvertPlugIn plugIn in this.PlugIns)
            {
                plugIn.OnBeforeGroupBy(e);
            }
        }

        /// <summary>
        /// 转换下游政策过滤条件事件
        /// </summary>
        /// <param name="e">事件参数</param>
        public void FireOnParseFilter(ParseFilterEventArgs e)
        {
            // Filter edits chain. If A appends a condition to FilterPolicySQL, B receives the
            // already extended text, and e holds the final text once the loop ends.
            foreach (IConvertPlugIn plugIn in this.PlugIns)
            {
                plugIn.OnParseFilter(e);
            }
        }

        /// <summary>
        /// 获取转换业务服务时发生
        /// </summary>
        /// <param name="e">事件参数</param>
        public void FireOnGetConvertBusinessService(ConvertBusinessServiceEventArgs e)
        {
            foreach (IConvertPlugIn plugIn in this.PlugIns)
            {
                plugIn.OnGetConvertBusinessService(e);
            }
        }

        /// <summary>
        /// 获取转换业务服务后发生
        /// </summary>
        /// <param name="e">事件参数</param>
        public virtual void FireOnAfterConvertBusinessService(AfterConvertBusinessServiceEventArgs e)
        {
            // The only virtual Fire method, so a derived proxy can change how this one event is
            // dispatched while all the others keep the plain loop.
            foreach (IConvertPlugIn plugIn in this.PlugIns)
            {
                plugIn.OnAfterConvertBusinessService(e);
            }
        }
        /// <summary>
        /// 转换后事件
        /// </summary>
        /// <param name="e">事件参数</param>
        public void FireAfterConvert(AfterConvertEventArgs e)
        {
            foreach (IConvertPlugIn plugIn in this.PlugIns)
            {
                // Calls AfterConvert rather than an On-prefixed handler; otherwise the loop is the
                // same as in the other methods.
                plugIn.AfterConvert(e);
            }
        }

        /// <summary>
        /// 余量转换前事件
        /// </summary>
        /// <param name="e">事件参数</param>
        public void FireOnBeforeTailDiff(BeforeTailDiffEventArgs e)
        {
            foreach (var plugIn in this.PlugIns)
            {
                // With no plug-ins registered, this method and every other Fire method return
                // without doing anything.
                plugIn.OnBeforeTailDiff(e);
            }
        }

        /// <summary>
        /// 余量转换后事件
        /// </summary>
        /// <param name="e">事件参数</param>
        public void FireOnAfterTailDiff(AfterTailDiffEventArgs e)
        {
            foreach (var plugIn in this.PlugIns)
            {
                plugIn.OnAfterTailDiff(e);
            }
        }
    }
}
