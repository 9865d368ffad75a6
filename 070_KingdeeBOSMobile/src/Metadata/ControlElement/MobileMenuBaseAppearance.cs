/*
 * Base class for mobile menu elements. It holds the menu entry list as a virtual collection
 * property that subclasses such as the layer menu override.
 */
using Kingdee.BOS.Core.Metadata.ControlElement;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Mobile.Metadata.ControlDataEntity.Menu;
using Kingdee.BOS.Orm.DataEntity;
using System;
using System.Collections.Generic;

namespace Kingdee.BOS.Mobile.Metadata.ControlElement
{
    ///Tab下的多个Menu对象
    [Serializable]
    public class MobileMenuBaseAppearance : ControlAppearance
    {
        /// <summary>
        /// Only a keyed constructor exists; derived classes supply the parameterless one.
        /// </summary>
        public MobileMenuBaseAppearance(string key) : base(key)
        {
 
        }
        /// <summary>
        /// 下拉菜单的数据信息集合
        /// </summary>
        [CollectionProperty]
        public virtual List<BaseTabMenu> TabMenuValue { get; set; }
    }
}
