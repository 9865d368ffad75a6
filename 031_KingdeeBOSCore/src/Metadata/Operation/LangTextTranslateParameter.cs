/*
 * Operation parameter for localized text translation. It names the business object, an optional
 * child object, a connecting entry and a filter key, and holds any custom service plug-ins. The
 * constructor starts with no object id and an empty plug-in list, so callers can add to
 * ServicePlugins without a null check. Only ObjectId and ServicePlugins carry ORM property
 * attributes.
 */
using System;
using System.Collections.Generic;

using Kingdee.BOS.Util;
using Kingdee.BOS.Serialization;
using Kingdee.BOS.Core.Metadata.FormElement;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;

namespace Kingdee.BOS.Core.Metadata.Operation
{
    /// <summary>
    /// 本地化文本翻译参数
    /// </summary>
    [Serializable]
    [DataEntityType]
    public class LangTextTranslateParameter : OperationParameter
    {
        public LangTextTranslateParameter()
        {
            this.ObjectId = null;
            this.ServicePlugins = new List<PlugIn>();
        }

        /// <summary>
        /// 业务对象ID
        /// </summary>
        [SimpleProperty]
        public string ObjectId { get; set; }

        /// <summary>
        /// 自定义服务插件
        /// </summary>
        [CollectionProperty]
        public List<PlugIn> ServicePlugins { get; set; }

        /// <summary>
        /// 连接关键字
        /// </summary>
        public string ConnectEntry { get; set; }

        /// <summary>
        /// 子对象业务对象ID
        /// </summary>
        public string ChildObjectId { get; set; }

        /// <summary>
        /// 过滤
        /// </summary>
        public string FilterKey { get; set; }
    }
}
