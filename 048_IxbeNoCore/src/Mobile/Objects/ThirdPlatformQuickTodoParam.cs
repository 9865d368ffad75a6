/*
 * Parameters for a third-party quick to-do request: enterprise and app ids, user open id, business
 * ids, a nonce and a timestamp.
 */
using System.Collections.Generic;

namespace IxbeNo.Core.Mobile.Objects
{
    /// <summary>
    /// 企业微信（目前）待办参数 
    /// </summary>
    public class ThirdPlatformQuickTodoParam
    {
        public string Eid { get; set; }
        public string AppId { get; set; }
        public string OpenId { get; set; }
        public List<string> BizIds { get; set; }
        public string Nonce { get; set; }
        public long Timestamp { get; set; }
    }
}
