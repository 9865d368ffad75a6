using Kingdee.BOS;

namespace Kingdee.BOS.Core
{
    /// <summary>
    /// SDK中用到的key值
    /// </br>为了减少出现的Key重复的问题，知道key的规范为 FormId_XXX
    /// </summary>
    public class KeyConst
    {
        /// <summary>
        /// 单据字段的详细信息多语言，提供给WEBAPI的返回值对象
        /// </summary>
        public static readonly string FDSPDETAILTOF8_KEY = "FDspDetailToF8";
        /// <summary>
        /// Key names for a field's "must input" flag and its empty-value tip; lookups are by exact
        /// string, so renaming breaks callers.
        /// </summary>
        public static readonly string MUSTINPUT = "MustInput";
        public static readonly string EMPTYTIP = "EmptyTip";
        /// <summary>
        /// Default decimal scale; it is an int, unlike the string keys around it.
        /// </summary>
        public static readonly int DEFAULTSCALE = 10;
        /// <summary>
        /// Key under which a temporary file path is stored.
        /// </summary>
        public static readonly string TEMPFILEPATH = "TempfilePath";

        /// <summary>
        /// 用于启用分布式并行计算（高性能部署）的参数名
        /// </summary>
        public const string ClientModeParamName = "ClientMode";

        /// <summary>
        /// KDS公式方案默认参数
        /// </summary>
        public const string GARTEDORFormulaDefaultParams = "GARTEDORFormulaDefaultParams";

        /// <summary>
        /// Cache key for the metadata version; every reader and writer must use this exact string.
        /// </summary>
        public const string MetaVersionCacheKey = "MetaVersionCacheKey";

        /// <summary>
        /// 快速过滤面板
        /// </summary>
        public const string CT_QKFILTERPANEL = "FQkFilterPanel";

        /// <summary>
        /// 移动端快速过滤面板
        /// </summary>
        public const string CT_MOBILEQKFILTERPANEL = "FMobileQkFilterPanel";

        /// <summary>
        /// 不显示数值0
        /// </summary>
        public const string FZERONOTDISP = "FZeroNotDisp";

        /// <summary>
        /// 序时簿的GridId
        /// </summary>
        public static readonly string GRID_KEY = "FLIST";

        /// <summary>
        /// Differs from GRID_KEY only in letter case; whether the two are interchangeable depends
        /// on how the consumer compares keys.
        /// </summary>
        public static readonly string LIST_GRID_KEY = "FList";


        /// <summary>
        /// 报表连查的类型
        /// </summary>
        public static readonly string OP_REPORTCONNDETAIL_KEY = "ReportConnDetail";


        /// <summary>
        /// 父报表的过滤条件
        /// </summary>
        public static readonly string PARENTREPORTFILTER_KEY = "ParentReportFilter";

        /// <summary>
        /// 父参数的参数表定义
        /// </summary>
        public static readonly string FIRSTPARENTREPORTFILTER_KEY = "FirstParentReportFilter";

        /// <summary>
        /// 父报表的选择的行数据
        /// </summary>
        public static readonly string PARENTREPORTCURRENTROW_KEY = "ParentReportCurrentRow";

        /// <summary>
        /// 父报表的深度
        /// </summary>
        public static readonly string PARAMETERLEVEL_KEY = "ParameterLevel";


        /// <summary>
        /// 父报表的定位
        /// </summary>
        public static readonly string CURRENTPOSITION_KEY = "CurrentPosition";


        /// <summary>
        /// 当前序时簿关联的列表条件类型
        /// </summary>
        public static readonly string CURRENTLISTCONDITIONDATA_KEY = "CurrentListConditionData";

        /// <summary>
        /// 打印
        /// </summary>
        public static readonly string PRINT_KEY = "Print";

        ///<summary>
        /// 打印预览
        /// </summary>
        public static readonly string PRINTPREVIEW_KEY = "PrintPreview";

