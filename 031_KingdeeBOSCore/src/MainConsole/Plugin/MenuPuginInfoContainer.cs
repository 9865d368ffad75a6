/*
 * Stores menu plugin info records keyed by plugin id under a Context. It can return a snapshot of
 * them as a KDDictionaryIgnoreCase.
 */
using Kingdee.BOS.DataCenterContainer;
using Kingdee.BOS.DataEntity;
using Kingdee.BOS.Util;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;

namespace Kingdee.BOS.Core.MainConsole.Plugin
{
    /// <summary>
    /// 菜单插件信息存储容器
    /// </summary>
    public class MenuPuginInfoContainer : DataCenterDictionaryContainer<MenuPuginInfo>
    {
        /// <summary>
        /// 获取菜单插件信息
        /// </summary>
        public KDDictionaryIgnoreCase<MenuPuginInfo> GetMenuPuginInfos(Context ctx)
        {
            ConcurrentDictionary<string, MenuPuginInfo> allPuginInfos = base.Get(ctx);
            if (ListUtils.IsEmpty(allPuginInfos))
            {
                return new KDDictionaryIgnoreCase<MenuPuginInfo>();
            }

            KDDictionaryIgnoreCase<MenuPuginInfo> ignoreCaseMenuPuginInfos = new KDDictionaryIgnoreCase<MenuPuginInfo>();

            // Keys are copied to a list first, so the loop walks a fixed snapshot, and TryGetValue
            // skips entries removed meanwhile.
            List<string> keys = allPuginInfos.Keys.ToList<string>();

            MenuPuginInfo tempPuginInfo;
            foreach (var key in keys)
            {
                // ContainsKey guards Add against keys the result dictionary already treats as
                // present under its own key comparison. Only the first enumerated entry for such a
                // key is kept.
                if (allPuginInfos.TryGetValue(key, out tempPuginInfo) && !ignoreCaseMenuPuginInfos.ContainsKey(key))
                {
                    ignoreCaseMenuPuginInfos.Add(key, tempPuginInfo);
                }
            }
            return ignoreCaseMenuPuginInfos;
        }
    }
}
