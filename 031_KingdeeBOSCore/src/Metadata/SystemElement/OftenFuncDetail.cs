/*
 * Typed view over a DynamicObject row for a frequently used function detail. Each property reads
 * and writes one key of the wrapped DataEntity, and the implicit conversion lets a DynamicObject
 * be used where an OftenFuncDetail is expected.
 */
using System;
using Kingdee.BOS.Orm.DataEntity;

namespace Kingdee.BOS.Core.Metadata.SystemElement
{
    public class OftenFuncDetail: DynamicObjectView
    {
        public OftenFuncDetail(DynamicObject obj) : base(obj) { }

        public static implicit operator OftenFuncDetail(DynamicObject obj)
        {
            return new OftenFuncDetail(obj);
        }

        public String Id
        {
            // This is a direct string cast, so a stored value of another type throws
            // InvalidCastException, while null passes through.
            get { return (String)DataEntity["FID"]; }
            set { DataEntity["FID"] = value; }
        }

        public LocaleValue Name
        {
            get { return (LocaleValue)DataEntity["FName"]; }
            set { DataEntity["FName"] = value; }
        }


        public Int32 Seq
        {
            // Convert.ToInt32 accepts any convertible numeric or string value, e.g. a stored long
            // 5 reads as 5, and null reads as 0.
            get { return Convert.ToInt32(DataEntity["FSeq"]); }
            set { DataEntity["FSeq"] = value; }
        }


        public Int32 CreatorId
        {
            get { return Convert.ToInt32(DataEntity["FCreatorId_Id"]); }
            set { DataEntity["FCreatorId_Id"] = value; }
        }

        public String DetailFunc
        {
            get { return (String)DataEntity["FDetailFunc_Id"]; }
            set { DataEntity["FDetailFunc_Id"] = value; }
        }

        public String Number
        {
            get { return (String)DataEntity["FNumber"]; }
            set { DataEntity["FNumber"] = value; }
        }

        public String ThumbnailName
        {
            get { return (String)DataEntity["FThumbnailName"]; }
            set { DataEntity["FThumbnailName"] = value; }
        }

    }
}
