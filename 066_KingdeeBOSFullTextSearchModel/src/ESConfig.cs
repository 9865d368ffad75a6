using System;

namespace Kingdee.BOS.FullTextSearch.Model
{
    /// <summary>
    /// Server IP and port are stored as strings and are not checked here.
    /// </summary>
    [Serializable()]
    public class ESConfig
    {

        /// <summary>
        /// 配置ID
        /// </summary>
        public string FID { get; set; }

        /// <summary>
        /// ES服务器IP
        /// </summary>
        public string ServerIP { get; set; }

        /// <summary>
        /// ES服务器端口
        /// </summary>
        public string ServerPort { get; set; }

    }
}
