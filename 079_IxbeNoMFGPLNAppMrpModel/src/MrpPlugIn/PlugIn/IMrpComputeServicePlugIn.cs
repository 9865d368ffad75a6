using Kingdee.BOS;
using IxbeNo.MFG.PLN.App.MrpModel.MrpPlugIn.PlugIn.Args;

namespace IxbeNo.MFG.PLN.App.MrpModel.MrpPlugIn.PlugIn
{
    /// <summary>
    /// MRP计算主动态插件接口,单据级别有效。通过该插件,可以影响MRP运算中的一些动作
    /// </summary>
    public interface IMrpComputeServicePlugIn
    {
        /// <summary>
        /// 上下文
        /// </summary>
        Context Context{get;}

        /// <summary>
        /// 初始化计算逻辑单元集合之后触发。通过本事件,可以对计算逻辑单元进行排序、过滤
        /// </summary>
        /// <param name="e"></param>
        void InitializeLogicUnit(InitializeLogicUnitEventArgs e);

        /// <summary>
        /// 在检查完逻辑单元的准备状态之前触发。通过本事件,可以影响逻辑单元准备数据的默认策略
        /// </summary>
        /// <param name="e"></param>
        void InitializeDataPolicy(InitializeDataPolicyEventArgs e);

        /// <summary>
        ///  在执行计算逻辑单元前数据准备之前触发。通过本事件,可以进行计算前预置数据操作，如加载物料集等
        /// </summary>
        /// <param name="e"></param>
        void BeforeExecuteDataPolicy(BeforeExecuteDataPolicyEventArgs e);

        /// <summary>
        /// 在批处理中的计算逻辑单元执行完毕后触发。
        /// </summary>
        /// <param name="e"></param>
        void AfterExecuteDataPolicy(AfterExecuteDataPolicyEventArgs e);

        /// <summary>
        /// 当计算逻辑单元开始计算之前触发。
        /// </summary>
        /// <param name="e"></param>
        void BeforeExecuteLogicUnit(BeforeExecuteLogicUnitEventArgs e);

        /// <summary>
        /// 当计算逻辑单元结束计算之后触发。
        /// </summary>
        /// <param name="e"></param>
        void AfterExecuteLogicUnit(AfterExecuteLogicUnitEventArgs e);

        /// <summary>
        /// 当查询计算逻辑单元状态时触发。在网控版中通常用于跨服务器指定查询某个逻辑单元的计算状态。
        /// </summary>
        /// <param name="e"></param>
        void OnQueryLogicUnitState(OnQueryLogicUnitStateArgs e);

        /// <summary>
        /// 准备运算数据时触发，用于自定义数据源的处理等，可影响计算数据的准备结果，e.Handled返回false可以忽略系统缺省的后续操作
        /// </summary>
        /// <param name="e"></param>
        void OnPrepareMemDataPolicy(PrepareMemDataPolicyArgs e);

        /// <summary>
        /// 自行定义读取通用数据结构中的数据到内存时用，可指定sql语句或者query[动态]
        /// </summary>
        /// <param name="e"></param>
        void OnPrepareQueryObject(PrepareQueryObjectEventArgs e);

        /// <summary>
        /// 自定义需求队列合并规则，e.Handled返回true忽略计算逻辑环境设置
        /// </summary>
        /// <param name="e">自定义合并队列参数</param>
        void OnCustomDemandQueueMergeRule(NCCustomMergeRuleEventArgs e);

        /// <summary>
        /// 创建计算上下文对象后触发
        /// </summary>
        /// <param name="e"></param>
        void OnCreateMrpNetCalcContext(NCContextCreatedEventArgs e);


        /// <summary>
        /// 自定义需求延展规则，e.Handled返回true忽略计算逻辑环境设置
        /// </summary>
        /// <param name="e">自定义需求延展参数</param>
        void OnCustomDelayDemandPolicy(NCCustomDelayDemandPolicyEventArgs e);

        /// <summary>
        /// 供应数据排序前触发，可自定义排序规则
        /// </summary> 
        /// <param name="e"></param>
        void OnSupplyDataSorting(NCSupplyDataSortingEventArgs e);

        /// <summary>
        /// 供应数据排序后触发，可更改排序后的集合
        /// </summary>
        /// <param name="e"></param>
        void OnSupplyDataSorted(NCSupplyDataSortedEventArgs e);
    }
}
