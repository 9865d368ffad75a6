/*
 * Base class for supply-side data policies. By default its field properties return null and its
 * form id is empty, and subclasses override the ones their bill provides. Its SELECT list takes
 * the base columns and adds a constant type column plus five source-document columns. Any source
 * field a subclass leaves null becomes a blank literal, so every supply query returns the same set
 * of column names. BillTypeId and DSBillInfos take from the query parameters only the entries
 * whose key matches TargetFormId, ignoring case.
 */
namespace IxbeNo.MFG.PLN.App.Core.DynamicReport.Supply
{
    using Kingdee.BOS;
    using Kingdee.BOS.Core.Metadata.FieldElement;
    using Kingdee.BOS.Util;
    using IxbeNo.MFG.App;
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// Subclasses override only the properties their bill supports; whatever they leave alone keeps
    /// the null or empty defaults below.
    /// </summary>
    public class AbstractSupplyDataPolicy : AbstractDataPolicy
    {
        public AbstractSupplyDataPolicy(DataPolicyContext context) : base(context)
        {
        }

        protected override Field BillTypeField
        {
            get
            {
                return null;
            }
        }

        protected override Field DateField
        {
            get
            {
                return null;
            }
        }

        protected override Field MaterialField
        {
            get
            {
                return null;
            }
        }

        protected override Field OrgField
        {
            get
            {
                return null;
            }
        }

        protected override List<string> FilterFields
        {
            get
            {
                return null;
            }
        }

        /// <summary>
        /// This returns whatever FilterFields returns, so a subclass that overrides FilterFields
        /// changes both properties.
        /// </summary>
        protected override List<string> NeedSelectFilterFields
        {
            get
            {
                return FilterFields;
            }
        }

        /// <summary>
        /// BillTypeId and DSBillInfos use this as the key into the query's supply dictionaries, so
        /// a subclass needs to return its own bill form id here for those lists to be filled.
        /// </summary>
        protected override string TargetFormId
        {
            get
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// The five D* properties name the source-document columns; when one returns a field, that
        /// field's Key is selected under the matching alias.
        /// </summary>
        protected virtual Field DBillNo
        {
            get
            {
                return null;
            }
        }

        protected virtual Field DSeq
        {
            get
            {
                return null;
            }
        }

        protected virtual Field DFormId
        {
            get
            {
                return null;
            }
        }

        protected virtual Field DInterId
        {
            get
            {
                return null;
            }
        }

        protected virtual Field DEntryId
        {
            get
            {
                return null;
            }
        }

        protected override List<string> SelectedItems
        {
            get
            {
                List<string> _lists = base.SelectedItems;
                // The value is a quoted SQL literal, so every supply row carries the constant S in
                // the FTYPE column.
                _lists.Add(string.Format("{0} AS {1}", "'S'", ResultStandar.Type));

                // For example, a DBillNo field whose Key is FX adds "FX AS FDBillNo"; a null
                // DBillNo adds "' ' AS FDBillNo", so the column exists either way.
                if (DBillNo != null)
                {
                    _lists.Add(string.Format("{0} AS {1}", DBillNo.Key, ResultStandar.DBillNo));
                }
                else
                {
                    _lists.Add(string.Format("' ' AS {0}", ResultStandar.DBillNo));
                }

                if (DSeq != null)
                {
                    _lists.Add(string.Format("{0} AS {1}", DSeq.Key, ResultStandar.DSeq));
                }
                else
                {
                    _lists.Add(string.Format("' ' AS {0}", ResultStandar.DSeq));
                }

                // These three aliases are literal strings here rather than ResultStandar fields.
                if (DFormId != null)
                {
                    _lists.Add(string.Format("{0} AS {1}", DFormId.Key, "DFormId"));
                }
                else
                {
                    _lists.Add(string.Format("' ' AS {0}", "DFormId"));
                }

                if (DInterId != null)
                {
                    _lists.Add(string.Format("{0} AS {1}", DInterId.Key, "DInterId"));
                }
                else
                {
                    _lists.Add(string.Format("' ' AS {0}", "DInterId"));
                }

                if (DEntryId != null)
                {
                    _lists.Add(string.Format("{0} AS {1}", DEntryId.Key, "DEntryId"));
                }
                else
                {
                    _lists.Add(string.Format("' ' AS {0}", "DEntryId"));
                }
                return _lists;
            }
        }

        protected override List<string> BillTypeId
        {
            get
            {
                var _lists = new List<string>();
                // The loop does not stop at the first match: every key equal to TargetFormId
                // ignoring case adds its bill-type ids, so "Pur_PurchaseOrder" and
                // "PUR_PURCHASEORDER" would both count. With no match, the result is an empty
                // list.
                foreach (var item in DataPolicyContext.QueryParameter.SupplyBill.Keys)
                {
                    if (item.EqualsIgnoreCase(TargetFormId))
                    {
                        _lists.AddRange(DataPolicyContext.QueryParameter.SupplyBill[item]);
                    }
                }
                return _lists;
            }
        }

        protected override List<Kingdee.BOS.Orm.DataEntity.DynamicObject> DSBillInfos
        {
            get
            {
                var _lists = new List<Kingdee.BOS.Orm.DataEntity.DynamicObject>();
                // Same case-insensitive key match as BillTypeId, but it collects the bill info
                // objects from SupplyBillInfos.
                foreach (var item in DataPolicyContext.QueryParameter.SupplyBillInfos.Keys)
                {
                    if (item.EqualsIgnoreCase(TargetFormId))
                    {
                        _lists.AddRange(DataPolicyContext.QueryParameter.SupplyBillInfos[item]);
                    }
                }
                return _lists;
            }
        }
    }
}
