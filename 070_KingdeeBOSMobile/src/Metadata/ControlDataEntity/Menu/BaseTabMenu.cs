/*
 * Serializable mobile menu item with a self-generating Id, display properties, a multi-language
 * caption, click actions and nested sub-items; BaseMenuManager reads these to build the menu JSON.
 * The obsolete Value property is a single-language view of the same caption field.
 */
using System;
using System.Collections.Generic;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Core.Metadata.FormElement;

namespace Kingdee.BOS.Mobile.Metadata.ControlDataEntity.Menu
{
    /// <summary>
    /// 移动菜单项实体
    /// </summary>
    [Serializable]
    [DataEntityType]
    public class BaseTabMenu
    {
        private LocaleValue _caption;

        public BaseTabMenu()
        {
            // The collections and caption start non-null, so sub_button can be iterated without a
            // check.
            this.sub_button = new List<BaseTabMenu>();
            this._caption = new LocaleValue();
            this.ClickActions = new List<FormBusinessService>();
        }

        /// <summary>
        /// 主键
        /// </summary>
        protected string id;
        [SimpleProperty(true)]
        public virtual string Id
        {
            get
            {
                // The first read of a missing Id stores a new GUID, and later reads return it.
                id = string.IsNullOrEmpty(id) ? Guid.NewGuid().ToString() : id;
                return id;
            }
            set { id = value; }
        }

        /// <summary>
        /// 唯一键
        /// </summary>
        [SimpleProperty]
        public string Key { get; set; }

        /// <summary>
        /// 图标
        /// </summary>
        [SimpleProperty]
        public string Icon { get; set; }

        /// <summary>
        /// 文字颜色
        /// </summary>
        [SimpleProperty]
        public string TextColor { get; set; }

        /// <summary>
        /// 背景色
        /// </summary>
        [SimpleProperty]
        public string BackColor { get; set; }

        /// <summary>
        /// 提交时是否校验
        /// </summary>
        [SimpleProperty]
        public bool CommitValidation { get; set; }

        /// <summary>
        /// 菜单位置
        /// </summary>
        [SimpleProperty]
        public int MenuPosition { get; set; }

        /// <summary>
        /// 菜单项标题（单一语言）
        /// </summary>
        [Obsolete("已过时，请使用Caption属性；对Value赋值Caption多语言就变成单一语言了。")]
        [SimpleProperty]
        public string Value
        {
            get
            {
                // Returns the caption text, or an empty string when _caption is null.
                string value = this._caption == null ? string.Empty : this._caption.ToString();
                return value;
            }
            set
            {
                // A new single-language LocaleValue replaces the whole caption, so setting Value
                // after Caption drops every other language.
                this._caption = new LocaleValue(value);
            }
        }

        /// <summary>
        /// 菜单项标题,支持多语言
        /// </summary>
        [SimpleProperty]
        public LocaleValue Caption
        {
            get
            {
                // Caption never returns null: a null field is replaced with an empty LocaleValue,
                // which is kept.
                if (this._caption == null)
                {
                    _caption = new LocaleValue();
                }
                if (_caption.Count == 0 && !string.IsNullOrWhiteSpace(Value))
                {
                    _caption = new LocaleValue(Value);
                }
                return this._caption;
            }
            set
            {
                this._caption = value;
            }
        }

        /// <summary>
        /// 菜单类型
        /// </summary>
        [SimpleProperty]
        public string Type { get; set; }

        /// <summary>
        /// 菜单项点击后要执行的动作
        /// </summary>
        [CollectionProperty]
        public List<FormBusinessService> ClickActions { get; set; }

        /// <summary>
        /// 子菜单
        /// </summary>
        [CollectionProperty]
        public List<BaseTabMenu> sub_button { get; set; }
    }
}
