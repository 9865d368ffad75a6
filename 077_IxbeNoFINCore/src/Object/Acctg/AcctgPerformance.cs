/*
 * ORM-mapped row of table T_CB_ACCTGPERFORMANCE with a key, dimension id, year and period, start
 * and end times, environment strings and codes, a status and type, a memo, four long values
 * prefixed T and nine int values prefixed C. Each property maps to one column through its
 * SimpleProperty alias. Every setter returns early when the value is unchanged; otherwise it
 * stores the value and calls OnPropertyChanged with the property's name, so listeners hear only
 * real changes.
 */
using System;
using System.ComponentModel;
using Kingdee.BOS.Orm.DataEntity;
namespace IxbeNo.FIN.Core.Object.Acctg
{
	/// <summary>
	/// Serializable lets instances be serialized as a whole, and the DataEntityType alias names the
	/// table that the ORM reads and writes.
	/// </summary>
	[Serializable]
	[DataEntityType(Alias = "T_CB_ACCTGPERFORMANCE")]
	public class AcctgPerformance : ClrDataEntity
	{
		#region Private Fields

		/// <summary>
		/// Write these fields only through the property setters; assigning them directly skips the
		/// change notification.
		/// </summary>
		private long _Id;
		private long _dimensionId;
		private int _year;
		private int _period;
		private DateTime _startTime;
		private DateTime _endTime;
		private string _productVersion;
		private string _customerName;
		/// <summary>
		/// _dataBaseType, _acctgStatus and _acctgType hold integer codes whose meanings are not
		/// defined in this class.
		/// </summary>
		private int _dataBaseType;
		private int _acctgStatus;
		private int _acctgType;
		private int _acctgPeriodCount;
		private string _execptionMemo;
		private string _publicCloudType;
		/// <summary>
		/// The four T-prefixed fields are long, so values above int range fit here but not in the
		/// C-prefixed int fields below.
		/// </summary>
		private long _tSaveBalance;
		private long _tSaveCostResult;
		private long _tGetStockSeq;
		private long _tClearData;
		/// <summary>
		/// C-prefixed fields default to 0 until a setter assigns them.
		/// </summary>
		private int _cMaterialRange;
		private int _cStockSeq;
		private int _cInvBalanceExp;
		private int _cInvBalanceEntry;
		private int _cExpalloResultRec;
		private int _cCostAlloResultRec;
		private int _cProOrderInfo;
		private int _cCostMaterial;
		private int _cCostCalExpense;

		#endregion Private Fields

		#region Constructors

		/// <summary>
		/// Parameterless, so the ORM can construct instances; fields keep CLR defaults: 0 for
		/// numbers, DateTime.MinValue for times and null for strings.
		/// </summary>
		public AcctgPerformance() : base()
		{
		}

		#endregion Constructors

		#region Public Properties

		/// <summary>
		/// The true argument is the primary-key flag, so FID is the key column of the mapped table.
		/// </summary>
		[SimpleProperty(true, Alias = "FID")]
		public long Id
		{
			get
			{
				return _Id;
			}
			set
			{
				// The equality check comes first, so assigning the current value raises nothing;
				// setting Id to 5 twice notifies once.
				if (value == _Id) { return; } _Id = value; OnPropertyChanged(new PropertyChangedEventArgs("Id"));
			}
		}

		/// <summary>
		/// The ORM persists through the alias FACCTGID, not the property name, so renaming
		/// DimensionId leaves the column unchanged.
		/// </summary>
		[SimpleProperty(Alias = "FACCTGID")]
		public long DimensionId
		{
			get
			{
				return _dimensionId;
			}
			set
			{
				if (value == _dimensionId) { return; } _dimensionId = value; OnPropertyChanged(new PropertyChangedEventArgs("DimensionId"));
			}
		}

		[SimpleProperty(Alias = "FYEAR")]
		public int Year
		{
			get
			{
				return _year;
			}
			set
			{
				// No range check: any int, including 0 or negatives, is stored as given.
				if (value == _year) { return; } _year = value; OnPropertyChanged(new PropertyChangedEventArgs("Year"));
			}
		}

		[SimpleProperty(Alias = "FPERIOD")]
		public int Period
		{
			get
			{
				return _period;
			}
			set
			{
				// Period is not checked against Year or any calendar; for example, 13 is accepted.
				if (value == _period) { return; } _period = value; OnPropertyChanged(new PropertyChangedEventArgs("Period"));
			}
		}

