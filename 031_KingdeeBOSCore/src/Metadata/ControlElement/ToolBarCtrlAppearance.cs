/*
 * Describes a toolbar control in a form layout. It holds a bar-data menu, builds a client JSON
 * control with the toolbar xtype, and decides whether the control counts as locked. CreateControl
 * starts from the base control object and embeds only the first top-level bar item. IsLocked has
 * its own rule for view status and defers to the base for every other status.
 */
using System;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Core.Metadata.BarElement;
using System.Linq;
using System.ComponentModel;

namespace Kingdee.BOS.Core.Metadata.ControlElement
{
    /// <summary>
    /// 工具栏控件外观
    /// </summary>
    [Serializable]
    public class ToolBarCtrlAppearance : ControlAppearance, IMenuSurport
    {
        public ToolBarCtrlAppearance() : this("") { }

        /// <summary>
        /// 通过指定的Key创建控件外观的实例
        /// </summary>
        /// <param name="key">外观的标识</param>
        public ToolBarCtrlAppearance(string key) : base(key)
        {
            this.ElementType = 1028;
        }

        [SimpleProperty]
        [DefaultValue(1028)]
        public override int ElementType
        {
            get
            {
                return base.ElementType;
            }
            set
            {
                base.ElementType = value;
            }
        }

        /// <summary>
        /// 工具栏的菜单管理器
        /// </summary>
        /// <value>工具栏的菜单管理器</value>
        [ComplexProperty]
        public BarDataManager Menu
        {
            get;
            set;
        }

        /// <summary>
        /// 为当前的外观对象创建客户端的对象，ToolBarCtrlAppearance特殊处理（不要直接修改此方法）
        /// </summary>
        /// <returns></returns>
        public override JSONObject CreateControl()
        {
            JSONObject jsonObject = base.CreateControl();
            // Only the first top-level bar item is serialized under "bardata". Any further
            // top-level items are not sent, and with no menu or no items the key is left out.
            if(Menu != null && Menu.TopLevelBarItems.Count > 0){
                var menuItem = Menu.TopLevelBarItems[0];
                JSONObject bardataObj = menuItem.CreateWebControl();
                jsonObject.Put("bardata",bardataObj);
            }

            // This is put after the base call, so it is the last value written for xtype.
            jsonObject.Put("xtype", "kdtoolbar");

            return jsonObject;

        }

        public override bool IsLocked(OperationStatus operationStatus)
        {
            if (operationStatus == OperationStatus.VIEW)
            {
                if (this.Menu != null)
                {
                    bool hasDisplayMenu = true;
                    // In view status the toolbar counts as locked unless at least one of its
                    // ToolBar-typed items is enabled for that status. With no such items it stays
                    // locked.
                    var ts = this.Menu.BarItems.Where<Metadata.BarElement.BarItem>(p => p is Metadata.BarElement.ToolBar);
                    foreach (var item in ts)
                    {
                        if (item.IsEnable(operationStatus))
                        {
                            hasDisplayMenu = false;
                            break;
                        }
                    }
                    return hasDisplayMenu;
                }
                // A toolbar without a menu is not locked in view status.
                return false;
            }
            else
            {
                return base.IsLocked(operationStatus);
            }
        }
    }
}
