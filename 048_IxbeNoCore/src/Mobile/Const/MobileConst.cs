using Kingdee.BOS;
using Kingdee.BOS.Resource;

namespace IxbeNo.Core.Mobile.Const
{
    /// <summary>
    /// 移动端用到的常量
    /// </summary>
    public class MobileConst
    {
        #region Report FormId

        /// <summary>
        /// 客户到期账款分析报表
        /// </summary>
        public const string JYFX_KHDQZKFX = "5a322f99f9fb34";

        /// <summary>
        /// 客户销售动态分析报表
        /// </summary>
        public const string JYFX_KHXSDTFX = "5a3215ebf9fb1f";

        /// <summary>
        /// 新增客户分析报表
        /// </summary>
        public const string JYFX_XZKHFX = "5a32163bf9fb22";

        /// <summary>
        /// 组织利润分析报表
        /// </summary>
        public const string JYFX_ZZLRFX = "5a32177cf9fb2b";

        /// <summary>
        /// 产品销售占比分析报表
        /// </summary>
        public const string JYFX_CPXSZBFX = "5a321a8ef9fb31";

        /// <summary>
        /// 产品销售利润分析报表
        /// </summary>
        public const string JYFX_CPXSLRFX = "5a3217c4f9fb2e";

        /// <summary>
        /// 经销利润率分析报表
        /// </summary>
        public const string JYFX_JXFX = "5a321418f9fb1c";

        /// <summary>
        /// 部门收入分析报表
        /// </summary>
        public const string JYFX_BMSRFX = "5a321673f9fb25";

        /// <summary>
        /// 销售员业绩排名
        /// </summary>
        public const string JYFX_XSYPMFX = "5a3230a9f9fb3a";

        /// <summary>
        /// 销售组织收入分析
        /// </summary>
        public const string JYFX_ZZSRFX = "5a3216a4f9fb28";

        /// <summary>
        /// 销售订单交货及时率报表
        /// </summary>
        public const string JYFX_KHDDJHJSLFX = "5a32300df9fb37";

        /// <summary>
        /// 销售员收款排名
        /// </summary>
        public const string JYFX_XSSKPM = "5b02816c1b1c0d";
        /// <summary>
        /// 销售助手-经营分析-携销
        /// </summary>
        public const string MOBSADELIVERYRATE = "59e84190ff5fc0";

        /// <summary>
        /// 销助-客户-到期账款分析
        /// </summary>
        public const string MOBSADUEACCOUNT = "59e84154ff5f99";

        /// <summary>
        /// 销助-经营分析-销售分析
        /// </summary>
        public const string MOBSASALANALYSIS = "59e83f5fff5f54";

        /// <summary>
        /// 销助-客户-销售动态分析
        /// </summary>
        public const string MOBSACUSTSALPROPORTION = "59e840f5ff5f5b";

        /// <summary>
        /// 销助-经营分析-产品销售占比分析
        /// </summary>
        public const string MOBSAPROSALPORTION = "59e84079ff5f57";

        /// <summary>
        /// 销能助排排-销售员业绩排名
        /// </summary>
        public const string MOBSASALERECRANKING = "5b03f1d2827897";

        #endregion Report FormId

        #region 组织权限key

        /// <summary>
        /// 组织权限NAMESPLACE简称
        /// </summary>
        public const string BizPermissionCacheKey = "4968A8A1-8A54-4C13-829F-F3C36BC05B38";

        #endregion 组织权限key

        /// <summary>
        /// 移动元数据的Region
        /// </summary>
        public const string MobileRegion = "Mobile";

        /// <summary>
        /// 经营分析Session对应的Key ， Session存储经营分析查询的币别
        /// </summary>
        public const string BusinessAnalysisCurrencySessionKey = "JYFX_Currency";

        /// <summary>
        /// 销售简报Session对应的Key ，Session存储销售简报查询的币别
        /// </summary>
        public const string SalesManBulletinCurrencySessionKey = "SaleManBulletin_Currency";

        /// <summary>
        /// 轻应用跳转URL
        /// </summary>
        public const string LightAppRedirectUrl = "../../mobile/dForm.aspx?appId={0}&formId={1}&formType={2}&acctId={3}&wxappId={4}&entryrole={5}";

        /// <summary>
        /// 异听轻应用-企微跳转URL
        /// </summary>
        public const string XLightAppRedireUrl = "../../xmobile/index.mb#/form?appId={0}&formId={1}&formType={2}&menuformId=&menupageId=&acctid={3}&wxappid={4}&entryrole={5}&pageId={6}&lcid={7}&state=&openstyle=13&dialogHeight=&dialogWidth=&islookup=false&vOffset=-1&hOffset=-1&offsetStyle=&layerOptions&pageopenstyle=";

        /// <summary>
        /// 原生AI跳转URL
        /// </summary>
        public const string NativeAIRedirectUrl = "./dForm.aspx?appId={0}&formId={1}&formType={2}&acctId={3}&wxappId={4}&entryrole={5}";

        /// <summary>
        /// 异听轻应用-PC跳转URL
        /// </summary>
        public const string XNativeAIRedirectUrl = "../../xmobile/index.html#/form?appId={0}&formId={1}&formType={2}&acctId={3}&wxappId={4}&entryrole={5}";

        /// <summary>
        /// 移动单据视图的PageId的
        /// </summary>
        public const string SessionKey_MobileBillViewPageId = "_MobileBillViewPageId_";

        /// <summary>
        /// 该Session的作用为告知客户端 移动单据页面的首页(单据视图)  是否已经被移除
        /// </summary>
        public const string SessionKey_HasRemoveFirstPage = "SessionKey_HasRemoveFisrtPage";

