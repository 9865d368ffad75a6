/*
 * Gathers the settings a client needs to join the SignalR hub. Each new instance reads the hub URL
 * and name from SignalRUtils, takes the data centre id from the context, and holds an organisation
 * id and a group key. The group key falls back to "DBId-OrgId" when none was set, and
 * ParseByGroupKey turns such a key back into a new parameter object.
 */
#region Usings

using Kingdee.BOS;
using Kingdee.BOS.Util;
using System;

#endregion Usings

namespace IxbeNo.Core.MFG.SFS.SignalR
{
    /// <summary>
    /// 连接SignalR服务端的参数
    /// </summary>
    public class SignalRConnectParam
    {
        /// <summary>
        /// 安装的Hub的地址
        /// </summary>
        public string HubUrl { get => hubUrl; set => hubUrl = value; }

        /// <summary>
        /// 服务端SignalRHub Class的名称
        /// </summary>
        public string HubName { get => hubName; set => hubName = value; }

        /// <summary>
        /// 数据中心ID
        /// </summary>
        public string DBId { get; set; }

        /// <summary>
        /// 组织ID
        /// </summary>
        public long OrgId { get; set; }

        /// <summary>
        /// 群组Key
        /// </summary>
        public string GroupKey
        {
            get
            {
                // An explicitly set key is returned as is; otherwise DBId "A" with OrgId 100 gives
                // "A-100".
                if (this.groupKey.IsNullOrEmptyOrWhiteSpace())
                {
                    return string.Format("{0}-{1}", DBId, OrgId);
                }

                return this.groupKey;
            }
            set => this.groupKey = value;
        }

        public SignalRConnectParam(Context ctx)
        {
            this.DBId = ctx.DBId;
        }

        /// <summary>
        /// 解析GroupKey
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="key"></param>
        /// <returns></returns>
        public SignalRConnectParam ParseByGroupKey(Context ctx, string key)
        {
            SignalRConnectParam param = null;
            // Splits on every hyphen, so a DBId that contains a hyphen gives more than two parts
            // and the method returns null. A non-numeric second part makes Convert.ToInt64 throw.
            // The current instance is never changed.
            string[] keys = key.Split(new char[] { '-' });
            if (!ListUtils.IsEmpty(keys) && keys.Length == 2)
            {
                param = new SignalRConnectParam(ctx);
                param.DBId = keys[0];
                param.OrgId = Convert.ToInt64(keys[1]);
            }

            return param;
        }

        private string hubUrl = SignalRUtils.GetHubUrl();

        private string hubName = SignalRUtils.GetHubName();

        private string groupKey = string.Empty;
    }
}
