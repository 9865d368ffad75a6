/*
 * Carries an AppId and a LoginAgain flag, which is kept as a string rather than a bool.
 */
namespace Kingdee.BOS.BusinessEntity.ThirdSystem.SimplePassport
{
    public class SimplePassportInfo

    {
        public string AppId { get; set; }
        /// <summary>
        /// 是否重新登录
        /// </summary>
        public string LoginAgain { get; set; }
    }
}