        ///<summary>
        /// 打印方案
        /// </summary>
        public static readonly string PRINTSETTING_KEY = "PrintSetting";

        ///<summary>
        /// 选择行打印
        /// </summary>
        public static readonly string PRINTSELECT_KEY = "PrintSelect";

        ///<summary>
        /// 选择行预览
        /// </summary>
        public static readonly string PRINTPREVIEWSELECT_KEY = "PrintPreviewSelect";

        ///<summary>
        /// 页面布局
        /// </summary>
        public static readonly string PRINTPAGESETTING_KEY = "PrintPageSetting";

        /// <summary>
        /// 业务对象ID
        /// </summary>
        public static readonly string BUSINESSOBJECTID_KEY = "BusinessObjectId";


        /// <summary>
        /// 报表的标题
        /// </summary>
        public static readonly string REPORTPANELTITLE_KEY = "FPanelTitle";


        /// <summary>
        /// 序时簿报表的关联实体
        /// </summary>
        public static readonly string FENTITYLINK_KEY = "FEntity_Link";


        /// <summary>
        /// 序时簿树形结构的类型
        /// </summary>
        public static readonly string TREELISTTOOLBAR_KEY = "FGroupToolbar";


        /// <summary>
        /// 辅助资料图片目录
        /// </summary>
        public static readonly string ASSISTANTDATAPIC_PATH = "images/AdImages/";



        /// <summary>
        /// 模板文件目录
        /// </summary>
        public static readonly string DATATEMPLATE_PATH = "TemplateFiles";



        /// <summary>
        /// 导入文件模板
        /// </summary>
        public static readonly string IMPORTTEMPLATE_PATH = "TemplateFiles/ImportTemplate";



        /// <summary>
        /// 上传文件目录
        /// </summary>
        public static readonly string FILEUPLOADSERVICES_PATH = "FileUpLoadServices/UploadFiles";


        /// <summary>
        /// Relative path for upload previews, kept beside FILEUPLOADSERVICES_PATH.
        /// </summary>
        public static readonly string FILEUPLOADSERVICES_PREVIEWPATH = "FileUpLoadServices/FileUpLoadsTempfilePath";

        /// <summary>
        /// 电子签名图片路径
        /// </summary>
        public static readonly string ESIGNATUREIMAGESPATH = "images/ESignatures";

        #region 禁止公开或执行flowdoc流程已经定义公开的key
        /// <summary>
        /// 强制同步
        /// </summary>
        public const string FMEGERHEADER_KEY = "FMegerHeader";

        /// <summary>
        /// 导出时是否按日期格式导出
        /// </summary>
        public const string IsExportDateFormat = "FIsExportDateFormat";

        /// <summary>
        /// 强制同步明细
        /// </summary>
        public const string FMEGERENTRYENTITY_KEY = "FMegerEntryEntity";

        /// <summary>
        /// 审核并提交
        /// </summary>
        public const string FLISTSUBMITANDAUDIT = "FListSubmitAndAudit";

        /// <summary>
        /// 禁止操作后刷新数据
        /// </summary>
        public const string FFORBIDOPREFLESHDATA_KEY = "FForbidOpRefleshData";

        /// <summary>
        /// 序时簿操作后清除选中行的key
        /// </summary>
        public const string FOPCLEARSELECTEDROW_KEY = "FOpClearSelectedRow";

        /// <summary>
        /// 序时簿显示过滤条件
        /// </summary>
        public const string FISSHOWFILTER_KEY = "FIsShowFilter";
        #endregion

        /// <summary>
        /// 序时簿保存过滤条件，改key已经建议废弃，使用“FIsShowFilter”
        /// </summary>
        public const string FSAVEGRIDFILTER = "FSaveGridFilter";

        /// <summary>
        /// 序时簿显示过滤条件的，改key已经建议废弃，使用“FIsShowFilter”
        /// </summary>
        public const string FISSHOWFILTER = "FIsShowFilter";

