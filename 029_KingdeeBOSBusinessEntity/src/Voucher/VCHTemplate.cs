/*
 * Typed, serializable view over a voucher template DynamicObject, with properties mapped to
 * F-prefixed keys. Most getters guard against null and substitute an empty string or zero, so
 * callers get a usable default. Number, Name and VCHServicesTypeID have no guard and call ToString
 * directly. BillFormID is read-only and reaches the source bill of the linked business type
 * through a joined key.
 */
using Kingdee.BOS.Orm.DataEntity;
using System;

namespace Kingdee.BOS.BusinessEntity.Voucher
{    
    /// <summary>
    /// 凭证模板  类型定义
    /// </summary>
    [Serializable]
    public class VCHTemplate : DynamicObjectView
    {
        /// <summary>
        /// Each implicit conversion wraps the same DynamicObject in a new view.
        /// </summary>
        public static implicit operator VCHTemplate(DynamicObject obj)
        {
            return new VCHTemplate(obj);
        }

        public VCHTemplate(DynamicObject obj)
            : base(obj)
        {
        }
        /// <summary>
		///  Id
		///</summary>
		public string Id 
		{ 
			get
			{
                // A null FID yields an empty string rather than null or an exception.
                if (this.DataEntity["FID"] != null)
                {
                    return this.DataEntity["FID"].ToString();
                }
                else
                {
                    return "";
                }
			} 
			set
			{
				this.DataEntity["FID"] = value;
			}
		} 
		/// <summary>
		///  编码
		///</summary>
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
		///  名称
		///</summary>
        public string Name
        {
            get
            {
                return this.DataEntity["FName"].ToString();
            }
            set
            {
                this.DataEntity["FName"] = value;
            }
        }
        /// <summary>
		///  账簿标识
		///</summary>
        public int AccountBookID
        {
            get
            {
                if (this.DataEntity["FAccountBookId"] != null)
                {
                    // Convert.ToInt32 accepts any convertible number, so a stored long 100001
                    // becomes 100001, while a value outside the int range throws
                    // OverflowException. A null value short-circuits to 0 above.
                    return Convert.ToInt32(this.DataEntity["FAccountBookId"]);
                }
                else
                {
                    return 0;
                }
            }
            set
            {
                this.DataEntity["FAccountBookId"] = value;
            }
        }
        /// <summary>
        ///  业务类型
        ///</summary>
        public string VCHServicesTypeID
        {
            get
            {
                // Unlike the neighbouring getters this one has no null guard, so a null business
                // type makes ToString throw.
                return this.DataEntity["FVCHServicesTypeId"].ToString();
            }
            set
            {
                this.DataEntity["FVCHServicesTypeId"] = value;
            }
        }
        /// <summary>
        /// 单据类型
        /// </summary>
        public string BillFormID
        {
            get
            {
                // Only the business-type key is null-checked; the value itself comes from the
                // joined FVCHServicesTypeId_FSourceBill key, which must then be non-null. There is
                // no setter, so this value changes only through the underlying entity.
                if (this.DataEntity["FVCHServicesTypeId"] != null)
                {
                    return this.DataEntity["FVCHServicesTypeId_FSourceBill"].ToString();
                }
                else
                {
                    return "";
                }
            }
        }


        /// <summary>
        ///  凭证字
        ///</summary>
        public string VoucherGroup 
		{ 
			get
			{
                if (this.DataEntity["FVOUCHERGROUPID"] != null)
                {
                    return this.DataEntity["FVOUCHERGROUPID"].ToString();
                }
                else
                {
                    return "";
                }
			} 
			set
			{
				this.DataEntity["FVOUCHERGROUPID"] = value;
			}
		} 
		/// <summary>
		///  凭证日期
		///</summary>
        public string VoucherDate
        {
            get
            {
                if (this.DataEntity["FVoucherDate"] != null)
                {
                    // Returns the date in whatever ToString form the stored value has, so a
                    // DateTime is formatted by the current culture; null gives an empty string.
                    return this.DataEntity["FVoucherDate"].ToString();
                }
                else
                {
                    return "";
                }
            }
            set
            {
                this.DataEntity["FVoucherDate"] = value;
            }
        }
        /// <summary>
        /// 附件数量
        /// </summary>
        public string Attachments
        {
            get
            {
                if (this.DataEntity["FAttachments"] != null)
                {
                    return this.DataEntity["FAttachments"].ToString();
                }
                else
                {
                    return "";
                }
            }
            set
            {
                this.DataEntity["FAttachments"] = value;
            }
        }
        
        /// <summary>
        /// 系统默认
        /// </summary>
        public bool IsSysDefault
        {
            get
            {
                // IsSysDefault reads and writes the FIsSysPreset key. Convert.ToBoolean handles a
                // bool or another convertible value, and null reads as false.
                return this.DataEntity["FIsSysPreset"] != null && Convert.ToBoolean(this.DataEntity["FIsSysPreset"]);
            }
            set
            {
                this.DataEntity["FIsSysPreset"] = value;
            }
        }

    }
}
