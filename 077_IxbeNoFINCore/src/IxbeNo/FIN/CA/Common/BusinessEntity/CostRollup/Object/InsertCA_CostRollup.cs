/*
 * Maps one row of T_CA_CostRollup for the ORM. The DataEntityType and SimpleProperty aliases tie
 * each property to its column, with Id as the primary key. Each setter ignores a value equal to
 * the current one; otherwise it stores the value and raises a change notification carrying the
 * property name.
 */
using Kingdee.BOS;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using System;
using System.ComponentModel;

namespace IxbeNo.FIN.CA.Common.BusinessEntity.CostRollup.Object
{
    /// <summary>
    /// mapping to extensionTable T_CA_CostRollup
    /// </summary>
    [Serializable]
	[DataEntityType(Alias = "T_CA_CostRollup")]
	public class InsertCA_CostRollup : ClrDataEntity
	{
		#region private and fields
		/// <summary>
		/// DB Column FID , PK
		/// </summary>
		private long _id;
		/// <summary>
		/// DB Column FDIMENSIONID 
		/// </summary>
		private long _dimensionId;
		/// <summary>
		/// DB Column FVERSIONID 
		/// </summary>
		private long _versionId;
		/// <summary>
		/// DB Column FCount 
		/// </summary>
		private int _count;
		/// <summary>
		/// DB Column FAcctgStartDate 
		/// </summary>
		private DateTime? _acctgStartDate;
		/// <summary>
		/// DB Column FAcctgEndDate 
		/// </summary>
		private DateTime? _acctgEndDate;
		#endregion

		#region public propertys
        /// <summary>
        /// DB Column FID , PK  
        /// </summary>
		[SimpleProperty(IsPrimaryKey=true,Alias="FID")]
		public  long Id
		{
			get { return _id; }
			set
			{ 
				// Returning early on an equal value means reassigning the same Id raises no
				// PropertyChanged, so listeners only see real changes.
				if(value==_id)return;
				_id = value;
				// The event carries the name as a literal string, so renaming the property without
				// updating this string leaves listeners looking for the old name.
				OnPropertyChanged( new PropertyChangedEventArgs("Id"));
			}
		}

        /// <summary>
        /// DB Column FDIMENSIONID    
        /// </summary>
		[SimpleProperty(Alias="FDIMENSIONID")]
		public  long DimensionId
		{
			get { return _dimensionId; }
			set
			{ 
				if(value==_dimensionId)return;
				_dimensionId = value;
				OnPropertyChanged( new PropertyChangedEventArgs("DimensionId"));
			}
		}

        /// <summary>
        /// DB Column FVERSIONID    
        /// </summary>
		[SimpleProperty(Alias="FVERSIONID")]
		public  long VersionId
		{
			get { return _versionId; }
			set
			{ 
				if(value==_versionId)return;
				_versionId = value;
				OnPropertyChanged( new PropertyChangedEventArgs("VersionId"));
			}
		}

        /// <summary>
        /// DB Column FCount    
        /// </summary>
		[SimpleProperty(Alias="FCount")]
		public  int Count
		{
			get { return _count; }
			set
			{ 
				if(value==_count)return;
				_count = value;
				OnPropertyChanged( new PropertyChangedEventArgs("Count"));
			}
		}

        /// <summary>
        /// DB Column FAcctgStartDate    
        /// </summary>
		[SimpleProperty(Alias="FAcctgStartDate")]
		public  DateTime? AcctgStartDate
		{
			get { return _acctgStartDate; }
			set
			{ 
				// In this nullable comparison two nulls count as equal and raise nothing, while
				// null against a date, or two different dates, count as a change. The time part is
				// included, so 10:00 and 10:01 on the same day differ.
				if(value==_acctgStartDate)return;
				_acctgStartDate = value;
				OnPropertyChanged( new PropertyChangedEventArgs("AcctgStartDate"));
			}
		}

        /// <summary>
        /// DB Column FAcctgEndDate    
        /// </summary>
		[SimpleProperty(Alias="FAcctgEndDate")]
		public  DateTime? AcctgEndDate
		{
			get { return _acctgEndDate; }
			set
			{ 
				// The same nullable rules as AcctgStartDate apply; nothing here checks that the
				// end date falls after the start date.
				if(value==_acctgEndDate)return;
				_acctgEndDate = value;
				OnPropertyChanged( new PropertyChangedEventArgs("AcctgEndDate"));
			}
		}
		#endregion
	}
}
