/*
 * Serializable grid item for mobile lists with a key, a multi-language caption, an icon, click
 * actions and badge settings. Read-only FName and BadgeName expose the caption and badge text as
 * plain strings. GridItem is the same entity under another name for the older grid editor.
 */
using System;
using System.Collections.Generic;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.JSON;
using System.Xml.Serialization;
using Kingdee.BOS.Serialization;
using System.ComponentModel;
using Kingdee.BOS.Mobile.Metadata.EnitiyElement;
using Kingdee.BOS.Mobile.Metadata.ControlElement;
using Kingdee.BOS.Mobile.Metadata.ControlDataEntity.Menu;

namespace Kingdee.BOS.Mobile.Metadata.ControlDataEntity
{
    /// <summary>
    /// 移动 列表 宫格栏位 宫格项 实体
    /// </summary>
    [Serializable]
    [DataEntityType]
    public class MobListGrid
    {
        public MobListGrid()
        {
            // Caption and action list start non-null, and BadgeType 3 matches its DefaultValue
            // attribute, so a new item equals its declared defaults.
            this._caption = new LocaleValue();
            this.FClickActions = new List<Core.Metadata.FormElement.FormBusinessService>();
            this.BadgeType = 3;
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
                // A null or empty id is replaced by a new GUID and stored, so the key stays stable
                // across reads.
                this.id = String.IsNullOrEmpty(id) ? Guid.NewGuid().ToString() : id;
                return id;
            }
            set { id = value; }
        }

        /// <summary>
        /// 唯一键
        /// </summary>
        [SimpleProperty]
        public String FKey { get; set; }

        private LocaleValue _caption;

        /// <summary>
        /// 宫格项名称
        /// </summary>
        [SimpleProperty]
        public LocaleValue FCaption
        {
            get
            {
                // Never returns null: a null field becomes an empty LocaleValue, which is then
                // stored.
                if (this._caption == null)
                {
                    _caption = new LocaleValue();
                }
                return this._caption;
            }
            set
            {
                this._caption = value;
            }

        }

        /// <summary>
        /// 显示名
        /// </summary>
        [SimpleProperty]
        public string FName
        {
            get
            {
                // Read-only: a null or empty caption gives an empty string, otherwise the caption
                // text.
                if (this._caption != null && this._caption.Count > 0)
                {
                    return this._caption.ToString();
                }
                return string.Empty;
            }
        }

        /// <summary>
        /// 图标
        /// </summary>
        [SimpleProperty]
        public String FIcon { get; set; }

        /// <summary>
        /// 宫格项点击后要执行的动作
        /// </summary>
        [CollectionProperty]
        public List<Core.Metadata.FormElement.FormBusinessService> FClickActions { get; set; }

        /// <summary>
        /// 宫格项点击后要执行的动作（单动作） 废弃
        /// </summary>
        [SimpleProperty]
        public string FClickActionsName
        {
            get
            {
                // Only the first action's Description is reported, cast to string; a null or empty
                // list gives an empty string, and further actions are ignored.
                if (FClickActions!= null && FClickActions.Count > 0)
                {
                    return (string)((FClickActions[0]).Description);
                }

                return "";
            }
        }

        /// <summary>
        /// 是否显示徽标
        /// </summary>
        [SimpleProperty]
        [DefaultValue(false)]
        public bool ShowBadge { get; set; }

        /// <summary>
        /// 徽标背景色
        /// </summary>
        [SimpleProperty]
        public string BadgeBackColor { get; set; }


        /// <summary>
        /// Null until first read or set; BadgeDefaultText creates it on demand, while BadgeName
        /// checks for null itself and so never creates it.
        /// </summary>
        private LocaleValue _badgeDefaultText = null;

        /// <summary>
        /// 徽标默认文本
        /// </summary>
        [SimpleProperty]
        public LocaleValue BadgeDefaultText
        {
            get
            {
                if (_badgeDefaultText == null)
                {
                    _badgeDefaultText = new LocaleValue();
                }
                return _badgeDefaultText;
            }
            set
            {
                _badgeDefaultText = value;
            }
        }

        /// <summary>
        /// 徽标字符
        /// </summary>
        [SimpleProperty]
        public string BadgeName
        {
            get
            {
                // Empty string unless the badge text has at least one entry.
                if (_badgeDefaultText != null && _badgeDefaultText.Count > 0)
                {
                    return _badgeDefaultText.ToString();
                }
                return string.Empty;
            }
        }

        /// <summary>
        /// 徽标类型
        /// </summary>
        [SimpleProperty]
        [DefaultValue(3)]
        public int BadgeType { get; set; }

    }

    /// <summary>
    /// 老的宫格项编辑使用的实体
    /// </summary>
    [Serializable]
    [DataEntityType]
    public class GridItem : MobListGrid
    {
        /// <summary>
        /// Adds nothing, and the base constructor still sets the caption, the actions and BadgeType
        /// 3.
        /// </summary>
        public GridItem()
        {

        }
    }
}
