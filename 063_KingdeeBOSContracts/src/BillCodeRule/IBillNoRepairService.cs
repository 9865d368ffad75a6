using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Objects.BillCodeRule;
using Kingdee.BOS.Orm.DataEntity;
using System.Collections.Generic;

namespace Kingdee.BOS.Contracts.BillCodeRule
{
    /// <summary>
    /// Manages gap records for document numbering. Each form and coding-rule pair maps to one gap
    /// table, and most calls need that table name, which the Get...Map, Get...Table and Build...
    /// methods return.
    /// </summary>
    public interface IBillNoRepairService
    {
        /// <summary>
        /// 获取断号记录字典
        /// </summary>
        /// <param name="context">上下文</param>
        /// <param name="formId">单据ID</param>
        /// <returns>Key：单据编码规则ID；Value：断号表名称</returns>
        Dictionary<string, string> GetBillNoRepairMap(Context context, string formId);

        /// <summary>
        /// 获取断号记录表
        /// </summary>
        /// <param name="context">上下文</param>
        /// <param name="formId">单据ID</param>
        /// <param name="ruleId">编码规则ID</param>
        /// <returns></returns>
        string GetBillNoRepairTable(Context context, string formId, string ruleId);

        /// <summary>
        /// 获取全租户所有断号规则，必须是已经生成断号表的规则
        /// </summary>
        /// <param name="context">上下文</param>
        /// <returns>Key：单据ID；Value：编码规则ID列表</returns>
        Dictionary<string, HashSet<string>> GetAllRepairRules(Context context);

        /// <summary>
        /// 同步全租户断号字典，一般用在租户初始化时，或者重启KSession时
        /// </summary>
        /// <param name="context"></param>
        /// <returns></returns>
        Dictionary<string, Dictionary<string, string>> GetBillNoRepairMap(Context context);

        /// <summary>
        /// 构造断号字典表
        /// </summary>
        /// <param name="context"></param>
        /// <returns></returns>
        bool BuildBillNoRepairMapTable(Context context);

        /// <summary>
        /// 构造断号表，并且更新断号字典
        /// </summary>
        /// <param name="context"></param>
        /// <param name="formRuleIds">单据和编码规则的字典</param>
        /// <returns>Key：单据ID；Value：Key：单据编码规则ID；Value：断号表名</returns>
        Dictionary<string, Dictionary<string, string>> BuildBillNoRepairTable(Context context, Dictionary<string, HashSet<string>> formRuleIds);

        /// <summary>
        /// 构造断号表，并且更新断号字典
        /// </summary>
        /// <param name="context">上下文</param>
        /// <param name="formId">单据ID</param>
        /// <param name="ruleId">编码规则</param>
        /// <returns>断号表名称</returns>
        string BuildBillNoRepairTable(Context context, string formId, string ruleId);

        /// <summary>
        /// 构造断号表，并且更新断号字典
        /// </summary>
        /// <param name="context">上下文</param>
        /// <param name="formId">单据ID</param>
        /// <param name="map">预加载断号记录，key：编码规则ID，value：断号记录</param>
        /// <returns>是否有断号表生成</returns>
        bool BuildBillNoRepairTable(Context context, string formId, ref Dictionary<string, string> map);

        /// <summary>
        /// 获取单据的自动补号开关
        /// </summary>
        /// <param name="context"></param>
        /// <param name="formId"></param>
        /// <returns></returns>
        bool GetFormIsAutoRepairCache(Context context, string formId);

        /// <summary>
        /// 清除单据自动补号开关缓存
        /// </summary>
        /// <param name="context"></param>
        /// <param name="formId"></param>
        void RemoveFormIsAutoRepairCache(Context context, string formId);

        /// <summary>
        /// 异步断号事务
        /// </summary>
        /// <param name="context">上下文</param>
        /// <param name="info">元数据信息</param>
        /// <param name="objList">需要计算断号的数据</param>
        /// <param name="timing">保存时计算，还是审核时计算</param>
        void ComputeRepairNoAsync(Context context, BusinessInfo info, DynamicObject[] objList, ComputeRepairNoTimingEnum timing);

        /// <summary>
        /// 插入断号记录
        /// </summary>
        /// <param name="context">上下文</param>
        /// <param name="tableName">断号表名</param>
        /// <param name="ruleId">编码规则ID</param>
        /// <param name="codeId">编码规则段ID</param>
        /// <param name="flowNo">流水号</param>
        /// <param name="billNo">单据编码（全）</param>
        /// <param name="scene">生单场景</param>
        /// <param name="status">数据状态，除了单据保存时，编码规则带计算出来断号，无论是新增还是修改都只会是0（断号状态），只有审核时带计算的数据才会有正常状态1，自动补号的话都是正常状态1</param>
        void AddRepairNo(Context context, string tableName, string ruleId, int codeId, decimal flowNo, string billNo, GenerateBillNoSceneEnum scene, RepairNoStatusEnum status = RepairNoStatusEnum.Repair);

        /// <summary>
        /// 插入断号记录
        /// </summary>
        /// <param name="context">上下文</param>
        /// <param name="tableName">断号表名</param>
        /// <param name="ruleId">编码规则ID</param>
        /// <param name="codeId">编码规则段ID</param>
        /// <param name="flowNos">编码规则流水号</param>
        /// <param name="scene">生单场景</param>
        /// <param name="status">数据状态，除了单据保存时，编码规则带计算出来断号，无论是新增还是修改都只会是0（断号状态），只有审核时带计算的数据才会有正常状态1，自动补号的话都是正常状态1</param>
        void AddRepairNo(Context context, string tableName, string ruleId, int codeId, Dictionary<decimal, string> flowNos, GenerateBillNoSceneEnum scene, RepairNoStatusEnum status = RepairNoStatusEnum.Repair);

