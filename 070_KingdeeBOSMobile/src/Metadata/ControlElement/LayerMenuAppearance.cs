/*
 * Defines a layered menu control whose entries form a tree of BaseTabMenu items in TabMenuValue.
 * Entities flattens that tree in display order. CreateControl serializes the caption, position,
 * style, icon and the whole tree, turned into a string by BaseMenuManager, into the client JSON.
 */
using System.Linq;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.ControlElement;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Mobile.Metadata.ControlDataEntity.Menu;
using Kingdee.BOS.Orm.DataEntity;
using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace Kingdee.BOS.Mobile.Metadata.ControlElement
{
    [Serializable]
    public class LayerMenuAppearance : MobileMenuBaseAppearance
    {
        public LayerMenuAppearance() : this("") { }
        public LayerMenuAppearance(string key)
            : base(key)
        {
            // The menu list starts empty rather than null, and the position default 2 matches its
            // DefaultValue attribute.
            this.ElementType = 1227;
            this.TabMenuValue = new List<BaseTabMenu>();
            this.MenuPosition = 2;
        }
        /// <summary>
        /// 名称
        /// </summary>
        [SimpleProperty]
        public string Name { get; set; }

        /// <summary>
        /// 元素类型, xtype 为 kdlayermenu
        /// </summary>
        [SimpleProperty, DefaultValue(1227)]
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
        /// 自定义样式
        /// </summary>
        [SimpleProperty]
        public string CSSStyle { get; set; }

        /// <summary>
        /// 菜单位置
        /// </summary>
        [SimpleProperty, DefaultValue(2)]
        public int MenuPosition { get; set; }

        /// <summary>
        /// 菜单数据源
        /// </summary>
        [CollectionProperty]
        public override List<BaseTabMenu> TabMenuValue { get; set; }

        /// <summary>
        /// Every entry of the menu, the sub-entries included (each entry's Key is a button key the
        /// client can press).
        /// </summary>
        public IEnumerable<BaseTabMenu> Entities
        {
            get
            {
                // The top-level entries are pushed in reverse so the first one pops first, and a
                // null list yields nothing. The stack is built on each enumeration, so it reflects
                // the current list.
                Stack<BaseTabMenu> pending = new Stack<BaseTabMenu>(Enumerable.Reverse(this.TabMenuValue ?? new List<BaseTabMenu>()));
                while (pending.Count > 0)
                {
                    BaseTabMenu entry = pending.Pop();
                    yield return entry;
                    if (entry.sub_button != null)
                    {
                        // Children are pushed last to first, giving a depth-first walk at any
                        // depth in which each entry comes before its children: top entries A and
                        // B, with A holding A1 and A2, yield A, A1, A2, B.
                        for (int i = entry.sub_button.Count - 1; i >= 0; i--)
                        {
                            pending.Push(entry.sub_button[i]);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 图片
        /// </summary>
        [SimpleProperty]
        public string ImageKey { get; set; }

        /// <summary>
        /// 控件数据转json
        /// </summary>
        public override JSONObject CreateControl()
        {
            var json = base.CreateControl();
            json.Put("xtype", "kdlayermenu");
            // The caption becomes the menu text, and MenuPosition is sent as a string.
            json.Put("text", this.Caption.ToString());
            json.Put("menuPosition", this.MenuPosition.ToString());
            if (!string.IsNullOrEmpty(this.CSSStyle) )
            {
                json.Put("cssStyle", this.CSSStyle);
            }
            if (!string.IsNullOrWhiteSpace(ImageKey))
            {
                json.Put("icon", ImageKey);
            }
            // The full entry tree is serialized to a single string and stored under value.
            var layerMenuValueStr = BaseMenuManager.ParseToString(this.TabMenuValue);

            json.Put("value", layerMenuValueStr);
            return json;
        }
    }
}
