namespace Kingdee.BOS.Msg
{
    /// <summary>
    /// 待办消息类型
    /// </summary>
    public enum XTMsgType
    {
        AllMsg = -1,
        ChangeTodoMsg = 0,
        PlainTextMsg = 1,
        SingleTextMsg = 2,
        LightAppMsg = 3,
        TodoMsg = 4,
        SimpleTextMsg = 5,
        /// <summary>
        /// The value 6 is skipped, so the codes jump from SimpleTextMsg (5) to this member (7).
        /// </summary>
        UFInitModelData = 7,
        UFSendToDoMsg = 8,
        UFCopyMsg = 9,
        UFDelTodoMsg = 10,
        UFChangeTodoStatusToHandled = 11,
        UFChangeCopyDataToReaded = 12,
        UFChangeProssToDeleted = 13,
        UFChangeProssToCompleted = 14,
        UFChangeProcessToReset = 15,
        UFRegistCallBack = 16,
        UFSaveDraft = 17,
        UFDealToDoByActivityId = 18,
        /// <summary>待办转已办（同ChangeTodoMsg：改变待办消息）</summary>
        ToDoToDone = ChangeTodoMsg
    }
}
