/*
 * Holds the constant strings shared by the supply-chain light apps, all as const members with no
 * state or logic. They include system-parameter names for messaging and supplier-cloud settings,
 * and GUID-formatted configuration and cache keys grouped by workbench prefix (XSGZT/XSGTZ,
 * PURMOBV2, SALEMOBV5). There is also a material image folder written as a relative path with
 * backslash separators. A redirect URL template takes eight positional slots, {0} to {7}, for
 * composite formatting such as string.Format. Each value is copied into referencing assemblies at
 * compile time, so edits here take effect there only after those assemblies are rebuilt.
 */
using Kingdee.BOS;
using Kingdee.BOS.Authentication;
using Kingdee.BOS.ServiceHelper;

namespace IxbeNo.Core.SCM.Mobile
{
    /// <summary>
    /// SCM轻应用的常量定义 
    /// </summary>
    public static class SCMMobConst
    {

        /// <summary>
        /// Lowercase GUID text, unlike most of the keys further down, which are uppercase. The
        /// string is used exactly as written, so its letter case is part of the value.
        /// </summary>
        public const string BUSINESSBULLETINURGENCY = "34f2d6f1-a53d-4097-ad94-b9c5db7ca40d";

        /// <summary>
        /// In the same lowercase format as the entry above. The two values differ, and neither is
        /// repeated anywhere else in this class.
        /// </summary>
        public const string INQUIRYRESULT = "3d9bfefd-0c78-4116-8948-915790a20b2e";

        #region 参数

        /// <summary>
        /// 云之家-ID
        /// </summary>
        public const string PARAM_SCPYZJID = "QUAVOVANId";
        /// <summary>
        /// 云之家-名称
        /// </summary>
        public const string PARAM_SCPYZJNAME = "QUAVOVANName";
        /// <summary>
        /// 云之家-Secret
        /// </summary>
        public const string PARAM_SCPYZJSECRET = "QUAVOVANSecret";

        /// <summary>
        /// 云之家-账号编码
        /// </summary>
        public const string PARAM_SCPYZJACCNUMBER = "QUAVOVANAccNumber";
        /// <summary>
        /// 云之家-账号Key
        /// </summary>
        public const string PARAM_SCPYZJACCKEY = "QUAVOVANAccKey";
        /// <summary>
        /// 微信-公众账号
        /// </summary>
        public const string PARAM_SCPWXPUBLICACC = "WXPublicAcc";
        /// <summary>
        /// 微信-Agent-ID
        /// </summary>
        public const string PARAM_SCPWXAGENTID = "WXAgentId";

        /// <summary>
        /// 微信-Agent
        /// </summary>
        public const string PARAM_SCPWXAGENT = "WXAgent";

        /// <summary>
        /// 供应商云-启用
        /// </summary>
        public const string PARAM_SCPENABLEMOBSRM = "EnableMobSRM";

        /// <summary>
        /// 云之家 企业微信的推送
        /// </summary>
        public const string PARAM_SCPENABLEPUSH = "EnablePush";


        #endregion

        #region 供应商云-云之家的AppID（旧的应用用 供应商云-微信 的AppID）

        /// <summary>
        /// AppId
        /// </summary>
        public const string GYSXTYZJ_AppId = "YOUR_APP_ID";

        /// <summary>
        /// 供应商云平台公众账号
        /// </summary>
        public const string GYSXTYZJ_PublicAccount = "YOUR_PUBLIC_ACCOUNT";

        /// <summary>
        /// 公众账号密匙key
        /// </summary>
        public const string GYSXTYZJ_PublicAccountKey = "YOUR_PUBLIC_ACCOUNT_KEY";

        /// <summary>
        /// 预注册账户:用于新架构预加载表单时F7选择
        /// </summary>
        public const string GYSXTPREUSER = "lightAppSrmDemo";

        #endregion

        /// <summary>
        /// Kept outside the regions, in uppercase GUID format. YDXD_NEEDRECADVANCE on the following
        /// entry is the only other constant with this prefix.
        /// </summary>
        public const string YDXD_ADDCARTDIRECTLY = "E8F2CB82-B280-4E51-851C-D6F877D3BD43";

