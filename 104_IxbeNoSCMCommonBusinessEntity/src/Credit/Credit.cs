// Assembly IxbeNo.SCM.Common.BusinessEntity, namespace IxbeNo.SCM.Common.BusinessEntity.Credit: the credit data classes 059 fills and reads (members: those 059 uses).
using System;
using System.Collections.Generic;
using Kingdee.BOS;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.Interaction;
using Kingdee.BOS.Core.DynamicForm.Business;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using IxbeNo.SCM.Core.CRE;
using IxbeNo.SCM.Common.BusinessEntity.Credit.Update;

namespace IxbeNo.SCM.Common.BusinessEntity.Credit
{
    /// <summary>
    /// Maps a T_CRE_CREDITBILLSET row onto string properties through the single Columns table,
    /// which both registers the row's entity type and drives the copy in the constructor.
    /// </summary>
    public class CreditSetting
    {
        // Columns of T_CRE_CREDITBILLSET (one row per bill form; each holds the field key of the bill's field) and the member each fills.
        private static readonly string[][] Columns = new string[][]
        {
            new string[] { "FBILLFORMID", "BillFormId" }, new string[] { "FBILLTYPEID", "BillTypeIdFieldKey" }, new string[] { "FBILLNO", "BillNoFieldKey" },
            new string[] { "FDATE", "DateFieldKey" }, new string[] { "FMATERIALID", "MaterialIdFieldKey" }, new string[] { "FCUSTID", "CustIdFieldKey" },
            new string[] { "FDEPTID", "DeptIdFieldKey" }, new string[] { "FORGID", "SaleOrgIdFieldKey" }, new string[] { "FSALERID", "SalerIdFieldKey" },
            new string[] { "FSALEGROUPID", "SaleGroupIdFieldKey" }, new string[] { "FBASEUNITID", "BaseUnitIdFieldKey" }, new string[] { "FCUSTITEMTYPE", "CustItemTypeFieldKey" },
            new string[] { "FCUSTITEMID", "CustItemIdFieldKey" }, new string[] { "FCURRENCYID", "CurrencyIdFieldKey" }, new string[] { "FBASEUNITQTY", "BaseUnitQtyFieldKey" },
            new string[] { "FAMOUNT", "AmountFieldKey" }, new string[] { "FSRCTYPE", "SrcTypeFieldKey" }, new string[] { "FISFORUPDATE", "IsForUpdate" },
            new string[] { "FFORFILTER", "ForFilter" }, new string[] { "FISOPPUPDATE", "IsOppUpdate" }, new string[] { "FOPPFILTER", "OppFilter" },
            new string[] { "FCREDETAILTABLENAME", "CreDetailTableName" }, new string[] { "FENTRYKEY", "EntryEntityKey" }, new string[] { "FPRICEFIELD", "PriceField" },
            new string[] { "FENTRYIDFIELD", "EntryIdField" }, new string[] { "FSRCFORMIDFIELD", "SrcFormIdField" }, new string[] { "FISPUSHFIELD", "IsPushField" },
            new string[] { "FPRIOR", "Prior" }, new string[] { "FBIZTYPE", "BizType" }, new string[] { "FTRACKRULECLASSNAME", "TrackRuleClassName" },
        };

        /// <summary>
        /// Holds the entity type once it has been built on the first read of DynamicType, so later
        /// reads return the same instance.
        /// </summary>
        private static DynamicObjectType _dynamicType;

        /// <summary>The data entity of a T_CRE_CREDITBILLSET row (key FID), as DBUtils.ExecuteObjectsById loads it.</summary>
        public static DynamicObjectType DynamicType
        {
            get
            {
                if (_dynamicType == null)
                {
                    // Every property is registered as a string, the same type the constructor
                    // writes into the members.
                    DynamicObjectType type = new DynamicObjectType("CreditSetting", null, null, DataEntityTypeFlag.Class, new DataEntityTypeAttribute { Alias = "T_CRE_CREDITBILLSET" });
                    // FID is registered apart from Columns, so the constructor never copies it to
                    // a member.
                    type.RegisterSimpleProperty("FID", typeof(string), null, false, new SimplePropertyAttribute(true) { Alias = "FID" });
                    // Each Columns entry becomes a property aliased to its column name, the same
                    // name the constructor looks up on the row.
                    foreach (string[] col in Columns)
                    {
                        type.RegisterSimpleProperty(col[0], typeof(string), null, false, new SimplePropertyAttribute { Alias = col[0] });
                    }
                    _dynamicType = type;
                }
                return _dynamicType;
            }
        }

        /// <summary>
        /// For building a setting by assigning its properties directly.
        /// </summary>
        public CreditSetting() { }

