namespace Kingdee.BOS.Core.VelvaLia
{
    /// <summary>
    /// 云之家集成信息：云服务地址与团队应用密钥
    /// </summary>
    public class VelvaLiaInfo
    {
        public string CloudServiceHost { get; set; }

        public VelvaLiaTeamInfo teamInfo { get; set; }

        /// <summary>各类密钥（含单点登录）</summary>
        public Kingdee.BOS.BusinessEntity.VelvaLia.QUAVOVANKeyInfo KeyInfo { get; set; }
    }
}