        /// <summary>
        /// Distinct from YDXD_ADDCARTDIRECTLY and from every other GUID string in the class.
        /// </summary>
        public const string YDXD_NEEDRECADVANCE = "53C1020B-1371-44D0-B86B-6DAC09E9CD66";

        #region 列表配置键

        /// <summary>
        /// 销售工作台-热门机构列表配置键
        /// </summary>
        public const string XSGZT_HISTORYORGLIST = "33CAAAB9-3462-414E-8F99-1D8E9CE04F6F";
        /// <summary>
        /// 销售工作台-机器人接待的客户 配置项ID-缓存时单个方案多个缓存
        /// </summary>
        public const string XSGZT_ROBOTORGLIST = "CE8DD1C8-FA5A-4A0A-931A-B875C7CDDDF2";

        /// <summary>
        /// 销售工作台-机器人统计最近5天的库存,存储配置项ID-缓存时单个方案多个缓存
        /// </summary>
        public const string XSGZT_ROBOTINVLAST = "63AE658A-7E3E-4038-99C7-27AA29E00883";

        /// <summary>
        /// 销售工作台-热门组织列表项ID
        /// </summary>
        public const string XSGZT_HISTORYSALORG = "4DEC86B1-2CB6-46C0-A122-4BDB6EBD7C4B";

        /// <summary>
        /// 销售工作台-可用价目表ID配置
        /// </summary>
        public const string XSGZT_PRICELISTID = "7B143CF4-3009-486B-9E49-6A3C10349F5A";

        /// <summary>
        /// 销售工作台-机器人报价单临时缓存
        /// </summary>
        public const string XSGZT_TEMPBUSINESSINFO = "2FA47D84-C40A-4C07-B61C-205D0AB9362D";

        /// <summary>
        /// 销售工作台-物料分类包含下级的标记
        /// </summary>
        public const string XSGTZ_CONTAINLOWERGROUP = "6FA8F547-F8A6-4C2F-AAF0-82C8E8E31CBE";


        /// <summary>
        /// 销售工作台-物料图片存放绝对物理路径：站点根目录/LightApps/SCM/Images/Temp_Material/当前用户账号/**.jpg
        /// </summary>
        public const string XSGTZ_MATERIALPICPATH = @"LightApps\SCM\Images\Temp_Material";

        /// <summary>
        /// 历史狗仔队客户配置
        /// </summary>
        public const string XSGTZ_HISCUSTOMERCONFIG = "6A06D167-287A-49A2-8353-33DA9C44FC2B";
        /// <summary>
        /// 狗仔队历史客户存储
        /// </summary>
        public const string XSGTZ_HISSALEORDERCONFIG = "CB913BB4-A234-404E-945A-162021A07363";
        /// <summary>
        /// 销售工作台狗仔队存储reg
        /// </summary>
        public const string XSGTZ_TEMPREGION = "21079A28-9FE7-4F79-9FC7-CE6378CFDE7D";

        /// <summary>
        /// 销售工作台狗仔队权重配置
        /// </summary>
        public const string XSGZT_ROBOTWEIGHTS = "509A4C0E-CF98-AFE7-11E8-528D55A8CF6F";

        /// <summary>
        /// 订单的执行情况，上次搜索的库存
        /// </summary>
        public const string XSGTZ_LASTSELECTSTOCK = "7C9C2C9C-37DF-4016-9A42-E50DEDB4815F";

        #endregion

        /// <summary>
        /// 邮件发送
        /// </summary>
        public const string BOS_SENDMAIL = "545c6fb576151f";

        /// <summary>
        /// 采购工作台模块缓存分类
        /// </summary>
        public const string PURMOBV2 = "MobPurV2";
        /// <summary>
        /// 热门组织
        /// </summary>
        public const string PURMOBV2_CONFIGKEY_HISORG = "2E3B26A7-5B4B-4286-A547-4882BC723D6D";

        /// <summary>
        /// 采购工作台加载登录账户信息的缓存分类
        /// </summary>
        public const string PURMOBV2_CACHE_REGION = "5A342352-2A1B-4D63-9E0A-2AE07C0091B7";