		[SimpleProperty(Alias = "FSTARTTIME")]
		public DateTime StartTime
		{
			get
			{
				return _startTime;
			}
			set
			{
				// DateTime == compares ticks only, so a value with the same ticks but a different
				// Kind counts as unchanged and raises nothing.
				if (value == _startTime) { return; } _startTime = value; OnPropertyChanged(new PropertyChangedEventArgs("StartTime"));
			}
		}

		[SimpleProperty(Alias = "FENDTIME")]
		public DateTime EndTime
		{
			get
			{
				return _endTime;
			}
			set
			{
				// EndTime is not compared with StartTime, so an end before the start is stored as
				// given.
				if (value == _endTime) { return; } _endTime = value; OnPropertyChanged(new PropertyChangedEventArgs("EndTime"));
			}
		}

		[SimpleProperty(Alias = "FPRODUCTVERSION")]
		public string ProductVersion
		{
			get
			{
				return _productVersion;
			}
			set
			{
				// String == compares values ordinally; null to null counts as unchanged, but null
				// to an empty string counts as a change and notifies.
				if (value == _productVersion) { return; } _productVersion = value; OnPropertyChanged(new PropertyChangedEventArgs("ProductVersion"));
			}
		}

		[SimpleProperty(Alias = "FCUSTOMERNAME")]
		public string CustomerName
		{
			get
			{
				return _customerName;
			}
			set
			{
				if (value == _customerName) { return; } _customerName = value; OnPropertyChanged(new PropertyChangedEventArgs("CustomerName"));
			}
		}

		[SimpleProperty(Alias = "FDATABASETYPE")]
		public int DataBaseType
		{
			get
			{
				return _dataBaseType;
			}
			set
			{
				// DataBaseType is an int code; this class does not validate or interpret it.
				if (value == _dataBaseType) { return; } _dataBaseType = value; OnPropertyChanged(new PropertyChangedEventArgs("DataBaseType"));
			}
		}

		[SimpleProperty(Alias = "FACCTGSTATUS")]
		public int AcctgStatus
		{
			get
			{
				return _acctgStatus;
			}
			set
			{
				// AcctgStatus is stored as a raw int code with no transition rules, so any value
				// can follow any other.
				if (value == _acctgStatus) { return; } _acctgStatus = value; OnPropertyChanged(new PropertyChangedEventArgs("AcctgStatus"));
			}
		}

		[SimpleProperty(Alias = "FACCTGTYPE")]
		public int AcctgType
		{
			get
			{
				return _acctgType;
			}
			set
			{
				if (value == _acctgType) { return; } _acctgType = value; OnPropertyChanged(new PropertyChangedEventArgs("AcctgType"));
			}
		}

		[SimpleProperty(Alias = "FACCTGPERIODCOUNT")]
		public int AcctgPeriodCount
		{
			get
			{
				return _acctgPeriodCount;
			}
			set
			{
				// Plain int with no check that it is positive.
				if (value == _acctgPeriodCount) { return; } _acctgPeriodCount = value; OnPropertyChanged(new PropertyChangedEventArgs("AcctgPeriodCount"));
			}
		}

		[SimpleProperty(Alias = "FEXECPTIONMEMO")]
		public string ExecptionMemo
		{
			get
			{
				return _execptionMemo;
			}
			set
			{
				// The literal passed to PropertyChangedEventArgs must equal the property name;
				// renaming a property without updating its literal would notify under the old
				// name.
				if (value == _execptionMemo) { return; } _execptionMemo = value; OnPropertyChanged(new PropertyChangedEventArgs("ExecptionMemo"));
			}
		}

		/// <summary>
		/// The explicit false is the primary-key flag set off, the same as omitting the argument on
		/// the non-key properties.
		/// </summary>
		[SimpleProperty(false, Alias = "FPUBLICCLOUDTYPE")]
		public string PublicCloudType
		{
			get
			{
				return _publicCloudType;
			}
			set
			{
				if (value == _publicCloudType) { return; } _publicCloudType = value; OnPropertyChanged(new PropertyChangedEventArgs("PublicCloudType"));
			}
		}

		[SimpleProperty(Alias = "FTSAVEBALANCE")]
		public long TSaveBalance
		{
			get
			{
				return _tSaveBalance;
			}
			set
			{
				// Same early-return pattern for long values; 0 is both the default and a real
				// value, so an unset field cannot be told apart from a stored 0.
				if (value == _tSaveBalance) { return; } _tSaveBalance = value; OnPropertyChanged(new PropertyChangedEventArgs("TSaveBalance"));
			}
		}

