// Assembly IxbeNo.BD.Contracts: the unit-conversion service of the base-data application (implemented
// by 160 IxbeNo.BD.App.Core); members as 022 and 058 call them.
using System.Collections.Generic;
using Kingdee.BOS;
using Kingdee.BOS.Core;
using IxbeNo.Core.BD;
using IxbeNo.Core.BD.ServiceArgs;

namespace IxbeNo.BD.Contracts
{
    public interface IUnitConvertService
    {
        /// <summary>The conversion between the args' units for its material.</summary>
        UnitConvert GetUnitConvertRate(Context ctx, GetUnitConvertRateArgs args);

        /// <summary>The conversion of each args item, keyed by the item's key.</summary>
        Dictionary<long, UnitConvert> GetUnitConvertRateList(Context ctx, List<GetUnitConvertRateArgs> args);

        /// <summary>SQL that converts a quantity column of a table from one unit column to another.</summary>
        string GetUnitConvertSql(UnitConvertParam param);

        UnitConvertSqlItem GetUnitConvertSqlItem(string tableAlias, string srcUnitFieldName, string dstUnitFieldName, string materialFieldName);

        /// <summary>Converts each item's quantity into its destination unit (in place).</summary>
        void GetUnitQtyBatch(Context ctx, List<UnitConvertObject> items);
    }

    /// <summary>
    /// Common services of the base-data application (implemented by 160 IxbeNo.BD.App.Core).
    /// </summary>
    public interface IBDCommonService
    {
        /// <summary>The system parameter value of the organisation (0: the account's).</summary>
        object GetSystemProfile(Context ctx, long orgId, string category, string key, object defaultValue);

        /// <summary>SQL condition restricting base data by the data-isolation rules configured in the table for the report/form.</summary>
        string GetBaseDataIsolationSql(Context ctx, string ruleTableName, string formId, List<Kingdee.BOS.Core.Permission.Objects.BaseDataTempTable> baseDataTempTables);
    }

    /// <summary>
    /// Supplier/customer services of the base-data application (implemented by 160 IxbeNo.BD.App.Core).
    /// </summary>
    public interface ISupplierCustomerService
    {
        /// <summary>Whether the supplier contact is forbidden (058 PurchaseNewService skips such contacts).</summary>
        bool IsForbidedSuppContact(Context ctx, long contactId);
    }
}
