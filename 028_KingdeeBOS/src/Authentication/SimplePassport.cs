/*
 * A plain serializable carrier with four string properties and no logic. Every property stays null
 * until it is set.
 */
using System;

namespace Kingdee.BOS.Authentication
{
    /// <summary>
    /// 第三方系统简单通行证：数据中心、用户与应用（应用ID及密钥），由证书加密传递，凭它登录
    /// </summary>
    [Serializable]
    public class SimplePassport
    {
        public string DbId { get; set; }

        public string UserName { get; set; }

        public string AppId { get; set; }

        public string AppSecret { get; set; }
    }
}
