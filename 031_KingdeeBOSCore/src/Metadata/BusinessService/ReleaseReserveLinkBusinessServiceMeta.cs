/*
 * Holds configuration for a form business service as public properties marked SimpleProperty:
 * field-key strings, on/off flags, a release type, a filter and a localized filter description.
 * The class only stores these values, and no method here reads or acts on them. Both constructors
 * chain to the base class, and the parameterless one passes null as the base service.
 */
using Kingdee.BOS.Core.Metadata.FormElement;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Util;
using System;
using System.Collections.Generic;

namespace Kingdee.BOS.Core.Metadata.BusinessService
{
	[Serializable]
	public class ReleaseReserveLinkBusinessServiceMeta : FormBusinessService
	{
		public ReleaseReserveLinkBusinessServiceMeta() : this(null)
		{
		}

		public ReleaseReserveLinkBusinessServiceMeta(FormBusinessService baseService) : base(baseService)
		{
		}

		[SimpleProperty()]
		public virtual bool IsReleaseStrongReserve
		{
			get
			{
				return this._isReleaseStrongReserve;
			}
			set
			{
				this._isReleaseStrongReserve = value;
			}
		}

		[SimpleProperty()]
		public virtual bool IsUnConvertToSource
		{
			get
			{
				return this._isUnConvert;
			}
			set
			{
				this._isUnConvert = value;
			}
		}

		[SimpleProperty()]
		public virtual string MaterialField { get; set; }

		[SimpleProperty()]
		public virtual string BaseQtyField { get; set; }

		[SimpleProperty()]
		public virtual string SrcBillFormIdField { get; set; }

		[SimpleProperty()]
		public virtual string SrcBillNoField { get; set; }

		[SimpleProperty()]
		public virtual bool IsStockBill { get; set; }

		[SimpleProperty()]
		public virtual string ReleaseType { get; set; }

		[SimpleProperty()]
		public virtual string CustomerField { get; set; }

		[SimpleProperty()]
		public virtual string DepartmentField { get; set; }

		[SimpleProperty()]
		public virtual string EmployeesField { get; set; }

		[SimpleProperty()]
		public LocaleValue FilterDescription { get; set; }

		/// <summary>
		/// Follows the .NET ShouldSerialize naming pattern for FilterDescription. It returns false
		/// when the description has no entries, so an empty description can be left out when the
		/// object is written.
		/// </summary>
		private bool ShouldSerializeFilterDescription()
		{
			return !ListUtils.IsEmpty((IEnumerable<KeyValuePair<int, string>>)this.FilterDescription);
		}

		[SimpleProperty()]
		public virtual string Filter { get; set; }

		private bool _isReleaseStrongReserve;

		private bool _isUnConvert;
	}
}
