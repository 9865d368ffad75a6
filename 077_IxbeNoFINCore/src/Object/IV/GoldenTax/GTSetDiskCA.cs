/*
 * Request model that passes a single ca string to the disk operation base through sjd.
 */
using System;

namespace IxbeNo.FIN.Core.Object.IV.GoldenTax
{
    public class GTSetDiskCA : GTDiskOperation
    {
        /// <summary>
        /// 接口所需参数
        /// </summary>
        public GTCAInfo sjd { get; set; }
    }

    public class GTCAInfo
    {
        /// <summary>
        /// CA信息
        /// </summary>
        public string ca { get; set; }
    }
}