        /// <summary>
        /// 序时簿指定显示的单据数量
        /// </summary>
        public const string FDSPLISTBILLCOUNT = "FDspListBillCount";

        /// <summary>
        /// 为true则自动保存个人过滤设置
        /// </summary>
        public const string FAUTOSAVEPRIVATESCHEME = "FAutoSavePrivateScheme";

        /// <summary>
        /// 为true则自动保共享过滤设置
        /// </summary>
        public const string FAUTOSAVESHARESCHEME = "FAutoSaveShareScheme";

        /// <summary>
        /// 单据转换直接携带默认转换规则
        /// </summary>
        public const string FCONVERTDEFAULTBILL = "FConvertDefaultBill";

        /// <summary>
        /// 界面始终选择默认的单据转换规则
        /// </summary>
        public const string FSELECTDEFAULTBILL = "FSelectDefaultBill";

        /// <summary>
        /// 列表首次进入不查询
        /// </summary>
        public const string FLISTFIRSTINNOQUERY = "FListFirstInNoQuery";

        /// <summary>
        /// 禁止分录冻结
        /// </summary>
        public const string FPREFORZEN_KEY = "FPreForzen";

        /// <summary>
        /// 禁止分录冻结
        /// </summary>
        public const string FFORZEN_KEY = "FForzen";

        /// <summary>
        /// 正常情况两个汇总标行的计算方式会保持一致
        /// </summary>
        public const string FDSPSUMDATA_KEY = "FDspSumData";
        /// <summary>
        /// 单据体不允许显示汇总行
        /// </summary>
        public const string FNODSPSUBTOTALROW_KEY = "FNoDspSubTotalRow";
        /// <summary>
        /// 单据体不允许显示总合行
        /// </summary>
        public const string FNODSPSUMTOTALROW_KEY = "FNoDspSumTotalRow";
        /// <summary>
        /// 单据体不允许显示总合行（老的key）
        /// </summary>
        public const string FNODSPROLLUPROW_KEY = "FNoDspRollUpRow";

        /// <summary>
        /// 列表是否开启表头合并
        /// </summary>
        public const string FISENABLESINGLEHEADER = "FIsEnableSingleHeader";
        /// <summary>
        /// 列表不进行表头合并
        /// </summary>
        public const string FNOTMERGERHEADER_KEY = "FNotMergerHeader";

        /// <summary>
        /// Key that suppresses the no-data page on a list.
        /// </summary>
        public const string FNOTDSPNODATAPAGE_KEY = "FNotDspNoDataPage";

        /// <summary>
        /// Key that allows a sequence column to be shown.
        /// </summary>
        public const string FALLOWDSPSEQ_KEY = "FAllowDspSeq";

        /// <summary>
        /// Key that shows the entity sequence number.
        /// </summary>
        public const string FSHOWENTITYSEQ = "FShowEntitySeq";



        /// <summary>
        /// Key that stops a list being turned into a filter automatically.
        /// </summary>
        public const string FFORBIDAUTOLIST2FILTER_KEY = "FForbidAutoList2Filter";

        /// <summary>
        /// Property name read together with the FForbidAutoList keys; it has no "F" prefix and is
        /// not a field key.
        /// </summary>
        public const string ALLOWAUTOLISTPROPERTY_KEY = "AllowAutoList";

        /// <summary>
        /// 单据界面打开时如果发现没有存储元数据，是否从数据库读取
        /// </summary>
        public const string F8ENABLEUICACHE_KEY = "F8EnableUICache";

        /// <summary>
        /// 是否使用客户端缓存
        /// </summary>
        public const string POPUPCLIENTCACHE_KEY = "PopupClientCache";

        /// <summary>
        /// 汇报单，0值不显示，即0值不录入，录入0值会报没有此工序、资源的错
        /// </summary>
        public const string FZERODISPNULL_KEY = "FZeroDispNull";

