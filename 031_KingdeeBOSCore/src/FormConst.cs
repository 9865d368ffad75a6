/*
 * Collects the string and numeric keys shared across forms: subsystem and function ids, service
 * names, form-type names, request parameter keys, console element ids, conversion and tax
 * parameter keys, paging command names and a few fixed user, role and organization ids. Members
 * declared const are copied into calling assemblies at compile time, while static readonly ones
 * are read from this class at run time, so a changed const value reaches only callers that are
 * rebuilt. DataCenterOrgName is the only member that runs code when the class initializes, and
 * every other member is a literal.
 */
using Kingdee.BOS.Resource;

namespace Kingdee.BOS.Core
{
    public class FormConst
    {
        /// <summary>
        /// These are the keys for marking Excel row position and exported data, and both values
        /// equal their names.
        /// </summary>
        public static readonly string ExcelRowIndex = "ExcelRowIndex";
        public static readonly string IsExcelExportData = "IsExcelExportData";

        /// <summary>
        /// The value starts lower case, unlike the constant name.
        /// </summary>
        public static readonly string ShowFilterRow = "showFilterRow";

        // 业务系统

        public const string SubSystem_SystemManage = "SET";

        /// <summary>工程数据参数的表单标识（系统参数的类别，079 CreatePLBomPolicy）</summary>
        public const string MFG_EngParameter = "MFG_EngParameter";

        /// <summary>
        /// Subsystem ids come in mixed forms, namely short codes, a hyphenated pair and long hex
        /// ids, and they are matched as given, so copy the value exactly.
        /// </summary>
        public static readonly string SubSystem_SysSetting = "6011";

        public static readonly string SubSystem_OrgManange = "6012-6011";

        public static readonly string SubSystem_LogManage = "LOG";

        /// <summary>
        /// This has the same value as MHGLSystemSubID further down, so the two names share one id.
        /// </summary>
        public static readonly string SubSystem_ConsoleSetting = "005056946826885011e422cbe7df5c35";

        public static readonly string SubSystem_Initialize = "INI";

        /// <summary>
        /// The MC_ ids and ML_BuildOnLine below are opaque 32-character ids, so refer to them by
        /// constant name rather than by copying the text.
        /// </summary>
        public static readonly string MC_DataCenter = "115691c8ccd5449392c5cf1244283b2d";

        public static readonly string MC_HighAvailability = "28d35ebb54d24e93b6d7e349cbbac775";

        public static readonly string MC_LicenseManagement = "cd1086288a6647e7a9b336cf1ecd4863";

        public static readonly string MC_PerformanceManagement = "12a84fe6be8a46b28205664a4f47a216";

        public static readonly string MC_MultilanguageCenter = "245c99b600134d6bbc4ccd1829abf679";

        public static readonly string MC_CloudShisld = "22242e726f364a819764fa3288df7004";

        public static readonly string MC_HealthCenter = "c0fe618b46784eea9db37a88d6bf6e61";

        public static readonly string MC_ClusterCenter = "ec8c9f8fed774ea6b8578d9ce1df626e";

        public static readonly string ML_BuildOnLine = "78acc0a8bd1a998a11e35bc0a9322491";

        public static readonly string BFSubSysId = "BF";
        public static readonly string SubSystem_Warn = "BW";
        /// <summary>
        /// The value is a word, not a code like its neighbours.
        /// </summary>
        public static readonly string SubSystem_Need = "FeedbackManage";//K3反馈管理

        /// <summary>
        /// 商机子系统
        /// </summary>
        public static readonly string SubSystem_BussinessChange = "2ac6e9da91794f6a88242a217081c0f3";



