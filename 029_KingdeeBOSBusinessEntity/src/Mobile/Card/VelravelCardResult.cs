/*
 * Defines the JSON reply for a card request: a success flag, error code and message, plus a data
 * wrapper carrying visibility flags and the card payload. The JsonProperty attributes set the
 * lower-camel field names used on the wire. A new result starts as a success with a non-null Data,
 * and SetErrorMessage turns it into a failure in place.
 */
using System;
using Newtonsoft.Json;

namespace Kingdee.BOS.BusinessEntity.Mobile.Card
{
    [Serializable]
    public class VelravelCardResultDataBase
    {
        [JsonProperty("success")]
        public bool Success { get; set; }

        [JsonProperty("errorCode")]
        public int ErrorCode { get; set; }

        [JsonProperty("message")]
        public string Message { get; set; }
    }


    [Serializable]
    public class VelravelCardResultData<T> : VelravelCardResultDataBase
    {
        /// <summary>
        /// A fresh result reports success with an empty message and ErrorCode 0. Data is already
        /// created, so callers can set Data.CardData without a null check.
        /// </summary>
        public VelravelCardResultData()
        {
            Success = true;
            Message = string.Empty;
            Data = new VelravelCardData<T>();
        }


        [JsonProperty("data")]
        public VelravelCardData<T> Data { get; set; }

        /// <summary>
        /// Sets Success to false and stores the enum cast to int along with the message. It returns
        /// the same instance so calls can be chained, and Data is left as it was.
        /// </summary>
        public VelravelCardResultData<T> SetErrorMessage(string msg, VelravelCardApiErrCode code, Exception ex = null)
        {
            Success = false;
            ErrorCode = (int)code;
            Message = msg;
            return this;
        }
        /// <summary>
        /// Same as the enum overload, but the numeric code is stored as given.
        /// </summary>
        public VelravelCardResultData<T> SetErrorMessage(string msg, int code, Exception ex = null)
        {
            Success = false;
            ErrorCode = code;
            Message = msg;
            return this;
        }

    }

    [Serializable]
    public class VelravelCardData<T>
    {
        /// <summary>
        /// By default the card reports that it has data and is visible with values shown, and
        /// CardData stays at default(T) until it is assigned.
        /// </summary>
        public VelravelCardData()
        {
            HadData = true;
            Visible = true;
            HideValue = false;
        }

        [JsonProperty("hadData")]
        public bool HadData { get; set; }

        [JsonProperty("visible")]
        public bool Visible { get; set; }

        [JsonProperty("hideValue")]
        public bool HideValue { get; set; }

        [JsonProperty("cardData")]
        public T CardData { get; set; }

    }

}
