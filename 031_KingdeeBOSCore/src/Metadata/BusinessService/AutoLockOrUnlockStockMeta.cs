/*
 * Business service metadata for automatically locking or unlocking stock, with ActionId 50001.
 * Each stock dimension is stored twice: once as flat properties that hold a source field name and,
 * for most dimensions, a strict-match flag, and once as MatchItems entries that pair a fixed
 * target key with those values. CollectMatchItemsToList builds the list from the properties, and
 * CollectMatchItemsToProps copies the list back into them, so after one side is edited the
 * matching method brings the other side up to date. The remaining properties hold the lock type,
 * the partial-lock and blank-MTO options, the unlock source settings, the lock flag and quantity
 * fields, a filter with its description, and a plugin name.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Kingdee.BOS.Core.Metadata.FormElement;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Util;

namespace Kingdee.BOS.Core.Metadata.BusinessService
{
	[Serializable]
	public class AutoLockOrUnlockStockMeta : FormBusinessService
	{
		/// <summary>
		/// This is the same value as the DefaultValue on ActionId and the one the constructor
		/// assigns.
		/// </summary>
		public const long ACTIONID = 50001L;

		/// <summary>
		/// LOCKSTOCK and UNLOCKSTOCK are the string values for LockStockType; the constructor sets
		/// "0", which equals LOCKSTOCK.
		/// </summary>
		public const string LOCKSTOCK = "0";

		public const string UNLOCKSTOCK = "1";

		/// <summary>
		/// The override only forwards to base.ActionId and adds the SimpleProperty and DefaultValue
		/// attributes.
		/// </summary>
		[SimpleProperty]
		[DefaultValue(50001L)]
		public override long ActionId
		{
			get
			{
				return base.ActionId;
			}
			set
			{
				base.ActionId = value;
			}
		}

		/// <summary>
		/// It has no SimpleProperty attribute and neither constructor sets it, so it is null until
		/// CollectMatchItemsToList runs or a caller assigns it. CollectMatchItemsToProps and both
		/// GetMatchItemValue overloads read it without a null check.
		/// </summary>
		public List<AutoLockOrUnlockMatchItem> MatchItems { get; set; }

		[SimpleProperty]
		public string DemandOrgIdField { get; set; }

		/// <summary>
		/// Like the other strict-match flags, this one carries the SimpleProperty attribute.
		/// </summary>
		[SimpleProperty]
		public bool DemandOrgIdStrictMatch { get; set; }

		[SimpleProperty]
		public string StockOrgIdField { get; set; }

		[SimpleProperty]
		public bool StockOrgIdStrictMatch { get; set; }

		[SimpleProperty]
		public string MaterialIdField { get; set; }

		[SimpleProperty]
		public bool MaterialIdStrictMatch { get; set; }

		[SimpleProperty]
		public string AuxPropIdField { get; set; }

		[SimpleProperty]
		public bool AuxPropIdStrictMatch { get; set; }

		[SimpleProperty]
		public string BaseQtyField { get; set; }

		[SimpleProperty]
		public bool BaseQtyStrictMatch { get; set; }

		/// <summary>
		/// The base unit, unit, auxiliary unit, owner type, keeper type, bill number and bill type
		/// fields have no strict-match flag. Their list entries are built with the two-argument
		/// item constructor and read back through the overload that has no out flag.
		/// </summary>
		[SimpleProperty]
		public string BaseUnitIdField { get; set; }

		[SimpleProperty]
		public string UnitIdField { get; set; }

		[SimpleProperty]
		public string AuxUnitIdField { get; set; }

		[SimpleProperty]
		public string AuxQtyField { get; set; }

		[SimpleProperty]
		public bool AuxQtyStrictMatch { get; set; }

		[SimpleProperty]
		public string OwnerTypeIdField { get; set; }

		[SimpleProperty]
		public string OwnerIdField { get; set; }

		[SimpleProperty]
		public bool OwnerIdStrictMatch { get; set; }

		[SimpleProperty]
		public string BillNoField { get; set; }

		[SimpleProperty]
		public string BillTypeIdField { get; set; }

		[SimpleProperty]
		public string KeeperTypeIdField { get; set; }

		[SimpleProperty]
		public string KeeperIdField { get; set; }

		[SimpleProperty]
		public bool KeeperIdStrictMatch { get; set; }

		[SimpleProperty]
		public string StockIdField { get; set; }

		[SimpleProperty]
		public bool StockIdStrictMatch { get; set; }

		[SimpleProperty]
		public string StockLocIdField { get; set; }

		[SimpleProperty]
		public bool StockLocIdStrictMatch { get; set; }

		[SimpleProperty]
		public string StockStatusIdField { get; set; }

		[SimpleProperty]
		public bool StockStatusIdStrictMatch { get; set; }

		[SimpleProperty]
		public string LotIdField { get; set; }

		[SimpleProperty]
		public bool LotIdStrictMatch { get; set; }

		[SimpleProperty]
		public string ProduceDateField { get; set; }

		[SimpleProperty]
		public bool ProduceDateStrictMatch { get; set; }

		[SimpleProperty]
		public string ExpiryDateField { get; set; }

		[SimpleProperty]
		public bool ExpiryDateStrictMatch { get; set; }

		[SimpleProperty]
		public string BomIdField { get; set; }

		[SimpleProperty]
		public bool BomIdStrictMatch { get; set; }

		[SimpleProperty]
		public string MtoNoField { get; set; }

		[SimpleProperty]
		public bool MtoNoStrictMatch { get; set; }

		[SimpleProperty]
		public string ProjectNoField { get; set; }

		[SimpleProperty]
		public bool ProjectNoStrictMatch { get; set; }

		/// <summary>
		/// The constructor also sets this to "0", because the DefaultValue attribute alone assigns
		/// nothing.
		/// </summary>
		[DefaultValue("0")]
		[SimpleProperty]
		public string LockStockType { get; set; }

		/// <summary>
		/// The constructor likewise sets this to true. FilterBlankMto gets no assignment in the
		/// constructor and starts false, which matches its DefaultValue.
		/// </summary>
		[DefaultValue(true)]
		[SimpleProperty]
		public bool EnablePartialLockStock { get; set; }

		[SimpleProperty]
		[DefaultValue(false)]
		public bool FilterBlankMto { get; set; }

		/// <summary>
		/// Neither collect method touches these unlock, lock-flag, filter or plugin properties;
		/// they exist only as flat properties.
		/// </summary>
		[SimpleProperty]
		public string UpstreamFormIdForUnlock { get; set; }

		[SimpleProperty]
		public string UpstreamEntityForUnlock { get; set; }

		[SimpleProperty]
		public string DownstreamEntityForUnlock { get; set; }

		[SimpleProperty]
		public string LockFlagField { get; set; }

		[SimpleProperty]
		public string LockBaseQtyField { get; set; }

		[SimpleProperty]
		public string LockLeftBaseQtyField { get; set; }

		[SimpleProperty]
		public LocaleValue FilterDescription { get; set; }

		[SimpleProperty]
		public virtual string Filter { get; set; }

		[SimpleProperty]
		public string PluginFullName { get; set; }

		/// <summary>
		/// Chaining to this(null) keeps the ActionId, partial-lock and lock-type defaults in one
		/// place.
		/// </summary>
		public AutoLockOrUnlockStockMeta()
			: this(null)
		{
		}

		/// <summary>
		/// These assignments run after the base constructor, so they replace any ActionId the base
		/// service supplied.
		/// </summary>
		public AutoLockOrUnlockStockMeta(FormBusinessService baseService)
			: base(baseService)
		{
			ActionId = 50001L;
			EnablePartialLockStock = true;
			LockStockType = "0";
		}

		/// <summary>
		/// Replaces MatchItems with a new list of 24 entries in a fixed order, one per dimension,
		/// even when the source field name is null or empty. Each entry uses a fixed target key
		/// that need not match the property name: LotIdField goes under "FLot" and BomIdField under
		/// "FBOMId". Seventeen entries carry a strict-match flag, and the other seven use the
		/// two-argument constructor.
		/// </summary>
		public void CollectMatchItemsToList()
		{
			MatchItems = new List<AutoLockOrUnlockMatchItem>();
			MatchItems.Add(new AutoLockOrUnlockMatchItem("FDemandOrgId", DemandOrgIdField, DemandOrgIdStrictMatch));
			MatchItems.Add(new AutoLockOrUnlockMatchItem("FStockOrgId", StockOrgIdField, StockOrgIdStrictMatch));
			MatchItems.Add(new AutoLockOrUnlockMatchItem("FMaterialId", MaterialIdField, MaterialIdStrictMatch));
			MatchItems.Add(new AutoLockOrUnlockMatchItem("FAuxPropId", AuxPropIdField, AuxPropIdStrictMatch));
			MatchItems.Add(new AutoLockOrUnlockMatchItem("FBaseUnitId", BaseUnitIdField));
			MatchItems.Add(new AutoLockOrUnlockMatchItem("FBaseQty", BaseQtyField, BaseQtyStrictMatch));
			MatchItems.Add(new AutoLockOrUnlockMatchItem("FUnitId", UnitIdField));
			MatchItems.Add(new AutoLockOrUnlockMatchItem("FAuxUnitId", AuxUnitIdField));
			MatchItems.Add(new AutoLockOrUnlockMatchItem("FAuxQty", AuxQtyField, AuxQtyStrictMatch));
			MatchItems.Add(new AutoLockOrUnlockMatchItem("FOwnerTypeId", OwnerTypeIdField));
			MatchItems.Add(new AutoLockOrUnlockMatchItem("FOwnerId", OwnerIdField, OwnerIdStrictMatch));
			MatchItems.Add(new AutoLockOrUnlockMatchItem("FKeeperTypeId", KeeperTypeIdField));
			MatchItems.Add(new AutoLockOrUnlockMatchItem("FKeeperId", KeeperIdField, KeeperIdStrictMatch));
			MatchItems.Add(new AutoLockOrUnlockMatchItem("FBillNo", BillNoField));
			MatchItems.Add(new AutoLockOrUnlockMatchItem("FBillTypeId", BillTypeIdField));
			MatchItems.Add(new AutoLockOrUnlockMatchItem("FStockId", StockIdField, StockIdStrictMatch));
			MatchItems.Add(new AutoLockOrUnlockMatchItem("FStockLocId", StockLocIdField, StockLocIdStrictMatch));
			MatchItems.Add(new AutoLockOrUnlockMatchItem("FStockStatusId", StockStatusIdField, StockStatusIdStrictMatch));
			MatchItems.Add(new AutoLockOrUnlockMatchItem("FLot", LotIdField, LotIdStrictMatch));
			MatchItems.Add(new AutoLockOrUnlockMatchItem("FProduceDate", ProduceDateField, ProduceDateStrictMatch));
			MatchItems.Add(new AutoLockOrUnlockMatchItem("FExpiryDate", ExpiryDateField, ExpiryDateStrictMatch));
			MatchItems.Add(new AutoLockOrUnlockMatchItem("FBOMId", BomIdField, BomIdStrictMatch));
			MatchItems.Add(new AutoLockOrUnlockMatchItem("FMtoNo", MtoNoField, MtoNoStrictMatch));
			MatchItems.Add(new AutoLockOrUnlockMatchItem("FProjectNo", ProjectNoField, ProjectNoStrictMatch));
		}

		/// <summary>
		/// Does the reverse of CollectMatchItemsToList by looking up each key in MatchItems without
		/// regard to case. A key missing from the list leaves its property as string.Empty and its
		/// flag false. For example, a list without "FLot" gives LotIdField = "" and
		/// LotIdStrictMatch = false.
		/// </summary>
		public void CollectMatchItemsToProps()
		{
			// One out variable is reused for every dimension. The three-argument lookup resets it
			// to false each time, so no flag carries over from the previous key.
			bool strictMatchField = false;
			DemandOrgIdField = GetMatchItemValue("FDemandOrgId", out strictMatchField);
			DemandOrgIdStrictMatch = strictMatchField;
			StockOrgIdField = GetMatchItemValue("FStockOrgId", out strictMatchField);
			StockOrgIdStrictMatch = strictMatchField;
			MaterialIdField = GetMatchItemValue("FMaterialId", out strictMatchField);
			MaterialIdStrictMatch = strictMatchField;
			AuxPropIdField = GetMatchItemValue("FAuxPropId", out strictMatchField);
			AuxPropIdStrictMatch = strictMatchField;
			BaseUnitIdField = GetMatchItemValue("FBaseUnitId");
			BaseQtyField = GetMatchItemValue("FBaseQty", out strictMatchField);
			BaseQtyStrictMatch = strictMatchField;
			UnitIdField = GetMatchItemValue("FUnitId");
			AuxUnitIdField = GetMatchItemValue("FAuxUnitId");
			AuxQtyField = GetMatchItemValue("FAuxQty", out strictMatchField);
			AuxQtyStrictMatch = strictMatchField;
			OwnerTypeIdField = GetMatchItemValue("FOwnerTypeId");
			OwnerIdField = GetMatchItemValue("FOwnerId", out strictMatchField);
			OwnerIdStrictMatch = strictMatchField;
			KeeperTypeIdField = GetMatchItemValue("FKeeperTypeId");
			KeeperIdField = GetMatchItemValue("FKeeperId", out strictMatchField);
			KeeperIdStrictMatch = strictMatchField;
			BillNoField = GetMatchItemValue("FBillNo");
			BillTypeIdField = GetMatchItemValue("FBillTypeId");
			StockIdField = GetMatchItemValue("FStockId", out strictMatchField);
			StockIdStrictMatch = strictMatchField;
			StockLocIdField = GetMatchItemValue("FStockLocId", out strictMatchField);
			StockLocIdStrictMatch = strictMatchField;
			StockStatusIdField = GetMatchItemValue("FStockStatusId", out strictMatchField);
			StockStatusIdStrictMatch = strictMatchField;
			LotIdField = GetMatchItemValue("FLot", out strictMatchField);
			LotIdStrictMatch = strictMatchField;
			ProduceDateField = GetMatchItemValue("FProduceDate", out strictMatchField);
			ProduceDateStrictMatch = strictMatchField;
			ExpiryDateField = GetMatchItemValue("FExpiryDate", out strictMatchField);
			ExpiryDateStrictMatch = strictMatchField;
			BomIdField = GetMatchItemValue("FBOMId", out strictMatchField);
			BomIdStrictMatch = strictMatchField;
			MtoNoField = GetMatchItemValue("FMtoNo", out strictMatchField);
			MtoNoStrictMatch = strictMatchField;
			ProjectNoField = GetMatchItemValue("FProjectNo", out strictMatchField);
			ProjectNoStrictMatch = strictMatchField;
		}

		private string GetMatchItemValue(string key)
		{
			// If two items differ only in case, FirstOrDefault returns the earlier one and later
			// duplicates are ignored.
			AutoLockOrUnlockMatchItem autoLockOrUnlockMatchItem = MatchItems.FirstOrDefault((AutoLockOrUnlockMatchItem item) => StringUtils.EqualsIgnoreCase(item.Key, key));
			if (autoLockOrUnlockMatchItem != null)
			{
				return autoLockOrUnlockMatchItem.Value;
			}
			return string.Empty;
		}

		private string GetMatchItemValue(string key, out bool strictMatchField)
		{
			string result = string.Empty;
			// An out parameter must be assigned on every path, and this default is what an absent
			// key reports.
			strictMatchField = false;
			AutoLockOrUnlockMatchItem autoLockOrUnlockMatchItem = MatchItems.FirstOrDefault((AutoLockOrUnlockMatchItem item) => StringUtils.EqualsIgnoreCase(item.Key, key));
			if (autoLockOrUnlockMatchItem != null)
			{
				result = autoLockOrUnlockMatchItem.Value;
				strictMatchField = autoLockOrUnlockMatchItem.StrictMatch;
			}
			return result;
		}

		/// <summary>
		/// Follows the ShouldSerialize naming pattern for FilterDescription. It returns false when
		/// the locale value has no int-to-text pairs, so an empty description is reported as not to
		/// be written.
		/// </summary>
		private bool ShouldSerializeFilterDescription()
		{
			if (((IEnumerable<KeyValuePair<int, string>>)FilterDescription).IsEmpty())
			{
				return false;
			}
			return true;
		}
	}
}
