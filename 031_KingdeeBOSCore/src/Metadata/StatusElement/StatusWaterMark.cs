/*
 * Watermark for a document status: StatusValue holds the status, StatusName is display text marked
 * DbIgnore, and ImageKey holds the key of an optional icon image.
 */
using System;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;

namespace Kingdee.BOS.Core.Metadata.StatusElement
{
    /// <summary>
    /// 水印模型
    /// </summary>
    [Serializable]
    [DataEntityType]
    public class StatusWaterMark
    {
        public StatusWaterMark()
        {

        }
        public StatusWaterMark(string statusValue, string statusName)
            : this()
        {
            StatusName = statusName;
            StatusValue = statusValue;
        }

        /// <summary>
        /// 状态值
        /// </summary>
        [SimpleProperty(true)]
        public String StatusValue { get; set; }

        [DbIgnore]
        public String StatusName { get; set; }

        /// <summary>
        /// 如在水印中有图标，这里保存图片主键
        /// </summary>
        [SimpleProperty]
        public String ImageKey { get; set; }
    }
}
