namespace IxbeNo.Core.FIN.Mobile
{
    /// <summary>
    /// FormId常量类
    /// </summary>
    public class MobileFormKeyConst
    {
        /// <summary>
        /// 结账效率-结账耗时详情
        /// </summary>
        public const string GL_ClosingDuraChart = "GL_ClosingDuraChart";
        /// <summary>
        /// 结账效率-各组织平均用时排名详情
        /// </summary>
        public const string GL_ClosingDuraAve = "GL_ClosingDuraAve";
        /// <summary>
        /// 结账效率-区间结账概况详情
        /// </summary>
        public const string GL_ClosingEfficiencyRange = "GL_ClosingEfficiencyRange";
        /// <summary>
        /// 结账效率-当期未结组织详情
        /// </summary>
        public const string GL_ClosingEffiencyUnCloseOrg = "GL_ClosingEffiencyUnCloseOrg";

        /// <summary>差旅报销首页相关常量</summary>
        public const string ER_MBReimb_HomePage = "ER_MBReimb_HomePage";
        /// <summary>已办结列表相关常量</summary>
        public const string ER_MBReimb_FinishedList = "ER_MBReimb_FinishedList";
        /// <summary>费用报销自定义列表高级查询项</summary>
        public const string ER_MBReimbExtFieldCfg = "ER_MBReimbExtFieldCfg";
        /// <summary>差旅申请表单常量</summary>
        public const string ER_MBReimb_ExpReq_Travel = "ER_MBReimb_ExpReq_Travel";
        /// <summary>差旅报销表单常量</summary>
        public const string ER_MBReimb_ExpReimb_Travel = "ER_MBReimb_ExpReimb_Travel";
        /// <summary>差旅计划表单常量</summary>
        public const string ER_MBReimb_TravelPlan = "ER_MBReimb_TravelPlan";
        /// <summary>出差计划列表-选择引入</summary>
        public const string ER_MBReimb_TravelPlanList = "ER_MBReimb_TravelPlanList";
        /// <summary>银行账户表单常量</summary>
        public const string ER_MBReimb_BankInfo = "ER_MBReimb_BankInfo";
        /// <summary>银行账户列表表单常量</summary>
        public const string ER_MBReimb_BankInfoList = "ER_MBReimb_BankInfoList";
        /// <summary>申请单表单常量</summary>
        public const string ER_MBReimb_ExpReq = "ER_MBReimb_ExpReq";
        /// <summary>报销单表单常量</summary>
        public const string ER_MBReimb_ExpReimb = "ER_MBReimb_ExpReimb";
        /// <summary>费用项目表单常量</summary>
        public const string ER_MBReimb_ExpItem = "ER_MBReimb_ExpItem";
        /// <summary>费用项目 列表表单常量</summary>
        public const string ER_MBReimb_ExpItemList = "ER_MBReimb_ExpItemList";
        /// <summary>标准元数据ID</summary>
        public const string ER_MBTMPMETAINFO = "BF402239-4819-4BB7-A584-09D0B8207840";
        /// <summary>多岗位选择界面</summary>
        public const string ER_MBReimb_MultiPostSelect = "ER_MBReimb_MultiPostSelect";
        /// <summary>移动端单据详情</summary>
        public const string ER_MobBillDetailV3 = "ER_MobBillDetailV3";
        /// <summary>费用申请单</summary>
        public const string ER_MBReimb_ExpReqV3 = "ER_MBReimb_ExpReqV3";
        /// <summary>费用报销单</summary>
        public const string ER_MBReimb_ExpReimbV3 = "ER_MBReimb_ExpReimbV3";
        /// <summary>差旅申请单</summary>
        public const string ER_MBReimb_ExpReqTravelV3 = "ER_MBReimb_ExpReqTravelV3";
        /// <summary>差旅报销单</summary>
        public const string ER_MBReimb_ExpReimbTravelV3 = "ER_MBReimb_ExpReimbTravelV3";
        /// <summary>事前申请</summary>
        public const string ER_MBReimb_ReasonsReqV3 = "ER_MBReimb_ReasonsReqV3";
        /// <summary>费用项目</summary>
        public const string ER_MBReimb_ExpItemV3 = "ER_MBReimb_ExpItemV3";
        /// <summary>出差计划</summary>
        public const string ER_MBReimb_TravelPlanV3 = "ER_MBReimb_TravelPlanV3";
        /// <summary>银行账户</summary>
        public const string ER_MBReimb_BankInfoV3 = "ER_MBReimb_BankInfoV3";
        /// <summary>选择银行账户</summary>
        public const string ER_MBReimb_BankInfoListV3 = "ER_MBReimb_BankInfoListV3";
        /// <summary>旅行单详情</summary>
        public const string ER_NewRegulationTravelBillDetail = "ER_NewRegulationTravelBillDetail";

