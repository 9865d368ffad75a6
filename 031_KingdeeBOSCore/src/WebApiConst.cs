/*
 * Defines the string keys used as Web API parameter names and supplies localized lookup tables for
 * operation names, method names and message codes. The three tables are built on first access
 * through Get, which caches one dictionary per table name and thread culture. After that, every
 * read for the same culture returns the cached instance. The integer arrays list metadata element
 * types, cast to int, that are left out of export, import or report templates, or that are
 * whitelisted for import.
 */
using Kingdee.BOS.Resource;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;

namespace Kingdee.BOS.Core
{
    /// <summary>
    /// All members are consts or statics, so the class is used without instances. Const values are
    /// copied into calling assemblies at compile time, so a changed key string takes effect only
    /// once those callers are rebuilt.
    /// </summary>
    public class WebApiConst
    {
        #region WebApiConst         
        /// <summary>
        /// 单据类型
        /// </summary>
        public const string testFormId = "testFormId";
        /// <summary>
        /// 通用入参参数Key
        /// </summary>
        public const string testJsonParam = "testJsonParam";
        /// <summary>
        /// 操作类型
        /// </summary>
        public const string testOpType = "testOpType";
        /// <summary>
        /// 报表类型
        /// </summary>
        public const string testReportFormId = "testReportFormId";
        /// <summary>
        /// 分组标识键
        /// </summary>
        public const string GroupFieldKey = "GroupFieldKey";
        /// <summary>
        /// 分组内码字段标识
        /// </summary>
        public const string GroupPkIds = "GroupPkIds";
        /// <summary>
        /// 分组实体
        /// </summary>
        public const string Model = "Model";
        /// <summary>
        /// 分组父ID
        /// </summary>
        public const string FParentId = "FParentId";
        /// <summary>
        /// 分组编码
        /// </summary>
        public const string FNumber = "FNumber";
        /// <summary>
        /// 分组名称
        /// </summary>
        public const string FName = "FName";
        /// <summary>
        /// 分组描述
        /// </summary>
        public const string FDescription = "FDescription";
        ///<summary>
        ///需要处理的交互标识标记。多个标识标记用逗号"," 分隔。如保存是提示“是否保证负库存？”，此时需要传入此标记继续执行保存操作，提示格式如下： "{"InterActionFlag":"BOS_OutOfCtrl"}";
        ///</summary>
        public const string InterationFlags = "InterationFlags";
        /// <summary>
        /// 如果验证提示需要交互，是否忽略交互继续执行。
        /// </summary>
        public const string WebAPi_IgnoreInterationFlag = "IgnoreInterationFlag";
        /// <summary>
        /// 是否检查精度。
        /// </summary>
        public const string WebAPi_IsControlPrecision = "IsControlPrecision";
        /// <summary>
        /// 是否自动提交
        /// </summary>
        public const string IsAutoSubmitAndAudit = "IsAutoSubmitAndAudit";
        /// <summary>
        /// 保存失败,是否保存为草稿
        /// </summary>
        public const string IsDraftWhenSaveFail = "IsDraftWhenSaveFail";
        /// <summary>
        /// 标识字段键
        /// </summary>
        public const string Number = "Number";
        /// <summary>
        /// 根据内码查询，多个内码用英文逗号 "," 分隔开。
        /// </summary>
        public const string GroupPkId = "GroupPkId";
        /// <summary>
        /// 查询方案,此查询方案可在查询方案表中指定字段过滤条件。
        /// </summary>
        public const string SchemeId = "SchemeId";
        /// <summary>
        /// 分组查询后需要返回的各行汇总字段，多个标识字段用英文逗号 "," 分隔开，一般是明细字段，如金额。
        /// </summary>
        public const string SummaryFieldKeys = "SummaryFieldKeys";
        /// <summary>
        /// 最大读取记录数
        /// </summary>
        public const string WebApi_Limit = "Limit";

        /// <summary>
        /// 传入对象中的内码是否走修改
        /// </summary>
        public const string WebApi_IsAllowUpdate = "IsAllowUpdate";
        /// <summary>
        /// Like the neighbouring WebApi_ constants, the C# name carries a prefix that the string
        /// value lacks, so lookups use the bare text IsShowEntryIds.
        /// </summary>
        public const string WebApi_IsShowEntryIds = "IsShowEntryIds";
        /// <summary>
        /// The key text here is IsShowWarning, without the WebApi_ prefix of the constant's name.
        /// </summary>
        public const string WebApi_IsShowWarning = "IsShowWarning";

