/*
 * Describes a picture carousel control that holds a designer-edited list of carousel entries.
 * CreateControl adds the type "kdpicturecarousel" and a value array built by ParseToString.
 * ParseToString maps each entry, in list order, to an object with its key and image.
 */
using System.ComponentModel;
using Kingdee.BOS.Core.Metadata;
using System.Collections.Generic;
using Kingdee.BOS.Mobile.Metadata.ControlDataEntity;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Orm.DataEntity;
using System;
using Kingdee.BOS.Core.Metadata.ControlElement;

namespace Kingdee.BOS.Mobile.Metadata.ControlElement
{
    /// <summary>
    /// 图片轮播外观
    /// </summary>
    [Serializable]
    public class PictureCarouselAppearance : ControlAppearance
    {
        public PictureCarouselAppearance() : this("") { }
        public PictureCarouselAppearance(string key) : base(key)
        {
            ElementType = (int)MobileMetaType.Carousel;
            // The list is created empty here. Until entries are added, CreateControl sends an
            // empty value array.
            PictureCarousel = new List<BasePictureCarousel>();
        }
        /// <summary>
        /// 元素类型
        /// </summary>
        [SimpleProperty]
        [DefaultValue((int)MobileMetaType.Carousel)]
        public override int ElementType
        {
            get { return base.ElementType; }
            set { base.ElementType = value; }
        }
        /// <summary>
        /// 图片轮播队列
        /// </summary>
        [CollectionProperty]
        public List<BasePictureCarousel> PictureCarousel { get; set; }

        #region 创建控件
        public override JSONObject CreateControl()
        {
            JSONObject json = base.CreateControl();
            json.Put("xtype", "kdpicturecarousel");
            // The value is a JSON array of entry objects, not a string.
            json.Put("value", this.ParseToString());
            return json;
        }
        #endregion 创建控件
        #region 内部私有方法
        /// <summary>
        /// 将图片链接数组转换为JSON数组
        /// </summary>
        /// <returns></returns>
        private JSONArray ParseToString()
        {
            // Each entry becomes an object with "key" and "image". For example, two entries
            // produce a two-element array in the same order. The entries are read from
            // PictureCarousel as it stands when the method is called.
            JSONArray value = new JSONArray();
            for (int i = 0; i < PictureCarousel.Count; i++)
            {
                BasePictureCarousel Carousel = PictureCarousel[i];
                JSONObject jsonObject = new JSONObject();
                jsonObject.Add("key", Carousel.Key);
                jsonObject.Add("image", Carousel.Image);
                value.Add(jsonObject);
            }
            return value;
        }
        #endregion
    }
}
