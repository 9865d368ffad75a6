/*
 * Builds readable, numbered help text for the parameters of web API operations, and maps operation
 * names or Ids to Ids and designer class names. A dictionary filled on first use maps parameter
 * keys, plus suffixed variants such as _Special or _Report, to localized descriptions with
 * required or optional notes. GetExplan and GetExplanIgnoreOrg pick top-level lines by whether a
 * DTO type name ends in a common-operation segment, add numbered sub-lines for each property, and
 * finish with remarks for certain operations. Each line they record is also added to an instance
 * list that GetRemarkParamkList returns. GetOperationId and GetdesignerClass consult three
 * operation enums, form metadata or stored operation type rows.
 */
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Util;
using Kingdee.BOS;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.ElementMetadata;
using Kingdee.BOS.Core.Objects;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.DataEntity.Metadata.Service;
using Kingdee.BOS.Resource;

namespace Kingdee.BOS.ServiceHelper.WebAPI
{
    /// <summary>
    /// WebAPI参数说明
    /// </summary>
    public class WebApiParam
    {
        /// <summary>
        /// 数据包使用特殊说明的操作Id
        /// </summary>
        private const int SpecialModelOperationId = 45;

        /// <summary>
        /// 使用拆分说明的操作Id
        /// </summary>
        private const int DisassemblyOperationId = 12;

        /// <summary>
        /// 使用分组删除说明的操作Id
        /// </summary>
        private const int GroupDeleteOperationId = 1068;

        /// <summary>
        /// 使用账表查询说明的操作Id
        /// </summary>
        private const int ReportQueryOperationId = 1088;

        /// <summary>
        /// 通用接口：登录
        /// </summary>
        private const int CommonLogInOptType = 1001;

        /// <summary>
        /// 通用接口：保存
        /// </summary>
        private const int CommonSaveOptType = 1008;

        /// <summary>
        /// 只需data参数的通用接口
        /// </summary>
        private static readonly int[] DataOnlyCommonOptTypes = { 1018, 1019, 1038, 1048, 1058, 1059, 1068 };

        /// <summary>
        /// 需要显示数据包备注的操作Id
        /// </summary>
        private static readonly int[] ModelRemarkOperationIds = { 8, 40, 1008 };

        /// <summary>
        /// 需要传入操作编码的操作Id
        /// </summary>
        private static readonly int[] NeedOpNumberOperationIds = { 45, 38 };

        /// <summary>
        /// 新View设计器class
        /// </summary>
        private string _comDesignersClass = "Kingdee.BOS.Business.Bill.OperationService.CommonDesigner,Kingdee.BOS.Business.Bill";

        /// <summary>
        /// 新View设计器class
        /// </summary>
        private string _conditionDesignersClass = "Kingdee.BOS.Business.Bill.OperationService.ConditionDesigner,Kingdee.BOS.Business.Bill";

        /// <summary>
        /// 参数集合
        /// </summary>
        private Dictionary<string, string> _dicParamItem;

        /// <summary>
        /// 参数集合
        /// </summary>
        public Dictionary<string, string> DicParamItem
        {
            // The dictionary is built on the first read and the same instance is returned after
            // that, so every lookup in GetExplan must go through this property and not the field.
            get
            {
                if (null == _dicParamItem)
                {
                    // InitDicParamItem checks the field for null again itself, so a second call
                    // cannot rebuild or duplicate the table.
                    this.InitDicParamItem();
                }
                return _dicParamItem;
            }
        }

        /// <summary>
        /// 参数备注集合
        /// </summary>
        List<APIParamEntity> remarkParamkList = new List<APIParamEntity>();

