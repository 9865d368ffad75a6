/*
 * Holds the settings for the trial feature: a cache region name, client credentials and two
 * gateway URLs. ClientId and ClientSecret call EncryptConfigurationUtils.GetValue each time they
 * are read. The two URL fields are built once, when the class is first initialized.
 */
using Kingdee.BOS.Configuation.EncryptConfiguration;

namespace Kingdee.BOS.Core.Objects.Const
{
    public static class ApplyTrialConst
    {
        #region 缓存Key
        /// <summary>
        /// 当前试用单据状态的缓存Key
        /// </summary>
        public const string StatusCatcheRegion = "Kingdee.BOS.Business.PlugIn.ModelApplyTrialPlugIn";
        #endregion

        #region 配置信息

        /// <summary>
        /// clientId
        /// </summary>
        public static string ClientId => EncryptConfigurationUtils.GetValue("BAS_TRIAL_SERVICE_CLIENTID");
        /// <summary>
        /// clientSecret
        /// </summary>
        public static string ClientSecret => EncryptConfigurationUtils.GetValue("BAS_TRIAL_SERVICE_CLIENTSECRET");
        /// <summary>
        /// 售后体验平台对应的开通高级功能产品接口
        /// </summary>
        public static string AddModuleUrl = $"{KDConfiguration.Current.IAlleTraGateWays}OnlineOrderAddModule/Add";
        
        /// <summary>
        /// 售后体验平台对应的云筑管家官网的对应页面
        /// </summary>
        public static string PracticeCenterUrl = $"{KDConfiguration.Current.IAlleTraGateWays}Product/PracticeCenter";
        #endregion


    }
}
