/*
 * Typed view over a system parameter row: each property reads and writes one DataEntity key, and
 * the implicit conversion wraps a DynamicObject.
 */
using System;
using Kingdee.BOS.Orm.DataEntity;

namespace Kingdee.BOS.Core.Metadata.SystemElement
{
    public class SystemParameter : DynamicObjectView
    {
        public SystemParameter(DynamicObject obj) : base(obj) { }
        public static implicit operator SystemParameter(DynamicObject obj)
        {
            return new SystemParameter(obj);
        }

        public String Id
        {
            get { return (String)DataEntity["Id"]; }
            set { DataEntity["Id"] = value; }
        }

        public Int32 OrgId
        {
            // This is an unboxing cast, so the stored value must be a boxed Int32; a long, a
            // decimal or null throws.
            get { return (Int32)DataEntity["OrgId"]; }
            set { DataEntity["OrgId"] = value; }
        }
        public Int32 AcctBookId
        {
            get { return (Int32)DataEntity["AcctBookId"]; }
            set { DataEntity["AcctBookId"] = value; }
        }
        public String ParameterObjId
        {

            get { return (String)DataEntity["ParameterObjId"]; }
            set { DataEntity["ParameterObjId"] = value; }
        }

        public String Parameters
        {

            get { return (String)DataEntity["Parameters"]; }
            set { DataEntity["Parameters"] = value; }
        }
    }
}
