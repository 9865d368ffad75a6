// MRP requirement / data policies: their link rows.
// Views read and write the named properties of a bill's data object (the ORM names are the view's
// property names, as the callers write them); they convert from and back to DynamicObject.
using System;
using System.Collections.Generic;
using System.Linq;
using Kingdee.BOS;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.Util;
using Kingdee.BOS.Orm.DataEntity;

namespace IxbeNo.MFG.Common.BusinessEntity.PLN.MrpModel
{
    /// <summary>
    /// An MRP requirement data policy.
    /// </summary>
    public class ReqPolicyView : DynamicObjectView4Model
    {
        /// <summary>
        /// Wraps a requirement policy object with no form model. The implicit conversion below uses
        /// this constructor, so a view made by conversion never carries a model.
        /// </summary>
        public ReqPolicyView(DynamicObject obj) : base(obj) { }

        /// <summary>
        /// Use this constructor when the view must be tied to a form model; neither implicit
        /// conversion passes one.
        /// </summary>
        public ReqPolicyView(IDynamicFormModel model, DynamicObject obj) : base(model, obj) { }

        /// <summary>
        /// A null object converts to a null view. Each conversion builds a new wrapper around the
        /// object it is given rather than reusing an earlier view.
        /// </summary>
        public static implicit operator ReqPolicyView(DynamicObject obj)
        {
            return obj == null ? null : new ReqPolicyView(obj);
        }

        /// <summary>
        /// Returns the view's DataEntity, so a view can be passed wherever a DynamicObject is
        /// expected. A null view gives null.
        /// </summary>
        public static implicit operator DynamicObject(ReqPolicyView view)
        {
            return view == null ? null : view.DataEntity;
        }

        /// <summary>
        /// A link row of a requirement policy, exposing only the map type and the source field key.
        /// It is a separate type from MrpPolicyView.LinkEntity, and neither converts into the
        /// other.
        /// </summary>
        public class LinkEntity : DynamicObjectView4Model
        {
            public LinkEntity(DynamicObject obj) : base(obj) { }

            public LinkEntity(IDynamicFormModel model, DynamicObject obj) : base(model, obj) { }

            public static implicit operator LinkEntity(DynamicObject obj)
            {
                return obj == null ? null : new LinkEntity(obj);
            }

            public static implicit operator DynamicObject(LinkEntity view)
            {
                return view == null ? null : view.DataEntity;
            }

            public string MapType
            {
                // Reads go through Convert.ToString, so a null stored value reads as an empty
                // string. The setter stores the string as given, null included.
                get { return Convert.ToString(this.DataEntity["MapType"]); }
                set { this.DataEntity["MapType"] = value; }
            }

            public string SrcFieldKey
            {
                get { return Convert.ToString(this.DataEntity["SrcFieldKey"]); }
                set { this.DataEntity["SrcFieldKey"] = value; }
            }
        }
    }

    public partial class MrpPolicyView : DynamicObjectView
    {
        public static implicit operator DynamicObject(MrpPolicyView view)
        {
            return view == null ? null : view.DataEntity;
        }

        /// <summary>
        /// The link row of a data policy. Besides MapType and SrcFieldKey it carries the source and
        /// destination entity and field keys, and it is the row type that
        /// MrpPolicyView.LinkEntityList wraps.
        /// </summary>
        public class LinkEntity : DynamicObjectView4Model
        {
            public LinkEntity(DynamicObject obj) : base(obj) { }

            public LinkEntity(IDynamicFormModel model, DynamicObject obj) : base(model, obj) { }

            /// <summary>
            /// Works like the requirement policy row's conversion: null gives null, and any other
            /// object gets a new wrapper.
            /// </summary>
            public static implicit operator LinkEntity(DynamicObject obj)
            {
                return obj == null ? null : new LinkEntity(obj);
            }

            public static implicit operator DynamicObject(LinkEntity view)
            {
                return view == null ? null : view.DataEntity;
            }

            public string MapType
            {
                get { return Convert.ToString(this.DataEntity["MapType"]); }
                set { this.DataEntity["MapType"] = value; }
            }

            public string SrcFieldKey
            {
                get { return Convert.ToString(this.DataEntity["SrcFieldKey"]); }
                set { this.DataEntity["SrcFieldKey"] = value; }
            }

     /// <summary>
     /// Like the other key properties, a null stored value reads as an empty string, and the setter
     /// writes the value unchanged.
     /// </summary>
     public string DstEntityKey
     {
         get { return Convert.ToString(this.DataEntity["DstEntityKey"]); }
         set { this.DataEntity["DstEntityKey"] = value; }
     }

     public string DstFieldKey
     {
         get { return Convert.ToString(this.DataEntity["DstFieldKey"]); }
         set { this.DataEntity["DstFieldKey"] = value; }
     }

     public string SrcEntityKey
     {
         get { return Convert.ToString(this.DataEntity["SrcEntityKey"]); }
         set { this.DataEntity["SrcEntityKey"] = value; }
     }
        }
    }
}
