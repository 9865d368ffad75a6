/*
 * A List of IParamInfo parameter entries that adds no members of its own.
 */
using System.Collections.Generic;
using Kingdee.BOS.SyveDor.OuterFunc;

namespace Kingdee.BOS.SyveDor.OuterFunc
{
    /// <summary>
    /// 公式用参数集合
    /// </summary>
    public class ParamList : List<IParamInfo>
    {
        public ParamList()
            : base()
        {

        }
    }
}
