using System;

namespace Kingdee.BOS.Mobile.DataEnties
{
    /// <summary>
    /// Errcode and Errmsg carry the code and text of an error result.
    /// </summary>
    [Serializable]
    public class MobileResponse
    {
        /// <summary>
        /// 错误码
        /// </summary>
        public long Errcode { get; set; }

        /// <summary>
        /// 错误信息
        /// </summary>
        public string Errmsg { get; set; }
    }
}
