/*
 * Wraps a typed data payload in a ThirdSysResultDataBase result.
 */
namespace Kingdee.BOS.BusinessEntity.ThirdSystem
{
    public class ThirdSysResultData<T> : ThirdSysResultDataBase
    {
        /// <summary>
        /// A new result starts with success, an empty message and errorCode 0.
        /// </summary>
        public ThirdSysResultData()
        {
            success = true;
            message = string.Empty;
        }

        public T data { get; set; }
    }
}