        /// <summary>
        /// 指定岗位
        /// </summary>
        public const string SelectedPostId = "SelectedPostId";

        /// <summary>
        /// 可变数据包操作中，表示需要更新数据包的字段。
        /// 多个标识字段用英文逗号 "," 分隔开
        /// </summary>
        public const string NeedUpDateFields = "NeedUpDateFields";

        /// <summary>
        /// 可变数据包操作中，表示需要返回的字段
        ///  多个标识字段用英文逗号 "," 分隔开
        /// </summary>
        public const string NeedReturnFields = "NeedReturnFields";

        /// <summary>
        /// 是否删除分录
        /// </summary>
        public const string IsDeleteEntry = "IsDeleteEntry";

        /// <summary>
        /// 标识查询的单据是否为基础资料系统特有的
        /// </summary>
        public const string SubSystemId = "SubSystemId";

        /// <summary>
        /// 是否校验基础资料字段数据
        /// </summary>
        public const string IsVerifyBaseDataField = "IsVerifyBaseDataField";


        /// <summary>
        /// 是否批量填充明细
        /// </summary>
        public const string IsEntryBatchFill = "IsEntryBatchFill";

        /// <summary>
        /// 是否开启新增实体初始化
        /// </summary>
        public const string IsUserModelInit = "IsUserModelInit";

        /// <summary>
        /// 创建者所属组织
        /// </summary>
        public const string CreateOrgId = "CreateOrgId";

        /// <summary>
        /// 主键Id
        /// </summary>
        public const string Id = "Id";

        /// <summary>
        /// 使用组织
        /// </summary>
        public const string UseOrgId = "UseOrgId";

        /// PkIds
        public const string PkIds = "PkIds";
        /// <summary>
        /// 反审核指定组织
        /// </summary>
        public const string TOrgIds = "TOrgIds";

        /// <summary>
        /// 启用网控任务
        /// </summary>
        public const string NetworkCtrl = "NetworkCtrl";





        /// <summary>
        /// 是否走工作流
        /// </summary>
        public const string IsVerifyProcInst = "IsVerifyProcInst";
        /// <summary>
        /// 组织编码
        /// </summary>
        public const string OrgNumber = "OrgNumber";
        /// <summary>
        /// 按序排序
        /// </summary>
        public const string IsSortBySeq = "IsSortBySeq";

        /// <summary>
        /// 是否检查必录项
        /// </summary>
        public const string IsVerifyFiedlRequired = "IsVerifyFiedlRequired";

        /// <summary>
        /// 是否需要交互数据
        /// </summary>
        public const string IsShowInterationData = "IsShowInterationData";
        /// <summary>
        /// 是否显示交互数据的标志
        /// </summary>
        public const string IsShowInterDataFlag = "_WebAPIShowInterData_";

        /// <summary>
        /// 是否检查重复编码
        /// </summary>
        public const string IsCheckRepeatNum = "IsCheckRepeatNum";

        /// <summary>
        /// 是否读取规则查询参数
        /// </summary>
        public const string IsAdd = "IsAdd";

        /// <summary>
        /// 是否整单更新部涉及的分录不传
        /// </summary>
        public const string IsSyncWholeEntity = "IsSyncWholeEntity";

        /// <summary>
        /// 是否返回合计行数据。true:返回,false:不返回。必传值。
        /// </summary>
        public const string IsShowSumData = "IsShowSumData";

        /// <summary>
        /// This is a different key from IsAdd: the value is wrapped in underscores, in the style of
        /// IsShowInterDataFlag. Code matching one string will not match the other, so the two
        /// constants can't be swapped.
        /// </summary>
        public const string OParam_WebAPIIsAdd = "_WebAPI_IsAdd";

