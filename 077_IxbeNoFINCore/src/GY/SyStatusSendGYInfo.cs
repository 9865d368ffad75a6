/*
 * Send payload for a status sync: the constructor passes appkeys, methods and sessionkeys to the
 * SendGYInfo base and stores the remaining arguments in the public fields.
 */
namespace IxbeNo.FIN.Core.GY
{
    /// <summary>
    /// 同步状态的发送信息
    /// </summary>
    public class SyStatusSendGYInfo : SendGYInfo
    {
        public string[] ids;
        public int status;
        public string memo;
        public string opertor;
        public string operate_date;

        /// <summary>
        /// Assigns idList by reference, so later changes to the caller's array show through ids.
        /// </summary>
        public SyStatusSendGYInfo(string[] idList, int statue, string memos, string opertors, string operate_dates, string appkeys, string methods, string sessionkeys)
            : base(appkeys, methods, sessionkeys)
        {
            ids = idList;
            status = statue;
            memo = memos;
            opertor = opertors;
            operate_date = operate_dates;
        }
    }
}
