/*
 * Serializable result envelope with a success flag, message, extra text and error code;
 * ResultInfo<T> adds a typed Result. The parameterless constructors leave Successful false.
 */
using System;

namespace Kingdee.BOS.BusinessEntity
{
    /// <summary>
    /// 结果信息
    /// </summary>
    [Serializable]
    public class ResultInfo
    {
        public ResultInfo()
        {
            

        }
        /// <summary>
        /// success defaults to true, so passing only a message builds a success result.
        /// </summary>
        public ResultInfo(string message, bool success = true)
        {
            Message = message;
            Successful = success;
        }
        public bool Successful { get; set; }

        public string Message { get; set; }

        public string ExtraInformation { get; set; }

        public int ErrorCode { get; set; }

        /// <summary>
        /// Marks failure in one step: it sets ErrorCode and Message and forces Successful to false.
        /// </summary>
        public void SetFaltures(int errcode, string message)
        {
            this.ErrorCode = errcode;
            this.Successful = false;
            this.Message = message;
        }
    }


    /// <summary>
    /// 结果信息
    /// </summary>
    /// <typeparam name="T"></typeparam>
    [Serializable]
    public class ResultInfo<T>:ResultInfo
    {
        public ResultInfo()
        {
        }

        public ResultInfo(string message,T ret, bool success = true):base(message,success)
        {
            Result = ret;
        }


        public T Result { get; set; }
    }
}