        /// <summary>
        /// 存货核算
        /// </summary>
        public static readonly string SubSystem_InventoryAccounting = "22";
        /// <summary>
        /// 云成本子系统
        /// </summary>
        public static readonly string SubSystem_CB = "CB";
        /// <summary>
        /// 预算平台子系统
        /// </summary>
        public static readonly string SubSystem_YDSZ = "YDSZ";
        /// <summary>
        /// These 14-character ids, and the others in the same style below such as
        /// SubSystem_RealTimeWarn and SubSystem_CvpCenter, use a different format from the
        /// 32-character ids above.
        /// </summary>
        public static readonly string SubSystem_CloudService = "60614b6805a2c4";
        /// <summary>
        /// 数据智能服务系统
        /// </summary>
        public static readonly string SubSystem_DataWiseServise = "5ecb64b67c43ef";
        /// <summary>
        /// ISV商品子系统
        /// </summary>
        public static readonly string SubSystem_ISVProduct = "6459ef32c0a901";
        public static readonly string SubSystem_RealTimeWarn = "60fd7bc5242acd";
        /// <summary>
        /// 消息平台
        /// </summary>
        public static readonly string SubSystem_MessagePlatform = "MSG";

        /// <summary>
        /// 协同云子系统(过渡期使用协同云编码)
        /// </summary>
        public static readonly string SubSystem_CollaborativeCloud = "635a481733b4ec";
        /// <summary>
        /// 直接授权值为管理员
        /// </summary>
        public const string AdministratorName = "Administrator";

        /// <summary>
        /// 26.1 授权文件合并后多余子系统
        /// </summary>
        public const string MHGLSystemSubID = "005056946826885011e422cbe7df5c35";

        /// <summary>
        /// 协同视图的子系统ID
        /// </summary>
        public const string SubSystem_CvpCenter = "61e8cc1638d916";

        /// <summary>
        /// 汇总掩模串
        /// </summary>
        public const string SetSummaryDataCvpMkString = "******";

        public const string IsShowInMainConsoleStd = "IsShowInMainConsoleStd";
        //系统调用
        public static readonly string FORM_SERVICE = "ForgaldeRo";
        public static readonly string LoginService = "LoginService";
        public static readonly string PlugIns = "PlugIns";
        public static readonly string DataSourcePlugIns = "DataSourcePlugIns";

        public static readonly string Cancel = "Cancel";
        public static readonly string CancelMessage = "CancelMessage";
        /// <summary>
        /// These service keys are PascalCase strings, while their constant names are upper case.
        /// </summary>
        public static readonly string FORM_METADATASERVICE = "FormMetaDataService";
        public static readonly string FORM_MOBILEMETADATASERVICE = "MobileFormMetaDataService";
        public static readonly string FORM_SYSREPORTSERVICE = "SysReportService";
        public static readonly string FORM_MOVEREPORTSERVICE = "MoveReportService";
        public static readonly string FORM_TREEREPORTSERVICE = "TreeReportService";
        public static readonly string FORM_SQLREPORTSERVICE = "SQLReportService";
        public static readonly string FORM_PIVOTREPORTSERVICE = "PivotReportService";
        public static readonly string FORM_WNREPORTSERVICE = "WNReportService";
        public static readonly string MainPageId = "MainPageId";

        //IDE特有
        /// <summary>The ElementType of a business bill form (Metadata.ElementMetadata.ElementType.ELEMENTTYPE_BILL, 单据).</summary>
        public const int TABLE_BIZ_BILL = Kingdee.BOS.Core.Metadata.ElementMetadata.ElementType.ELEMENTTYPE_BILL;
        /// <summary>The ElementType of a mobile bill form (1400, as 070's MobileBillForm sets it).</summary>
        public const int TABLE_MOBILE_BILL = 1400;

        /// <summary>
        /// UI_FORM, UI_LIST and Assistant_Data are 1, 2 and 4, each a distinct single bit, and 3 is
        /// not named.
        /// </summary>
        public const int UI_FORM = 1;
        public const int UI_LIST = 2;
        public const int Assistant_Data = 4;
        public const string Assistant_Data_Type = "adt";

