using System.Collections.Generic;

namespace Kingdee.BOS.Core.NotePrint
{
    public class UserParaInfo
    {
        /// <summary>
        /// FormId
        /// </summary>
        public string FormId;
        /// <summary>
        /// 当前用户Id
        /// </summary>
        public long CurUserId;
    }
    public class UserParaSaveInfo : UserParaInfo
    {
        /// <summary>
        /// 保存内容
        /// </summary>
        public string ParaSetting;
        /// <summary>
        /// 复制给Ids
        /// </summary>
        public List<long> UserIdList;

        public SaveUserOption UserOption;

        public string OperationKey;
    }
}
