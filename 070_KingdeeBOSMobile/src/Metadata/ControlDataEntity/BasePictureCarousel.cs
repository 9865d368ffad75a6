/*
 * Serializable data entity for one picture-carousel item, holding a key and an image path, with an
 * Id that generates itself on first read.
 */
using System;
using Kingdee.BOS.Core.Metadata.FormElement;
using Kingdee.BOS.Mobile.Metadata.ControlElement;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.JSON;

namespace Kingdee.BOS.Mobile.Metadata.ControlDataEntity
{
    /// <summary>
    /// 基础图片轮播
    /// </summary>
    [Serializable]
    [DataEntityType]
    public class BasePictureCarousel
    {
        public BasePictureCarousel() { }

        /// <summary>
        /// 主键
        /// </summary>
        protected string id;
        [SimpleProperty(true)]
        public virtual string Id
        {
            get
            {
                // A null or empty id is replaced by a new GUID and stored, so later reads return
                // the same value until the setter changes it.
                this.id = String.IsNullOrEmpty(id) ? Guid.NewGuid().ToString() : id;
                return id;
            }
            set { id = value; }
        }

        [SimpleProperty]
        public String Key { get; set; }

        /// <summary>
        /// 轮播图片路径
        /// </summary>
        [SimpleProperty]
        public String Image { get; set; }
    }
}
