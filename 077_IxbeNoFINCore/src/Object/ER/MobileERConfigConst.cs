/*
 * Holds fixed GUID-string keys. MobileERConfigConst identifies the top-level mobile settings, and
 * MobERAIConfigConst identifies the fields inside the voice robot configuration. The first three
 * MobileERConfigConst keys differ only in their last character, so a typo there selects another
 * setting and raises no error.
 */
using System;

namespace IxbeNo.FIN.Core.Object.ER
{
    public class MobileERConfigConst
    {
        public const string AutoDraft = "3A761533-6F11-4C48-84C9-461F4B6C8FE7";

        public const string EnableAI = "3A761533-6F11-4C48-84C9-461F4B6C8FE8";

        public const string AIConfig = "3A761533-6F11-4C48-84C9-461F4B6C8FE9";

        public const string HideBankList = "624D5CB8-101D-43A1-A7B8-2B57AFBE1626";
    }
    /// <summary>
    /// Each value here is assigned as a detail Id in MobERVoiceRobotConfig.GetMobERAIConfig.
    /// </summary>
    public class MobERAIConfigConst
    {
        /// <summary>
        /// 默认组织
        /// </summary>
        public const string OrgId = "289365B0-D96D-4104-B08B-2186408F76C7";

        /// <summary>
        /// 默认费用类型
        /// </summary>
        public const string ExpenseId = "FE41B5D5-A378-43C2-86FF-0DD187C467D9";

        /// <summary>
        /// 借款策略
        /// </summary>
        public const string BorrowStrategyId = "F0A2CEAD-69B3-4BC5-AE89-8E10D825F117";

        /// <summary>
        /// 默认结算方式
        /// </summary>
        public const string BorrowTypeId = "92AB6A7D-99E6-4333-9CC8-D77F01980004";

        /// <summary>
        /// 默认银行账户
        /// </summary>
        public const string BankInfoId = "4C6B3A5B-2AF9-4EA2-89B6-2779C13199CA";
    }
}