        /// <summary>
        /// All console element ids below start with BOS_, but a value's spelling does not always
        /// follow its constant name; H5Console_ID, for example, is "BOS_HtmlConsole".
        /// </summary>
        public static readonly string MAINMENUSYSTEM_ID = "BOS_MainSystemMenu";
        public static readonly string MAINFAVOR_ID = "BOS_MainFavor";
        public static readonly string INFOPANEL_ID = "BOS_INFOPANEL";
        public static readonly string H5Console_ID = "BOS_HtmlConsole";
        public static readonly string H5O2OConsole_ID = "BOS_O2OHtmlConsoleMain";
        public static readonly string H5ConsoleMain_ID = "BOS_HtmlConsoleMain";
        /// <summary>
        /// The H5 info panel ids share the BOS_INFOFLOWLAYOUTPANEL stem, and the card and
        /// smart-card variants append a suffix to it.
        /// </summary>
        public static readonly string H5INFOPANEL_ID = "BOS_INFOFLOWLAYOUTPANEL";
        public static readonly string H5INFOPANELCARD_ID = "BOS_INFOFLOWLAYOUTPANEL_CARD";
        public static readonly string H5INFOPANELSMARTCARD_ID = "BOS_INFOFLOWLAYOUTPANEL_SMARTCARD";
        public static readonly string CUSTPORTALINFOPANEL_ID = "BOS_CUSTPORTALINFOPANEL";
        public static readonly string BOS_FLUIDFORMSETTINGS_ID = "BOS_FluidFormSettings";
        public static readonly string BOS_FLUIDELVISUALTREE_ID = "BOS_FluidElVisualTree";

        //控制台入口角色
        public const string NetCtrlResult = "NetCtrlResult";
        public const string GroupMore = "GroupMore";
        public const string StartAppArgs = "StartAppArgs";
        public const string ConsoleMAINTAB = "FMAINTAB";
        public const string StartAppConsoleInputData = "inputData";
        public const string EntryRole_InnerWEBBrowser = "InnerWEBBrowser";
        public const string OPEN_PARAM_TargetFormID_Key = "TargetFormID"; //跳轉時傳遞的目標FormId

        #region 单据转换参数

        /// <summary>
        /// Some conversion keys are wrapped in underscores, such as "_ConvertResultFormId" or
        /// "_Convert_IsNewEntity_", and the underscores are part of the key, so the text must match
        /// exactly.
        /// </summary>
        public const string ConvParamKey_TargetFormId = "_ConvertResultFormId";
        public const string ConvParamKey_ResultSessionName = "ConvertResults";
        public const string ConvParamKey_OneResultSessionKey = "_ConvertSessionKey";
        public const string ConvParamKey_OneResultSessionName = "ConverOneResult";
        public const string ConvParamKey_BillsSessionName = "ConvertBills";
        public const string ConvParamKey_ValidationSessionName = "ConvertValidationInfo";
        public const string ConvExtPropertyKey_IsNewEntity = "_Convert_IsNewEntity_";
        public const string ConvParamKey_DrawOperationOption = "_DrawOperationOption_";
        public const string ConvParamKey_LookUpTrackerSessionName = "LookUpTrackerParam";
        public const string ConvParamKey_TrackerFormIdSessionName = "_TrackerFormIdParam";
        public const string ConvParamKey_TrackIsShowErrMsgSessionName = "_TrackIsShowErrMsg";
        public const string ConvParamKey_TrackErrMsgSessionName = "_TrackErrMsg";
        public const string ConvParamKey_ViewBusinessFlowParameter = "ViewBusinessFlowParameter";
        public const string ConvParamKey_AttachmentResultInfo = "ConvertAttachmentResults";
        public const string ConvParamKey_AttachmentIndexMap = "AttachmentIndexMap";

        #endregion

        #region 税务组合

