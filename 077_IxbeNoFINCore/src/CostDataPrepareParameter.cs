/*
 * Serializable parameter for cost data preparation that carries a list of long/int pairs for
 * packet-by-packet processing. The constructor starts the list empty so callers can append to it
 * at once.
 */
using System;
using System.Collections.Generic;

namespace IxbeNo.FIN.Core
{
    /// <summary>
    /// 成本数据准备的核算参数
    /// </summary>
    [Serializable]
    public class CostDataPrepareParameter
	{
        /// <summary>
        /// 构造函数
        /// </summary>
        public CostDataPrepareParameter()
        {
            DataPacketList = new List<KeyValuePair<long, int>>();
        }

        /// <summary>
        /// 分包处理列表
        /// </summary>
        public List<KeyValuePair<long, int>> DataPacketList
        {
            get;
            set;
        }
    }
}
