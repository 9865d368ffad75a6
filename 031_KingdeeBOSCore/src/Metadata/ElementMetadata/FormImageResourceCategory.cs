/*
 * Wraps a DynamicObject as a typed view of an image resource category, with Id, localized Name and
 * ParentId read from and written to the DataEntity indexer under matching keys. The implicit
 * conversion lets any DynamicObject be used where this view is expected.
 */
using Kingdee.BOS.Orm.DataEntity;
using System;

namespace Kingdee.BOS.Core.Metadata.ElementMetadata
{
	//资源编辑:图片资源分类
    public class FormImageResourceCategory : DynamicObjectView
    {
		public FormImageResourceCategory(DynamicObject obj) : base(obj)
        {
        }
        public static implicit operator FormImageResourceCategory(DynamicObject obj)
        {
            return new FormImageResourceCategory(obj);
        }
        ///<summary>
        ///key[1]
        ///</summary>
        public long Id
        {
            get
            {
                // Convert.ToInt64 accepts any stored numeric type, and a null stored value yields
                // 0 instead of throwing.
                return Convert.ToInt64(this.DataEntity["Id"]);
            }
            set
            {
                this.DataEntity["Id"] = value;
            }
        }

        ///<summary>
        ///key[2]
        ///</summary>
        public LocaleValue Name
        {
            get
            {
                return (LocaleValue)this.DataEntity["Name"];
            }
            set
            {
                this.DataEntity["Name"] = value;
            }
        }

        ///<summary>
        ///key[3]
        ///</summary>
        public int ParentId
        {
            get
            {
                // Unlike Id this is read as Int32, so a stored value outside the int range throws
                // OverflowException, while null gives 0.
                return Convert.ToInt32(this.DataEntity["ParentId"]);
            }
            set
            {
                this.DataEntity["ParentId"] = value;
            }
        }


	}
}