        /// <summary>
        /// 传入自定义参数
        /// </summary>
        public const string OpCustomParams = "OpCustomParams";
        /// <summary>
        /// 返回数据集
        /// </summary>
        public const string ReturnJsonData = "ReturnJsonData";
        /// <summary>
        /// 登录的组织编码
        /// </summary>
        public const string LoginOrgValue = "LoginOrgValue";
        /// <summary>
        /// 开启调用链路追踪
        /// </summary>
        public const string EnableApmTrace = "EnableApmTrace";
        /// <summary>
        /// 重新根据单据编码和ID加载数据
        /// </summary>
        public const string IsReloadData = "IsReloadData";
        /// <summary>
        /// 是否开启动态字段
        /// </summary>
        public const string IsAutoAdjustField = "IsAutoAdjustField";
        /// <summary>
        /// 批量网控任务
        /// </summary>
        public const string UseBatControlTimes = "UseBatControlTimes";
        #endregion

        #region 方法列表
        /// <summary>
        /// Static, so it is shared by all threads for the life of the process. Keys take the form
        /// table name, a hyphen, then the culture LCID. No code here removes entries, so each table
        /// is built once per culture that reads it. A concurrent dictionary is used because the
        /// table getters can be hit from many threads at once.
        /// </summary>
        private static ConcurrentDictionary<string, Dictionary<string, string>> resCache = new ConcurrentDictionary<string, Dictionary<string, string>>(); //资源在该类的查询缓存   
        /// <summary>
        /// Returns the cached dictionary for the table name and the calling thread's culture,
        /// building it with func on a miss. For example, reading MethodList on a thread whose
        /// culture LCID is 2052 uses the key MethodList-2052. A thread with LCID 1033 builds a
        /// separate entry, MethodList-1033. Every caller with the same key gets the same instance,
        /// so a caller that adds or removes entries changes what later callers see.
        /// </summary>
        public static Dictionary<string, string> Get(string description, Func<Dictionary<string, string>> func)
        {
            try
            {
                // The LCID is read from Thread.CurrentThread.CurrentCulture at call time. GetOrAdd
                // runs the factory only when the key is missing. Under concurrent first access,
                // ConcurrentDictionary may run the factory more than once, but it stores one
                // result and returns that result to all callers.
                return resCache.GetOrAdd(description + "-" + System.Threading.Thread.CurrentThread.CurrentCulture.LCID, x => func());
            }
            catch
            {
                // Any exception from the factory or from GetOrAdd ends here, such as the
                // ArgumentException a collection initializer throws on a duplicate key. The fresh
                // empty dictionary isn't cached, so the next access tries the build again. Indexer
                // lookups on it throw KeyNotFoundException, so callers must expect an empty table.
                return new Dictionary<string, string>();
            }
        }
        /// <summary>
        /// Maps operation names to display text. The getter calls Get on every read, so after the
        /// first build for a culture a read costs only a cache lookup. The table name passed in is
        /// nameof, which gives ComMulOper.
        /// </summary>
        public static Dictionary<string, string> ComMulOper
        {
            // This builder runs only on a cache miss. Many keys also appear in MethodList with the
            // same resource ids. GroupSave and GroupDelete use different ids in the two tables, so
            // their text can differ.
            get => Get(nameof(ComMulOper), () => new Dictionary<string, string>
            {
                 {"ValidateUser",ResManager.LoadKDString("登录", "002024030034395", Kingdee.BOS.Resource.SubSystemType.BASE)},
                 { "BatchSave",ResManager.LoadKDString("批量保存", "002024030034396", Kingdee.BOS.Resource.SubSystemType.BASE)},
                 { "ExecuteBillQuery",ResManager.LoadKDString("单据查询", "002024030034397", Kingdee.BOS.Resource.SubSystemType.BASE)},
                 { "BillQuery",ResManager.LoadKDString("单据查询(json)", "002024000007423", Kingdee.BOS.Resource.SubSystemType.BASE)},
                 {"GroupSave",ResManager.LoadKDString("分组保存", "002024030037100", Kingdee.BOS.Resource.SubSystemType.BASE) },
                 {"QueryBusinessInfo",ResManager.LoadKDString("元数据查询", "002024030031873", Kingdee.BOS.Resource.SubSystemType.BASE)},
                 {"QueryGroupInfo",ResManager.LoadKDString("分组信息查询", "002024030033726", Kingdee.BOS.Resource.SubSystemType.BASE) },
                 {"WorkflowAudit",ResManager.LoadKDString("工作流审批", "002024030031934", Kingdee.BOS.Resource.SubSystemType.BASE) },
                 {"GroupDelete",ResManager.LoadKDString("分组删除", "002024030031935", Kingdee.BOS.Resource.SubSystemType.BASE) },
                 {"SwitchOrg",ResManager.LoadKDString("切换组织", "002024030032211", Kingdee.BOS.Resource.SubSystemType.BASE) },
                 {"GetSysReportData",ResManager.LoadKDString("查询报表数据", "002024030035432", Kingdee.BOS.Resource.SubSystemType.BASE) }
           });
        }

