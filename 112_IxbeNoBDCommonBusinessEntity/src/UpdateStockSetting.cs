// Assembly IxbeNo.BD.Common.BusinessEntity (part 112, written for 058; 081 and 077 use it too):
// UpdateStockSetting, one row of T_BAS_UPDATESTOCKSETTING: what a bill's "update stock" service writes to stock
// (form, operation, direction, and the bill's field key for each stock dimension). It lives on a DynamicObject so
// that it is saved/deleted/loaded through the platform's data services (058 UpdateStockPlugIn, StockBillDataService).
// Column names: those 058's SQL reads (FFORMID, FHEADTABLENAME, FOPERATOR, FQTYADDOPTION, FUPDATEFLAG, FSTOCKORGID,
// FMATERIALID, FCANCELSTATUS, FDOCUMENTSTATUS); the other field-key columns are named by the same rule (F + name).
using System;
using System.Collections.Generic;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;

namespace IxbeNo.BD.Common.BusinessEntity
{
    /// <summary>
    /// Wraps one stock-update setting row held in a DynamicObject and exposes each column as a
    /// typed property. Every property reads and writes that object directly, so nothing is cached
    /// in the wrapper and anyone holding DataEntity sees changes at once. The schema is built once
    /// into a shared DynamicObjectType from a fixed column list plus the FieldKeyColumns table. The
    /// field-key properties, the comparison methods and the schema all take their column names from
    /// that same set. Getters turn null and DBNull into null strings through Get, and the
    /// comparison methods build on FieldSettingEquals to tell whether two settings describe the
    /// same stock service or its reverse.
    /// </summary>
    public class UpdateStockSetting
    {
        // Column of each field-key member.
        private static readonly string[][] FieldKeyColumns = new string[][]
        {
            new string[] { "FUPDATEFLAG", "UpdateFlagFieldKey" }, new string[] { "FBUSINESSDATE", "BusinessDateFieldKey" },
            new string[] { "FDOCUMENTSTATUS", "DocumentStatusFieldKey" }, new string[] { "FCANCELSTATUS", "CancelStatusFieldKey" },
            new string[] { "FSTOCKORGID", "StockOrgIdFieldKey" }, new string[] { "FKEEPERTYPEID", "KeeperTypeIdFieldKey" },
            new string[] { "FKEEPERID", "KeeperIdFieldKey" }, new string[] { "FOWNERTYPEID", "OwnerTypeIdFieldKey" },
            new string[] { "FOWNERID", "OwnerIdFieldKey" }, new string[] { "FSTOCKID", "StockIdFieldKey" },
            new string[] { "FSTOCKPLACEID", "StockPlaceIdFieldKey" }, new string[] { "FMATERIALID", "MaterialIdFieldKey" },
            new string[] { "FAUXPROPERTYID", "AuxPropertyIdFieldKey" }, new string[] { "FSTOCKSTATUSID", "StockStatusIdFieldKey" },
            new string[] { "FLOT", "LotFieldKey" }, new string[] { "FPRODUCTDATE", "ProductDateFieldKey" },
            new string[] { "FVALIDATETO", "ValidateToFieldKey" }, new string[] { "FBOMID", "BomIdFieldKey" },
            new string[] { "FMTONO", "MtoNoFieldKey" }, new string[] { "FPROJECTNO", "ProjectNoFieldKey" },
            new string[] { "FBASEQTY", "BaseQtyFieldKey" }, new string[] { "FBASEUNITID", "BaseUnitIdFieldKey" },
            new string[] { "FSECQTY", "SecQtyFieldKey" }, new string[] { "FSECUNITID", "SecUnitIdFieldKey" },
        };

        /// <summary>
        /// Cache for DynamicType: null until that property is first read, then shared by every
        /// instance.
        /// </summary>
        private static DynamicObjectType _dynamicType;