        /// <summary>
        /// 不显示数值0
        /// </summary>
        public const string FZERONOTDISP_KEY = "FZeroNotDisp";

        /// <summary>
        /// 是否只显示表格
        /// </summary>
        public const string FONLYDSPGRID_KEY = "FOnlyDSPGrid";

        /// <summary>
        /// 列表异常数据高亮
        /// </summary>
        public const string FCOLORDIFF_KEY = "FColorDiff";

        /// <summary>
        /// 列表自定义列自动保存
        /// </summary>
        public const string FAUTOSAVELAYOUT = "FAutoSaveLayout";

        /// <summary>
        /// 不同的视图模式按不同模式封装
        /// </summary>
        public const string FCUSTLAYOUTBYVIEW = "FCustLayoutByView";

        /// <summary>
        ///列表进入自动定位到第一个
        /// </summary>
        public const string FNAVIGATETOFIRSTROW = "FNavigateToFirstRow";

        /// <summary>
        /// 序时簿显示过滤，已经弃用
        /// </summary>
        public const string ISSHOWFILTER_KEY = "IsShowFilter";


        /// <summary>
        /// 打开序时簿时，不显示电子签名
        /// </summary>
        public const string FESIGNATUREHIDDEN = "FESignatureHidden";
        /// <summary>
        /// 附件插件默认标识
        /// </summary>
        public const string AttachmentKey = "AttachmentKey";


        /// <summary>
        /// 在新增状态上传附件的BusinessFlag。
        /// </summary>
        public const string AddNewStatusUploadAttachment = "BOS_AddNewStatusUploadAttachment";
        /// <summary>
        /// 打开参数key
        /// </summary>
        public const string OPENPARAMETER_KEY = "OpenParameter";
        /// <summary>
        /// 打开用户参数key
        /// </summary>
        public const string USERPARAMETER_KEY = "UserParameter";
        /// <summary>
        /// 采购协同系统的数据中心ID
        /// </summary>
        public const string Para_CPDataCenterID_Key = "CPDataCenterID";
        /// <summary>
        /// SRM系统的数据中心ID
        /// </summary>
        public const string Para_SRMDataCenterID_Key = "SRMDataCenterID";

        /// <summary>
        /// 序时簿多用组织控制参数
        /// </summary>
        public const string MUTILLISTUSEORGID_KEY = "mutilorgids";

        /// <summary>
        /// Key that turns off automatic list behaviour; FFORBIDAUTOLIST2FILTER_KEY covers the
        /// filter case.
        /// </summary>
        public const string FFORBIDAUTOLIST_KEY = "FForbidAutoList";

        /// <summary>
        /// 界面插件高级属性配置
        /// </summary>
        public const string ELEVISIBLEENTITY_KEY = "EleVisibleEntity";

        /// <summary>
        /// 列表界面插件高级属性配置
        /// </summary>
        public const string FXMLElementVisible_KEY = "FXMLElementVisible";

        #region 报表的定制
        /// <summary>
        /// Key for a customized report type; WNBILLID carries the related bill id.
        /// </summary>
        public const string WNREPORTTYPE = "WNReportType";
        public const string WNBILLID = "WNBillID";
        #endregion

        #region 是否分配权限以及等待界面的展示
        /// <summary>
        /// 表单分配权限时，是否进行基础资料关联的权限分配
        /// </summary>
        public const string NeedAllocatingBD = "needAllocatingBD";
        /// <summary>
        /// 是否控制等待界面的展示
        /// </summary>
        public const string IsShowProcessBar = "isShowProcessBar";
        #endregion

        /// <summary>
        /// 过滤方案获取的是否是将组织权限交给过滤方案去get组织的权限了。（只有做了组织权限过滤的时候才可能使用过滤方案来进行组织权限的控制）
        /// </summary>
        public const string FILTERSCHEMEGETCURORG = "FIsFilterSchemeGetCurOrg";

