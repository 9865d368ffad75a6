/*
 * Typed view over a voucher business-type record stored as a DynamicObject, with each property
 * mapped to an F-prefixed key. Text fields use ToString. Reference fields, such as the accounting
 * link, control type and the two statuses, come back as DynamicObject via as. The source bill is
 * exposed three ways: its raw value, and the FSourceBill_FNumber and FSourceBill_FName keys for
 * its number and name.
 */
using Kingdee.BOS.Orm.DataEntity;

namespace Kingdee.BOS.BusinessEntity.Voucher
{
    public class VCHServiceType : DynamicObjectView
    {
        /// <summary>
        /// Implicit conversion that creates a fresh wrapper around the same DynamicObject.
        /// </summary>
        public static implicit operator VCHServiceType(DynamicObject obj)
        {
            return new VCHServiceType(obj);
        }

        public VCHServiceType(DynamicObject obj)
            : base(obj)
        {
        }
        /// <summary>
        /// ID
        /// </summary>
        public string Id
        {
            // Reads the FId key, unlike the Id key used by the entry views; ToString throws if the
            // value is null.
            get { return this.DataEntity["FId"].ToString(); }
            set { this.DataEntity["FId"] = value; }
        }
        public string Number
        {
            get
            {
                return this.DataEntity["FNumber"].ToString();
            }
            set
            {
                this.DataEntity["FNumber"] = value;
            }
        }

        /// <summary>
        /// 业务名称
        /// </summary>
        public LocaleValue Name
        {
            get
            {
                return this.DataEntity["FName"] as LocaleValue;
            }
            set
            {
                this.DataEntity["FName"] = value;
            }
        }
        public DynamicObject AcctingPoint
        {
            get
            {
                // The property is named AcctingPoint but reads the FAcctingLinkId key; a missing
                // or non-DynamicObject value yields null.
                return this.DataEntity["FAcctingLinkId"] as DynamicObject;
            }
            set
            {
                this.DataEntity["FAcctingLinkId"] = value;
            }
        }
        /// <summary>
        /// 单据类型
        /// </summary>
        public DynamicObject AcctingCtrlType
        {
            get
            {
                return this.DataEntity["FAcctingCtrlId"] as DynamicObject;
            }
            set
            {
                this.DataEntity["FAcctingCtrlId"] = value;
            }
        }

        #region 来源单据

        /// <summary>
        /// 单据总称
        /// </summary>
        public string SourceBill
        {
            get
            {
                // Returns the text of the whole source bill value and throws on null, like the
                // other ToString getters.
                return this.DataEntity["FSourceBill"].ToString();
            }
            set
            {
                this.DataEntity["FSourceBill"] = value;
            }
        }

        /// <summary>
        /// 单据总称
        /// </summary>
        public string SourceBillNumber
        {
            get
            {
                // Stored under its own key, so this getter and setter work independently of the
                // SourceBill property.
                return this.DataEntity["FSourceBill_FNumber"].ToString();
            }
            set
            {
                this.DataEntity["FSourceBill_FNumber"] = value;
            }
        }

        /// <summary>
        /// 单据总称
        /// </summary>
        public string SourceBillName
        {
            get
            {
                return this.DataEntity["FSourceBill_FName"].ToString();
            }
            set
            {
                this.DataEntity["FSourceBill_FName"] = value;
            }
        }
        #endregion

        /// <summary>
        /// 现金流
        /// </summary>
        public bool CashFlow
        {
            get
            {
                // The null check comes first, so a missing flag reads as false; a non-null value
                // must be a boxed bool or the cast throws.
                return this.DataEntity["FCashFlow"] != null && (bool)this.DataEntity["FCashFlow"];
            }
            set
            {
                this.DataEntity["FCashFlow"] = value;
            }
        }

        public DynamicObject DocumentStatus
        {
            get
            {
                // The status is held as a DynamicObject reference, and as returns null when it is
                // absent.
                return this.DataEntity["FDocumentStatus"] as DynamicObject;
            }
            set
            {
                this.DataEntity["FDocumentStatus"] = value;
            }
        }
        public DynamicObject ForbidStatus
        {
            get
            {
                return this.DataEntity["FForbidStatus"] as DynamicObject;
            }
            set
            {
                this.DataEntity["FForbidStatus"] = value;
            }
        }
    }
}
