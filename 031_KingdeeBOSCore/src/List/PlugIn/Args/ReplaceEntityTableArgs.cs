namespace Kingdee.BOS.Core.List.PlugIn.Args
{
    /// <summary>
    /// 替换用户列表后端查询实体表的事件参数
    /// </summary>
    public class ReplaceEntityTableArgs : AbstractListArgs
    {
    }
}
