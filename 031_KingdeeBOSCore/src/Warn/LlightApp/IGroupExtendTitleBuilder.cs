/*
 * Builder contract that returns extended group info from a context, a group value and extra
 * arguments.
 */
namespace Kingdee.BOS.Core.Warn.LlightApp
{
    /// <summary>
    /// 分组扩展自定义标题构造器接口
    /// </summary>
    public interface IGroupExtendTitleBuilder
    {
        MessageGroupExtendInfo GetExtendInfo(Context ctx, object groupValue, object[] args);
    }
}
