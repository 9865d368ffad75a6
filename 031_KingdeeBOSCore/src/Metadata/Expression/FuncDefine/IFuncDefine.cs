/*
 * A function-definition contract: the definition as an untyped object, plus a list of
 * property-name strings for a given FuncParameter.
 */
using System.Collections.Generic;

namespace Kingdee.BOS.Core.Metadata.Expression.FuncDefine
{
    /// <summary>
    /// 函数定义接口
    /// </summary>
    public interface IFuncDefine
    {
        object GetFuncDefine();

        List<string> GetPreparePropertys(FuncParameter param);
    }
}
