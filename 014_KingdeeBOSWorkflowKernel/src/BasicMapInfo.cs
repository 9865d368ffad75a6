using System.Collections.Generic;
using Kingdee.BOS.Condition;
using Kingdee.BOS.Scripting;

namespace Kingdee.BOS.Workflow.Kernel
{
  /// <summary>
  /// 轨迹更新服务
  /// </summary>
  public interface ITrackingService
  {
    // 在跳转执行前的动作
    void OnStateTransited(MapStateTrackArgs args);

    // 在跳转执行时的动作
    void OnStateTransiting(MapStateTransitingArgs args);
  }

  /// <summary>
  /// 迁移关系定义
  /// </summary>
  public interface ITransition
  {
    /// <summary>
    /// 定义了当前的迁移规则
    /// </summary>
    Scripting.Expression Rule { get; }

    /// <summary>
    /// 自定义条件行
    /// </summary>
    List<CustomizeConditionRow> CustomizeConditionRows { get; }

    /// <summary>
    /// 迁移的原始状态
    /// </summary>
    int Origination { get; }

    /// <summary>
    /// 迁移后继状态
    /// </summary>
    int Destination { get; }

    /// <summary>
    /// 本迁移执行过程会设置的Line的主键值
    /// </summary>
    int GetLineId();
  }

  /// <summary>
  /// 流程图实例对象
  /// </summary>
  public interface IMapInstance : IExpressionBinder
  {
    /// <summary>
    /// 流程图对象实例的唯一标识
    /// </summary>
    string MapInstanceId { get; set; }

    /// <summary>
    /// 失败状态节点的执行对象
    /// </summary>
    IMapStateInstance FailureItem { get; set; }

    /// <summary>
    /// 当前流程图实例执行失败时的错误信息
    /// </summary>
    string FailureMessage { get; set; }

    /// <summary>
    /// 自定义退出参数，可序列化。
    /// </summary>
    string FailureOutInfo { get; set; }

    /// <summary>
    /// 执行结果
    /// </summary>
    MapResult Result { get; set; }

    /// <summary>
    /// 入口点集合
    /// </summary>
    System.Collections.ObjectModel.Collection<IMapStateInstance> Entries { get; }

    /// <summary>
    /// 当前等待状态的状态实例集合
    /// </summary>
    System.Collections.ObjectModel.Collection<IMapStateInstance> Pendings { get; }

    long OriginatorId { get; set; }

    long? OriginatorPostId { get; set; }

    /// <summary>
    /// Conditions for a state are checked against this map instance.
    /// </summary>
    bool IsConditionPass(IMapState mapState);
  }

  /// <summary>
  /// 状态迁移图定义
  /// </summary>
  public interface ITransitionMap
  {
    /// <summary>
    /// 状态迁移图Id
    /// </summary>
    string MapId { get; }

    /// <summary>
    /// 入口状态的主键
    /// </summary>
    int EntryStateId { get; }

    /// <summary>
    /// 状态迁移图包含的状态元数据集合
    /// 允许元数据集合在创建之后追加新的项
    /// </summary>
    System.Collections.ObjectModel.Collection<IMapState> MapStates { get; }

    /// <summary>
    /// 迁移关系集合
    /// 允许元数据集合在创建之后追加新的项
    /// </summary>
    System.Collections.ObjectModel.Collection<ITransition> Transitions { get; }

    /// <summary>
    /// 创建状态图实例
    /// </summary>
    IMapInstance CreateInstance();
  }

  /// <summary>
  /// 流程图实例执行的结果
  /// </summary>
  public enum MapResult : int
  {
    /// <summary>
    /// 就绪状态
    /// </summary>
    Ready = 0,

    /// <summary>
    /// 执行完成
    /// </summary>
    Completed = 1,

    /// <summary>
    /// 正在等待操作完成
    /// </summary>
    Idled = 2,

    /// <summary>
    /// 转换过程中的一切失败状态
    /// </summary>
    Failed = 3,

    /// <summary>
    /// 中断结束执行
    /// </summary>
    Terminate = 4,

    /// <summary>
    /// 挂起
    /// </summary>
    Suspend = 5,

    /// <summary>
    /// 准备（same value as Ready）
    /// </summary>
    Initialize = Ready,

    /// <summary>
    /// 条件不符. 6 is the next free number, chosen without evidence.
    /// </summary>
    CannotProcess = 6,

    /// <summary>
    /// 暂停. 7 is the next free number, chosen without evidence.
    /// </summary>
    Hangup = 7
  }
}
