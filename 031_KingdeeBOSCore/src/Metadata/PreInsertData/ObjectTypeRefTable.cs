/*
 * Holds the reference details of one object type. ContainRefDetail answers whether a detail is
 * already present.
 */
using System;
using System.Collections.Generic;
using Kingdee.BOS;
using Kingdee.BOS.Util;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;

namespace Kingdee.BOS.Core.Metadata.PreInsertData
{
	[Serializable]
	public class ObjectTypeRefTable : AbstractPreInsertData
	{
        public ObjectTypeRefTable() : base()
        {
            this.items = new List<ObjectTypeRefDetail>();
        }
        [SimpleProperty]
        public string ObjectTypeId { get; set; }
        [CollectionProperty]
		public List<ObjectTypeRefDetail> items { get; set; }

        public bool ContainRefDetail(ObjectTypeRefDetail refDetail)
        {
            // A detail with an empty TableName is reported as present, the same answer a real
            // match gives.
            if (StringUtils.IsEmpty(refDetail.TableName))
            {
                return true;
            }

            foreach (ObjectTypeRefDetail detail in this.items)
            {
                // A match needs RefObjectTypeId, TableName and FieldName all equal ignoring case.
                // For example, "T_A"/"FID" matches "t_a"/"fid" for the same RefObjectTypeId.
                if (StringUtils.EqualsIgnoreCase(detail.RefObjectTypeId, refDetail.RefObjectTypeId)
                    && StringUtils.EqualsIgnoreCase(detail.TableName, refDetail.TableName)
                    && StringUtils.EqualsIgnoreCase(detail.FieldName, refDetail.FieldName))
                {
                    return true;
                }
            }

            return false;
        }
	}
}
