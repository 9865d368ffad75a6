namespace Kingdee.BOS.Core.Metadata.FormElement
{
    /// <summary>
    /// 脚本文本（插件的 Python 脚本等）
    /// </summary>
    public interface IScriptString
    {
    }
}