        /// <summary>
        /// 文本框获得焦点是否选中所有文本的参数
        /// </summary>
        public const string FTEXTFOCUSSELECTMODE = "FTextFocusSelectMode";

        /// <summary>
        /// 夸客户端构建过滤方案，打开查询所有，否 FALSE 是 TRUE
        /// </summary>
        public const string FQKFILTERQUERYALLDATA = "FQKFilterQueryAllData";

        /// <summary>
        /// 过滤对话框自动保存默认方案
        /// </summary>
        public const string FAUTOSAVEDEFAULTSCHEME_KEY = "FAutoSaveDefsultScheme";

        /// <summary>
        /// F8关键字过滤自动切换到详细过滤
        /// </summary>
        public const string FF8AUTOTAKEKEYWORDTOQUICK = "FF8AutoTakeKeywordToQuick";

        /// <summary>
        /// 多选F8返回数据的自定义参数
        /// </summary>
        public const string F8MulRetrunDataCustPararKey = "BOS_F8MulRetrunDataCustPararKey";

        /// <summary>
        /// 粘贴时是否阻断报错
        /// </summary>
        public const string FBLOCKPASTINGRETERROR = "FBlockPastingRetError";

        /// <summary>
        /// 是否进行后台异步粘贴
        /// </summary>
        public static readonly string FASYNCBLOCKPASTING = "FAsyncBlockPasting";

        /// <summary>
        /// 打开数据日志 FormId的Key
        /// </summary>
        public const string DataLogFormIdKey = "BOS_DataLogFormId";

        /// <summary>
        /// 打开数据日志 DataId的Key
        /// </summary>
        public const string DataLogDataIdKey = "BOS_DataLogDataId";

        /// <summary>
        /// 打开数据日志 BillNo的Key
        /// </summary>
        public const string DataLogBillNoKey = "BOS_DataLogBillNo";

        /// <summary>
        /// 浏览数据日志的视图模式Key
        /// </summary>
        public const string DataLogBillViewModeKey = "DataLogBillViewMode";

        /// <summary>
        /// 选中的搜索字段
        /// </summary>
        public static readonly string SELECTEDSEARCHFIELD = "SelectedSearchField";

        /// <summary>
        /// 每一个租户水印设置的缓存Key
        /// </summary>
        public const string WATERMARKCACHE_CACHEKEY = "BOS_WATERMARKSETTING";

        /// <summary>
        ///水印设置的缓存Region
        /// </summary>
        public const string WATERMARKCACHE_REGION = "BOS_WATERMARK";

        /// <summary>
        /// 是否是打印预览选择行
        /// </summary>
        public static readonly string FISPRINTPREVIEWSELECTROW = "FIsPrintPreviewSelectRow";

        /// <summary>
        /// 多选F8基础资料字段（自定义参数时使用）
        /// </summary>
        public const string F8MulBaseFieldKey = "BOS_F8MulBaseField";

        /// <summary>
        /// 多选F8基础资料字段文本（自定义参数时使用）
        /// </summary>
        public const string F8MulBaseDisplayKey = "BOS_F8MulBaseDisplay";

        /// <summary>
        /// 多选F8基础资料数据（自定义参数时使用）
        /// </summary>
        public const string F8MulBaseDataKey = "BOS_F8MulBaseData";

        /// <summary>
        /// 多选F8基础资料的组织隔离属性（自定义参数时使用）
        /// </summary>
        public const string F8MulBaseNoOrgIsolationKey = "BOS_F8MulBaseNoOrgIsolation";

        /// <summary>
        /// 凭证簿相关的过滤条件key
        /// </summary>
        public static readonly string FilterVchInfoBookIdKey = "F__BOS__BOOKID_VchInfo";

        #region WSP插件日志
        /// <summary>
        /// 存放WSP插件日志的路径
        /// </summary>
        public const string LogFileDirectoryKey = "App_Data\\WSPLog";
        #endregion
    }
}
