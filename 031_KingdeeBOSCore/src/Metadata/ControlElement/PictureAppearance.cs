/*
 * Describes a picture control built on the container appearance, with settings for stretching,
 * click zoom, a badge, tooltips, border radius and uploads. The constructor sets element type
 * 1021, badge off, badge position 3 and an empty badge text. CreateControl writes only the
 * optional settings that differ from their unset state into the control JSON. The size limit and
 * the upload settings are always written.
 */
using Kingdee.BOS.JSON;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Util;
using System;
using System.ComponentModel;
namespace Kingdee.BOS.Core.Metadata.ControlElement
{
    [Serializable]
    public class PictureAppearance : ContainerAppearance
    {
        public PictureAppearance():this("")
        { }

        /// <summary>
        /// BadgeDefaultText gets an empty LocaleValue here, so the serialization check and the
        /// string cast in CreateControl find an object.
        /// </summary>
        public PictureAppearance(string key):base(key)
        {
            this.ElementType = 1021;
            this.ShowBadge = false;
            this.BadgeType = 3;
            this.BadgeDefaultText = new LocaleValue();
            this.DisabledPostBack = false;
        }


        /// <summary>
        /// 元素类型
        /// </summary>
        [SimpleProperty, DefaultValue(1021)]
        public override int ElementType
        {
            get => base.ElementType;
            set => base.ElementType = value;
        }

        /// <summary>
        /// 图片展现方式
        /// </summary>
        [SimpleProperty]
        public int IsStretched { get; set; }

        /// <summary>
        /// 是否可点击缩放
        /// </summary>
        [SimpleProperty, DefaultValue(false)]
        public bool ClickZoom { get; set; }

        /// <summary>
        /// 是否显示角标
        /// </summary>
        [SimpleProperty, DefaultValue(false)]
        public bool ShowBadge { get; set; }

        /// <summary>
        /// 角标背景色
        /// </summary>
        [SimpleProperty]
        public string BadgeBackColor { get; set; }

        /// <summary>
        /// 角标默认值
        /// </summary>
        [SimpleProperty]
        public LocaleValue BadgeDefaultText { get; set; }

        /// <summary>
        /// This follows the .NET ShouldSerialize naming pattern for BadgeDefaultText. It returns
        /// false for empty text, so the text is stored only when it has content.
        /// </summary>
        private bool ShouldSerializeBadgeDefaultText()
        {
            if (this.BadgeDefaultText.IsEmpty())
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// 角标位置
        /// </summary>
        [SimpleProperty,DefaultValue(3)]
        public int BadgeType { get; set; }

        /// <summary>
        /// 是否禁用所有事件
        /// </summary>
        [SimpleProperty, DefaultValue(false)]
        public bool DisabledPostBack { get; set; }

        /// <summary>
        /// 图片的数据Key
        /// </summary>
        [SimpleProperty]
        public string ImageKey { get; set; }


        /// <summary>
        /// 悬停提示
        /// </summary>
        [SimpleProperty,DefaultValue(null)]
        public LocaleValue Tips { get; set; }

        /// <summary>
        /// 是否允许上传
        /// </summary>
        [SimpleProperty]
        public int CanUpload { get; set; }

        /// <summary>
        /// 上传类型
        /// </summary>
        [SimpleProperty]
        public int UploadType { get; set; }

        /// <summary>
        /// 允许自动上传
        /// </summary>
        [SimpleProperty]
        public int CanAutoUpload { get; set; }

        /// <summary>
        /// 允许最大值
        /// </summary>
        [SimpleProperty]
        public int MaxSize { get; set; }

        /// <summary>
        /// 允许圆角
        /// </summary>
        [SimpleProperty]
        public string BorderRadius { get; set; }


        public override JSONObject CreateControl()
        {
            // The base call comes from ContainerAppearance, which puts panel as the xtype. The
            // next line puts xtype again with kdpicture.
            JSONObject controlJSON = base.CreateControl();
            controlJSON.Put("xtype", "kdpicture");
            controlJSON.Put("border", false);
            controlJSON.Put("maxsize", this.MaxSize);
            if (!string.IsNullOrEmpty(this.ImageKey))
            {
                // The fixed base path is sent only together with an ImageKey, so a control without
                // an image key carries neither entry.
                controlJSON.Put("ImageKeyBasePath", "images/silverlight/default/toolbar");
                controlJSON.Put("ImageKey", this.ImageKey);
            }
            // Only positive values are sent, so 0, or any negative value, leaves isStretched out.
            if (this.IsStretched > 0)
            {
                controlJSON.Put("isStretched", this.IsStretched);
            }
            if (this.ClickZoom)
            {
                controlJSON.Put("isShowZoom", true);
            }
            if (this.ShowBadge)
            {
                controlJSON.Put("isShowBadge", true);
            }
            if (!string.IsNullOrEmpty(this.BadgeBackColor))
            {
                controlJSON.Put("badgeBackColor", this.BadgeBackColor);
            }
            // The LocaleValue is cast to a string for the empty test. The value that is put comes
            // from ToString.
            if (!string.IsNullOrEmpty((string)this.BadgeDefaultText))
            {
                controlJSON.Put("badgeDefaultText", this.BadgeDefaultText.ToString());
            }
            // Position 3 is the default and is left out, and so is any value below 0. For example,
            // 0, 1, 2 or 4 are sent as badgeShowType, while -1 and 3 are not.
            if (this.BadgeType > -1 && this.BadgeType != 3)
            {
                controlJSON.Put("badgeShowType", this.BadgeType);
            }
            if (this.DisabledPostBack) controlJSON.Put("disabledPostBack", true);

            // Tips is tested as a string, so tips made only of whitespace add no tooltip.
            if (!string.IsNullOrWhiteSpace(this.Tips))
            {
                controlJSON.Put("tooltip", this.Tips.ToString());
            }
            if (!StringUtils.IsEmpty(BorderRadius))
            {
                controlJSON.Put("borderRadius", this.BorderRadius); 
            }
            // The three upload settings are written even when they are 0, so the client always
            // gets a value for each.
            controlJSON.Put("canupload", this.CanUpload);
            controlJSON.Put("uploadtype", this.UploadType);
            controlJSON.Put("canAutoUpload", this.CanAutoUpload);
            return controlJSON;
        }
    }
}
