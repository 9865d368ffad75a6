/*
 * Collects reserve-link service plug-ins and passes each reserve event on to them. Callers
 * register plug-ins one at a time or as a list, then call the Fire method for the matching point:
 * before links are deleted, before they are saved, or before out-stock data is classified for a
 * pick list. Each Fire method walks the list in registration order and hands the same argument
 * object to every plug-in, so later plug-ins see any change an earlier one made to it.
 */
using IxbeNo.Core.MFG.PLN.Reserved.PlugIn.Args;
using System.Collections.Generic;

namespace IxbeNo.Core.MFG.PLN.Reserved.PlugIn
{
    /// <summary>
    /// 预留关系服务插件代理
    /// <remarks>用于触发具体插件的实现逻辑</remarks>
    /// </summary>
    public class ReserveLinkPlugInProxy
    {
        /// <summary>
        /// Created empty in the constructor and never replaced, so it is never null; duplicates are
        /// allowed, and a plug-in registered twice runs twice per event.
        /// </summary>
        private List<IReservekServicePlugIn> plugIns;
        /// <summary>
        /// 插件集合
        /// </summary>
        protected List<IReservekServicePlugIn> PlugIns
        {
            get
            {
                return plugIns;
            }
        }

        /// <summary>
        /// 构造
        /// </summary>
        public ReserveLinkPlugInProxy()
        {
            this.plugIns = new List<IReservekServicePlugIn>();
        }

        /// <summary>
        /// 注册插件
        /// </summary>
        /// <param name="list"></param>
        public void RegisterPlugIns(List<IReservekServicePlugIn> list)
        {
            this.plugIns.AddRange(list);
        }

        /// <summary>
        /// 注册一个插件
        /// </summary>
        /// <param name="plugIn"></param>
        public void RegisterPlugIn(IReservekServicePlugIn plugIn)
        {
            this.PlugIns.Add(plugIn);
        }

        /// <summary>
        /// 删除预留前(仅预留列表会触发)
        /// </summary>
        /// <param name="e"></param>
        public void FireBeforeDeleteLinks(ReserveLinkDeleteEvenArgs e)
        {
            // An exception from one plug-in ends the loop, so the plug-ins after it are not
            // called.
            foreach (IReservekServicePlugIn pl in this.PlugIns)
            {
                pl.BeforeDeleteLinks(e);
            }
        }

        /// <summary>
        /// 保存预留前
        /// </summary>
        /// <param name="e"></param>
        public void FireBeforeSaveLinks(ReserveLinkSaveEvenArgs e)
        {
            foreach (IReservekServicePlugIn pl in this.PlugIns)
            {
                pl.BeforeSaveLinks(e);
            }
        }

        /// <summary>
        /// 生成拣货单时-数据整理前
        /// </summary>
        /// <param name="e"></param>
        public void FireBeforeOutStockDataClassify(ReserveLinkBeforeOutStockArgs e)
        {
            foreach (IReservekServicePlugIn pl in this.PlugIns)
            {
                pl.BeforeOutStockDataClassify(e);
            }
        }
    }
}
