/*
 * Keeps header rows unique by source id: the public dictionary records the first row for each
 * source, and the list receives a row only when its source id is new.
 */
using System.Collections.Generic;

namespace Kingdee.BOS.Core.BaseData
{
    public class AllocatedMainDataCollection : List<AllocatedMainData>
    {
        public Kingdee.BOS.DataEntity.KDDictionaryIgnoreCase<AllocatedMainData> _sourceIditems;

        public AllocatedMainDataCollection()
        {
            _sourceIditems = new Kingdee.BOS.DataEntity.KDDictionaryIgnoreCase<AllocatedMainData>();
        }

        /// <summary>
        /// 增加分配数据
        /// </summary>
        /// <param name="allocatedMainData"></param>
        public void AddAllocatedData(AllocatedMainData allocatedMainData)
        {
            // A later row with a source id already present is ignored entirely and does not
            // replace the earlier one.
            if (!_sourceIditems.ContainsKey(allocatedMainData.SourceId))
            {
                _sourceIditems.Add(allocatedMainData.SourceId, allocatedMainData);
                this.Add(allocatedMainData);
            }
        }
    }
}