        /// <summary>
        /// 批量插入断号记录
        /// </summary>
        /// <param name="context"></param>
        /// <param name="info"></param>
        /// <param name="objList"></param>
        void AddRepairNo(Context context, BusinessInfo info, DynamicObject[] objList);

        /// <summary>
        /// 修改断号记录的状态
        /// </summary>
        /// <param name="context"></param>
        /// <param name="tableName"></param>
        /// <param name="billNos"></param>
        void UpdateRepairNoDataStatus(Context context, string tableName, List<System.Tuple<int, string>> billNos);

        /// <summary>
        /// 删除断号记录
        /// </summary>
        /// <param name="context"></param>
        /// <param name="tableName"></param>
        void DeleteRepairNo(Context context, string tableName, List<System.Tuple<int, string>> billNos);

        /// <summary>
        /// 回收单据编码
        /// </summary>
        /// <param name="context"></param>
        /// <param name="info"></param>
        /// <param name="ruleId"></param>
        /// <param name="billNos"></param>
        void RecoverBillNo(Context context, BusinessInfo info, string ruleId, List<string> billNos);

        /// <summary>
        /// 清除断号记录，所有单据、编码规则都会被清掉
        /// </summary>
        /// <param name="context"></param>
        /// <param name="ruleId"></param>
        void ClearRepairNo(Context context, string ruleId);

        /// <summary>
        /// 清除断号记录，指定单据和编码规则，将会清掉所有编码规则段的断号记录
        /// </summary>
        /// <param name="context"></param>
        /// <param name="formId">单据ID</param>
        /// <param name="ruleId">编码规则ID</param>
        void ClearRepairNo(Context context, string formId, string ruleId, bool isClearRepairNoPool = true);

        /// <summary>
        /// 清除断号记录，指定单据、编码规则及编码规则段
        /// </summary>
        /// <param name="context"></param>
        /// <param name="formId"></param>
        /// <param name="ruleId"></param>
        /// <param name="codeId"></param>
        void ClearRepairNoByCodeId(Context context, string formId, string ruleId, int codeId, bool isClearRepairNoPool = true);

        /// <summary>
        /// 从源头获取断号数据
        /// </summary>
        /// <param name="context"></param>
        /// <param name="codeId"></param>
        /// <param name="count"></param>
        /// <returns>流水号</returns>
        Dictionary<int, decimal> GetRepairNoFormSource(Context context, int codeId, int count);

        /// <summary>
        /// 从断号表获取指定编码规则段的前N个断号数据信息
        /// </summary>
        /// <param name="context">上下文</param>
        /// <param name="repairTable">断号表名</param>
        /// <param name="codeId">编码规则段ID</param>
        /// <param name="count">个数</param>
        /// <returns>断号数据信息</returns>
        Dictionary<int, decimal> GetRepairNoFormTable(Context context, string repairTable, int codeId, int count);

        /// <summary>
        /// 手动选择编码，从数据库中查询出来的数据
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="info"></param>
        /// <param name="dataObj"></param>
        /// <param name="ruleId"></param>
        /// <param name="usedBillNo"></param>
        /// <returns></returns>
        string GetNextBillNoByManualRepair(Context ctx, BusinessInfo info, DynamicObject dataObj, string ruleId, List<string> usedBillNo);

        /// <summary>
        /// 手动选择编码，从数据库中查询出来的数据
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="info"></param>
        /// <param name="dataObj"></param>
        /// <param name="ruleId"></param>
        /// <param name="billNoFieldName"></param>
        /// <param name="usedBillNo"></param>
        /// <returns></returns>
        string GetNextBillNoByManualRepair(Context ctx, BusinessInfo info, DynamicObject dataObj, string ruleId, string billNoFieldName, List<string> usedBillNo);

        /// <summary>
        /// 补充计算断号，这个是同步方法
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="formId">单据ID</param>
        /// <param name="ruleId">编码规则</param>
        /// <param name="getCount">获取个数</param>
        /// <param name="timeStamp">时间戳，内置字段</param>
        /// <returns>是否有补充</returns>
        bool ComputeRepairNo(Context ctx, string formId, string ruleId, int getCount, long timeStamp);

        /// <summary>
        /// Same supplementary gap computation as the overload above, without the timeStamp
        /// argument. The result is true when gaps were added.
        /// </summary>
        bool ComputeRepairNo(Context ctx, string formId, string ruleId, int getCount);

        /// <summary>
        /// 补充计算断号，这个是同步方法
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="formId">单据ID</param>
        /// <param name="ruleId">编码规则</param>
        /// <param name="codeId">编码规则段</param>
        /// <param name="getCount">获取个数</param>
        /// <returns>是否有补充</returns>
        bool ComputeRepairNoByCodeId(Context ctx, string formId, string ruleId, int codeId, int getCount);

        /// <summary>
        /// 手动选择编码，根据相关参数，补充计算断号，这个是同步方法
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="formId">单据ID</param>
        /// <param name="ruleId">编码规则</param>
        /// <param name="codeId">编码规则段</param>
        /// <param name="dataObj">手动选择编码的单据数据包</param>
        /// <param name="getCount">补充数量</param>
        /// <returns>基于当前整体流水号时间的断号流水号列表，与编号段无关</returns>
        List<decimal> ComputeRepairNoByManualRepair(Context ctx, string formId, string ruleId, int codeId, DynamicObject dataObj, int getCount);

        /// <summary>
        /// Returns the BillCode entries for one coding rule id.
        /// </summary>
        List<BillCode> GetBillCodes(Context ctx, string ruleId);
    }
}
