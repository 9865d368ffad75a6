/*
 * Carries the state of one material preparation run: the form metadata, production and outsourcing
 * feeding data, reservation bills, grouped lookups, the result and the task progress fields. The
 * constructor fills the three task callbacks with do-nothing delegates, so code can call
 * WriteTaskMessage, WriteTaskException and SetTaskProgressValue without null checks whether or not
 * a task host replaces them. It also creates the empty supply-scope collections and a fresh
 * OperateOption. Each callback receives this option object, so a replacement can read TaskId,
 * ComputeNo and TaskProgressValue from it.
 */
using Kingdee.BOS;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.ServiceHelper;
using IxbeNo.Core.MFG.EnumConst;
using IxbeNo.Core.MFG.PrepareMtrl;
using IxbeNo.Core.MFG.SUB.ParamOption;
using System;
using System.Collections.Generic;
using System.Linq;

namespace IxbeNo.Core.MFG.PRD.ParamOption
{
    /// <summary>
    /// 备料配置参数
    /// </summary>
    [Serializable]
    public class PrepareMtrlOption
    {
        /// <summary>
        /// 构造函数
        /// </summary>
        public PrepareMtrlOption()
        {
            // New options start as a non-task run; false is also the bool default, so this only
            // makes it explicit.
            this.isTask = false;
            // Calls made before a replacement is assigned do nothing; the exception passed in is
            // neither rethrown nor recorded.
            this.WriteTaskException = new Action<Kingdee.BOS.Context, PrepareMtrlOption, string, Exception>(
            delegate (Kingdee.BOS.Context context, PrepareMtrlOption option, string period, Exception exception)
            {
                return;
            }
            );
            // The default message writer ignores its period, message and type arguments, so
            // messages go nowhere until a real writer is assigned.
            this.WriteTaskMessage = new Action<Kingdee.BOS.Context, PrepareMtrlOption, string, string, string>(
            delegate (Kingdee.BOS.Context context, PrepareMtrlOption option, string period, string msg, string msgType)
            {
                return;
            }
            );

            // The default progress setter does nothing; a replacement can read TaskProgressValue
            // from the option it is handed.
            this.SetTaskProgressValue = new Action<Kingdee.BOS.Context, PrepareMtrlOption>(
            delegate (Kingdee.BOS.Context context, PrepareMtrlOption option)
            {
                return;
            }
            );
            // Created here so callers can add to SupplyStockInSTK and SupplyStockScope without
            // null checks, though the setters can still replace them or set them to null.
            this.SupplyStockInSTK = new Dictionary<string, List<DynamicObject>>();
            this.SupplyStockScope = new List<string>();
            // Each option gets its own OperateOption instance, so extended settings are not shared
            // between options unless a caller assigns the same instance.
            this.ExtendedOption = OperateOption.Create();
        }     
        /// <summary>
        /// Backing fields for IsTask, TaskId, ComputeNo and TaskProgressValue. The properties read
        /// and write them with no checks, so any value, including a negative number or null, is
        /// stored as given.
        /// </summary>
        private bool isTask;
        private string taskId;
        private string computeNo;
        private int taskProgressValue;

        /// <summary>
        /// 生产投料数据按分录内码分组
        /// </summary>
        public IDictionary<long, IGrouping<long, DynamicObject>> PPBomDataGroupByEntryId;
        /// <summary>
        /// 委外投料数据按分录内码分组
        /// </summary>
        public IDictionary<long, IGrouping<long, DynamicObject>> SUBPPBomDataGroupByEntryId;
        /// <summary>
        /// 辅助属性信息
        /// </summary>
        public Dictionary<long, DynamicObject> dictAuxPropInfo;
        /// <summary>
        /// 物料辅助属性信息
        /// </summary>
        public Dictionary<long, IEnumerable<DynamicObject>> dctMaterialAuxInfo;
       