        /// <summary>
        /// 示先新增一行，然后再值更新
        /// </summary>
        public const string SessionKey_MobileBillViewNewEntryRow = "SessionKey_MobileBillViewNewEntryRow";

        /// <summary>
        /// 无需先新增一行，其上已经进行了操作，如[排序]操作
        /// </summary>
        public const string SessionKey_MobileBillViewOperationEntryRow = "SessionKey_MobileBillViewOperationEntryRow";

        /// <summary>
        /// 转换之后需要先触发客户端事件
        /// </summary>
        public const string SessionKey_RequireBillViewFireCustomEvents = "SessionKey_RequireBillViewFireCustomEvents";

        /// <summary>
        /// 放入Session标志是来着轻应用
        /// </summary>
        public const string SessionKey_FromLightApp = "SessionKey_FromLightApp";

        /// <summary>
        /// 标记移动转换流程是否完成
        /// </summary>
        public const string SessionKey_MobileBillViewCompleteDone = "SessionKey_CompleteDone";

        /// <summary>
        /// 放入Session该标志表示是来着销售助手
        /// </summary>
        public const string SessionKey_FromSaleMobile = "SessionKey_FromSaleMobile";
        /// <summary>
        /// Separate flag from SessionKey_FromSaleMobile; both can be set at once and a check on one
        /// does not see the other.
        /// </summary>
        public const string SessionKey_FromSaleMobileV5 = "SessionKey_FromSaleMobileV5";
        /// <summary>
        /// 默认的回款单类型Key
        /// </summary>
        public const string DefaultReceivableTypeId = "180ecd4afd5d44b5be78a6efe4a7e041";

        /// <summary>
        /// 参数中携带的过滤条件，以WithKey结尾表示其值已经是FormFilterParameterAnalyser处理之后的
        /// </summary>
        public const string CST_FilterClauseWihtKey = "CST_FilterClauseWihtKey";

        /// <summary>
        /// 参数中其上列表的FormId
        /// </summary>
        public const string CST_ParentFormId = "CST_ParentFormId";

        /// <summary>
        /// 该列表自己的FormId
        /// </summary>
        public const string CST_FormId = "CST_FormId";

        /// <summary>
        /// 参数中携带的上次操作结果，用于只刷新不整页刷新
        /// </summary>
        public const string CST_PreviousOperation = "CST_PreviousOperation";

        /// <summary>
        /// 参数中携带的本次操作类型
        /// </summary>
        public const string CST_Operation = "CST_Operation";

        /// <summary>
        /// 参数中携带的本次操作结果，用于只刷新不整页刷新
        /// </summary>
        public const string CST_OperationResult = "CST_OperationResult";

        /// <summary>
        /// 参数中携带的List不同位置，不同界面共享参数
        /// </summary>
        public const string CST_ListShowParameter = "CST_ListShowParameter";
        /// <summary>
        /// 查询消息
        /// </summary>
        public const string CST_Message = "CST_Message";

        /// <summary>
        /// 是否允许开启首页缓存
        /// </summary>
        public const string CST_IsEnableFHotLayout = "IsEnableFHotLayout";

        /// <summary>
        /// 默认使用历史缓存条数
        /// </summary>
        public const string CST_DefaultGetHisCount = "DefaultGetHisCount";

        /// <summary>
        /// 单据FormID参数
        /// </summary>
        public const string PARAM_BillFormId = "BillFormId";

        /// <summary>
        /// 单据内码参数
        /// </summary>
        public const string PARAM_PKValue = "PkId";

        /// <summary>
        /// 下推关键字
        /// </summary>
        public const string PARAM_EntryKey = "EntryKey";

        /// <summary>
        /// 携带行
        /// </summary>
        public const string PARAM_EntryRow = "EntryRow";

        /// <summary>
        /// 自动保存为草稿
        /// </summary>
        public const string PARAM_AutoDraft = "AutoDraft";

        /// <summary>
        /// 单据类型
        /// </summary>
        public const string PARAM_BillTypeID = "BillTypeID";


        /// <summary>
        /// 上游单据参数
        /// </summary>
        public const string PARAM_OneResultSessionKey = "_Mob_ConvertSessionKey";

        /// <summary>
        /// 一对一转换时使用的Session Key
        /// </summary>
        public const string PARAM_OneResultSessionName = "Mob_ConverOneResult";

        /// <summary>
        /// 子视图关闭操作
        /// </summary>
        public const string JSAction_MobileChildViewClose = "MobileViewClose";

        /// <summary>
        /// 管理器域名
        /// </summary>
        public const string MobileManagerHostUrl = "https://portal.example/mobile/index.html";

        /// <summary>
        /// rfm后缀
        /// </summary>
        public const string CacheKeySuffix = "MOB_RFM";

        /// <summary>
        /// 移动配置RFM组织缓存key
        /// </summary>
        public const string RFM_Config_HistoryOrgKey = "33065134-01F9-4951-825C-1C14F549034A";

        /// <summary>
        /// RFM缓存key
        /// </summary>
        public const string CacheRegion = "0D16B14C-648C-4C44-82F3-25936A7B7E4D";

        /// <summary>
        /// 权限控制-所有权限
        /// </summary>
        public const string CustValueAnaPermissionAll = "5fa0f99d697c20";

        /// <summary>
        /// 权限控制-个人层级
        /// </summary>
        public const string CustValueAnaPermissionPerson = "5fa0f959697c1d";
    }
}