        /// <summary>
        /// Keys are the codes 0 to 15 written as strings, so a caller holding an int must convert
        /// it first; 13 becomes "13" before the lookup.
        /// </summary>
        public static Dictionary<string, string> MsgCodeValues
        {
            // Each value comes from ResManager.LoadKDString, given literal text, a resource id and
            // SubSystemType.BASE.
            get => Get(nameof(MsgCodeValues), () => new Dictionary<string, string>
            {
                 {"0",ResManager.LoadKDString("默认", "002024000012676", Kingdee.BOS.Resource.SubSystemType.BASE)},
                 { "1",ResManager.LoadKDString("上下文丢失", "002024030032146", Kingdee.BOS.Resource.SubSystemType.BASE)},
                 { "2",ResManager.LoadKDString("没有权限", "002024030032147", Kingdee.BOS.Resource.SubSystemType.BASE)},
                 { "3",ResManager.LoadKDString("操作标识为空", "002024030032148", Kingdee.BOS.Resource.SubSystemType.BASE)},
                 {"4",ResManager.LoadKDString("异常", "002024030032149", Kingdee.BOS.Resource.SubSystemType.BASE) },
                 {"5",ResManager.LoadKDString("单据标识为空", "002024030032150", Kingdee.BOS.Resource.SubSystemType.BASE)},
                 {"6",ResManager.LoadKDString("数据库操作失败", "002024030032151", Kingdee.BOS.Resource.SubSystemType.BASE) },
                 {"7",ResManager.LoadKDString("许可错误", "002024000012683", Kingdee.BOS.Resource.SubSystemType.BASE) },
                 {"8",ResManager.LoadKDString("参数错误", "002024030032153", Kingdee.BOS.Resource.SubSystemType.BASE) },
                 {"9",ResManager.LoadKDString("指定字段/值不存在", "002024030032154", Kingdee.BOS.Resource.SubSystemType.BASE) },
                 {"10",ResManager.LoadKDString("未找到对应数据", "002024000012686", Kingdee.BOS.Resource.SubSystemType.BASE)},
                 {"11",ResManager.LoadKDString("验证失败", "002024030032157", Kingdee.BOS.Resource.SubSystemType.BASE) },
                 {"12",ResManager.LoadKDString("不可操作", "002024030032159", Kingdee.BOS.Resource.SubSystemType.BASE) },
                 {"13",ResManager.LoadKDString("网控冲突", "002024030032160", Kingdee.BOS.Resource.SubSystemType.BASE) },
                 {"14",ResManager.LoadKDString("调用限制", "002024000007146", Kingdee.BOS.Resource.SubSystemType.BASE) },
                 {"15",ResManager.LoadKDString("禁止管理员登录", "002024000006390", Kingdee.BOS.Resource.SubSystemType.BASE) }
           });
        }