        /// <summary>
        /// 初始化参数集合
        /// </summary>
        private void InitDicParamItem()
        {
            // The null guard makes initialization run once per instance; after that, nothing in
            // this class adds to or changes the table.
            if (null == _dicParamItem)
            {
                // These two localized suffixes are appended to most descriptions to mark a
                // parameter as required or optional. Entries whose requirement depends on context,
                // such as Numbers, Number, Id and Ids, state that condition inside their own text
                // instead.
                string REA_ExplainRequired = ResManager.LoadKDString("（必录）", "002014000005093", SubSystemType.WEB);
                string REA_ExplainUnnecessary = ResManager.LoadKDString("（非必录）", "002014000005094", SubSystemType.WEB);
                // The default comparer is ordinal and case-sensitive, so "username" and "UserName"
                // below are separate entries. An exact duplicate key would make Add throw and
                // leave the table half built.
                this._dicParamItem = new Dictionary<string, string>();
                this._dicParamItem.Add("Creator", ResManager.LoadKDString("创建者内码", "002014000005095", SubSystemType.WEB) + REA_ExplainUnnecessary);
                this._dicParamItem.Add("Numbers", ResManager.LoadKDString("单据编码集合，数组类型，格式：[No1,No2,...]（使用编码时必录）", "002014000005096", SubSystemType.WEB));
                // GetExplan uses NeedUpDateFields_Disassembly, the required variant, in place of
                // this entry for DisassemblyOperationId.
                this._dicParamItem.Add("NeedUpDateFields", ResManager.LoadKDString("需要更新的字段，数组类型，格式：[key1,key2,...] ", "002014000005097", SubSystemType.WEB) + REA_ExplainUnnecessary + ResManager.LoadKDString("注（更新字段时Model数据包中必须设置内码，若更新单据体字段还需设置分录内码）", "002013030046422", SubSystemType.WEB));
                // This is the base Model text. GetExplan uses Model_Special instead for
                // SpecialModelOperationId and Model_Disassembly for DisassemblyOperationId.
                this._dicParamItem.Add("Model", ResManager.LoadKDString("表单数据包，JSON类型", "002014000005098", SubSystemType.WEB) + REA_ExplainRequired);
                this._dicParamItem.Add("Number", ResManager.LoadKDString("单据编码，字符串类型（使用编码时必录）", "002014000005099", SubSystemType.WEB));
                this._dicParamItem.Add("CreateOrgId", ResManager.LoadKDString("创建者组织内码", "00215225030037234", SubSystemType.WEB) + REA_ExplainUnnecessary);
                this._dicParamItem.Add("UseOrgId", ResManager.LoadKDString("使用者组织内码", "002014000008137", SubSystemType.WEB) + REA_ExplainUnnecessary);
                this._dicParamItem.Add("Id", ResManager.LoadKDString("表单内码（使用内码时必录）", "002014000005101", SubSystemType.WEB));
                this._dicParamItem.Add("Parameters", ResManager.LoadKDString("参数集合，字符串类型", "002014000005102", SubSystemType.WEB) + REA_ExplainUnnecessary + ResManager.LoadKDString(" 注（其值传给操作选项）", "002014000005103", SubSystemType.WEB));
                this._dicParamItem.Add("NumberSearch", ResManager.LoadKDString("是否用编码搜索基础资料，布尔类型，默认true", "002014000005104", SubSystemType.WEB) + REA_ExplainUnnecessary);
                this._dicParamItem.Add("ValidateRepeatJson", ResManager.LoadKDString("校验Json数据包是否重复传入，一旦重复传入，接口调用失败，默认false", "0025373000006242", SubSystemType.WEB) + REA_ExplainUnnecessary);
                this._dicParamItem.Add("ValidateFlag", ResManager.LoadKDString("是否验证数据合法性标志，布尔类型，默认true", "002014000006796", SubSystemType.WEB) + REA_ExplainUnnecessary + ResManager.LoadKDString("注（设为false时不对数据合法性进行校验）", "002014000006797", SubSystemType.WEB));
                this._dicParamItem.Add("BatchCount", ResManager.LoadKDString("服务端开启的线程数，整型", "002014000005106", SubSystemType.WEB) + REA_ExplainUnnecessary + ResManager.LoadKDString(" 注（数据包数应大于此值，否则无效）", "002014000005107", SubSystemType.WEB));
                this._dicParamItem.Add("FormId", ResManager.LoadKDString("业务对象表单Id", "002014000005108", SubSystemType.WEB) + REA_ExplainRequired);
                // For ReportQueryOperationId, GetExplan uses FieldKeys_Report instead. Both
                // entries place the literal key-list format between the localized prefix and the
                // suffixes.
                this._dicParamItem.Add("FieldKeys", ResManager.LoadKDString("需查询的字段key集合，字符串类型，格式：", "002014000005109", SubSystemType.WEB) + @"""key1,key2,...""" + REA_ExplainRequired + ResManager.LoadKDString(" 注（查询单据体内码,需加单据体Key和下划线,如：FEntryKey_FEntryId）", "002014000005144", SubSystemType.WEB));
                this._dicParamItem.Add("FieldKeys_Report", ResManager.LoadKDString("需查询的字段key集合，字符串类型，格式：", "002014000005109", SubSystemType.WEB) + @"""key1,key2,...""" + REA_ExplainRequired + ResManager.LoadKDString("注（简单账表可能存在动态字段，指定待查字段时，须确保当前查询条件的结果集中包含待查字段）", "00215225030043185", SubSystemType.WEB));
                this._dicParamItem.Add("FilterString", ResManager.LoadKDString(@"过滤条件，数组类型，如：[{""Left"":""("",""FieldName"":""Field1"",""Compare"":""67"",""Value"":""111"",""Right"":"")"",""Logic"":""0""},{""Left"":""("",""FieldName"":""Field2"",""Compare"":""67"",""Value"":""222"",""Right"":"")"",""Logic"":""0""}]", "0151515155404000028778", SubSystemType.WEB));
                this._dicParamItem.Add("OrderString", ResManager.LoadKDString("排序字段，字符串类型", "002014000005111", SubSystemType.WEB) + REA_ExplainUnnecessary);
                this._dicParamItem.Add("TopRowCount", ResManager.LoadKDString("返回总行数，整型", "002014000005112", SubSystemType.WEB) + REA_ExplainUnnecessary);
                this._dicParamItem.Add("StartRow", ResManager.LoadKDString("开始行索引，整型", "002014000005113", SubSystemType.WEB) + REA_ExplainUnnecessary);
                this._dicParamItem.Add("Limit", ResManager.LoadKDString("最大行数，整型，不能超过10000", "00215225030040471", SubSystemType.WEB) + REA_ExplainUnnecessary);
                // GetExplan writes opNumber as a top-level line only when IsNeedConvert accepts
                // the operation Id.
                this._dicParamItem.Add("opNumber", ResManager.LoadKDString("操作编码，字符串类型", "002014000005115", SubSystemType.WEB) + REA_ExplainRequired);
                // This key is reached only when a DTO property is named exactly "data".
                // GetExplan's top-level data line reads Pdata instead.
                this._dicParamItem.Add("data", ResManager.LoadKDString("参考各个Api具体的data参数", "002014000005116", SubSystemType.WEB) + REA_ExplainRequired);
                // Pformid backs the top-level formid line, which GetExplan reads through the
                // indexer. The indexer throws on a missing key, so removing this entry breaks
                // every non-login explanation.
                this._dicParamItem.Add("Pformid", ResManager.LoadKDString("业务对象表单Id，字符串类型", "002014000005117", SubSystemType.WEB) + REA_ExplainRequired);
                this._dicParamItem.Add("Pdata", ResManager.LoadKDString("JSON格式数据（详情参考JSON格式数据）", "002014030032770", SubSystemType.WEB) + REA_ExplainRequired);
                // acctID, username, password and lcid supply the four top-level lines written for
                // the common login operation, in that order.
                this._dicParamItem.Add("acctID", ResManager.LoadKDString("帐套Id，字符串类型", "002014000005118", SubSystemType.WEB) + REA_ExplainRequired);
                this._dicParamItem.Add("username", ResManager.LoadKDString("用户名称，字符串类型", "002014000005119", SubSystemType.WEB) + REA_ExplainRequired);
                this._dicParamItem.Add("password", ResManager.LoadKDString("用户密码，字符串类型", "002014000005120", SubSystemType.WEB) + REA_ExplainRequired);
                this._dicParamItem.Add("lcid", ResManager.LoadKDString("语言标识，整型", "002014000005121", SubSystemType.WEB) + REA_ExplainUnnecessary);
                this._dicParamItem.Add("IsDeleteEntry", ResManager.LoadKDString("是否删除已存在的分录，布尔类型，默认true", "002014000005122", SubSystemType.WEB) + REA_ExplainUnnecessary);
                this._dicParamItem.Add("NeedReturnFields", ResManager.LoadKDString("需返回结果的字段集合，数组类型，格式：[key,entitykey.key,...]", "002014000005123", SubSystemType.WEB) + REA_ExplainUnnecessary + ResManager.LoadKDString(" 注（返回单据体字段格式：entitykey.key）", "002014000005124", SubSystemType.WEB));
                this._dicParamItem.Add("SubSystemId", ResManager.LoadKDString("表单所在的子系统内码，字符串类型", "002014000005125", SubSystemType.WEB) + REA_ExplainUnnecessary);
                this._dicParamItem.Add("IsVerifyBaseDataField", ResManager.LoadKDString("是否验证所有的基础资料有效性，布尔类，默认false", "002014000005126", SubSystemType.WEB) + REA_ExplainUnnecessary);
                // This is the report variant of IsVerifyBaseDataField. For ReportQueryOperationId
                // it is selected together with FieldKeys_Report.
                this._dicParamItem.Add("IsVerifyBaseDataField_Report", ResManager.LoadKDString("是否验证所有的基础资料有效性，布尔类，默认true", "00215225030041730", SubSystemType.WEB) + REA_ExplainUnnecessary);
                this._dicParamItem.Add("IsEntryBatchFill", ResManager.LoadKDString("是否批量填充分录，默认true", "002014000005127", SubSystemType.WEB) + REA_ExplainUnnecessary);
                this._dicParamItem.Add("TOrgIds", ResManager.LoadKDString("目标组织内码集合，字符串类型，格式：", "002014000005128", SubSystemType.WEB) + @"""TOrgId1,TOrgId2,...""" + REA_ExplainRequired);
                this._dicParamItem.Add("PkIds", ResManager.LoadKDString("被分配的基础资料内码集合，字符串类型，格式：", "002014000005129", SubSystemType.WEB) + @"""PkId1,PkId2,...""" + REA_ExplainRequired);
                this._dicParamItem.Add("Ids", ResManager.LoadKDString("单据内码集合，字符串类型，格式：", "002014000005132", SubSystemType.WEB) + @"""Id1,Id2,...""" + ResManager.LoadKDString("（使用内码时必录）", "002014000005133", SubSystemType.WEB));
                this._dicParamItem.Add("TargetBillTypeId", ResManager.LoadKDString("目标单据类型内码，字符串类型", "002014000005134", SubSystemType.WEB) + REA_ExplainUnnecessary);
                this._dicParamItem.Add("TargetOrgId", ResManager.LoadKDString("目标组织内码，整型", "002014000005135", SubSystemType.WEB) + REA_ExplainUnnecessary);
                // This description ends with a newline inside its localized note, and AppendLine
                // adds another, so its formatted line is followed by a blank line.
                this._dicParamItem.Add("CustomParams", ResManager.LoadKDString("自定义参数，字典类型，格式：", "002014000005136", SubSystemType.WEB) + "\"{key1:value1,key2:value2,...}\"" + REA_ExplainUnnecessary + ResManager.LoadKDString("  注（传到转换插件的操作选项中，平台不会解析里面的值）\n", "002014000005137", SubSystemType.WEB));
                this._dicParamItem.Add("RuleId", ResManager.LoadKDString("转换规则内码，字符串类型（未启用默认转换规则时，则必录）", "002014000005138", SubSystemType.WEB));
                this._dicParamItem.Add("TargetFormId", ResManager.LoadKDString("目标单据FormId，字符串类型，（启用默认转换规则时，则必录）", "002014000005139", SubSystemType.WEB));
                this._dicParamItem.Add("IsEnableDefaultRule", ResManager.LoadKDString("是否启用默认转换规则，布尔类型，默认false", "002014000005140", SubSystemType.WEB) + REA_ExplainUnnecessary);
                this._dicParamItem.Add("EntryIds", ResManager.LoadKDString("分录内码集合，逗号分隔（分录下推时必录） 注（按分录下推时，单据内码和编码不需要填,否则按整单下推）", "002014000005141", SubSystemType.WEB));
                this._dicParamItem.Add("GroupFieldKey", ResManager.LoadKDString("分组字段Key，字符串类型（必录） 注（不填时取默认，无默认，取第一个分组）", "002014000005145", SubSystemType.WEB));
                this._dicParamItem.Add("FParentId", ResManager.LoadKDString("父分组内码，整型", "002014000005146", SubSystemType.WEB) + REA_ExplainUnnecessary);
                this._dicParamItem.Add("FNumber", ResManager.LoadKDString("分组编码，字符串类型（必录） 注（必须唯一）", "002014000005147", SubSystemType.WEB));
                this._dicParamItem.Add("FName", ResManager.LoadKDString("分组名，字符串类型", "002014000005148", SubSystemType.WEB) + REA_ExplainRequired);
                this._dicParamItem.Add("FDescription", ResManager.LoadKDString("分组描述，字符串类型", "002014000005149", SubSystemType.WEB) + REA_ExplainUnnecessary);
                this._dicParamItem.Add("InterationFlags", ResManager.LoadKDString("交互标志集合，字符串类型，分号分隔，格式：", "002014000005150", SubSystemType.WEB) + @"""flag1;flag2;...""" + REA_ExplainUnnecessary + ResManager.LoadKDString(" 例如（允许负库存标识：STK_InvCheckResult）", "002014000005155", SubSystemType.WEB));
                this._dicParamItem.Add("IsDraftWhenSaveFail", ResManager.LoadKDString("保存失败时是否暂存，布尔类型，默认false", "002014000005151", SubSystemType.WEB) + REA_ExplainUnnecessary + ResManager.LoadKDString("  注（暂存的单据是没有编码的）", "002014000005152", SubSystemType.WEB));
                this._dicParamItem.Add("SelectedPostId", ResManager.LoadKDString("工作流发起员工岗位内码，整型", "002014000005153", SubSystemType.WEB) + REA_ExplainUnnecessary + ResManager.LoadKDString(" 注（员工身兼多岗时不传参默认取第一个岗位）", "002014000005410", SubSystemType.WEB));
                // Only GetExplan's suffix lookup reaches this entry, when the operation Id is
                // SpecialModelOperationId and the property is Model.
                this._dicParamItem.Add("Model_Special", ResManager.LoadKDString("表单数据包，JSON类型（使用数据包时必录）", "002014000005154", SubSystemType.WEB));
                this._dicParamItem.Add("NetworkCtrl", ResManager.LoadKDString("是否启用网控，布尔类型，默认false", "002014000004366", SubSystemType.WEB) + REA_ExplainUnnecessary);
                this._dicParamItem.Add("GroupPkIds", ResManager.LoadKDString("分组内码，字符串类型，格式：", "002014000004721", SubSystemType.WEB) + @"""Id1,Id2,...""" + ResManager.LoadKDString("(使用分组内码时必录，分组内码和单据内码同时录时，分组内码优先)", "002014000004722", SubSystemType.WEB));
                // The two _Disassembly entries replace NeedUpDateFields and Model for
                // DisassemblyOperationId, and they mark the update-field list as required.
                this._dicParamItem.Add("NeedUpDateFields_Disassembly", ResManager.LoadKDString("需要更新的字段，数组类型，格式：[key1,key2,...] ", "002014000005097", SubSystemType.WEB) + REA_ExplainRequired + ResManager.LoadKDString("注（更新单据体字段得加上单据体key）", "002014000005411", SubSystemType.WEB));
                this._dicParamItem.Add("Model_Disassembly", ResManager.LoadKDString("表单数据包，JSON类型（单据主键必录）", "002014000005053", SubSystemType.WEB));
                this._dicParamItem.Add("PkEntryIds", ResManager.LoadKDString("单据内码与分录内码对应关系的集合，字符串类型，格式：", "002014000005359", SubSystemType.WEB) + @"[{""Id"":""Id1"",""EntryIds"":""EntryId1,EntryId2,...""}]" + ResManager.LoadKDString(" (使用分录状态转换时必录)", "002014000005360", SubSystemType.WEB));
                this._dicParamItem.Add("ApprovalType", ResManager.LoadKDString("审批类型，整型（1：审批通过；2：驳回；3：终止）", "002014000005940", SubSystemType.WEB));
                this._dicParamItem.Add("ActionResultId", ResManager.LoadKDString("审批项Id，字符串类型", "002014000005941", SubSystemType.WEB));
                this._dicParamItem.Add("UserId", ResManager.LoadKDString("审批人用户Id，整型", "002014000005513", SubSystemType.WEB));
                this._dicParamItem.Add("UserName", ResManager.LoadKDString("用户名称，字符串类型", "002014000005119", SubSystemType.WEB));
                this._dicParamItem.Add("PostId", ResManager.LoadKDString("岗位Id，整型", "002014000006069", SubSystemType.WEB));
                this._dicParamItem.Add("PostNumber", ResManager.LoadKDString("岗位编码，字符串类型", "002014000006070", SubSystemType.WEB));
                this._dicParamItem.Add("Disposition", ResManager.LoadKDString("审批意见，字符串类型", "002014000006253", SubSystemType.WEB));
                this._dicParamItem.Add("GroupPkId", ResManager.LoadKDString("分组内码，修改分组数据时必录，整形", "002014000005987", SubSystemType.WEB));
                // GetExplan uses this variant for GroupDeleteOperationId; for any other operation
                // the plain GroupFieldKey entry above applies.
                this._dicParamItem.Add("GroupFieldKey_GroupDelete", ResManager.LoadKDString("分组字段Key，字符串类型（必录）", "002014000006162", SubSystemType.WEB));
                // The final entries build their required or optional wording into the localized
                // text instead of appending the shared suffixes, and some have no such marker at
                // all.
                this._dicParamItem.Add("IsAutoAdjustField", ResManager.LoadKDString("是否自动调整JSON字段顺序，布尔类型，默认false（非必录）", "00215225030033169", SubSystemType.WEB));
                this._dicParamItem.Add("IsVerifyProcInst", ResManager.LoadKDString("是否检验单据关联运行中的工作流实例，布尔类型，默认true（非必录）", "00215225030049491", SubSystemType.WEB));
                this._dicParamItem.Add("IgnoreInterationFlag", ResManager.LoadKDString("是否允许忽略交互，布尔类型，默认true（非必录）", "00215225030032176", SubSystemType.WEB));
                this._dicParamItem.Add("OrgNumber", ResManager.LoadKDString("组织机构编码，字符串类型，（必录）", "00215225030032212", SubSystemType.WEB));
                this._dicParamItem.Add("SchemeId", ResManager.LoadKDString("过滤方案内码，字符串类型", "00215225030035097", SubSystemType.WEB));
                this._dicParamItem.Add("IsControlPrecision", ResManager.LoadKDString("是否控制精度，为true时对金额、单价和数量字段进行精度验证，默认false", "00215225030040574", SubSystemType.WEB) + REA_ExplainUnnecessary);
                this._dicParamItem.Add("IsSortBySeq", ResManager.LoadKDString("单据体是否按序号排序，默认false", "00215225030040575", SubSystemType.WEB));
                this._dicParamItem.Add("UseBatControlTimes", ResManager.LoadKDString("是否应用单据参数设置分批处理，默认false", "00215225030045717", SubSystemType.WEB));

            }
        }


