/*
 * Keeps an ordered list of archiving plugins and raises each archiving stage on every registered
 * plugin, in the order they were registered. Each Fire method passes the same args object to all
 * plugins, so later plugins see changes made by earlier ones. Only FireBeginBackData can stop
 * early: once a plugin sets Cancel, the remaining plugins are skipped. An exception thrown by a
 * plugin propagates and ends the loop.
 */
using Kingdee.BOS.Core.Objects.BackData.Args;
using System.Collections.Generic;

namespace Kingdee.BOS.Core.Objects.BackData
{
    public class BackDataPlugInProxy
    {
        /// <summary>
        /// The list is created in the constructor and only ever appended to, so it is never null.
        /// </summary>
        private List<AbstractBackDataPlugIn> plugIns;
        protected List<AbstractBackDataPlugIn> PlugIns 
        {  
            get 
            {
                return plugIns;
            }
        }

        public BackDataPlugInProxy()
        {
            this.plugIns = new List<AbstractBackDataPlugIn>();
        }

        /// <summary>
        /// 注册插件
        /// </summary>
        /// <param name="list">插件类</param>
        public void RegisterPlugIns(List<AbstractBackDataPlugIn> list)
        {
            // AddRange throws ArgumentNullException if list is null.
            this.plugIns.AddRange(list);
        }
        /// <summary>
        /// 注册插件
        /// </summary>
        /// <param name="plugIn">插件类</param>
        public void RegisterPlugIn(AbstractBackDataPlugIn plugIn)
        {
            this.PlugIns.Add(plugIn);
        }

        /// <summary>
        /// 归档条件校验事件
        /// </summary>
        /// <param name="args">EnableTaskCheckArgs</param>
        public void FireEnableTaskCheck(EnableTaskCheckArgs args)
        {
            // Check items added by one plugin stay visible to the plugins after it.
            foreach (AbstractBackDataPlugIn plugIn in this.PlugIns)
            {
                plugIn.EnableTaskCheck(args);
            }
        }

        /// <summary>
        /// 归档开始
        /// </summary>
        /// <param name="args"></param>
        public void FireBeginBackData(BeginBackDataEventArgs args)
        {
            foreach (AbstractBackDataPlugIn plugIn in this.PlugIns)
            {
                plugIn.BeginBackData(args);
                // Cancel is checked after each plugin runs, so the current plugin always runs even
                // if Cancel was already true on entry.
                if (args.Cancel)
                {
                    break;
                }
            }
        }

        /// <summary>
        /// 一批归档开始前触发
        /// </summary>
        /// <param name="args"></param>
        public void FireBeforeBatchBackData(BeforeBatchBackDataEventArgs args)
        {
            // There is no cancel check here, so every plugin is called.
            foreach (AbstractBackDataPlugIn plugIn in this.PlugIns)
            {
                plugIn.BeforeBatchBackData(args);
            }
        }

        /// <summary>
        /// 归档成功触发
        /// </summary>
        /// <param name="args"></param>
        public void FireAfterBatchBackData(AfterBatchBackDataEventArgs args)
        {
            foreach (AbstractBackDataPlugIn plugIn in this.PlugIns)
            {
                plugIn.AfterBatchBackData(args);
            }
        }

        /// <summary>
        /// 归档结束触发
        /// </summary>
        /// <param name="args"></param>
        public void FireEndBackData(EndBackDataEventArgs args)
        {
            foreach (AbstractBackDataPlugIn plugIn in this.PlugIns)
            {
                plugIn.EndBackData(args);
            }
        }

        /// <summary>
        /// 指定单据的数据反归档之前触发
        /// </summary>
        /// <param name="args"></param>
        public void FireBeforePartRecoverData(BackDataPartRecoverArgs args)
        {
            foreach (AbstractBackDataPlugIn plugIn in this.PlugIns)
            {
                plugIn.BeforePartRecoverData(args);
            }
        }
    }
}
