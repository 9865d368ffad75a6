using Kingdee.BOS.Resource;
using System.Collections.Generic;

namespace IxbeNo.Core.Mobile.Objects
{
    /// <summary>
    /// 标准应用
    /// </summary>
    public class StandardApp
    {
        /// <summary>
        /// 应用Id
        /// </summary>
        public string AppId { get; set; }

        /// <summary>
        /// 应用名称
        /// </summary>
        public string AppName { get; set; }

        /// <summary>
        /// 表单FormId
        /// </summary>
        public string FormId { get; set; }

        /// <summary>
        /// 表单Type
        /// </summary>
        public string FormType { get; set; }

        /// <summary>
        /// 标准应用
        /// </summary>
		public static List<StandardApp> Apps = new List<StandardApp>()
		{
		    new StandardApp{AppId = "10694",AppName = ResManager.LoadKDString("移动销售", "002405030037080",SubSystemType.BOS,new object[0]),FormId="Sal_NewMobileConsole",FormType="mobileform"},
			new StandardApp{AppId = "10803",AppName = ResManager.LoadKDString("移动采购", "002405000005303",SubSystemType.BOS,new object[0]),FormId="Pur_MobPurIndex",FormType="mobile"},
			new StandardApp{AppId = "10728",AppName = ResManager.LoadKDString("掌上报销", "002405000005304",SubSystemType.BOS,new object[0]),FormId="ER_MBReimb_HomePage",FormType="mobile"},
			new StandardApp{AppId = "10681",AppName = ResManager.LoadKDString("业务审批", "002405030037083",SubSystemType.BOS,new object[0]),FormId="MOB_WFTodoList",FormType="mobilelist"},
			new StandardApp{AppId = "10983",AppName = ResManager.LoadKDString("星空Live", "002405000023427",SubSystemType.BOS,new object[0]),FormId="LIVE_MobHomePage",FormType="mobile"},
			new StandardApp{AppId = "10702",AppName = ResManager.LoadKDString("库存查询", "002405000023428",SubSystemType.BOS,new object[0]),FormId="~/LightApps/SCM/NewSaleWorkBench/StockQueryList.html",FormType="mobileurl"},
			new StandardApp{AppId = "10758",AppName = ResManager.LoadKDString("阿米巴经营", "002405000023429",SubSystemType.BOS,new object[0]),FormId="~/KDMobile/AmoebaReport/index.html",FormType="mobileurl"},
			new StandardApp{AppId = "10295",AppName = ResManager.LoadKDString("供应商协同", "002405000005309",SubSystemType.BOS,new object[0]),FormId="SCP_MobIndex",FormType="mobile"},
			new StandardApp{AppId = "10703",AppName = ResManager.LoadKDString("销售分析", "002405000023431",SubSystemType.BOS,new object[0]),FormId="KD_Sal_MobileBusinessAnalysis",FormType="mobileform"},
			new StandardApp{AppId = "10701",AppName = ResManager.LoadKDString("业务监控", "002405000005294",SubSystemType.BOS,new object[0]),FormId="~/lightapps/bas/warn/WarnLightAppMsg.html",FormType="mobileurl"},
			new StandardApp{AppId = "10697",AppName = ResManager.LoadKDString("掌上资金", "002405030037073",SubSystemType.BOS,new object[0]),FormId="CN_MobFundConsole",FormType="mobileform"},
			new StandardApp{AppId = "10691",AppName = ResManager.LoadKDString("掌上应收", "002405000023417",SubSystemType.BOS,new object[0]),FormId="AR_RevHandMoblie",FormType="mobileform"},
			new StandardApp{AppId = "10498",AppName = ResManager.LoadKDString("掌上工厂", "002405000005297",SubSystemType.BOS,new object[0]),FormId="SFC_MobileShopQueryConsole",FormType="mobileform"},
			new StandardApp{AppId = "10877",AppName = ResManager.LoadKDString("餐饮_移动订货", "002405030037076",SubSystemType.BOS,new object[0]),FormId="KCY_MobileApplyGoods",FormType="mobileform"},
			new StandardApp{AppId = "10971",AppName = ResManager.LoadKDString("餐饮_移动订货PLUS", "002405000023420",SubSystemType.BOS,new object[0]),FormId="KCY_MobileApplyGoods",FormType="mobileform"},
			new StandardApp{AppId = "10679",AppName = ResManager.LoadKDString("轻分析", "002405000005300",SubSystemType.BOS,new object[0]),FormId="BOS_LightAnalysisMobile",FormType="mobileform"},
			new StandardApp{AppId = "11005",AppName = ResManager.LoadKDString("人人资产", "002405000005301",SubSystemType.BOS,new object[0]),FormId="FA_MOBILEPERSONALASSETINDEX",FormType="mobile"},
			new StandardApp{AppId = "10700",AppName = ResManager.LoadKDString("动态密码", "002405000007154",SubSystemType.BOS,new object[0]),FormId="~/LightApps/BAS/dynamicpwd/dynamicpwd.html",FormType="mobileurl"},
			new StandardApp{AppId = "11023",AppName = ResManager.LoadKDString("星空云消息", "002405000007155",SubSystemType.BOS,new object[0]),FormId="Mob_MessageCenter",FormType="mobile"},
			new StandardApp{AppId = "11091",AppName = ResManager.LoadKDString("招标快讯", "002405000009551",SubSystemType.K3,new object[0]),FormId="DI_MobBidding",FormType="mobileform"}
		};
	}
}
