/*
 * Wraps a Kingdee DynamicObject so its FlowId, FlowLineId, RuleId, SBillId, SId and STableName
 * entries can be read and written as typed properties. Each getter reads the value stored under
 * its key through the base view's DataEntity and converts it. It falls back to null for strings
 * and to zero for numbers when the entry is null. Each setter writes its value under the same key
 * without conversion.
 */
namespace IxbeNo.MFG.Common.BusinessEntity.Base
{
    using System;
    using Kingdee.BOS.Orm.DataEntity;

    public class EntityLinkView : DynamicObjectView
    {
        public EntityLinkView(DynamicObject obj) : base(obj)
        {
        }

        /// <summary>
        /// Lets a DynamicObject be passed or assigned where an EntityLinkView is expected; each
        /// conversion builds a new wrapper around that same object.
        /// </summary>
        public static implicit operator EntityLinkView(DynamicObject obj)
        {
            return new EntityLinkView(obj);
        }

        public string FFlowId
        {
            get
            {
                object storedFlowId = base.DataEntity["FlowId"];
                if (storedFlowId != null)
                {
                    return Convert.ToString(storedFlowId);
                }
                return null;
            }
            set
            {
                // Assigning null stores null, so the getter afterwards returns null.
                base.DataEntity["FlowId"] = value;
            }
        }

        public int FFlowLineId
        {
            get
            {
                // Convert.ToInt32 throws if the stored value is non-numeric text or outside the
                // int range, for example a long of 3000000000.
                object storedFlowLineId = base.DataEntity["FlowLineId"];
                if (storedFlowLineId != null)
                {
                    return Convert.ToInt32(storedFlowLineId);
                }
                return 0;
            }
            set
            {
                base.DataEntity["FlowLineId"] = value;
            }
        }

        public string FRuleId
        {
            get
            {
                object storedRuleId = base.DataEntity["RuleId"];
                if (storedRuleId != null)
                {
                    return Convert.ToString(storedRuleId);
                }
                return null;
            }
            set
            {
                base.DataEntity["RuleId"] = value;
            }
        }

        public long SBillId
        {
            get
            {
                // A stored zero and a null entry both read as 0L, so callers cannot tell them
                // apart here.
                object storedSBillId = base.DataEntity["SBillId"];
                if (storedSBillId != null)
                {
                    return Convert.ToInt64(storedSBillId);
                }
                return 0L;
            }
            set
            {
                base.DataEntity["SBillId"] = value;
            }
        }

        public long SId
        {
            get
            {
                object storedSId = base.DataEntity["SId"];
                if (storedSId != null)
                {
                    return Convert.ToInt64(storedSId);
                }
                return 0L;
            }
            set
            {
                base.DataEntity["SId"] = value;
            }
        }

        public string STableName
        {
            get
            {
                // Convert.ToString turns any non-null stored value into text, so a number stored
                // here still reads back as a string.
                object storedSTableName = base.DataEntity["STableName"];
                if (storedSTableName != null)
                {
                    return Convert.ToString(storedSTableName);
                }
                return null;
            }
            set
            {
                base.DataEntity["STableName"] = value;
            }
        }
    }
}
