/*
 * Stores at most one InfoCenterSetting per InfoType, keyed by that integer, and finds settings by
 * a MessageCenterInfoCenterType value. Because a lookup casts the enum to int, a setting matches
 * only when its InfoType equals the enum member's numeric value. Iteration returns the stored
 * settings in dictionary order.
 */
using Kingdee.BOS.BusinessEntity.MessageCenter;
using Kingdee.BOS.BusinessEntity.MessageCenter.Setting;
using System.Collections.Generic;



namespace Kingdee.BOS.MessageCenter.Model
{
    /// <summary>
    /// 信息中心类别集
    /// </summary>
    public class InfoCenterSettingCollection:IEnumerable<InfoCenterSetting>
    {
        private Dictionary<int, InfoCenterSetting> _items;

        /// <summary>
        /// 初始化信息中心类别集
        /// </summary>
        public InfoCenterSettingCollection()
        {
            this._items = new Dictionary<int, InfoCenterSetting>();
        }

        /// <summary>
        /// 尝试添加信息中心类别实例，如果存在相同类别的不添加.
        /// </summary>
        /// <returns>添加成功返回true，如果不成功返回false</returns>
        public bool TryAdd(InfoCenterSetting infoCenterSetting)
        {
            // A null argument returns false rather than throwing.
            if (infoCenterSetting == null)
            {
                return false;
            }
            InfoCenterSetting temp = null;
            // When a setting with the same InfoType is already present, it stays and the new one
            // is discarded, and the method reports this by returning false.
            if(!this._items.TryGetValue(infoCenterSetting.InfoType,out temp))
            {
               this._items.Add(infoCenterSetting.InfoType, infoCenterSetting);
                return true;
            }
            return false;
        }

        /// <summary>
        /// 尝试根据信息中心类别设置获取实例
        /// </summary>
        /// <param name="messageCenterInfoCenterType">消息中心类别</param>
        /// <param name="infoCenterSetting">输出参数为InfoCenterSetting类型，存储类别实例</param>
        /// <returns>如果获取到实例返回true，如果未获取到实例返回false</returns>
        public bool TryGet(MessageCenterInfoCenterType messageCenterInfoCenterType, out InfoCenterSetting infoCenterSetting)
        {
            InfoCenterSetting temp = null;
            if (_items.TryGetValue((int)messageCenterInfoCenterType, out temp))
            {
                infoCenterSetting = temp;
                return true;
            }
            infoCenterSetting = null;
            return false;
        }

        /// <summary>
        ///  尝试根据信息中心类别设置获取实例
        /// </summary>
        /// <param name="messageCenterInfoCenterType">消息中心类别</param>
        /// <returns>获取类别设置实例</returns>
        public InfoCenterSetting Get(MessageCenterInfoCenterType messageCenterInfoCenterType)
        {
            InfoCenterSetting temp = null;
            // A missing type gives null instead of an exception, because TryGet sets its out value
            // to null on a miss.
            this.TryGet(messageCenterInfoCenterType, out temp);
            return temp;
        }

        /// <summary>
        /// 遍历消息中心类别设置集合.
        /// </summary>
        public IEnumerator<InfoCenterSetting> GetEnumerator()
        {
            foreach (var item in _items)
            {
                yield return item.Value;
            }
        }

        /// <summary>
        /// Yields the same values, in the same order, as the generic GetEnumerator.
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
