/*
 * Serializable record of one allocation of a document from a source organization to a destination
 * organization. Create fills it from the current row of an IDataReader. Both overloads of
 * GetFormatedSourceIdAndDestOrgId build a "SourceId:DestOrgId" string, from this instance or
 * straight from a reader row.
 */
using System;
using System.Data;
using Kingdee.BOS.Util;

namespace Kingdee.BOS.BusinessEntity.Organizations
{
    [Serializable]
    public class AllocateInfo
    {
        /// <summary>
        /// 分配标识
        /// </summary>
        public  string AllocateId{ get; set; }
        /// <summary>
        /// 分录内码
        /// </summary>
        public  string EntryId { get; set; }
        /// <summary>
        /// 单据类型
        /// </summary>
        public string FormId { get; set; }
        /// <summary>
        /// 单头数据表
        /// </summary>
        public string TableName { get; set; }
        /// <summary>
        /// 单头源内码
        /// </summary>
        public string HeadSourceId { get; set; }
        /// <summary>
        /// 源单内码
        /// </summary>
        public string SourceId { get; set; }
        /// <summary>
        /// 目标单内码
        /// </summary>
        public string DestId { get; set; }
        /// <summary>
        /// 分配出组织
        /// </summary>
        public long SourceOrgId { get; set; }
        /// <summary>
        /// 分配入组织
        /// </summary>
        public long DestOrgId { get; set; }
        /// <summary>
        /// 分配日期
        /// </summary>
        public DateTime AllocateDate { get; set; }
        /// <summary>
        /// 分配人
        /// </summary>
        public long AllocatorId { get; set; }

        /// <summary>
        /// Reads only five columns. AllocateId, FormId, TableName, HeadSourceId, AllocateDate and
        /// AllocatorId keep their defaults (null, MinValue or 0). The reader must already be
        /// positioned on a row.
        /// </summary>
        public static AllocateInfo Create(IDataReader dr)
        {
            return new AllocateInfo
            {
                EntryId = DBReaderUtils.GetValue<string>(dr, "FENTRYID"),
                SourceId = DBReaderUtils.GetValue<string>(dr, "FSOURCEID"),
                DestId = DBReaderUtils.GetValue<string>(dr, "FDESTID"),
                SourceOrgId = DBReaderUtils.GetValue<long>(dr, "FSOURCEORGID"),
                DestOrgId = DBReaderUtils.GetValue<long>(dr, "FDESTORGID"),
            };
        }
        /// <summary>
        /// Cache for the formatted key. Empty means not yet computed.
        /// </summary>
        private string strSourceIdAndDestOrgId = string.Empty;
        public string GetFormatedSourceIdAndDestOrgId()
        {
            // Computed on the first call only, so changing SourceId or DestOrgId afterwards still
            // returns the old key. Example: SourceId "100" and DestOrgId 200 give "100:200".
            if (strSourceIdAndDestOrgId == string.Empty)
                strSourceIdAndDestOrgId = string.Format("{0}:{1}", this.SourceId, this.DestOrgId);
            return strSourceIdAndDestOrgId;
        }

        /// <summary>
        /// Builds the same "source:destination" shape from the current reader row without creating
        /// an AllocateInfo. A null column formats as an empty string, as in ":200".
        /// </summary>
        public static string GetFormatedSourceIdAndDestOrgId(IDataReader rs)
        {
            return string.Format("{0}:{1}", rs["FSOURCEID"], rs["FDESTORGID"]);
        }
    }
}