        /// <summary>The data entity of a T_BAS_UPDATESTOCKSETTING row (key FID).</summary>
        public static DynamicObjectType DynamicType
        {
            get
            {
                // The type is built on the first read only and later reads return the same object,
                // so every row made by the parameterless constructor shares one type instance.
                if (_dynamicType == null)
                {
                    // The entity is named UpdateStockSetting, and its Alias carries the table name
                    // that the data services map it to.
                    DynamicObjectType type = new DynamicObjectType("UpdateStockSetting", null, null, DataEntityTypeFlag.Class, new DataEntityTypeAttribute { Alias = "T_BAS_UPDATESTOCKSETTING" });
                    // FID is the only property built with SimplePropertyAttribute(true). It is a
                    // long whose default 0L is what Id reads on a row that has not been given an
                    // id.
                    type.RegisterSimpleProperty("FID", typeof(long), 0L, false, new SimplePropertyAttribute(true) { Alias = "FID" });
                    // These five text columns default to null, so a new row's FormId, Operator and
                    // the others read as null until they are set.
                    foreach (string column in new string[] { "FFORMID", "FHEADTABLENAME", "FOPERATOR", "FDESCRIPTION", "FFILTER" })
                    {
                        type.RegisterSimpleProperty(column, typeof(string), null, false, new SimplePropertyAttribute { Alias = column });
                    }
                    // FQTYADDOPTION defaults to 0, which QtyAddOption reads as false, the same as
                    // -1; only a positive value reads as true.
                    type.RegisterSimpleProperty("FQTYADDOPTION", typeof(int), 0, false, new SimplePropertyAttribute { Alias = "FQTYADDOPTION" });
                    // Only col[0], the column name, is registered here; each field-key column is a
                    // string that defaults to null.
                    foreach (string[] col in FieldKeyColumns)
                    {
                        type.RegisterSimpleProperty(col[0], typeof(string), null, false, new SimplePropertyAttribute { Alias = col[0] });
                    }
                    // Cached only after every property is registered, so the shared type always
                    // carries the full column list.
                    _dynamicType = type;
                }
                return _dynamicType;
            }
        }

        /// <summary>
        /// Makes a blank row of DynamicType with FID 0, null text columns and FQTYADDOPTION 0.
        /// </summary>
        public UpdateStockSetting()
            : this(new DynamicObject(DynamicType))
        {
        }

        /// <summary>
        /// Wraps an existing row, such as one loaded by the data services; the row's type is not
        /// checked here.
        /// </summary>
        public UpdateStockSetting(DynamicObject dataEntity)
        {
            // The wrapper keeps a reference to the row, not a copy, so every setter below writes
            // into the caller's object.
            this.DataEntity = dataEntity;
        }

        /// <summary>The row the setting reads and writes.</summary>
        public DynamicObject DataEntity { get; private set; }

        /// <summary>
        /// Read-only, so the id is whatever FID the row holds, 0 on a new row.
        /// </summary>
        public long Id { get { return Convert.ToInt64(this.DataEntity["FID"]); } }

        /// <summary>
        /// Each string property reads through Get, so a null or DBNull column reads as null; a
        /// write stores the value, null included, straight into the column.
        /// </summary>
        public string FormId { get { return this.Get("FFORMID"); } set { this.DataEntity["FFORMID"] = value; } }
        public string HeadTableName { get { return this.Get("FHEADTABLENAME"); } set { this.DataEntity["FHEADTABLENAME"] = value; } }
        public string Operator { get { return this.Get("FOPERATOR"); } set { this.DataEntity["FOPERATOR"] = value; } }
        public string Description { get { return this.Get("FDESCRIPTION"); } set { this.DataEntity["FDESCRIPTION"] = value; } }
        public string Filter { get { return this.Get("FFILTER"); } set { this.DataEntity["FFILTER"] = value; } }

        /// <summary>True: the service adds to stock (FQTYADDOPTION 1, a receipt); false: it takes from stock (-1).</summary>
        public bool QtyAddOption
        {
            // Example: a stored 1 reads true and -1 reads false; a stored 0, as on a new row, also
            // reads false.
            get { return Convert.ToInt32(this.DataEntity["FQTYADDOPTION"]) > 0; }
            // Only 1 or -1 is ever written, so after any set the column no longer holds 0.
            set { this.DataEntity["FQTYADDOPTION"] = value ? 1 : -1; }
        }