        /// <summary>退款单 横向房型表单</summary>
        public const string ER_MBReimb_RefundInfo = "ER_MBReimb_RefundInfo";

        /// <summary>
        /// 用于缓存的区域
        /// </summary>
        public const string CacheRegion = "6087453a-30c8-90e5-860f-040fea85659f";
        /// <summary>
        /// 轻表单
        /// </summary>
        public const string GWB_LightForm = "GWB_LightForm";

        /// <summary>收款主控台FormID</summary>
        public const string AR_RevHandMoblie = "AR_RevHandMoblie";

        /// <summary>收款主控台FormID</summary>
        public const string AR_NewMobReceiveConsole = "AR_NewMobReceiveConsole";

        /// <summary>
        /// 移动应收单列表
        /// </summary>
        public const string MOBRECEIVE_LIST = "CN_MobSalesNewReceiveCollection";

        /// <summary>
        /// 移动应收单详情
        /// </summary>
        public const string MOBRECEIVE_DETAIL = "CN_MobileSalReceiveDetail";

        /// <summary>
        /// 移动应收单编辑
        /// </summary>
        public const string MOBRECEIVE_EDIT = "CN_MobileSalReceiveEdit";

        /// <summary>
        /// 移动应收单分录编辑
        /// </summary>
        public const string MOBRECEIVE_ENTRYEDIT = "CN_MobileSalReceiveEntryEdit";

        /// <summary>
        /// 搜索页面formId
        /// </summary>
        public const string MOBRECEIVE_SEARCH = "SAL_MobileSearchV5";

        /// <summary>
        /// 历史查看组织缓存的key
        /// </summary>
        public const string MOBRECEIVE_CONFIGKEY_HISORG = "1A01D50F-C4A7-2A1B-E68C-FF93180ABB87";

        /// <summary>
        /// 历史查看组织缓存的key 下的 key
        /// </summary>
        public const string MOBRECEIVE_CURRENFUNORGCACHEKEY = "BD013D63-C563-E2B9-A949-E14BD907BF08";

        /// <summary>
        /// 查看单据类型缓存的key
        /// </summary>
        public const string MOBRECEIVE_CONFIGKEY_ORDERLIST = "B96708BE-E054-95D1-AD44-5396CFA9E280";

        /// <summary>
        /// 查看单据状态缓存的key
        /// </summary>
        public const string MOBRECEIVE_CONFIGKEY_ORDERSTATUS = "BE822F17-9770-06DD-AF0E-60BA44F20E5D";

        /// <summary>
        /// 多退补换跳转配置选择页面
        /// </summary>
        public const string MOBTOGETHERREC_CONFIGCHOOSE = "CN_MobSalesTogetherRecConfigChoose";

        /// <summary>
        /// 多退补换订单详情
        /// </summary>
        public const string MOBTOGETHERREC_DETAIL = "CN_MobSalesTogetherRecOrderDetail";

    }
}
