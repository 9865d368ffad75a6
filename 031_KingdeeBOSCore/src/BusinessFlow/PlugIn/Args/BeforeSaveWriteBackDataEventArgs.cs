/*
 * Holds the source business object and the source data set to be written back, both set by the
 * constructor. It also holds a save option that the constructor leaves null, so a caller must set
 * it separately when it is needed.
 */
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Orm;

namespace Kingdee.BOS.Core.BusinessFlow.PlugIn.Args
{
    public class BeforeSaveWriteBackDataEventArgs
    {
        public BeforeSaveWriteBackDataEventArgs(BusinessInfo sourceBusinessInfo, ExtendedDataEntitySet sourceDataEntitySet)
        {
            this.SourceBusinessInfo = sourceBusinessInfo;
            this.SourceDataEntitySet = sourceDataEntitySet;
        }
        /// <summary>
        /// 源单业务对象
        /// </summary>
        public BusinessInfo SourceBusinessInfo { get; set; }
        /// <summary>
        /// 源单要回写的数据
        /// </summary>
        public  ExtendedDataEntitySet SourceDataEntitySet { get; set; }
        /// <summary>
        /// 保存选项
        /// </summary>
        public OperateOption Option { get; set; }

    }
}
