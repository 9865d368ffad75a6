using Kingdee.BOS.JSON;
using System.Collections.Generic;

namespace IxbeNo.Core.Mobile.GWB.Objects
{
    /// <summary>
    /// 选择数据返回结果
    /// </summary>
    public class SelectDataResult
    {
        /// <summary>
        /// 唯一标识列表，选择行（以“|”分割唯一标识的字段）
        /// </summary> 
        public List<string> SelectKeys { get; set; }
    }
}
