/*
 * Keeps at most one remind setting per InfoType, in a dictionary keyed by that integer, and lets
 * callers look settings up by a MessageCenterInfoCenterType value. Lookups cast the enum to int,
 * so a setting is found only when its InfoType equals the numeric value of the enum member.
 * Enumeration yields the stored settings in the dictionary's order.
 */
using Kingdee.BOS.BusinessEntity.MessageCenter;
using System.Collections.Generic;

namespace Kingdee.BOS.MessageCenter.Model
{
    /// <summary>
    /// 信息中心提醒设置集
    /// </summary>
    public class InfoCenterRemindSettingCollection:IEnumerable<InfoCenterRemindSetting>
    {
        private Dictionary<int, InfoCenterRemindSetting> _items;

        /// <summary>
        /// 初始化信息中心类别集
        /// </summary>
        public InfoCenterRemindSettingCollection()
        {
            this._items = new Dictionary<int, InfoCenterRemindSetting>();
        }

        /// <summary>
        /// 尝试添加信息中心类别实例，如果存在相同类别的不添加.
        /// </summary>
        /// <returns>添加成功返回true，如果不成功返回false</returns>
        public bool TryAdd(InfoCenterRemindSetting infoCenterRemindSetting)
        {
            // A null setting is refused with false instead of throwing.
            if (infoCenterRemindSetting == null)
            {
                return false;
            }
            InfoCenterRemindSetting temp = null;
            // If the InfoType is already taken, the stored setting is kept and the new one is
            // dropped; the caller learns this only from the false result.
            if(!this._items.TryGetValue(infoCenterRemindSetting.InfoType,out temp))
            {
               this._items.Add(infoCenterRemindSetting.InfoType, infoCenterRemindSetting);
                return true;
            }
            return false;
        }

        /// <summary>
        /// 尝试根据信息中心类别设置获取实例
        /// </summary>
        /// <param name="messageCenterInfoCenterType">消息中心类别</param>
        /// <param name="infoCenterRemindSetting">输出参数为InfoCenterRemindSetting类型，存储类别实例</param>
        /// <returns>如果获取到实例返回true，如果未获取到实例返回false</returns>
        public bool TryGet(MessageCenterInfoCenterType messageCenterInfoCenterType, out InfoCenterRemindSetting infoCenterRemindSetting)
        {
            InfoCenterRemindSetting temp = null;
            if (_items.TryGetValue((int)messageCenterInfoCenterType, out temp))
            {
                infoCenterRemindSetting = temp;
                return true;
            }
            infoCenterRemindSetting = null;
            return false;
        }

        /// <summary>
        ///  尝试根据信息中心类别设置获取实例
        /// </summary>
        /// <param name="messageCenterInfoCenterType">消息中心类别</param>
        /// <returns>获取类别设置实例</returns>
        public InfoCenterRemindSetting Get(MessageCenterInfoCenterType messageCenterInfoCenterType)
        {
            InfoCenterRemindSetting temp = null;
            // Get does not throw for a missing type; it returns null, which is what TryGet sets on
            // a miss.
            this.TryGet(messageCenterInfoCenterType, out temp);
            return temp;
        }

        /// <summary>
        /// 遍历消息中心类别设置集合.
        /// </summary>
        public IEnumerator<InfoCenterRemindSetting> GetEnumerator()
        {
            foreach (var item in _items)
            {
                yield return item.Value;
            }
        }

        /// <summary>
        /// The non-generic enumerator yields the same values in the same order as the generic one.
        /// </summary>
        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            foreach (var item in _items)
            {
                yield return item.Value;
            }
        }
    }
}