        /// <summary>
        /// Tax combination keys come in pairs, a bare name and the same name with an F prefix
        /// (TaxRate and FTaxRate), and the _Id variants add a suffix to the rate id key.
        /// </summary>
        public const string TaxRateId = "TaxRateId";
        public const string TaxRateId_Id = "TaxRateId_Id";
        public const string TaxRate = "TaxRate";
        public const string TaxAmount = "TaxAmount";
        public const string CostPercent = "CostPercent";
        public const string VAT = "VAT";
        public const string SellerWithholding = "SellerWithholding";
        public const string BuyerWithholding = "BuyerWithholding";
        public const string CostAmount = "CostAmount";
        public const string FTaxRateId = "FTaxRateId";
        public const string FTaxRateId_Id = "FTaxRateId_Id";
        public const string FTaxRate = "FTaxRate";
        public const string FTaxAmount = "FTaxAmount";
        public const string FCostPercent = "FCostPercent";
        public const string FVAT = "FVAT";
        public const string FSellerWithholding = "FSellerWithholding";
        public const string FBuyerWithholding = "FBuyerWithholding";
        public const string FCostAmount = "FCostAmount";
        /// <summary>
        /// FSysmbol has no unprefixed partner in this group.
        /// </summary>
        public const string FSysmbol = "FSysmbol";
        /// <summary>
        /// These two values are all upper case, unlike the other tax keys.
        /// </summary>
        public const string ENABLEDTAXMIX = "ENABLEDTAXMIX";
        public const string ALLOWCROSSTAXSYSTEMCOMPOUND = "ALLOWCROSSTAXSYSTEMCOMPOUND";
        /// <summary>
        /// Each Relate value equals its constant name.
        /// </summary>
        public const string ParentEntityKey = "ParentEntityKey";
        public const string RelateTaxCombination = "RelateTaxCombination";
        public const string RelateTaxAmount = "RelateTaxAmount";
        public const string RelateUnitPrice = "RelateUnitPrice";
        public const string RelateQty = "RelateQty";
        public const string RelateCostCoefficient = "RelateCostCoefficient";
        public const string RelateTotalBillDiscount = "RelateTotalBillDiscount";
        public const string RelateRowDiscount = "RelateRowDiscount";
        public const string RelatePriceIncludingTax = "RelatePriceIncludingTax";
        public const string RelateTaxRate = "RelateTaxRate";
        /// <summary>
        /// An assembly-qualified type name in the form "namespace.type, assembly", and the string
        /// begins with a space that is part of the value.
        /// </summary>
        public const string TaxDetailComputePlugin = " Kingdee.BOS.Business.Bill.PlugIn.TaxCombinationEditPlugin, Kingdee.BOS.Business.Bill";
        public const string IsModifyAndRecordTax = "IsModifyAndRecordTax";
        public const string IsModifyTaxRate = "IsModifyTaxRate";
        public const string TaxType = "TaxType";
        public const string TaxTolerancePercentage = "TaxTolerancePercentage";
        public const string TaxToleranceRange = "TaxToleranceRange";

        #endregion

        #region 序列号

        /// <summary>
        /// Same "type, assembly" form, also starting with a space.
        /// </summary>
        public const string SerialInputPlugin = " IxbeNo.BD.Business.PlugIn.SerialInputEditPlugIn, IxbeNo.BD.Business";
        public const string SerialForBillListPlugIn = " IxbeNo.BD.Business.PlugIn.SerialForBillListPlugIn, IxbeNo.BD.Business";

        #endregion

        #region 分页

        /// <summary>
        /// These are paging command names, and each has the "__tb" prefix followed by the action.
        /// </summary>
        public const string FirstPage = "__tbFirstPage";
        public const string PreviousPage = "__tbPreviousPage";
        public const string NextPage = "__tbNextPage";
        public const string LastPage = "__tbLastPage";
        public const string PageSizeChange = "__tbPageSizeChange";
        public const string GotoPage = "__tbGotoPage";

        #endregion

        //表单参数
        public static readonly string FORM_ID = "formID";
        /// <summary>
        /// Form parameter keys start lower case (formID, formIdExt, formType), and the master-id
        /// key's value is "msterID", which differs from its constant name.
        /// </summary>
        public static readonly string FORM_IdExt = "formIdExt";
        public static readonly string MASTER_ID = "msterID";
        public static readonly string FORM_Type = "formType";

        /// <summary>
        /// Form-type values are all lower-case words, and mobile, mobilebill and mobilelist follow
        /// the report types below.
        /// </summary>
        public static readonly string FORMTYPE_LIST = "list";
        public static readonly string FORMTYPE_BILL = "bill";
        public static readonly string FORMTYPE_SYSPARAMETER = "sysparameter";
        public static readonly string FORMTYPE_LISTFILTER = "listfilter";
        public static readonly string FORMTYPE_SYSREPORT = "sysreport";
        /// <summary>
        /// Implplatform and SysIntegration are subsystem ids placed among the form types, and their
        /// trailing comments name them.
        /// </summary>
        public static readonly string Implplatform = "0050569437529b5311e3c14a55bd5dbd"; //实施平台
        public static readonly string SysIntegration = "5465932eb6f196"; //系统集成