        /// <summary>
        /// 是否任务进程执行
        /// </summary>
        public bool IsTask 
        { 
            get { return isTask; }
            set { isTask = value; }
        }
        /// <summary>
        /// 任务Id
        /// </summary>
        public string TaskId 
        {
            // TaskId and ComputeNo stay null until assigned, since the constructor does not set
            // them.
            get { return taskId; }
            set { taskId = value; }
        }
        /// <summary>
        /// 编号
        /// </summary>
        public string ComputeNo 
        {
            get { return computeNo; }
            set { computeNo = value; }
        }
        /// <summary>
        /// 任务进度值
        /// </summary>
        public int TaskProgressValue 
        { 
            // No range is enforced on the progress value.
            get { return taskProgressValue; }
            set { taskProgressValue = value; }
        }
        /// <summary>
        /// 写入任务消息
        /// </summary>
        public Action<Kingdee.BOS.Context, PrepareMtrlOption, string, string, string> WriteTaskMessage { get; set; }
        /// <summary>
        /// 写入任务异常
        /// </summary>
        public Action<Kingdee.BOS.Context, PrepareMtrlOption, string, Exception> WriteTaskException { get; set; }
        /// <summary>
        /// 设置任务进度值
        /// </summary>
        public Action<Kingdee.BOS.Context, PrepareMtrlOption> SetTaskProgressValue { get; set; }
        /// <summary>
        /// 备料计算团队元数据
        /// </summary>
        public FormMetadata PrepareMtrlCalMetaData { get; set; }
        /// <summary>
        /// 备料单元数据
        /// </summary>
        public FormMetadata PrepareMtrlMetaData { get; set; }
        /// <summary>
        /// 生产投料元数据
        /// </summary>
        public FormMetadata PPBomMetadata { get; set; }
        /// <summary>
        /// 委外投料元数据
        /// </summary>
        public FormMetadata SUBPPBomMetadata { get; set; }
        /// <summary>
        /// 单据追溯元数据
        /// </summary>
        public FormMetadata BillLinkMetadata { get; set; }
        /// <summary>
        /// 任务进度明细元数据
        /// </summary>
        public FormMetadata TaskProgressDetailMeta { get; set; }
        /// <summary>
        /// 备料计算模型数据
        /// </summary>
        public DynamicObject PrepareMtrlCalModelData { get; set; }
        /// <summary>
        /// 生产投料单数据集合
        /// </summary>
        public List<DynamicObject> PPBomDataEntities { get; set; }
        /// <summary>
        /// 委外投料单数据集合
        /// </summary>
        public List<DynamicObject> SUBPPBomDataEntities { get; set; }
        /// <summary>
        /// 备料单数据
        /// </summary>
        public DynamicObject PreparemtrlData { get; set; }
        /// <summary>
        /// 需求侧预留单据集合
        /// </summary>
        public List<DynamicObject> DemandReseveBills { get; set; }
        /// <summary>
        /// 供给侧预留单据集合
        /// </summary>
        public List<DynamicObject> SupplyResevedBills { get; set; }
        /// <summary>
        /// 接收结果
        /// </summary>
        public IOperationResult OperationResult { get; set; }
        /// <summary>
        /// 电脑名字
        /// </summary>
        public string ComputerId { get; set; }
        /// <summary>
        /// 应领损耗计算方式
        /// </summary>
        public Enums.Enu_ScrapRateType SysParaLossFormula { get; set; }
        /// <summary>
        /// 公损是否共享
        /// </summary>
        public bool IsShare { get; set; }
        /// <summary>
        /// PPBom按照物料分组库存范围处理
        /// </summary>
        public Dictionary<long, List<PPBomEntryMatchingStkScope>> PPBomEntryMatchingStkScopeDct { get; set; }
        /// <summary>
        /// SUBPPBom按照物料分组库存范围处理
        /// </summary>
        public Dictionary<long, List<PPBomEntryMatchingStkScope>> SUBPPBomEntryMatchingStkScopeDct { get; set; }
        /// <summary>
        /// 是否异步运行
        /// </summary>
        public bool IsAsync { get; set; }
        /// <summary>
        /// 客开备料计算反加载
        /// </summary>
        public CustSupLoadProxy CustSupLoadProxy { get; set; }
        /// <summary>
        /// 扩展选项
        /// </summary>
        public OperateOption ExtendedOption { get; set; }
        /// <summary>
        /// 供应范围触发设置
        /// </summary>
        public List<String> SupplyStockScope { get; set; }
        /// <summary>
        /// 供应侧查询条件
        /// </summary>
        public Dictionary<string, List<DynamicObject>> SupplyStockInSTK { get; set; }
    }
}
