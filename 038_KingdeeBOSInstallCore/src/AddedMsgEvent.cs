namespace Kingdee.BOS.Install.Core
{
    /// <summary>
    /// 添加消息内容事件处理
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    public delegate void AddedMsgEventHandler(object sender,AddedMsgArg e);
}
