using System;

namespace Kingdee.BOS.BusinessEntity.CloudHealthCenter
{
    /// <summary>
    /// Result holds an int, and BussMessage is text beside the inherited Message. [Serializable] is
    /// not inherited, so this type has no such mark of its own.
    /// </summary>
    public class TestResultInfo : ResultInfo<int>
    {
        public string BussMessage { get; set; }
    }

    /// <summary>
    /// 上传插件信息对象
    /// </summary>
    [Serializable]
    public class UploadPluginInfo
    {
        /// <summary>
        /// 主键
        /// </summary>
        public string ID { get; set; }
        /// <summary>
        /// 插件Code
        /// </summary>
        public string NUMBER { get; set; }
        /// <summary>
        /// 插件FullName
        /// </summary>
        public string CLASSTYPE { get; set; }
        /// <summary>
        /// 插件创建时间
        /// </summary>
        public DateTime CREATETIME { get; set; }
    }
}