        /// <summary>
        /// 获取参数说明
        /// </summary>
        public string GetExplan(DTOType type,int operationId)
        {
            // This path keeps organization parameters and records each emitted line in
            // remarkParamkList.
            return GetExplan(type, operationId, false);
        }

        /// <summary>
        /// 获取参数说明(排除跨组织的参数)
        /// </summary>
        /// <param name="type"></param>
        /// <param name="operationId"></param>
        /// <returns></returns>
        public string GetExplanIgnoreOrg(DTOType type, int operationId)
        {
            // Output matches GetExplan except that properties named CreateOrgId, TOrgIds or
            // TargetOrgId, in any letter case, are skipped. A skipped property uses no sub-number,
            // so the numbering stays consecutive.
            return GetExplan(type, operationId, true);
        }

        /// <summary>
        /// 通过操作选项获取操作Id(为了兼容多版本)
        /// </summary>
        /// <param name="optValue"></param>
        /// <param name="info"></param>
        /// <returns></returns>
        public int GetOperationId(string optValue, BusinessInfo info = null)
        {
            // Null or empty input returns 0 without consulting any enum or metadata.
            if (string.IsNullOrEmpty(optValue))
            {
                return 0;
            }

            // The checks run in a fixed order: the common-operation enum first, then the condition
            // enum, then form metadata or EWebApiOptType. A name found in more than one source
            // resolves to the first match.
            if (IsComWebApi(optValue))
            {
                return EnumHelper.GetKeyByValue<EWebAPiCommonOptType>(optValue);
            }
            else if (IsConditionWebApi(optValue))
            {
                return EnumHelper.GetKeyByValue<EWebApiConditionOpType>(optValue);
            }
            else
            {
                int opId = 0;
                // With business info, the Id comes from the form's own operation definition.
                // Without it, only names in EWebApiOptType can be resolved.
                if (info != null)
                {
                    opId = (int)info.GetForm().GetOperation(optValue).OperationId;
                }
                else
                {
                    opId = EnumHelper.GetKeyByValue<EWebApiOptType>(optValue);
                }

                return opId;
            }
        }

