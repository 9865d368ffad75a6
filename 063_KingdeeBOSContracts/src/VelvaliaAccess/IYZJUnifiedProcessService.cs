using Kingdee.BOS.Core;
using Kingdee.BOS.Msg.UnifiedProcessModel;

namespace Kingdee.BOS.Contracts.VelvaliaAccess
{
    /// <summary>
    /// 云之家统一工作流接口契约
    /// <paramref name="druuid">格式 FormId:GroupId:FormId:PKValue可以为空<para>可在云之家工作流模块创建待办，也可以在应用内创建待办</para></paramref>
    /// <paramref name="activityid">格式 上传的PkIdKey_Entry配置的Entry内码，多个时使用“，”分割</paramref>
    /// </summary>
    /// <remarks>
    /// CheckProcessTodo 接口删除并入SendToDoMsg接口
    /// GetToDoDetail 接口删除；直接通过待办内码查询苍穹的待办
    ///  DealTodoHandle 接口删除并入 ChangeTodoStatusToHandled接口，删除将背后处理和非背后处理合并
    /// DealTodo 接口修改为ChangeProssToDeleted；很少采用该接口 
    /// DealPebindTodo 接口修改为ChangeProssToCompleted；采用Process群绑定的代办并办理
    /// DealPebindUnOperateTodo接口修改为ChangeProcessToReset；采用的地方暂时不存在;采用Process群绑定的代办 修改状态//bIsHandle:0-待办待办    1-已办
    /// </remarks>
    public interface IYZJUnifiedProcessService
    {
        /// <summary>
        /// 1.	业务初始化接口(群组内统一第一个参数为context)
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="initData"></param>
        /// <returns></returns>
        UnifiedProcessResult<T> InitModelData<T>(Context ctx, InitData initData);

        /// <summary>
        /// 2.	发送待办消息给指定人
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="toDoData"></param>
        /// <returns></returns>
        UnifiedProcessResult<T> SendToDoMsg<T>(Context ctx, ToDoData toDoData);

        /// <summary>
        /// 3.  发送抄送消息给指定人
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="copyData"></param>
        /// <returns></returns>
        UnifiedProcessResult<T> CopyMsg<T>(Context ctx, CopyData copyData);

        /// <summary>
        /// 4.	删除待办消息（单个）
        /// <para>修改待办的状态 为闲置 type=-1  revision : 3</para>
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="delToDoData"></param>
        /// <returns></returns>
        UnifiedProcessResult<T> DelTodoMsg<T>(Context ctx, ChangeToDoDataStatusData delToDoData);

        /// <summary>
        /// 5.	已办处理（单个）
        /// <para>修改待办的状态 为已办 type=2  revision : 4   </para>
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="changeToDoToHandledData"></param>
        /// <returns></returns>
        UnifiedProcessResult<T> ChangeTodoStatusToHandled<T>(Context ctx, ChangeToDoDataStatusData changeToDoToHandledData);

        /// <summary>
        /// 14.	已读处理（单个）
        /// <para> 修改抄送的状态 为已阅 type=1 </para>
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="copyData"></param>
        /// <returns></returns>
        UnifiedProcessResult<T> ChangeCopyDataToReaded<T>(Context ctx, ChangeCopyDataStatusData copyData);

        /// <summary>
        /// 6.	更改整个Process状态（单个）    可采用删除方式
        /// <para> 修改循环的状态 为作废 type=3  version : +2 </para>
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="processData"></param>
        /// <returns></returns>
        UnifiedProcessResult<T> ChangeProssToDeleted<T>(Context ctx, ChangeProcessDataStatusData processData);

        /// <summary>
        /// 7.	更改整个Process为完成状态（单个）
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="processData"></param>
        /// <returns></returns>
        UnifiedProcessResult<T> ChangeProssToCompleted<T>(Context ctx, ChangeProcessDataStatusData processData);

        /// <summary>
        /// 8.	更改Process为重新编辑模式
        /// <para> 修改循环的状态 为初始化 status=1  revision:2  version 不加 </para>     
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="processData"></param>
        /// <returns></returns>
        UnifiedProcessResult<T> ChangeProcessToReset<T>(Context ctx, ChangeProcessDataStatusData processData);

        /// <summary>
        /// 9.	注册回调接口
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="registData"></param>
        /// <returns></returns>
        UnifiedProcessResult<T> RegistCallBack<T>(Context ctx, RegisterCallBackData registData);

        /// <summary>
        /// 10.	存草稿接口
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="draftData"></param>
        /// <returns></returns>
        UnifiedProcessResult<T> SaveDraft<T>(Context ctx, DraftSaveData draftData);

        /// <summary>
        /// 通过活动Id处理待办清单
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="dealToDoByActivityIdData"></param>
        /// <returns></returns>
        UnifiedProcessResult<T> DealToDoByActivityId<T>(Context ctx, DealToDoByActivityIdData dealToDoByActivityIdData);

        /// <summary>
        /// 11.	检查待办
        /// <para>修改注册回调接口，取消这个接口</para>
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="baseData"></param>
        /// <returns></returns>
        UnifiedProcessResult<T> CheckPurchase<T>(Context ctx, UnifiedProcessBaseData baseData);

    }
}
