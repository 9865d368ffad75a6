/*
 * A result envelope for API calls. XTResultData<T> starts out successful with an empty message,
 * and SetErrorMessage switches it to failure and returns the same instance. XTCardResultData<T>
 * always wraps its payload in a new XTCardData. Its own SetErrorMessage overload takes a card
 * error enum and stores it as an int.
 */
using System;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using Newtonsoft.Json;
using Kingdee.BOS.Util;

namespace Kingdee.BOS.BusinessEntity.VelvaLia
{
    #region API返回结果类XTResultData

    /// <summary>
    /// API返回结果类
    /// </summary>
    public class XTResultDataBase
    {
        public bool success { get; set; }

        public int errorCode { get; set; }

        public string message { get; set; }
    }

    public class XTResultData<T> : XTResultDataBase
    {
        public XTResultData()
        {
            // A new result starts successful, with message set to an empty string rather than
            // null.
            success = true;
            message = string.Empty;
        }

        /// <summary>
        /// 云之家待办API返回类
        /// </summary>
        public T data { get; set; }

        /// <summary>
        /// 设置错误信息
        /// </summary>
        /// <param name="msg"></param>
        /// <param name="code"></param>
        /// <param name="requestData"></param>
        /// <param name="ex"></param>
        /// <returns></returns>
        public XTResultData<T> SetErrorMessage(string msg, int code, object requestData = null, Exception ex = null)
        {
            this.success = false;
            this.errorCode = code;
            this.message = msg;
            // Returning this lets a caller write return result.SetErrorMessage(...) in one step.
            return this;
        }
    }

    #endregion
}

namespace Kingdee.BOS.BusinessEntity.VelvaLia.Crad
{
    #region 云之家卡片和待办API返回类

    /// <summary>
    /// 云之家卡片和待办API返回类
    /// </summary>
    public class XTCardResultData<T> : XTResultData<XTCardData<T>>
    {
        public XTCardResultData()
        {
            // data is never null after construction. XTCardData's constructor marks the card as
            // read and not expired, sets version to "1.0" and stamps the current time in
            // milliseconds.
            data = new XTCardData<T>();
            data.cardData = default(T);
        }

        public XTCardResultData(T cardData)
        {
            data = new XTCardData<T>();
            data.cardData = cardData;
        }

        /// <summary>
        /// An overload, not an override, because the code parameter type differs. It returns the
        /// card result type, so chained calls keep that type.
        /// </summary>
        public XTCardResultData<T> SetErrorMessage(string msg, XTCardApiErrCode code, object requestData = null, Exception ex = null)
        {
            this.success = false;
            this.errorCode = (int)code;
            this.message = msg;
            return this;
        }
    }
    #endregion
}