        public string GetdesignerClass(Context context, string opNumber, int opId)
        {
            //获取操作类型
            OQLFilter filter = OQLFilter.CreateHeadEntityFilter(string.Format("FID = {0}", opId));
            // The integer opId is formatted into the FID head-entity filter, so only operation
            // type rows with that Id are loaded.
            var dyobj = BusinessDataServiceHelper.Load(context, "BOS_FormOperationType", null, filter);
            // The loaded rows are cast to FormOperationType. Rows with a blank or whitespace
            // designer class are dropped, so they cannot block the enum fallbacks below.
            var list = dyobj.ToList().Select(p => (FormOperationType)p).ToList().Where(K => !K.ServiceDesignerClass.IsNullOrEmptyOrWhiteSpace()).ToList();
            if (!ListUtils.IsEmpty(list))
            {
                // When several rows qualify, the first one in load order wins.
                return list[0].ServiceDesignerClass;
            }

            // The enum fallbacks match on opNumber, not opId. A name found among the
            // common-operation values returns the shared common designer class string.
            var comDic = EnumHelper.GetEnumAllValueDescs<EWebAPiCommonOptType>();
            if (comDic.ContainsKey(opNumber))
            {
                return _comDesignersClass;
            }

            var conDic = EnumHelper.GetEnumAllValueDescs<EWebApiConditionOpType>();
            if (conDic.ContainsKey(opNumber))
            {
                return _conditionDesignersClass;
            }
            // No match in any source gives an empty string, never null.
            return string.Empty;
        }

