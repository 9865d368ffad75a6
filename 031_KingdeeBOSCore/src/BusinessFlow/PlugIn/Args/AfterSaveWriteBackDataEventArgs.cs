/*
 * Event arguments that carry the source bill's metadata and the write-back data set after that
 * data has been saved. Both are set by the constructor and can be replaced later through their
 * public setters.
 */
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Orm.DataEntity;

namespace Kingdee.BOS.Core.BusinessFlow.PlugIn.Args
{
    /// <summary>
    /// AfterSaveWriteBackData 事件参数
    /// </summary>
    public class AfterSaveWriteBackDataEventArgs
    {
        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="sourceBusinessInfo">源单元数据</param>
        /// <param name="sourceDataEntitySet">源单回写数据</param>
        public AfterSaveWriteBackDataEventArgs(BusinessInfo sourceBusinessInfo, ExtendedDataEntitySet sourceDataEntitySet)
        {
            // Both references are stored as passed, with no null check.
            this.SourceBusinessInfo = sourceBusinessInfo;
            this.SourceDataEntitySet = sourceDataEntitySet;
        }

        /// <summary>
        /// 源单元数据
        /// </summary>
        public BusinessInfo SourceBusinessInfo { get; set; }

        /// <summary>
        /// 源单回写数据
        /// </summary>
        public ExtendedDataEntitySet SourceDataEntitySet { get; set; }
    }
}
