/*
 * Holds the outcome of a licence check. The pass flag and the message can only be set through the
 * two static factories. Module name, module id and the not-bought flag are public and are filled
 * in by callers afterwards.
 */
namespace Kingdee.BOS.Licence
{
    public class VerifyResultInfo
    {
        /// <summary>
        /// 授权是否通过
        /// </summary>
        public  bool Sucessful
        {
            get;
            // The private setter means the pass flag stays whatever the factory that built the
            // instance chose.
            private set;
        }
        /// <summary>
        /// 未通过的原因
        /// </summary>
        public  string Message
        {
            get;
            private set;
        }
        /// <summary>
        /// 模块名称
        /// </summary>
        public string ModulName { get; set; }
        /// <summary>
        /// 模块ID
        /// </summary>
        public string ModulId { get; set; }
        /// <summary>
        /// 是否未购买
        /// </summary>
        public bool IsNotBuy { get; set; }

        /// <summary>
        /// A passing result also carries a message, which is stored exactly as given.
        /// </summary>
        public  static VerifyResultInfo CreateSuccessfulResult(string message)
        {
            return new VerifyResultInfo
            {
                Sucessful = true,
                Message = message

            };
        }

        /// <summary>
        /// 授权未成功时构造的实体
        /// </summary>
        /// <param name="message"></param>
        /// <returns></returns>
        public  static VerifyResultInfo CreateUnsuccessfulResult(string message)
        {
            // Only the message separates one failing result from another; the module fields stay
            // at their defaults until a caller sets them.
            return new VerifyResultInfo
            {
                Sucessful = false,
                Message = message
            };
        }
    }
}