        public static readonly string FORMTYPE_MOVEREPORT = "movereport";
        public static readonly string FORMTYPE_TREEREPORT = "treereport";
        public static readonly string FORMTYPE_PIVOTGRIDREPORT = "pivotgridreport";
        public static readonly string FORMTYPE_SQLREPORT = "sqlreport";
        public static readonly string FORMTYPE_WNREPORT = "wnreport";
        public static readonly string FORMTYPE_SQLREPORTFILTER = "sqlreportfilter";
        public static readonly string FORMTYPE_SYSREPORTFILTER = "sysreportfilter";
        public static readonly string FORMTYPE_WNREPORTFILTER = "wnreportfilter";
        public static readonly string FORMTYPE_CHARTCONFIG = "chartconfig";
        public static readonly string FORMTYPE_MOBILE = "mobile";
        public static readonly string FORMTYPE_MOBILEBILL = "mobilebill";
        public static readonly string FORMTYPE_MOBILELIST = "mobilelist";

        public static readonly string OperateLogBKRule = "OperateLogBKRule";
        /// <summary>
        /// The value is "layoutID", with ID in capitals as in formID and pageID.
        /// </summary>
        public static readonly string LAYOUT_ID = "layoutID";
        public static readonly string LOADURLKEY = "loadUrl";
        public static readonly string PROXYURLKEY = "proxyUrl";

        /// <summary>
        /// 页面ID
        /// </summary>
        public static readonly string PAGE_ID = "pageID";

        /// <summary>
        /// 归集pagid主页面的id
        /// </summary>
        public static readonly string PARENTPAGEID = "parentPageId";
        //前端主题样式
        public static readonly string FORMTHEME_NAME_KEY = "KD_Html5_FormTheme_Name";
        public static readonly string GALAXY_THEME = "Galaxy";
        //前台插件跳转
        public static readonly string MainTabSelectedChangeEvent = "MainTabItemSelectedChangeEvent";


        public static readonly string DEFAULT_THEME = "";

        #region 基础资料特有参数
        /// <summary>
        /// These are the keys passed when opening lookups and flexible data forms. The flex keys
        /// begin with lower-case "flex", except FlexBILLSHOWTYPE, whose value is
        /// "FlexBillShowType".
        /// </summary>
        public static readonly string LOOKUPOBJECTFORMID = "lookUpObjectFormId";
        public static readonly string LOOKUPOBJECTID = "lookUpObjectId";
        public static readonly string FLEXBASEDATAKEY = "flexBaseDataKey";
        public static readonly string FLEXFIELDKEY = "flexFieldKey";
        public static readonly string FLEXGROUPKEY = "flexGroupKey";
        public static readonly string FLEXGROUPID = "flexGroupId";
        public static readonly string FLEXGROUPMASTERID = "flexGroupMasterId";
        public static readonly string FLEXDATAFORMID = "flexDataFormId";
        public static readonly string FLEXFILTER = "flexFilter";
        public static readonly string FlexBILLSHOWTYPE = "FlexBillShowType";
        /// <summary>
        /// 辅助资料表单编辑状态下的行索引
        /// </summary>
        public static readonly string FLEXROWINDEX = "flexRowIndex";

        /// <summary>
        /// 辅助资料表单的控件类型类名
        /// </summary>
        public static readonly string FLEXCPXTYPENAME = "flexCpxTypeName";
        /// <summary>
        /// The value is all lower case, unlike the camel-case flex keys above.
        /// </summary>
        public static readonly string FLEXTARGETPAGEID = "flextargetpageid";
        #endregion

        public static readonly string OPEN_PARAM = "OPEN_PARAM";
        public static readonly string IsEnableSqlKeyCheck = "IsEnableSqlKeyCheck";
        public static readonly string IsEnableScriptKeyCheck = "IsEnableScriptKeyCheck";

        //menu
        public static readonly string BASELIST_SERVICE = "BaseService";
        //frame & defaultindex
        public static readonly string LANGUAGE = "lang";
        /// <summary>
        /// The frame keys are short lower-case codes, except View, whose value is upper-case
        /// "VIEW".
        /// </summary>
        public static readonly string DBID = "dbid";
        public static readonly string UITYPE = "uitype";
        public static readonly string CU_ID = "cu";
        public static readonly string Ver = "ver";
        public static readonly string View = "VIEW";

