/*
 * Holds the settings for converting linked detail rows: whether the linked table is needed on
 * open, a list of conversion business services and a list of link entities. Both lists start
 * empty, the service list in the constructor and the entity list lazily on first get.
 */
using Kingdee.BOS.Core.Metadata.FormElement;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Util;
using System;
using System.Collections.Generic;

namespace Kingdee.BOS.Core.Metadata.EntityElement
{
    /// <summary>
    /// 联查明细行转换套转规则
    /// </summary>
    [System.Serializable]
    [DataEntityType()]
    public class LinkTableSet
    {
        /// <summary>
        /// 默认构造函数
        /// </summary>
        public LinkTableSet()
        {
            ConvertFormBusinessServices = new List<Kingdee.BOS.Core.Metadata.FormElement.FormBusinessService>();
        }

        private List<LinkEntity> _linkEntitys;
        /// <summary>
        /// Defaults to true and is changed only through the internal IsConvertTake property.
        /// </summary>
        private bool _isConvertTake = true;

        /// <summary>
        /// 单据打开时是否需要联查明细表
        /// </summary>
        [SimpleProperty()]
        public bool IsNeedLinkTable { get; set; }

        /// <summary>
        /// 转换关系集合
        /// </summary>
        [CollectionProperty()]
        public List<FormBusinessService> ConvertFormBusinessServices { get; set; }

        /// <summary>
        /// 联查实体集合
        /// </summary>
        [CollectionProperty()]
        public List<LinkEntity> LinkEntitys {
            get
            {
                // Lazy creation means this getter never returns null, even after the setter was
                // given null.
                if (_linkEntitys == null) {
                    _linkEntitys = new List<LinkEntity>();
                }
                return _linkEntitys;
            }
            set
            {
                _linkEntitys = value;
            }
        }

        /// <summary>
        /// 克隆，浅拷贝
        /// </summary>
        /// <returns></returns>
        public object Clone()
        {
            return ObjectUtils.CreateCopy(this);
        }

        internal bool IsConvertTake {
            get
            {
                return this._isConvertTake;
            }
            set { this._isConvertTake = value; }
        }
    }
}