        public List<APIParamEntity> GetRemarkParamkList()
        {
            // This returns the field's own list instance. Nothing in this class clears it, so it
            // holds the entries from every GetExplan call made on this instance.
            return remarkParamkList;
        }

        /// <summary>
        /// 获取参数说明
        /// </summary>
        private string GetExplan(DTOType type, int operationId, bool ignoreOrg, bool isReturnRemark = false)
        {
            //生成说明
            StringBuilder strExplainHtml = new StringBuilder();
            //含有下划线的通用接口分解处理，如BD_Material_SelectedData
            bool isComWebApi = false;
            // operID stays null unless the type name contains an underscore. isComWebApi can
            // become true only inside that branch, which is what makes operID.Last() safe in the
            // else branch below.
            string[] operID = null;
            int index = 0;
            int lastIndex = 0;
            // For example, a type named BD_Material_SelectedData splits into three segments, and
            // only the last, SelectedData, is tested against the common-operation enum. A name
            // without an underscore is always treated as a form operation.
            if (type.Name.Contains("_"))
            {
                operID = type.Name.Split('_');
                isComWebApi = IsComWebApi(operID.Last());
            }

            // Form operations get formid, then opNumber if required, then data. With opNumber the
            // top-level lines are 1, 2 and 3, so index ends at 3 and each property is later
            // numbered 3.1, 3.2 and so on, under the data line.
            if (!isComWebApi)
            {
                ParamAppendLine(ref strExplainHtml, (++index).ToString(), "formid", DicParamItem["Pformid"], isReturnRemark);
                if (IsNeedConvert(operationId))
                {
                    ParamAppendLine(ref strExplainHtml, (++index).ToString(), "opNumber", DicParamItem["opNumber"], isReturnRemark);//必选param
                }
                ParamAppendLine(ref strExplainHtml, (++index).ToString(), "data", DicParamItem["Pdata"], isReturnRemark);//必选param
            }
            else//通用
            {
                // The common operation's enum key decides which top-level lines are written and
                // where index ends.
                int commType = EnumHelper.GetKeyByValue<EWebAPiCommonOptType>(operID.Last());
                //不同数据参数调整
                switch (commType)
                {
                    // Save writes formid and data, leaving index at 2, so properties become 2.1,
                    // 2.2 and so on.
                    case CommonSaveOptType://保存
                        ParamAppendLine(ref strExplainHtml, (++index).ToString(), "formid", DicParamItem["Pformid"], isReturnRemark);
                        ParamAppendLine(ref strExplainHtml, (++index).ToString(), "data", DicParamItem["Pdata"], isReturnRemark);
                        break;
                    // Login writes four lines and leaves index at 4.
                    case CommonLogInOptType://连接
                        ParamAppendLine(ref strExplainHtml, (++index).ToString(), "acctID", DicParamItem["acctID"], isReturnRemark);
                        ParamAppendLine(ref strExplainHtml, (++index).ToString(), "username", DicParamItem["username"], isReturnRemark);
                        ParamAppendLine(ref strExplainHtml, (++index).ToString(), "password", DicParamItem["password"], isReturnRemark);
                        ParamAppendLine(ref strExplainHtml, (++index).ToString(), "lcid", DicParamItem["lcid"], isReturnRemark);
                        break;
                    // Other common operations get a single data line only when listed in
                    // DataOnlyCommonOptTypes. Otherwise no top-level line is written, index stays
                    // 0, and properties are numbered 0.1, 0.2 and so on.
                    default:
                        if (DataOnlyCommonOptTypes.Contains(commType))
                        {
                            ParamAppendLine(ref strExplainHtml, (++index).ToString(), "data", DicParamItem["Pdata"], isReturnRemark);
                        }
                        break;
                }

            }



            //排除后加入
            if (type.Properties.Any())
            {
                // lastIndex counts across all properties and advances only when a line is actually
                // written. Skipped or unnamed properties leave no gaps.
                string desc = string.Empty;
                foreach (DTOProperty p in type.Properties)
                {
                    if (!string.IsNullOrEmpty(p.Name))
                    {
                        // The organization filter applies only on the GetExplanIgnoreOrg path and
                        // runs before any lookup or numbering.
                        if (ignoreOrg && (p.Name.EqualsIgnoreCase("CreateOrgId") || p.Name.EqualsIgnoreCase("TOrgIds") || p.Name.EqualsIgnoreCase("TargetOrgId")))
                        {
                            continue;
                        }
                        

                        // desc is reset on each pass because TryGetValue sets it to null when the
                        // key is missing.
                        desc = string.Empty;
                        //对各个特殊接口特殊处理 
                        if (operationId == SpecialModelOperationId && p.Name.EqualsIgnoreCase("Model"))
                        {
                            // Operation-specific variants are stored under the property name plus
                            // a suffix. The name checks ignore case, but the dictionary lookup
                            // does not, so, for example, Model matches Model_Special while model
                            // finds nothing and falls back to the placeholder text.
                            DicParamItem.TryGetValue(p.Name + "_Special", out desc);
                        }
                        else if (operationId == DisassemblyOperationId && (p.Name.EqualsIgnoreCase("Model") || p.Name.EqualsIgnoreCase("NeedUpDateFields")))
                        {
                            // For DisassemblyOperationId, both Model and NeedUpDateFields switch
                            // to their _Disassembly texts.
                            DicParamItem.TryGetValue(p.Name + "_Disassembly", out desc);
                        }
                        else if (operationId == GroupDeleteOperationId && p.Name.EqualsIgnoreCase("GroupFieldKey"))
                        {
                            DicParamItem.TryGetValue(p.Name + "_GroupDelete", out desc);
                        }
                        else if (operationId == ReportQueryOperationId && (p.Name.EqualsIgnoreCase("FieldKeys") || p.Name.EqualsIgnoreCase("IsVerifyBaseDataField")))
                        {
                            // For ReportQueryOperationId, FieldKeys and IsVerifyBaseDataField
                            // switch to their _Report texts. Other properties of a report query
                            // use the plain entries.
                            DicParamItem.TryGetValue(p.Name + "_Report", out desc);
                        }
                        else
                        {
                            // Any other property is looked up under its exact name.
                            DicParamItem.TryGetValue(p.Name, out desc);
                        }
                        // A missing or empty description falls back to the property name followed
                        // by a localized "no description" note. Every named property therefore
                        // still produces a line, and the value passed on is never null.
                        string strParam = !string.IsNullOrEmpty(desc) ? desc : p.Name + ResManager.LoadKDString("：暂无说明\n", "002014000004814", SubSystemType.WEB);
                        //生成参数列表

                        ParamAppendLine(ref strExplainHtml, "     " + index + "." + (++lastIndex).ToString(), p.Name, strParam, isReturnRemark);
                    }
                }
            }

            //备注
            strExplainHtml = AddRemark(strExplainHtml, operationId);

            // The text holds the top-level lines, the indented sub-lines and any remark block,
            // each ending in the newline added by AppendLine.
            return strExplainHtml.ToString();
        }