        /// <summary>
        /// The broadest table: it maps Web API method names to display text, covering operations,
        /// queries, files, workflow and login variants. Several login methods share one resource
        /// id, so they show the same text while their keys stay distinct.
        /// </summary>
        public static Dictionary<string, string> MethodList
        {
            // The dictionary uses the default string comparer, so keys match case-sensitively; a
            // lookup must use the exact casing, such as AttachmentDownLoad.
            get => Get(nameof(MethodList), () => new Dictionary<string, string>
            {
                 { "ExecuteOperation",ResManager.LoadKDString("服务接口", "002024000006470", Kingdee.BOS.Resource.SubSystemType.BASE)},
                 { "Audit",ResManager.LoadKDString("审核", "002024000007192", Kingdee.BOS.Resource.SubSystemType.BASE)},
                 { "Delete",ResManager.LoadKDString("删除", "002024000006430", Kingdee.BOS.Resource.SubSystemType.BASE)},
                 { "Save",ResManager.LoadKDString("保存", "002024000007194", Kingdee.BOS.Resource.SubSystemType.BASE)},
                 { "BatchSave",ResManager.LoadKDString("批量保存", "002024030034396", Kingdee.BOS.Resource.SubSystemType.BASE)},
                 { "Submit",ResManager.LoadKDString("提交", "002024000007195", Kingdee.BOS.Resource.SubSystemType.BASE)},
                 { "View",ResManager.LoadKDString("查看", "002024000006433", Kingdee.BOS.Resource.SubSystemType.BASE)},
                 { "UnAudit",ResManager.LoadKDString("反审核", "002024000006434", Kingdee.BOS.Resource.SubSystemType.BASE)},
                 { "StatusConvert",ResManager.LoadKDString("状态转换", "002024000003985", Kingdee.BOS.Resource.SubSystemType.BASE)},
                 { "Draft",ResManager.LoadKDString("暂存", "002024000006436", Kingdee.BOS.Resource.SubSystemType.BASE)},
                 { "Push",ResManager.LoadKDString("下推", "002024000006437", Kingdee.BOS.Resource.SubSystemType.BASE)},
                 { "Disassembly",ResManager.LoadKDString("拆单", "002024000007201", Kingdee.BOS.Resource.SubSystemType.BASE)},
                 { "Allocate",ResManager.LoadKDString("分配", "002024000007202", Kingdee.BOS.Resource.SubSystemType.BASE)},
                 { "CancelAllocate",ResManager.LoadKDString("取消分配", "002024000006440", Kingdee.BOS.Resource.SubSystemType.BASE)},
                 { "CancelAssign",ResManager.LoadKDString("撤销", "002024000006441", Kingdee.BOS.Resource.SubSystemType.BASE)},
                 { "DoNothing",ResManager.LoadKDString("空操作", "002024000007205", Kingdee.BOS.Resource.SubSystemType.BASE)},
                 { "ExecuteBillQuery",ResManager.LoadKDString("单据查询", "002024030034397", Kingdee.BOS.Resource.SubSystemType.BASE)},
                 { "QueryBusinessInfo",ResManager.LoadKDString("元数据查询", "002024030031873", Kingdee.BOS.Resource.SubSystemType.BASE)},
                 { "BillQuery",ResManager.LoadKDString("单据查询(json)", "002024000007423", Kingdee.BOS.Resource.SubSystemType.BASE)},
                 { "SwitchOrg",ResManager.LoadKDString("切换组织", "002024030032211", Kingdee.BOS.Resource.SubSystemType.BASE)},
                 { "GroupSave",ResManager.LoadKDString("保存分组", "002024000007206", Kingdee.BOS.Resource.SubSystemType.BASE)},
                 { "GroupDelete",ResManager.LoadKDString("删除分组", "002024000006444", Kingdee.BOS.Resource.SubSystemType.BASE)},
                 { "QueryGroupInfo",ResManager.LoadKDString("分组信息查询", "002024030033726", Kingdee.BOS.Resource.SubSystemType.BASE)},
                 { "GetSysReportData",ResManager.LoadKDString("查询报表数据", "002024030035432", Kingdee.BOS.Resource.SubSystemType.BASE)},
                 { "LoadSysParameter",ResManager.LoadKDString("读取系统参数", "002024000007233", Kingdee.BOS.Resource.SubSystemType.BASE)},
                 { "FlexSave",ResManager.LoadKDString("弹性域保存", "002024000006472", Kingdee.BOS.Resource.SubSystemType.BASE)},
                 { "SendMsg",ResManager.LoadKDString("发送消息", "002024000007235", Kingdee.BOS.Resource.SubSystemType.BASE)},
                 { "UploadFile",ResManager.LoadKDString("上传文件", "00215199000015177", Kingdee.BOS.Resource.SubSystemType.BASE)},
                 {"AttachmentUpload",ResManager.LoadKDString("上传附件", "002024000006474", Kingdee.BOS.Resource.SubSystemType.BASE) },
                 {"AttachmentDownLoad",ResManager.LoadKDString("下载附件", "002024000006475", Kingdee.BOS.Resource.SubSystemType.BASE) },
                 {"WorkflowAudit",ResManager.LoadKDString("工作流审批", "002024030031934", Kingdee.BOS.Resource.SubSystemType.BASE) },
                 {"WorkflowAddSign",ResManager.LoadKDString("工作流加签", "002024000006476", Kingdee.BOS.Resource.SubSystemType.BASE) },
                 { "ValidateUser",ResManager.LoadKDString("登录", "002024030034395", Kingdee.BOS.Resource.SubSystemType.BASE)},
                 { "ValidateUserEnDeCode",ResManager.LoadKDString("登录", "002024030034395", Kingdee.BOS.Resource.SubSystemType.BASE)},
                 { "LoginBySign",ResManager.LoadKDString("第三方系统登录授权", "002024000006445", Kingdee.BOS.Resource.SubSystemType.BASE)},
                 { "LoginBySimplePassport",ResManager.LoadKDString("第三方系统通过证书登录授权", "002024000006446", Kingdee.BOS.Resource.SubSystemType.BASE)},
                 { "LoginByAppSecret",ResManager.LoadKDString("第三方系统登录授权", "002024000006445", Kingdee.BOS.Resource.SubSystemType.BASE)},
                 { "ValidateUserEnDeCodeByOrgNumber",ResManager.LoadKDString("可指定组织登录", "002024000007210", Kingdee.BOS.Resource.SubSystemType.BASE)},
                 { "ValidateUserByOrgNumber",ResManager.LoadKDString("可指定组织登录", "002024000007210", Kingdee.BOS.Resource.SubSystemType.BASE)},
                 { "LoginByRSASign",ResManager.LoadKDString(" 通过RSA加密授权登录", "002024000007211", Kingdee.BOS.Resource.SubSystemType.BASE)},
                 { "ValidateDomainUser",ResManager.LoadKDString("登录", "002024030034395", Kingdee.BOS.Resource.SubSystemType.BASE)},
                 { "ValidateDomainUserEnDeCode",ResManager.LoadKDString("登录", "002024030034395", Kingdee.BOS.Resource.SubSystemType.BASE)},
                 {"DoLoginByAppSecret",ResManager.LoadKDString("登录", "002024030034395", Kingdee.BOS.Resource.SubSystemType.BASE)},
                 {"LoginByRSAAuth",ResManager.LoadKDString("登录", "002024030034395", Kingdee.BOS.Resource.SubSystemType.BASE)},
                 {"ValidateUserEnDeCodeV2",ResManager.LoadKDString("登录", "002024030034395", Kingdee.BOS.Resource.SubSystemType.BASE)}

           });
        }