		[SimpleProperty(Alias = "FTSAVECOSTRESULT")]
		public long TSaveCostResult
		{
			get
			{
				return _tSaveCostResult;
			}
			set
			{
				if (value == _tSaveCostResult) { return; } _tSaveCostResult = value; OnPropertyChanged(new PropertyChangedEventArgs("TSaveCostResult"));
			}
		}

		[SimpleProperty(Alias = "FTGETSTOCKSEQ")]
		public long TGetStockSeq
		{
			get
			{
				return _tGetStockSeq;
			}
			set
			{
				if (value == _tGetStockSeq) { return; } _tGetStockSeq = value; OnPropertyChanged(new PropertyChangedEventArgs("TGetStockSeq"));
			}
		}

		[SimpleProperty(Alias = "FTCLEARDATA")]
		public long TClearData
		{
			get
			{
				return _tClearData;
			}
			set
			{
				// TClearData is the last long-valued property; the int-valued C properties follow.
				if (value == _tClearData) { return; } _tClearData = value; OnPropertyChanged(new PropertyChangedEventArgs("TClearData"));
			}
		}

		[SimpleProperty(Alias = "FCMATERIALRANGE")]
		public int CMaterialRange
		{
			get
			{
				return _cMaterialRange;
			}
			set
			{
				// From here on, the setters compare int values; assigning 0 to a new instance
				// raises nothing because 0 is already the default.
				if (value == _cMaterialRange) { return; } _cMaterialRange = value; OnPropertyChanged(new PropertyChangedEventArgs("CMaterialRange"));
			}
		}

		[SimpleProperty(Alias = "FCSTOCKSEQ")]
		public int CStockSeq
		{
			get
			{
				return _cStockSeq;
			}
			set
			{
				if (value == _cStockSeq) { return; } _cStockSeq = value; OnPropertyChanged(new PropertyChangedEventArgs("CStockSeq"));
			}
		}

		[SimpleProperty(Alias = "FCINVBALANCEEXP")]
		public int CInvBalanceExp
		{
			get
			{
				return _cInvBalanceExp;
			}
			set
			{
				if (value == _cInvBalanceExp) { return; } _cInvBalanceExp = value; OnPropertyChanged(new PropertyChangedEventArgs("CInvBalanceExp"));
			}
		}

		[SimpleProperty(Alias = "FCINVBALANCEENTRY")]
		public int CInvBalanceEntry
		{
			get
			{
				return _cInvBalanceEntry;
			}
			set
			{
				if (value == _cInvBalanceEntry) { return; } _cInvBalanceEntry = value; OnPropertyChanged(new PropertyChangedEventArgs("CInvBalanceEntry"));
			}
		}

		[SimpleProperty(Alias = "FCEXPALLORESULTREC")]
		public int CExpalloResultRec
		{
			get
			{
				return _cExpalloResultRec;
			}
			set
			{
				if (value == _cExpalloResultRec) { return; } _cExpalloResultRec = value; OnPropertyChanged(new PropertyChangedEventArgs("CExpalloResultRec"));
			}
		}

		[SimpleProperty(Alias = "FCCOSTALLORESULTREC")]
		public int CCostAlloResultRec
		{
			get
			{
				return _cCostAlloResultRec;
			}
			set
			{
				// Each C-prefixed property maps to its own FC column, and none is derived from
				// another.
				if (value == _cCostAlloResultRec) { return; } _cCostAlloResultRec = value; OnPropertyChanged(new PropertyChangedEventArgs("CCostAlloResultRec"));
			}
		}

		[SimpleProperty(Alias = "FCPROORDERINFO")]
		public int CProOrderInfo
		{
			get
			{
				return _cProOrderInfo;
			}
			set
			{
				if (value == _cProOrderInfo) { return; } _cProOrderInfo = value; OnPropertyChanged(new PropertyChangedEventArgs("CProOrderInfo"));
			}
		}

		[SimpleProperty(Alias = "FCCOSTMATERIAL")]
		public int CCostMaterial
		{
			get
			{
				return _cCostMaterial;
			}
			set
			{
				if (value == _cCostMaterial) { return; } _cCostMaterial = value; OnPropertyChanged(new PropertyChangedEventArgs("CCostMaterial"));
			}
		}

		[SimpleProperty(Alias = "FCCOSTCALEXPENSE")]
		public int CCostCalExpense
		{
			get
			{
				return _cCostCalExpense;
			}
			set
			{
				// A new column needs a backing field, an aliased property and this same notifying
				// setter to behave like the others.
				if (value == _cCostCalExpense) { return; } _cCostCalExpense = value; OnPropertyChanged(new PropertyChangedEventArgs("CCostCalExpense"));
			}
		}

		#endregion Public Properties
	}

}
