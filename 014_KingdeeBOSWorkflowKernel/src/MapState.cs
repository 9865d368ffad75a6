using System.Collections.Generic;
using System.Collections.ObjectModel;
using Kingdee.BOS.Scripting;
using Kingdee.BOS.Workflow.Kernel.Enum;

namespace Kingdee.BOS.Workflow.Kernel
{
  /// <summary>
  /// 内核操作插件
  /// </summary>
  public interface IActionEvent
  {
    /// <summary>
    /// 获取操作插件标识
    /// </summary>
    int ActionEventId { get; }

    /// <summary>
    /// 执行操作编排的Before过程
    /// </summary>
    void PreExecute(MapStateContext ctx);

    /// <summary>
    /// 执行操作
    /// </summary>
    void Execute(MapStateContext ctx);

    /// <summary>
    /// 执行恢复等待状态后的操作
    /// </summary>
    void ExecuteAfterIdled(MapStateContext ctx);

    /// <summary>
    /// 用于判断当前的消息类型是否为类型得一种
    /// </summary>
    bool IsMessageType(MapStateContext ctx, ActionMessageType type);
  }

  /// <summary>
  /// 操作插件上下文的绑定容器
  /// </summary>
  public interface IExpressionBinder
  {
    /// <summary>
    /// 尝试读指定Key属性的值，返回值指示是否存在指定名称的属性
    /// </summary>
    bool TryGetMember(string key, out object value);

    /// <summary>
    /// 尝试设置指定Key的值为指定的值，返回值指示是否存在指定名称的属性
    /// </summary>
    bool TrySetMember(string key, object value);
  }

  /// <summary>
  /// 状态节点定义
  /// </summary>
  public interface IMapState
  {
    /// <summary>
    /// 状态主键
    /// </summary>
    int MapStateId { get; }

    /// <summary>
    /// 状态的前置条件
    /// </summary>
    Scripting.Expression PreCondtion { get; }

    /// <summary>
    /// 状态后置行为
    /// </summary>
    Scripting.Expression PostCondtion { get; }

    /// <summary>
    /// 前驱状态集合
    /// </summary>
    List<int> PreMapStates { get; }

    /// <summary>
    /// 遗弃前驱状态集合
    /// </summary>
    List<int> PreDiscardMapStates { get; }

    /// <summary>
    /// 后继状态集合
    /// </summary>
    List<int> FollowMapStates { get; }

    /// <summary>
    /// 获取当前状态绑定的操作集合
    /// </summary>
    Collection<IActionEvent> ActionEvents { get; }

    /// <summary>
    /// 建立状态的执行对象
    /// </summary>
    IMapStateInstance CreateInstance();

    #region 执行初始化简单赋值Line
    /// <summary>
    /// 获取线的Id列表
    /// </summary>
    List<int> GetPreLineIds();

    /// <summary>
    /// 状态的前置迁移线Id,可以重复添加
    /// </summary>
    void AddPreLineId(int value);
    #endregion
  }

  /// <summary>
  /// 状态节点的执行实例对象
  /// </summary>
  public interface IMapStateInstance : IExpressionBinder
  {
    /// <summary>
    /// 实例对象的唯一标识
    /// </summary>
    string StateInstanceId { get; set; }

    /// <summary>
    /// 操作插件的完成情况
    /// </summary>
    int LastActionEventId { get; set; }

    /// <summary>
    /// 状态主键
    /// </summary>
    int MapStateId { get; set; }

    /// <summary>
    /// 状态的执行结果
    /// </summary>
    MapStateResult Result { get; set; }

    /// <summary>
    /// 前置线Id
    /// </summary>
    string PreLineIds { get; set; }

    /// <summary>
    /// 获取后驱状态的主键
    /// </summary>
    int GetBackwardState(IMapInstance mapInstance, IMapState currentState);

    /// <summary>
    /// 每次驳回后的纬度都会加一。
    /// </summary>
    void AddBackwardState();

  }
  #region API
  /// <summary>
  /// 流程图运行时状态
  /// </summary>
  public enum MapStateResult : int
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
    /// 转换被部分或者全部放弃
    /// </summary>
    Discarded = 3,

    /// <summary>
    /// 转换过程中的一切失败状态
    /// </summary>
    Failure = 4,

    /// <summary>
    /// Steps passed automatically (skipped, turned on, only noticed); shown as completed by 072.
    /// Values: the next free numbers, chosen without evidence.
    /// </summary>
    AutoSkiped = 5,
    AutoTurned = 6,
    AutoNoticed = 7,

    /// <summary>
    /// The current step: the step waiting for its operation (same value as Idled).
    /// </summary>
    Active = Idled,

    /// <summary>
    /// A step that failed (same value as Failure).
    /// </summary>
    BrokenOff = Failure,

    /// <summary>A running step (same value as Idled).</summary>
    Running = Idled,
    /// <summary>Same as Failure.</summary>
    FAULT = Failure,
    /// <summary>A voided step (same value as Discarded).</summary>
    Voided = Discarded,

    // The states below are named by 005's callers; their values are the next free numbers, chosen without evidence.
    Accessed = 8,
    Deleted = 9,
    AbortSubmitted = 10,
    RejectSubmitted = 11,
    NoChange = 12,
    Jump = 13,
    Terminated = 14,
    Deal = 15,
    CompletedAutoPassed = 16,
    CompletedSubFlowDone = 17,
    UnCompleted = 18,
    Wait = 19,
    Run = 20,
    TempRun = 21,
    TempFinish = 22,
    Finish = 23,
    Redo = 24,
    WaitRun = 25,
    Unknown = 26,
    CompletedByException = 27,
    NONAPPROVER = 28,
    SEL_NONAPPROVER = 29,
    Reject = 30,
    AlreadyExists = 31,
    Deny = 32,
    Normal = 33,
    Suspend = 34,
    /// <summary>Same as Jump.</summary>
    JUMP = Jump,
  }
  #endregion
}
