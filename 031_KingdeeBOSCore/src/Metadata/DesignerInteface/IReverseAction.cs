/*
 * Declares one callback that takes the new key, the old key and the affected FormBusinessService.
 */
using Kingdee.BOS.Core.Metadata.FormElement;

namespace Kingdee.BOS.Core.Metadata.DesignerInteface
{
    /// <summary>
    /// 标识变更时的反向处理接口
    /// </summary>
    public interface IReverseAction
    {
        void dealKeyInAction(string newKey, string oldKey, FormBusinessService action);
    }
}
