/*
 * Keeps one RqViewParam per list view in the view's concurrent session and makes sure the view has
 * the related-query list plug-in attached. GetViewRqInfo reads the session without locking, and
 * only on a miss locks the view, checks again, stores a new instance if needed and calls
 * RegistPlugIn. RegistPlugIn adds the plug-in only when no attached plug-in's string form matches
 * the configured type name.
 */
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.List;
using Kingdee.BOS.Core.List.PlugIn;
using Kingdee.BOS.Util;
using System;
using System.Linq;

namespace Kingdee.BOS.Core.Objects.RelatedQuery
{
    public class RqViewParam
    {
        /// <summary>
        /// Assembly-qualified type name used both to create the plug-in and to detect it by
        /// comparing it with each attached plug-in's ToString result.
        /// </summary>
        private static readonly string RqListPlugInName = 
            "Kingdee.BOS.Business.Bill.Operation.RelatedQuery.RqListPlugIn, Kingdee.BOS.Business.Bill";

        public DateTime? LastRequestTime;
        public string PageId;
        public bool EnableBatch;

        /// <summary>
        /// Private, so instances come only from GetViewRqInfo and are stored in the session.
        /// </summary>
        private RqViewParam() 
        {

        }

        public static RqViewParam GetViewRqInfo(IListView listView)
        {
            if (listView == null)
            {
                return null;
            }
            object rVal;
            // Fast path: an existing instance is returned without taking the lock or checking the
            // plug-in again.
            if (listView.ConcurrentSession.TryGetValue("RelatedQueryViewParam", out rVal))
            {
                var result = rVal as RqViewParam;
                if (result != null)
                {
                    return result;
                }
            }
            // Locking the view object serializes creation among callers of this method on the same
            // view.
            lock (listView)
            {
                RqViewParam rqInfo;
                if (listView.ConcurrentSession.TryGetValue("RelatedQueryViewParam", out rVal))
                {
                    rqInfo = rVal as RqViewParam;
                    // A session entry under this key that is not an RqViewParam is overwritten
                    // with a new instance.
                    if (rqInfo == null)
                    {
                        RqViewParam tmpRqInfo = new RqViewParam();
                        listView.ConcurrentSession.AddOrUpdate("RelatedQueryViewParam", tmpRqInfo,
                            (k, v) => { return tmpRqInfo; });
                        rqInfo = tmpRqInfo;

                    }
                }
                else
                {
                    rqInfo = new RqViewParam();
                    listView.ConcurrentSession.AddOrUpdate("RelatedQueryViewParam", rqInfo,
                        (k, v) => { return v; });
                }
                // Runs on every locked path, including when the second check found a stored
                // instance.
                RegistPlugIn(listView);
                return rqInfo;
            }
        }

        private static void RegistPlugIn(IListView listView)
        {
            // 获取界面视图插件容器
            DynamicFormViewPlugInProxy proxy = listView.GetService<DynamicFormViewPlugInProxy>();
            // 判断当前界面是否挂载了相关联查插件
            if (!proxy.PlugIns.Any(x => x.ToString() == RqListPlugInName))
            {
                // 悬挂联查插件
                AbstractListPlugIn plugin = TypesContainer.CreateInstance<AbstractListPlugIn>(RqListPlugInName);
                listView.RegisterPlugIn(plugin);
            }
        }

    }
}
