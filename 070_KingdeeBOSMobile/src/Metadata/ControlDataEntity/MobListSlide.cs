/*
 * Serializable slide-action entity for mobile lists with a key, icon, side, click actions and a
 * caption that can come from the obsolete FName. FName and Caption read through each other, so
 * items that set only the plain name still show a caption.
 */
using System;
using System.Collections.Generic;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Core.Metadata.FormElement;
using Kingdee.BOS.Mobile.Metadata.ControlElement;

namespace Kingdee.BOS.Mobile.Metadata.ControlDataEntity
{
    /// <summary>
    /// 移动侧滑实体
    /// </summary>
    [Serializable]
    [DataEntityType]
    public class MobListSlide
    {
        /// <summary>
        /// 主健
        /// </summary>
        protected string id;
        [SimpleProperty(true)]
        public virtual string Id
        {
            get
            {
                id = string.IsNullOrEmpty(id) ? Guid.NewGuid().ToString() : id;
                return id;
            }
            set { id = value; }
        }

        /// <summary>
        /// 侧滑项唯一键
        /// </summary>
        [SimpleProperty]
        public string FKey { get; set; }

        /// <summary>
        /// Holds the plain name given to the FName setter; it is returned only while the caption is
        /// empty.
        /// </summary>
        private string _name = string.Empty;
        /// <summary>
        /// 废弃 侧滑项显示名
        /// </summary>
        [Obsolete]
        [SimpleProperty]
        public string FName
        {
            get
            {
                // A non-empty caption wins over the stored plain name.
                if (this._caption != null && this._caption.Count > 0)
                {
                    return this._caption.ToString();
                }
                return _name;
            }
            set
            {
                _name = value;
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
                if (this._caption == null)
                {
                    _caption = new LocaleValue();
                }
                //如果_caption值为空，则将fname设置到_caption上
                if (_caption.Count == 0 && !string.IsNullOrWhiteSpace(FName))
                {
                    // With FName set to Delete and an empty caption, FName returns Delete, so the
                    // caption becomes a LocaleValue of Delete and is stored, and later reads skip
                    // this step.
                    _caption = new LocaleValue(FName);
                }
                return this._caption;
            }
            set
            {
                this._caption = value;
            }

        }
        private LocaleValue _caption;

        /// <summary>
        /// 侧滑项图标
        /// </summary>
        [SimpleProperty]
        public String FIcon { get; set; }

        /// <summary>
        /// 侧滑显示类型
        /// </summary>
        [SimpleProperty]
        [System.ComponentModel.DefaultValue("left")]
        public string FType { get; set; }

        /// <summary>
        /// 侧滑项点击后执行动作（单动作） 废弃
        /// </summary>
        [Obsolete]
        [SimpleProperty]
        public string FClickActionsName
        {
            get; set;
        }

        /// <summary>
        ///侧滑项点击后执行动作
        /// </summary>
        [CollectionProperty]
        public List<FormBusinessService> FClickActions { get; set; }

        public MobListSlide()
        {
            // FType left matches its DefaultValue, and the actions and caption start non-null.
            this.FType = "left";
            this.FClickActions = new List<FormBusinessService>();
            this._caption = new LocaleValue();
        }
    }

}