        /// <summary>
        ///添加参数显示，并赋值给备注参数的集合
        /// </summary>
        /// <param name="param"></param>
        /// <param name="name"></param>
        /// <param name="value"></param>
        private void ParamAppendLine(ref StringBuilder param, string index, string name, string value, bool isReturnRemark = false)
        {
            //返回的集合value为null则表示此参数不存在,需去掉
            if (value == null)
            {
                // A null value drops the line completely, from both the text and the recorded
                // list. The caller has already incremented its counter, so this leaves a gap in
                // the numbering.
                return;
            }
            // Index "1" with name formid produces "1.formid：" followed by the description, using
            // the full-width colon in the format. A sub-item index such as "     3.2" keeps its
            // leading spaces, which indent the line.
            param.AppendLine(string.Format("{0}.{1}：{2}", index, name, value));
            // This check comes after the append, so a null name still prints its line but is not
            // recorded.
            if (name == null)
            {
                return;//分隔符的参数不返回
            }

            // A line requested with isReturnRemark is printed but not recorded. No shown caller
            // passes true, so here recording depends only on the value and the name.
            if (isReturnRemark)
            {
                return;
            }

            APIParamEntity item = new APIParamEntity();
            // The indentation is trimmed off, so the entry recorded for "     3.2" has the index
            // "3.2".
            item.Index = index.TrimStart();
            item.Name = name;
            item.value = value;
            remarkParamkList.Add(item);
        }