        /// <summary>
        /// 销售工作台模块缓存分类
        /// </summary>
        public const string SALEMOBV5 = "MobSaleV5";
        /// <summary>
        /// 热门组织
        /// </summary>
        public const string SALEMOBV5_CONFIGKEY_HISORG = "1789F79D-BF35-4DE3-8CAF-9C0DFF3E0952";
        /// <summary>
        /// 近5天缺货紧急的订单
        /// </summary>
        public const string SALEMOBV5_CONFIGKEY_OUTOFSTOCKDATA = "6EE7A5FE-34E0-460E-8CD8-BF147B53082A";

        /// <summary>
        /// The SALEMOBV5_CONFIGKEY_ entries from here through PERSONSALESTREND carry no doc
        /// comments. They share their prefix with the hot-organization, out-of-stock and
        /// shopping-cart keys, and each holds its own GUID, with no value repeated in the class.
        /// </summary>
        public const string SALEMOBV5_CONFIGKEY_ORDERSTATUS = "0417B065-38BC-4CEC-9708-9126FF1EACCB";
        public const string SALEMOBV5_CONFIGKEY_SIGNATURESTATUS = "1EA076A6-093F-42AF-8BD7-4EF02D9F0F25";
        public const string SALEMOBV5_CONFIGKEY_DELIVERYRATE = "1E31F2F1-230C-48E5-A7C6-697C8F7A93FC";
        public const string SALEMOBV5_CONFIGKEY_ORDERLIST = "87EDF754-4042-4C47-959C-7A91ADB3674C";
        public const string SALEMOBV5_CONFIGKEY_DELIVERYNOTICE = "41E6BFC9-28A8-4A91-92B0-8451C094A500";
        public const string SALEMOBV5_CONFIGKEY_RETURNNOTICE = "C6B5A57E-368E-42E4-A3A5-DB4889387048";
        public const string SALEMOBV5_CONFIGKEY_ORDERAR = "448E4176-4AA4-41B5-A2CF-9B99839616AE";
        /// <summary>
        /// ALLSALESTREND and PERSONSALESTREND on the next line are two separate keys with distinct
        /// values, not one shared key.
        /// </summary>
        public const string SALEMOBV5_CONFIGKEY_ALLSALESTREND = "165338A7-85D2-47A8-AB62-199652680D62";
        public const string SALEMOBV5_CONFIGKEY_PERSONSALESTREND = "DAF8FF6D-34E1-4FEA-8FA0-BCD1EF2AACDF";

        /// <summary>
        /// 缓存结果内容的Reg
        /// </summary>
        public const string SALEMOBV5_SYSTEMPARAMETER = "SAL_SystemParameter";
        /// <summary>
        /// Like SAL_SystemParameter above, this is a readable name rather than a GUID, so it
        /// follows a different format from the neighbouring configuration keys.
        /// </summary>
        public const string SALEMOBV5_PARAM_MOBSALCONSOLECONFIG = "FXMobSoConsoleConfig";//分销轻应用控制台注入参数缓存key
        /// <summary>
        /// 购物车
        /// </summary>
        public const string SALEMOBV5_CONFIGKEY_SHOPCARTORDER = "32D03A83-50B6-469C-97B8-676C846BD274";

        /// <summary>
        /// Sits outside every region and has no doc comment. It is a plain uppercase GUID string
        /// like the other keys.
        /// </summary>
        public const string CacheRegion = "659499D6-B186-419C-A536-0D8F5624B1EB";
        /// <summary>
        /// Distinct from CacheRegion on the line above, so the two cannot be mistaken for each
        /// other in lookups that compare strings.
        /// </summary>
        public const string CurrenFunOrgCacheKey = "FCC39D4A-CC0B-4FD8-856A-2BF273DE795A";

        /// <summary>
        /// 打开单据的一种方式
        /// </summary>
        public const string CST_OpenBillStyle = "CST_OpenBillStyle";

        /// <summary>
        /// 云平台的重定向连接
        /// </summary>
        public const string STKXLightAppRedireUrl = "../../../xmobile/index.mb#/form?appId={0}&formId={1}&formType={2}&menuformId=&menupageId=&acctid={3}&wxappid={4}&entryrole={5}&pageId={6}&lcid={7}&state=&openstyle=13&dialogHeight=&dialogWidth=&islookup=false&vOffset=-1&hOffset=-1&offsetStyle=&layerOptions&pageopenstyle=";

    }
}