        /// <summary>A setting from a loaded T_CRE_CREDITBILLSET row (DynamicType, or a row read by column name).</summary>
        public CreditSetting(DynamicObject obj)
        {
            // Only columns present on the row's type are copied, so a row read with fewer columns
            // still loads and leaves the missing members null.
            foreach (string[] col in Columns)
            {
                if (!obj.DynamicObjectType.Properties.ContainsKey(col[0]))
                    continue;
                object value = obj[col[0]];
                // Finds the member by its name in Columns through reflection, so a renamed
                // property must be renamed in Columns as well; null and DBNull become null, and
                // other values become their string form, so an integer 2 read from FPRIOR becomes
                // "2".
                typeof(CreditSetting).GetProperty(col[1]).SetValue(this, value == null || value is DBNull ? null : Convert.ToString(value), null);
            }
        }
        public string AmountFieldKey { get; set; }
        public string BaseUnitIdFieldKey { get; set; }
        public string BaseUnitQtyFieldKey { get; set; }
        public string BillFormId { get; set; }
        public string BillNoFieldKey { get; set; }
        public string BillTypeIdFieldKey { get; set; }
        public string BizType { get; set; }
        public string CreDetailTableName { get; set; }
        public string CurrencyIdFieldKey { get; set; }
        public string CustIdFieldKey { get; set; }
        public string CustItemIdFieldKey { get; set; }
        public string CustItemTypeFieldKey { get; set; }
        public string DateFieldKey { get; set; }
        public string DeptIdFieldKey { get; set; }
        public string EntryEntityKey { get; set; }
        public string EntryIdField { get; set; }
        public string ForFilter { get; set; }
        /// <summary>
        /// IsForUpdate, IsOppUpdate and Prior are strings like the key members, because every value
        /// arrives through Convert.ToString; a caller has to parse them itself.
        /// </summary>
        public string IsForUpdate { get; set; }
        public string IsOppUpdate { get; set; }
        public string IsPushField { get; set; }
        public string MaterialIdFieldKey { get; set; }
        public string OppFilter { get; set; }
        public string PriceField { get; set; }
        public string Prior { get; set; }
        public string SaleGroupIdFieldKey { get; set; }
        public string SaleOrgIdFieldKey { get; set; }
        public string SalerIdFieldKey { get; set; }
        public string SrcFormIdField { get; set; }
        public string SrcTypeFieldKey { get; set; }
        public string TrackRuleClassName { get; set; }
    }

    /// <summary>
    /// Credit control values for one check; Clone is a shallow MemberwiseClone, and since every
    /// member is a value type or a string, the copy shares nothing that can change.
    /// </summary>
    public class MonthAndPressussControl
    {
        public long ArchiveEntryId { get; set; }
        public string BillypeID { get; set; }
        public MonthAndPressussControl Clone() { return (MonthAndPressussControl)this.MemberwiseClone(); }
        public string CreditCtrlScope { get; set; }
        public long CreditOrgID { get; set; }
        public int PressBatchCount { get; set; }
        public DateTime billDate { get; set; }
        public long checkRuleID { get; set; }
        public decimal creditAmount { get; set; }
        public long currencyID { get; set; }
        public long deptID { get; set; }
        /// <summary>
        /// Month balance and batch control each come as a pair of flags, one plain and one
        /// "isOver"; this class keeps them apart and derives neither from the other.
        /// </summary>
        public bool isOverMonthBlance { get; set; }
        public bool isOverPressussBatch { get; set; }
        public bool monthBlance { get; set; }
        public long objectCustID { get; set; }
        public string objectType { get; set; }
        public long orgID { get; set; }
        public bool pressussBatch { get; set; }
    }

    /// <summary>
    /// One row of recalculated credit data, with each id stored next to its display name.
    /// </summary>
    public class ReCalCreditData
    {
        public long CheckPeriod { get; set; }
        public string CheckRuleName { get; set; }
        public decimal CreditAmount { get; set; }
        public decimal CreditBal { get; set; }
        public decimal CreditRate { get; set; }
        public string CreditStatus { get; set; }
        public long CurrencyId { get; set; }
        public string CurrencyName { get; set; }
        public long CustomerId { get; set; }
        public string CustomerName { get; set; }
        public long DeptId { get; set; }
        public string DeptName { get; set; }
        public DateTime EffectiveDate { get; set; }
        public string ObjectName { get; set; }
        public string ObjectType { get; set; }
        public long OrgId { get; set; }
        public string OrgName { get; set; }
        public long SaleGroupId { get; set; }
        public string SaleGroupName { get; set; }
        public long SalerId { get; set; }
        public string SalerName { get; set; }
        /// <summary>
        /// UseAmount, CreditBal and CreditRate are stored as given; nothing here computes them from
        /// CreditAmount.
        /// </summary>
        public decimal UseAmount { get; set; }
    }

}