        //系统
        public static readonly long AdministratorID = 16394L;
        /// <summary>
        /// These fixed user, role, organization and account-book ids are held as long, and
        /// DataCenterOrgID and PreAcctBookID share the value 1 while naming different things.
        /// </summary>
        public static readonly long AdministratorRoleID = 6L;
        /// <summary>
        /// 有分配权限者Id
        /// </summary>
        public static readonly long AllUserRole = 110L;
        /// <summary>
        /// 有权限者Id
        /// </summary>
        public static readonly long AllPremissionRole = 111L;
        /// <summary>
        /// 敏感字段无权限者Id
        /// </summary>
        public static readonly long SensitiveFieldUnPermissRole = 112L;
        public static readonly long DataCenterOrgID = 1L;
        public static readonly long PreAcctBookID = 1L;
        public static readonly string DataCenterOrgNumber = "100";
        /// <summary>
        /// This string is built by ResManager.LoadKDString when FormConst is first initialized, and
        /// whatever it returns then is kept for the life of the process and never reloaded.
        /// </summary>
        public static readonly string DataCenterOrgName =
            ResManager.LoadKDString("数据中心", "002022030011638", SubSystemType.BOS);
        /// <summary>
        /// Function ids mix a short numeric code, a 32-character id and 14-character ids, and the
        /// trailing comments give each one's meaning.
        /// </summary>
        public static readonly string SubFunc_Organization = "1900"; //组织基本信息
        public static readonly string SubFunc_OrgChange = "4d6cdef9a5bd4478ac49e7f99cef0558"; //组织变更
        public static readonly string SubFunc_OrgRelation = "558900972331cd"; //组织关系
        public static readonly string SubFunc_OrgFastOpen = "558900f02331d1"; //组织快速开通
        public static readonly string SubFunc_CloudClearService = "59c475ddeba62d"; //组织云清理
        /// <summary>
        /// PermissionItemId and ObjectTypeId equal their names, while SubSystemId is "SubSysId".
        /// </summary>
        public static readonly string PermissionItemId = "PermissionItemId";
        public static readonly string SubSystemId = "SubSysId";
        public static readonly string ObjectTypeId = "ObjectTypeId";
        /// <summary>
        /// Both lookup ids are in hyphenated GUID form, the first upper case and the second lower
        /// case, so copy them exactly wherever they are compared as text.
        /// </summary>
        public static readonly string BosAssistantDataDetailLookUpId = "DBD1F00D-46E9-4B69-8B43-A0DAE97EB635"; // bos辅助资料分组明细表
        public static readonly string MaterialAuxPtyValueLookUpId = "8c564601-9ee7-4ce2-aca9-91b0835ef1be"; // 物料辅助属性值

        /// <summary>
        /// This is declared const, unlike most ids here, so the value is compiled into callers.
        /// </summary>
        public const string SubSystem_Base = "6002";
        public const string TopClass_BOS = "27ddc008-7442-4b63-9aaf-917bd9f7b4e0";//平台顶级菜单id

        #region 问题登陆

        public static readonly string CPLoginNetWorkCtrlObjectId = "77a29b27-3e72-4e07-a11b-bdbaad97340f";

        #endregion

        #region 网络功能控制

        public static readonly long PowerRoleId = 83577L;

        #endregion



        #region 子系统

        /// <summary>
        /// Unlike the other subsystem ids, this value carries a QJB_ prefix before its hex part.
        /// </summary>
        public static readonly string SubSystem_QJBTXJC = "QJB_29c8ad4d714846cb";

        public static readonly string SubSystem_AIService = "66d7cf8e1a5140";



        #endregion

        #region 手机端

        /// <summary>
        /// 需要关闭手机端地图功能的列表，根据反馈需求，提供此开关选项
        /// </summary>
        public static readonly string DisableMapOnMobile = "FDisableMapOnMobile";
        #endregion

        #region 隐私协议配置key

        /// <summary>
        /// 用户协议配置项
        /// </summary>
        public static readonly string AgreeKey = "user_agreement";

        /// <summary>
        /// 隐私协议配置项
        /// </summary>
        public static readonly string PrivacyKey = "privacy_agreement";

        #endregion

    }
}