        /// <summary>
        /// Each of these properties holds the bill's field key for one stock dimension, stored in
        /// the column paired with the property's name in FieldKeyColumns.
        /// </summary>
        public string UpdateFlagFieldKey { get { return this.Get("FUPDATEFLAG"); } set { this.DataEntity["FUPDATEFLAG"] = value; } }
        public string BusinessDateFieldKey { get { return this.Get("FBUSINESSDATE"); } set { this.DataEntity["FBUSINESSDATE"] = value; } }
        public string DocumentStatusFieldKey { get { return this.Get("FDOCUMENTSTATUS"); } set { this.DataEntity["FDOCUMENTSTATUS"] = value; } }
        public string CancelStatusFieldKey { get { return this.Get("FCANCELSTATUS"); } set { this.DataEntity["FCANCELSTATUS"] = value; } }
        public string StockOrgIdFieldKey { get { return this.Get("FSTOCKORGID"); } set { this.DataEntity["FSTOCKORGID"] = value; } }
        public string KeeperTypeIdFieldKey { get { return this.Get("FKEEPERTYPEID"); } set { this.DataEntity["FKEEPERTYPEID"] = value; } }
        public string KeeperIdFieldKey { get { return this.Get("FKEEPERID"); } set { this.DataEntity["FKEEPERID"] = value; } }
        public string OwnerTypeIdFieldKey { get { return this.Get("FOWNERTYPEID"); } set { this.DataEntity["FOWNERTYPEID"] = value; } }
        public string OwnerIdFieldKey { get { return this.Get("FOWNERID"); } set { this.DataEntity["FOWNERID"] = value; } }
        public string StockIdFieldKey { get { return this.Get("FSTOCKID"); } set { this.DataEntity["FSTOCKID"] = value; } }
        public string StockPlaceIdFieldKey { get { return this.Get("FSTOCKPLACEID"); } set { this.DataEntity["FSTOCKPLACEID"] = value; } }
        public string MaterialIdFieldKey { get { return this.Get("FMATERIALID"); } set { this.DataEntity["FMATERIALID"] = value; } }
        public string AuxPropertyIdFieldKey { get { return this.Get("FAUXPROPERTYID"); } set { this.DataEntity["FAUXPROPERTYID"] = value; } }
        public string StockStatusIdFieldKey { get { return this.Get("FSTOCKSTATUSID"); } set { this.DataEntity["FSTOCKSTATUSID"] = value; } }
        public string LotFieldKey { get { return this.Get("FLOT"); } set { this.DataEntity["FLOT"] = value; } }
        public string ProductDateFieldKey { get { return this.Get("FPRODUCTDATE"); } set { this.DataEntity["FPRODUCTDATE"] = value; } }
        public string ValidateToFieldKey { get { return this.Get("FVALIDATETO"); } set { this.DataEntity["FVALIDATETO"] = value; } }
        public string BomIdFieldKey { get { return this.Get("FBOMID"); } set { this.DataEntity["FBOMID"] = value; } }
        public string MtoNoFieldKey { get { return this.Get("FMTONO"); } set { this.DataEntity["FMTONO"] = value; } }
        public string ProjectNoFieldKey { get { return this.Get("FPROJECTNO"); } set { this.DataEntity["FPROJECTNO"] = value; } }
        public string BaseQtyFieldKey { get { return this.Get("FBASEQTY"); } set { this.DataEntity["FBASEQTY"] = value; } }
        public string BaseUnitIdFieldKey { get { return this.Get("FBASEUNITID"); } set { this.DataEntity["FBASEUNITID"] = value; } }
        public string SecQtyFieldKey { get { return this.Get("FSECQTY"); } set { this.DataEntity["FSECQTY"] = value; } }
        public string SecUnitIdFieldKey { get { return this.Get("FSECUNITID"); } set { this.DataEntity["FSECUNITID"] = value; } }

        /// <summary>Every field key is the same (case ignored).</summary>
        public bool FieldSettingEquals(UpdateStockSetting other)
        {
            // A null other never matches, which also keeps the loop from calling Get on null.
            if (other == null)
            {
                return false;
            }
            // Walks the field-key columns in table order and stops at the first mismatch. FormId,
            // Operator, HeadTableName, Description, Filter and the direction are not compared
            // here.
            foreach (string[] col in FieldKeyColumns)
            {
                // The comparison is ordinal and ignores case, so "FMaterialId" matches
                // "FMATERIALID". Two nulls match, but null does not match an empty string.
                if (!string.Equals(this.Get(col[0]), other.Get(col[0]), StringComparison.OrdinalIgnoreCase))
                {
                    return false;
                }
            }
            // Reached only when every field-key column matches.
            return true;
        }

        /// <summary>The same service: same form, same direction and the same field keys (the operation may differ).</summary>
        public bool SettingEquals(UpdateStockSetting other)
        {
            // HeadTableName, Description and Filter are not compared either. FormId is compared
            // ignoring case, and null FormIds on both sides count as equal.
            return other != null && string.Equals(this.FormId, other.FormId, StringComparison.OrdinalIgnoreCase)
                && this.QtyAddOption == other.QtyAddOption && this.FieldSettingEquals(other);
        }

        /// <summary>The reverse service of other: same form and field keys, the opposite direction.</summary>
        public bool SettingRelativity(UpdateStockSetting other)
        {
            // This differs from SettingEquals only in the direction test. For two non-null
            // settings with the same form and field keys, exactly one of the two methods returns
            // true. Example: a setting with QtyAddOption true and one with false, on the same form
            // and keys, are related.
            return other != null && string.Equals(this.FormId, other.FormId, StringComparison.OrdinalIgnoreCase)
                && this.QtyAddOption != other.QtyAddOption && this.FieldSettingEquals(other);
        }

        /// <summary>
        /// The shared read path for every string property and for FieldSettingEquals.
        /// </summary>
        private string Get(string column)
        {
            // Indexes the row by column name, so the name must be one registered on the row's
            // type.
            object value = this.DataEntity[column];
            // DBNull, which a loaded database null may hold, maps to null just as a missing value
            // does. Any other value goes through Convert.ToString, so a non-string value comes
            // back as its text.
            return value == null || value is DBNull ? null : Convert.ToString(value);
        }
    }
}
