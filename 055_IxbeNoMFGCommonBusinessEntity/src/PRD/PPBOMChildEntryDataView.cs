/*
 * Gives typed read and write access to the fields of one DynamicObject row, each property mapping
 * to a fixed string key of DataEntity. Most numeric and flag getters turn a null value into 0, 0m
 * or false; a few hand the value straight to Convert instead. Reference setters store the
 * referenced object and also copy its "Id" into a companion "_Id" key, so the object and its id
 * stay in step. The class holds no fields of its own and does no arithmetic, so related fields
 * such as NeedQty and BaseNeedQty change only when a caller writes each one.
 */
namespace IxbeNo.MFG.Common.BusinessEntity.PRD
{
	/// <summary>
	/// Every property goes through DataEntity, supplied by the DynamicObjectView base; the class
	/// adds no state, so two views over the same row differ in nothing but the row they were given.
	/// </summary>
	public class PPBOMChildEntryDataView : Kingdee.BOS.Orm.DataEntity.DynamicObjectView
	{
		/// <summary>
		/// Only forwards the row to the base; no key is checked or filled in, so reading a key the
		/// row lacks is left to DataEntity's indexer.
		/// </summary>
		public PPBOMChildEntryDataView(Kingdee.BOS.Orm.DataEntity.DynamicObject obj) : base(obj)
		{
		}
		/// <summary>
		/// Lets a DynamicObject be assigned or passed where this view is expected; each conversion
		/// builds a fresh view through the constructor above.
		/// </summary>
		public static implicit operator PPBOMChildEntryDataView(Kingdee.BOS.Orm.DataEntity.DynamicObject obj)
		{
			return new PPBOMChildEntryDataView(obj);
		}
		public long BOM_EntryId
		{
			get
			{
				// Guarded read: a null value yields 0 without calling Convert, while a value that
				// cannot become a long, such as non-numeric text, still throws. Most numeric and
				// flag getters below repeat this check with 0, 0m or false as the default.
				object obj = this.DataEntity["BOMEntryID"];
				if (obj != null)
				{
					return System.Convert.ToInt64(obj);
				}
				return 0L;
			}
			set
			{
				// Stores the long as given; no range or existence check is made, so 0 is written
				// like any other id.
				this.DataEntity["BOMEntryID"] = value;
			}
		}
		public Kingdee.BOS.Orm.DataEntity.DynamicObject MOType
		{
			get
			{
				// Direct cast: a null value comes back as null, while a value of another type
				// throws InvalidCastException. The other DynamicObject getters behave the same
				// way.
				return (Kingdee.BOS.Orm.DataEntity.DynamicObject)this.DataEntity["MOType"];
			}
			set
			{
				// The object and its "MOType_Id" key are written together so either read gives the
				// same reference; an object whose "Id" is 42 leaves MOType_Id at 42, and null
				// writes an int 0 there. No property in this class exposes MOType_Id itself.
				this.DataEntity["MOType"] = value;
				if (value != null)
				{
					this.DataEntity["MOType_Id"] = value["Id"];
					return;
				}
				this.DataEntity["MOType_Id"] = 0;
			}
		}
		public long Id
		{
			get
			{
				object obj = this.DataEntity["Id"];
				if (obj != null)
				{
					return System.Convert.ToInt64(obj);
				}
				return 0L;
			}
			set
			{
				this.DataEntity["Id"] = value;
			}
		}
		public decimal OffsetTime
		{
			get
			{
				object obj = this.DataEntity["OffsetTime"];
				if (obj != null)
				{
					return System.Convert.ToDecimal(obj);
				}
				return 0m;
			}
			set
			{
				this.DataEntity["OffsetTime"] = value;
			}
		}
		public int TimeUnit
		{
			get
			{
				// Convert.ToInt32 accepts any IConvertible, so a stored long or decimal also
				// converts; a decimal 2.6 becomes 3, ties round to the even value (2.5 gives 2),
				// and a value outside int range throws OverflowException.
				object obj = this.DataEntity["TimeUnit"];
				if (obj != null)
				{
					return System.Convert.ToInt32(obj);
				}
				return 0;
			}
			set
			{
				this.DataEntity["TimeUnit"] = value;
			}
		}
		public int DosageType
		{
			get
			{
				object obj = this.DataEntity["DosageType"];
				if (obj != null)
				{
					return System.Convert.ToInt32(obj);
				}
				return 0;
			}
			set
			{
				this.DataEntity["DosageType"] = value;
			}
		}
		public bool IsGetScrapd
		{
			get
			{
				// Null gives false; Convert.ToBoolean takes a bool, a number (non-zero is true) or
				// the text "True"/"False", and throws on any other text.
				object obj = this.DataEntity["IsGetScrapd"];
				return obj != null && System.Convert.ToBoolean(obj);
			}
			set
			{
				this.DataEntity["IsGetScrapd"] = value;
			}
		}
		public decimal UseRate
		{
			get
			{
				object obj = this.DataEntity["UseRate"];
				if (obj != null)
				{
					return System.Convert.ToDecimal(obj);
				}
				return 0m;
			}
			set
			{
				this.DataEntity["UseRate"] = value;
			}
		}
		public decimal Numerator
		{
			get
			{
				// Numerator, Denominator and their Base and BOM variants are separate keys; no
				// ratio is computed here, so writing one leaves the others as they were.
				object obj = this.DataEntity["Numerator"];
				if (obj != null)
				{
					return System.Convert.ToDecimal(obj);
				}
				return 0m;
			}
			set
			{
				this.DataEntity["Numerator"] = value;
			}
		}
		public decimal BaseNumerator
		{
			get
			{
				object obj = this.DataEntity["BaseNumerator"];
				if (obj != null)
				{
					return System.Convert.ToDecimal(obj);
				}
				return 0m;
			}
			set
			{
				this.DataEntity["BaseNumerator"] = value;
			}
		}
		public decimal BaseDenominator
		{
			get
			{
				// An unset denominator reads as 0m, so code that divides by this or by Denominator
				// has to test for zero itself.
				object obj = this.DataEntity["BaseDenominator"];
				if (obj != null)
				{
					return System.Convert.ToDecimal(obj);
				}
				return 0m;
			}
			set
			{
				this.DataEntity["BaseDenominator"] = value;
			}
		}
		public decimal BOMNumerator
		{
			get
			{
				object obj = this.DataEntity["BOMNumerator"];
				if (obj != null)
				{
					return System.Convert.ToDecimal(obj);
				}
				return 0m;
			}
			set
			{
				this.DataEntity["BOMNumerator"] = value;
			}
		}
		public decimal BaseBOMNumerator
		{
			get
			{
				object obj = this.DataEntity["BaseBOMNumerator"];
				if (obj != null)
				{
					return System.Convert.ToDecimal(obj);
				}
				return 0m;
			}
			set
			{
				this.DataEntity["BaseBOMNumerator"] = value;
			}
		}
		public decimal Denominator
		{
			get
			{
				object obj = this.DataEntity["Denominator"];
				if (obj != null)
				{
					return System.Convert.ToDecimal(obj);
				}
				return 0m;
			}
			set
			{
				this.DataEntity["Denominator"] = value;
			}
		}
		public decimal FixScrapQty
		{
			get
			{
				object obj = this.DataEntity["FixScrapQty"];
				if (obj != null)
				{
					return System.Convert.ToDecimal(obj);
				}
				return 0m;
			}
			set
			{
				this.DataEntity["FixScrapQty"] = value;
			}
		}
		public decimal ScrapRate
		{
			get
			{
				object obj = this.DataEntity["ScrapRate"];
				if (obj != null)
				{
					return System.Convert.ToDecimal(obj);
				}
				return 0m;
			}
			set
			{
				this.DataEntity["ScrapRate"] = value;
			}
		}
		public decimal StdQty
		{
			get
			{
				// Each quantity has a Base twin under its own key, here StdQty and BaseStdQty; a
				// setter writes only its own key and converts nothing, so updating one leaves the
				// twin unchanged.
				object obj = this.DataEntity["StdQty"];
				if (obj != null)
				{
					return System.Convert.ToDecimal(obj);
				}
				return 0m;
			}
			set
			{
				this.DataEntity["StdQty"] = value;
			}
		}
		public decimal BaseStdQty
		{
			get
			{
				object obj = this.DataEntity["BaseStdQty"];
				if (obj != null)
				{
					return System.Convert.ToDecimal(obj);
				}
				return 0m;
			}
			set
			{
				this.DataEntity["BaseStdQty"] = value;
			}
		}
		public decimal NeedQty
		{
			get
			{
				object obj = this.DataEntity["NeedQty"];
				if (obj != null)
				{
					return System.Convert.ToDecimal(obj);
				}
				return 0m;
			}
			set
			{
				this.DataEntity["NeedQty"] = value;
			}
		}
		public decimal BaseNeedQty
		{
			get
			{
				object obj = this.DataEntity["BaseNeedQty"];
				if (obj != null)
				{
					return System.Convert.ToDecimal(obj);
				}
				return 0m;
			}
			set
			{
				this.DataEntity["BaseNeedQty"] = value;
			}
		}
		public decimal MustQty
		{
			get
			{
				object obj = this.DataEntity["MustQty"];
				if (obj != null)
				{
					return System.Convert.ToDecimal(obj);
				}
				return 0m;
			}
			set
			{
				this.DataEntity["MustQty"] = value;
			}
		}
		public decimal BaseMustQty
		{
			get
			{
				object obj = this.DataEntity["BaseMustQty"];
				if (obj != null)
				{
					return System.Convert.ToDecimal(obj);
				}
				return 0m;
			}
			set
			{
				this.DataEntity["BaseMustQty"] = value;
			}
		}
		public decimal ConsumeQty
		{
			get
			{
				object obj = this.DataEntity["ConsumeQty"];
				if (obj != null)
				{
					return System.Convert.ToDecimal(obj);
				}
				return 0m;
			}
			set
			{
				this.DataEntity["ConsumeQty"] = value;
			}
		}
		public decimal BaseConsumeQty
		{
			get
			{
				object obj = this.DataEntity["BaseConsumeQty"];
				if (obj != null)
				{
					return System.Convert.ToDecimal(obj);
				}
				return 0m;
			}
			set
			{
				this.DataEntity["BaseConsumeQty"] = value;
			}
		}
		public decimal WipQty
		{
			get
			{
				object obj = this.DataEntity["WipQty"];
				if (obj != null)
				{
					return System.Convert.ToDecimal(obj);
				}
				return 0m;
			}
			set
			{
				this.DataEntity["WipQty"] = value;
			}
		}
		public decimal BaseWipQty
		{
			get
			{
				object obj = this.DataEntity["BaseWipQty"];
				if (obj != null)
				{
					return System.Convert.ToDecimal(obj);
				}
				return 0m;
			}
			set
			{
				this.DataEntity["BaseWipQty"] = value;
			}
		}
		public decimal PickedQty
		{
			get
			{
				object obj = this.DataEntity["PickedQty"];
				if (obj != null)
				{
					return System.Convert.ToDecimal(obj);
				}
				return 0m;
			}
			set
			{
				this.DataEntity["PickedQty"] = value;
			}
		}
		public decimal BasePickedQty
		{
			get
			{
				object obj = this.DataEntity["BasePickedQty"];
				if (obj != null)
				{
					return System.Convert.ToDecimal(obj);
				}
				return 0m;
			}
			set
			{
				this.DataEntity["BasePickedQty"] = value;
			}
		}
		public decimal RePickedQty
		{
			get
			{
				object obj = this.DataEntity["RePickedQty"];
				if (obj != null)
				{
					return System.Convert.ToDecimal(obj);
				}
				return 0m;
			}
			set
			{
				this.DataEntity["RePickedQty"] = value;
			}
		}
		public decimal BaseRepickedQty
		{
			get
			{
				// The key is spelled "BaseRepickedQty", differing in case from the twin's
				// "RePickedQty"; every key in this class is used exactly as written.
				object obj = this.DataEntity["BaseRepickedQty"];
				if (obj != null)
				{
					return System.Convert.ToDecimal(obj);
				}
				return 0m;
			}
			set
			{
				this.DataEntity["BaseRepickedQty"] = value;
			}
		}
		public decimal ScrapQty
		{
			get
			{
				object obj = this.DataEntity["ScrapQty"];
				if (obj != null)
				{
					return System.Convert.ToDecimal(obj);
				}
				return 0m;
			}
			set
			{
				this.DataEntity["ScrapQty"] = value;
			}
		}
		public decimal BaseScrapQty
		{
			get
			{
				object obj = this.DataEntity["BaseScrapQty"];
				if (obj != null)
				{
					return System.Convert.ToDecimal(obj);
				}
				return 0m;
			}
			set
			{
				this.DataEntity["BaseScrapQty"] = value;
			}
		}
		public decimal ProcessDefectReturnQty
		{
			get
			{
				object obj = this.DataEntity["ProcessDefectReturnQty"];
				if (obj != null)
				{
					return System.Convert.ToDecimal(obj);
				}
				return 0m;
			}
			set
			{
				this.DataEntity["ProcessDefectReturnQty"] = value;
			}
		}
		public decimal BasePrcDefectReturnQty
		{
			get
			{
				// The key "BasePrcDefectReturnQty" is shortened from its twin's
				// "ProcessDefectReturnQty", so a text search for one name does not find the other.
				object obj = this.DataEntity["BasePrcDefectReturnQty"];
				if (obj != null)
				{
					return System.Convert.ToDecimal(obj);
				}
				return 0m;
			}
			set
			{
				this.DataEntity["BasePrcDefectReturnQty"] = value;
			}
		}
		public decimal IncDefectReturnQty
		{
			get
			{
				object obj = this.DataEntity["IncDefectReturnQty"];
				if (obj != null)
				{
					return System.Convert.ToDecimal(obj);
				}
				return 0m;
			}
			set
			{
				this.DataEntity["IncDefectReturnQty"] = value;
			}
		}
		public decimal BaseIncDefectReturnQty
		{
			get
			{
				object obj = this.DataEntity["BaseIncDefectReturnQty"];
				if (obj != null)
				{
					return System.Convert.ToDecimal(obj);
				}
				return 0m;
			}
			set
			{
				this.DataEntity["BaseIncDefectReturnQty"] = value;
			}
		}
		public decimal GoodReturnQty
		{
			get
			{
				object obj = this.DataEntity["GoodReturnQty"];
				if (obj != null)
				{
					return System.Convert.ToDecimal(obj);
				}
				return 0m;
			}
			set
			{
				this.DataEntity["GoodReturnQty"] = value;
			}
		}
		public decimal BaseGoodReturnQty
		{
			get
			{
				object obj = this.DataEntity["BaseGoodReturnQty"];
				if (obj != null)
				{
					return System.Convert.ToDecimal(obj);
				}
				return 0m;
			}
			set
			{
				this.DataEntity["BaseGoodReturnQty"] = value;
			}
		}
		public long UnitId_Id
		{
			get
			{
				// This getter reads the row's stored "UnitId_Id" field, so no unit object is
				// needed.
				object obj = this.DataEntity["UnitId_Id"];
				if (obj != null)
				{
					return System.Convert.ToInt64(obj);
				}
				return 0L;
			}
			set
			{
				// This writes the row's "UnitId_Id" field, the one the UnitId setter keeps.
				this.DataEntity["UnitId_Id"] = value;
			}
		}
		public Kingdee.BOS.Orm.DataEntity.DynamicObject UnitId
		{
			get
			{
				// The object sits under "UnitID" while its id goes to "UnitId_Id"; the two
				// spellings are used as they stand.
				return (Kingdee.BOS.Orm.DataEntity.DynamicObject)this.DataEntity["UnitID"];
			}
			set
			{
				this.DataEntity["UnitID"] = value;
				if (value != null)
				{
					// UnitId and UnitId_Id share the "UnitId_Id" key, so setting the object
					// overwrites an id written earlier through UnitId_Id, while writing UnitId_Id
					// afterwards leaves the object under "UnitID" untouched.
					this.DataEntity["UnitId_Id"] = value["Id"];
					return;
				}
				this.DataEntity["UnitId_Id"] = 0;
			}
		}
		public long BaseUnitId_Id
		{
			get
			{
				// Same rule as UnitId_Id: the row's "BaseUnitId_Id" field is read.
				object obj = this.DataEntity["BaseUnitId_Id"];
				if (obj != null)
				{
					return System.Convert.ToInt64(obj);
				}
				return 0L;
			}
			set
			{
				// This writes the row's "BaseUnitId_Id" field.
				this.DataEntity["BaseUnitId_Id"] = value;
			}
		}
		public Kingdee.BOS.Orm.DataEntity.DynamicObject BaseUnitId
		{
			get
			{
				return (Kingdee.BOS.Orm.DataEntity.DynamicObject)this.DataEntity["BaseUnitID"];
			}
			set
			{
				this.DataEntity["BaseUnitID"] = value;
				if (value != null)
				{
					// Same sharing as UnitId: this overwrites whatever BaseUnitId_Id held, and a
					// null object resets it to 0.
					this.DataEntity["BaseUnitId_Id"] = value["Id"];
					return;
				}
				this.DataEntity["BaseUnitId_Id"] = 0;
			}
		}
		public Kingdee.BOS.Orm.DataEntity.DynamicObject SupplyOrg
		{
			get
			{
				return (Kingdee.BOS.Orm.DataEntity.DynamicObject)this.DataEntity["SupplyOrg"];
			}
			set
			{
				this.DataEntity["SupplyOrg"] = value;
				if (value != null)
				{
					this.DataEntity["SupplyOrg_Id"] = value["Id"];
					return;
				}
				this.DataEntity["SupplyOrg_Id"] = 0;
			}
		}
		public Kingdee.BOS.Orm.DataEntity.DynamicObject ChildSupplyOrgId
		{
			get
			{
				return (Kingdee.BOS.Orm.DataEntity.DynamicObject)this.DataEntity["ChildSupplyOrgId"];
			}
			set
			{
				// Unlike UnitId and BaseUnitId, this reference has no typed id property here; its
				// id is reachable only through the "ChildSupplyOrgId_Id" key.
				this.DataEntity["ChildSupplyOrgId"] = value;
				if (value != null)
				{
					this.DataEntity["ChildSupplyOrgId_Id"] = value["Id"];
					return;
				}
				this.DataEntity["ChildSupplyOrgId_Id"] = 0;
			}
		}
		public Kingdee.BOS.Orm.DataEntity.DynamicObject BFLowId
		{
			get
			{
				return (Kingdee.BOS.Orm.DataEntity.DynamicObject)this.DataEntity["BFLowId"];
			}
			set
			{
				this.DataEntity["BFLowId"] = value;
				if (value != null)
				{
					this.DataEntity["BFLowId_Id"] = value["Id"];
					return;
				}
				this.DataEntity["BFLowId_Id"] = 0;
			}
		}
		public string BFLowId_Id
		{
			get
			{
				// This reads the same "BFLowId_Id" field that the BFLowId setter fills from the
				// referenced object's Id, or from 0 when null. A stored value of any type is
				// returned as its string form.
				object obj = this.DataEntity["BFLowId_Id"];
				return obj == null ? null : System.Convert.ToString(obj);
			}
			set
			{
				// Writes text into the key the BFLowId setter fills from the object's Id, so
				// whichever of the two runs last decides the stored value, and writing here does
				// not change the object under "BFLowId".
				this.DataEntity["BFLowId_Id"] = value;
			}
		}
		public Kingdee.BOS.Orm.DataEntity.DynamicObject StockID
		{
			get
			{
				return (Kingdee.BOS.Orm.DataEntity.DynamicObject)this.DataEntity["StockID"];
			}
			set
			{
				this.DataEntity["StockID"] = value;
				if (value != null)
				{
					// Same mirroring as the other references; StockID_Id, like MaterialID_Id,
					// BOMID_Id and AuxPropID_Id, has no property of its own in this class.
					this.DataEntity["StockID_Id"] = value["Id"];
					return;
				}
				this.DataEntity["StockID_Id"] = 0;
			}
		}
		public int MaterialType
		{
			get
			{
				object obj = this.DataEntity["MaterialType"];
				if (obj != null)
				{
					return System.Convert.ToInt32(obj);
				}
				return 0;
			}
			set
			{
				this.DataEntity["MaterialType"] = value;
			}
		}
		public int IssueType
		{
			get
			{
				object obj = this.DataEntity["IssueType"];
				if (obj != null)
				{
					return System.Convert.ToInt32(obj);
				}
				return 0;
			}
			set
			{
				this.DataEntity["IssueType"] = value;
			}
		}
		public int ReserveType
		{
			get
			{
				object obj = this.DataEntity["ReserveType"];
				if (obj != null)
				{
					return System.Convert.ToInt32(obj);
				}
				return 0;
			}
			set
			{
				this.DataEntity["ReserveType"] = value;
			}
		}
		public System.DateTime NeedDate
		{
			get
			{
				// No null check: Convert.ToDateTime returns DateTime.MinValue for a null value, so
				// an unset date reads as that minimum instead of failing; text that is not a date
				// throws FormatException.
				return System.Convert.ToDateTime(this.DataEntity["NeedDate"]);
			}
			set
			{
				this.DataEntity["NeedDate"] = value;
			}
		}
		public Kingdee.BOS.Orm.DataEntity.DynamicObject MaterialID
		{
			get
			{
				return (Kingdee.BOS.Orm.DataEntity.DynamicObject)this.DataEntity["MaterialID"];
			}
			set
			{
				this.DataEntity["MaterialID"] = value;
				if (value != null)
				{
					this.DataEntity["MaterialID_Id"] = value["Id"];
					return;
				}
				this.DataEntity["MaterialID_Id"] = 0;
			}
		}
		public Kingdee.BOS.Orm.DataEntity.DynamicObject BOMID
		{
			get
			{
				return (Kingdee.BOS.Orm.DataEntity.DynamicObject)this.DataEntity["BOMID"];
			}
			set
			{
				this.DataEntity["BOMID"] = value;
				if (value != null)
				{
					this.DataEntity["BOMID_Id"] = value["Id"];
					return;
				}
				this.DataEntity["BOMID_Id"] = 0;
			}
		}
		public Kingdee.BOS.Orm.DataEntity.DynamicObject AuxPropID
		{
			get
			{
				return (Kingdee.BOS.Orm.DataEntity.DynamicObject)this.DataEntity["AuxPropID"];
			}
			set
			{
				this.DataEntity["AuxPropID"] = value;
				if (value != null)
				{
					this.DataEntity["AuxPropID_Id"] = value["Id"];
					return;
				}
				this.DataEntity["AuxPropID_Id"] = 0;
			}
		}
		public long OperID
		{
			get
			{
				// No explicit null check, but Convert.ToInt64 of a null object returns 0, so an
				// unset value reads the same as in the guarded getters.
				return System.Convert.ToInt64(this.DataEntity["OperID"]);
			}
			set
			{
				this.DataEntity["OperID"] = value;
			}
		}
		public Kingdee.BOS.Orm.DataEntity.DynamicObject ProcessID
		{
			get
			{
				return (Kingdee.BOS.Orm.DataEntity.DynamicObject)this.DataEntity["ProcessID"];
			}
			set
			{
				this.DataEntity["ProcessID"] = value;
				if (value != null)
				{
					this.DataEntity["ProcessID_Id"] = value["Id"];
					return;
				}
				this.DataEntity["ProcessID_Id"] = 0;
			}
		}
		public string OwnerType
		{
			get
			{
				// The property is named OwnerType but reads the "OwnerTypeId" key.
				// Convert.ToString turns a null value into an empty string, whereas BFLowId_Id
				// returns null for the same case.
				return System.Convert.ToString(this.DataEntity["OwnerTypeId"]);
			}
			set
			{
				this.DataEntity["OwnerTypeId"] = value;
			}
		}
		public Kingdee.BOS.Orm.DataEntity.DynamicObject OwnerID
		{
			get
			{
				return (Kingdee.BOS.Orm.DataEntity.DynamicObject)this.DataEntity["OwnerID"];
			}
			set
			{
				this.DataEntity["OwnerID"] = value;
				if (value != null)
				{
					// The id copy lands in "OwnerID_Id", separate from the "OwnerTypeId" key read
					// by OwnerType, so setting the owner object does not change the owner type.
					this.DataEntity["OwnerID_Id"] = value["Id"];
					return;
				}
				this.DataEntity["OwnerID_Id"] = 0;
			}
		}
		public long MoId
		{
			get
			{
				// Follows the OperID pattern, as do MoEntryId and MoEntrySeq: a null value reads
				// as 0 through Convert, and a non-numeric value throws.
				return System.Convert.ToInt64(this.DataEntity["MoId"]);
			}
			set
			{
				this.DataEntity["MoId"] = value;
			}
		}
		public string MoBillNo
		{
			get
			{
				// A missing bill number reads as an empty string, not null, so testing the result
				// for null never detects an unset value.
				return System.Convert.ToString(this.DataEntity["MoBillNo"]);
			}
			set
			{
				this.DataEntity["MoBillNo"] = value;
			}
		}
		public long MoEntryId
		{
			get
			{
				return System.Convert.ToInt64(this.DataEntity["MoEntryId"]);
			}
			set
			{
				this.DataEntity["MoEntryId"] = value;
			}
		}
		public long MoEntrySeq
		{
			get
			{
				return System.Convert.ToInt64(this.DataEntity["MoEntrySeq"]);
			}
			set
			{
				this.DataEntity["MoEntrySeq"] = value;
			}
		}
		public long Seq
		{
			get
			{
				object obj = this.DataEntity["Seq"];
				if (obj != null)
				{
					return System.Convert.ToInt64(obj);
				}
				return 0L;
			}
			set
			{
				this.DataEntity["Seq"] = value;
			}
		}
		public Kingdee.BOS.LocaleValue MEMO
		{
			get
			{
				object obj = this.DataEntity["MEMO"];
				// The as cast yields null both for an unset value and for a value of another type,
				// so a wrong type never throws here, unlike the DynamicObject getters.
				return obj as Kingdee.BOS.LocaleValue;
			}
			set
			{
				this.DataEntity["MEMO"] = value;
			}
		}
		public Kingdee.BOS.Orm.DataEntity.DynamicObjectCollection Entity_Link
		{
			get
			{
				// This key alone carries an "F" prefix. The cast returns the stored collection
				// itself, so adding to or removing from the result changes the row's link entries;
				// a value of another type throws InvalidCastException.
				return (Kingdee.BOS.Orm.DataEntity.DynamicObjectCollection)this.DataEntity["FEntity_Link"];
			}
			set
			{
				// Replaces the whole collection reference rather than merging entries, so any
				// entries held only in the previous collection are no longer reachable through
				// this property.
				this.DataEntity["FEntity_Link"] = value;
			}
		}
		public bool IsMrpRun
		{
			get
			{
				object obj = this.DataEntity["IsMrpRun"];
				// Uses the same guarded bool read as IsGetScrapd: an unset flag reads as false, so
				// it cannot be told apart from a flag stored as false.
				return obj != null && System.Convert.ToBoolean(obj);
			}
			set
			{
				this.DataEntity["IsMrpRun"] = value;
			}
		}
	}
}