        /// <summary>
        /// 不需导出的实体类型
        /// </summary>
        public static int[] NotExportElementType = new int[]
        {
            (int)Kingdee.BOS.Core.Metadata.ElementMetadata.ElementType.TAB_CONTAINER,
            (int)Kingdee.BOS.Core.Metadata.ElementMetadata.ElementType.LINE,
            (int)Kingdee.BOS.Core.Metadata.ElementMetadata.ElementType.OPERATE_GROUP

        };

        /// <summary>
        /// 导入时不允许出现的实体类型
        /// </summary>
        public static int[] NotImportElementType = new int[]
        {
            (int)Kingdee.BOS.Core.Metadata.ElementMetadata.ElementType.JSONWEBCONTROL,
            (int)Kingdee.BOS.Core.Metadata.ElementMetadata.ElementType.TAB_CONTAINER,
            (int)Kingdee.BOS.Core.Metadata.ElementMetadata.ElementType.LINE,
            (int)Kingdee.BOS.Core.Metadata.ElementMetadata.ElementType.OPERATE_GROUP
        };

        /// <summary>
        /// 不需要导出报表模板的实体类型
        /// </summary>
        public static int[] NotReportElementType = new int[]
        {
            (int)Kingdee.BOS.Core.Metadata.ElementMetadata.ElementType.TAB_CONTAINER,
            (int)Kingdee.BOS.Core.Metadata.ElementMetadata.ElementType.LINE,
            (int)Kingdee.BOS.Core.Metadata.ElementMetadata.ElementType.MultiLine
        };

        /// <summary>
        /// 导入时允许出现的实体类型白名单
        /// </summary>
        public static int[] ImportWhiteListElementType = new int[]
        {
            (int)Core.Metadata.ElementMetadata.ElementType.SubsystemSalary,
            (int)Core.Metadata.ElementMetadata.ElementType.SubsystemCommon
        };

        #endregion
    }
}
