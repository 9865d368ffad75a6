using System;

namespace Kingdee.BOS.Core.NotePrint
{
    /// <summary>
    /// 套打打印任务的持久化页面信息
    /// </summary>
    [Serializable]
    public class NotePagePersistentInfo
    {
    }
}
