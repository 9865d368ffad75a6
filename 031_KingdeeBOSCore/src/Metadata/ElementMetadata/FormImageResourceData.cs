/*
 * Typed view over a DynamicObject describing one image resource: its string Id, localized Name,
 * numeric CategoryId, file name and numeric format, each read and written through the DataEntity
 * indexer under the same key. Image reads no stored bytes from the object. Instead it calls
 * ResManager.LoadImage with the current Id on each read, so changing Id changes which image is
 * returned.
 */
using System;
using System.Drawing;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Util;

namespace Kingdee.BOS.Core.Metadata.ElementMetadata
{
    //资源编辑:图片
    public class FormImageResourceData : DynamicObjectView
    {
		public FormImageResourceData(DynamicObject obj) : base(obj)
        {
        }
        public static implicit operator FormImageResourceData(DynamicObject obj)
        {
            return new FormImageResourceData(obj);
        }
        ///<summary>
        ///key[1]
        ///</summary>
        public string Id
        {
            get
            {
                // This is a direct cast, so a stored value that is not a string throws
                // InvalidCastException, while null passes through as null.
                return (string)this.DataEntity["Id"];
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
        public int CategoryId
        {
            get
            {
                // Convert.ToInt32 turns a null stored value into 0 and throws OverflowException
                // above the int range.
                return Convert.ToInt32(this.DataEntity["CategoryId"]);
            }
            set
            {
                this.DataEntity["CategoryId"] = value;
            }
        }

        ///<summary>
        ///key[4]
        ///</summary>
        public string FileName
        {
            get
            {
                return (string)this.DataEntity["FileName"];
            }
            set
            {
                this.DataEntity["FileName"] = value;
            }
        }

        ///<summary>
        ///key[5]
        ///</summary>
        public int FileFormat
        {
            get
            {
                // As with CategoryId, null becomes 0, and any numeric type the store holds is
                // accepted.
                return Convert.ToInt32(this.DataEntity["FileFormat"]);
            }
            set
            {
                this.DataEntity["FileFormat"] = value;
            }
        }

        public Image Image
        {
            get
            {
                // Nothing is cached here, so every access triggers a new load keyed by whatever Id
                // currently holds.
                return ResManager.LoadImage(this.Id);
            }
        }
	}
}