        /// <summary>
        /// 添加备注
        /// </summary>
        /// <param name="paramInfo">说明</param>
        /// <param name="operationId">操作Id</param>
        private StringBuilder AddRemark(StringBuilder paramInfo, int operationId)
        {
            // The remark blocks are mutually exclusive and depend only on operationId. Ids in
            // ModelRemarkOperationIds get the four-line block, SpecialModelOperationId gets the
            // two-line block, and any other Id gets none. Remark lines go straight into the
            // builder and are never added to remarkParamkList.
            if (ModelRemarkOperationIds.Contains(operationId))
            {
                paramInfo.AppendLine(ResManager.LoadKDString("备注:", "002014000005156", SubSystemType.WEB));
                paramInfo.AppendLine(ResManager.LoadKDString("1.示例Model数据包中字段顺序不建议改变，否则可能会有相互影响，如果出现字段值被覆盖或丢失，则可以尝试把字段顺序向后调整一下。", "002014000005157", SubSystemType.WEB));
                paramInfo.AppendLine(ResManager.LoadKDString("2.示例Model数据包默认包含允许引入的字段，实际按需构建既可。", "002014000005158", SubSystemType.WEB));
                paramInfo.AppendLine(ResManager.LoadKDString("3.如需创建关联关系，可参考", "002014000005159", SubSystemType.WEB) + KDConfiguration.Current.KingdeeClubUrl + "forum.php?mod=viewthread&tid=1394265 。");
            }
            else if (operationId == SpecialModelOperationId)
            {
                paramInfo.AppendLine(ResManager.LoadKDString("备注:", "002014000005156", SubSystemType.WEB));
                paramInfo.AppendLine(ResManager.LoadKDString("1.其中单据编码，单据内码，数据包必传其一；优先级：单据内码 > 单据编码 > 数据包。", "002014000005160", SubSystemType.WEB));
            }

            // Returns the same builder it received, with the remark lines appended.
            return paramInfo;
        }

        /// <summary>
        /// 是否包含通用操作
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        private bool IsComWebApi(string value)
        {
            // Tests the string against the values of EWebAPiCommonOptType. It serves both
            // GetOperationId and GetExplan's check of the last segment of a type name.
            return EnumHelper.IsContainValue<EWebAPiCommonOptType>(value);
        }

        /// <summary>
        /// 是否包含条件操作
        /// </summary>
        private bool IsConditionWebApi(string value)
        {
            // Consulted only by GetOperationId, and only after the common-operation check has
            // failed.
            return EnumHelper.IsContainValue<EWebApiConditionOpType>(value);
        }

        /// <summary>
        /// 是否需要传入操作编码
        /// </summary>
        /// <param name="opId"></param>
        /// <returns></returns>
        private bool IsNeedConvert(int opId)
        {
            // Returns true only for the Ids in NeedOpNumberOperationIds, which include
            // SpecialModelOperationId. Those form operations get an extra opNumber line between
            // formid and data, which moves their properties under the third top-level line.
            return NeedOpNumberOperationIds.Contains(opId);
        }
    }


}
