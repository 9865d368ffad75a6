// IxbeNo.BD.App.Core (part 160, new): the base-data unit-conversion service behind 105's IUnitConvertService, written from
// its callers (022's CommonService and back-flush/WIP services, 078's plan services, 058's price, purchase, stock-count and
// sale-report services, 052's HSRptCommonfunction.UnitConvert; 120's UnitConvertServiceHelper hands on to it).
// The rates stand in T_BD_UNITCONVERTRATE as 058 and 132 read it: a quantity in FCURRENTUNITID times FCONVERTNUMERATOR /
// FCONVERTDENOMINATOR is the quantity in FDESTUNITID; rows of a material carry its FMASTERID, the general (unit-group) rows
// have FMATERIALID = 0. A rate is looked for in this order: the same unit (1/1), the material's own rate, the material's
// rate stored the other way round (numerator and denominator swapped, as 058 PurchaseService reads it), the general rate,
// the general rate the other way round. The destination unit's precision and rounding (1 round, 2 up, 3 down) are
// T_BD_UNIT's FPRECISION and FROUNDTYPE. A conversion without a rate is left out (022 reads the list so); the SQL forms
// give it numerator 0 and denominator 1 (058's callers turn a rate of 0 into 0).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Kingdee.BOS;
using Kingdee.BOS.App.Data;
using Kingdee.BOS.Core;
using Kingdee.BOS.Orm.DataEntity;
using IxbeNo.BD.Contracts;
using IxbeNo.Core.BD;
using IxbeNo.Core.BD.ServiceArgs;
using ShowField = IxbeNo.Core.BD.Enums.Enu_UnitConvertShowField;
using Enu_RoundType = Kingdee.BOS.Core.Enums.BOSEnums.Enu_RoundType;

namespace IxbeNo.BD.App.Core
{
    public class UnitConvertService : IUnitConvertService
    {
        public UnitConvert GetUnitConvertRate(Context ctx, GetUnitConvertRateArgs args)
        {
            if (args == null)
            {
                return null;
            }
            UnitConvert result;
            GetUnitConvertRateList(ctx, new List<GetUnitConvertRateArgs> { args }).TryGetValue(args.PrimaryKey, out result);
            return result;
        }

        /// <summary>The conversion of each args item that has a rate, keyed by the item's PrimaryKey.</summary>
        public Dictionary<long, UnitConvert> GetUnitConvertRateList(Context ctx, List<GetUnitConvertRateArgs> args)
        {
            Dictionary<long, UnitConvert> result = new Dictionary<long, UnitConvert>();
            if (args == null || args.Count == 0)
            {
                return result;
            }
#pragma warning disable 618 // MaterialId: the callers that have no master id give the material's id
            Dictionary<long, long> masters = GetMasterIds(ctx, args.Where(a => a.MasterId == 0L).Select(a => a.MaterialId));
            RateBook book = new RateBook(ctx, args.SelectMany(a => new[] { a.SourceUnitId, a.DestUnitId }));
            foreach (GetUnitConvertRateArgs arg in args)
            {
                long masterId = arg.MasterId != 0L ? arg.MasterId : masters[arg.MaterialId];
                UnitConvert convert = book.Find(masterId, arg.SourceUnitId, arg.DestUnitId);
                if (convert != null)
                {
                    convert.MaterialId = arg.MaterialId != 0L ? arg.MaterialId : masterId;
                    result[arg.PrimaryKey] = convert;
                }
            }
#pragma warning restore 618
            return result;
        }

        /// <summary>Converts each item's CurQty from CurUnitId into DestUnitId (its material MaterialId), rounded as the destination unit asks.</summary>
        public void GetUnitQtyBatch(Context ctx, List<UnitConvertObject> items)
        {
            if (items == null || items.Count == 0)
            {
                return;
            }
            Dictionary<long, long> masters = GetMasterIds(ctx, items.Select(i => i.MaterialId));
            RateBook book = new RateBook(ctx, items.SelectMany(i => new[] { i.CurUnitId, i.DestUnitId }));
            foreach (UnitConvertObject item in items)
            {
                UnitConvert convert = book.Find(masters[item.MaterialId], item.CurUnitId, item.DestUnitId);
                if (convert == null)
                {
                    continue;
                }
                item.RateNum = convert.ConvertNumerator;
                item.RateNom = convert.ConvertDenominator;
                item.DestPrecision = convert.DestUnitPrecision;
                item.RoundType = convert.RoundType;
                item.ConvertType = 0;
                item.DestQty = convert.ConvertQty(item.CurQty);
            }
        }

        /// <summary>
        /// "SELECT alias.key, [the asked-for rate columns] FROM table alias LEFT JOIN ..." over the caller's table (a table name
        /// or a parenthesised query): FPRECISION, FROUNDTYPE, RATE, FISGROUP, FCONVERTTYPE, FCONVERTNUMERATOR,
        /// FCONVERTDENOMINATOR of each row's conversion from its source unit column to its destination unit column. The callers
        /// add their own WHERE (MainTableFilter, when given, is the WHERE).
        /// </summary>
        public string GetUnitConvertSql(UnitConvertParam param)
        {
            string alias = string.IsNullOrWhiteSpace(param.TableNameAlias) ? "T0" : param.TableNameAlias;
            UnitConvertSqlItem item = BuildSqlItem(alias, param.SrcUnitFieldName, param.DstUntiFieldName, param.MaterialFieldName, param.IsMasterId);
            List<string> columns = new List<string> { string.Format("{0}.{1}", alias, param.TablePrimaryKey) };
            if (param.OtherFieldName != null)
            {
                columns.AddRange(param.OtherFieldName.Where(f => !string.IsNullOrWhiteSpace(f)).Select(f => string.Format("{0}.{1}", alias, f)));
            }
            AddColumn(columns, param, ShowField.Precision, item.Precision, "FPRECISION");
            AddColumn(columns, param, ShowField.RoundType, item.RoundType, "FROUNDTYPE");
            AddColumn(columns, param, ShowField.Rate, item.Rate, "RATE");
            AddColumn(columns, param, ShowField.IsGroup, item.IsGroup, "FISGROUP");
            AddColumn(columns, param, ShowField.ConvertType, item.ConvertType, "FCONVERTTYPE");
            AddColumn(columns, param, ShowField.RateNum, item.RateNum, "FCONVERTNUMERATOR");
            AddColumn(columns, param, ShowField.RateNom, item.RateNom, "FCONVERTDENOMINATOR");
            StringBuilder sql = new StringBuilder();
            sql.AppendFormat("SELECT {0} FROM {1} {2} {3}", string.Join(", ", columns), param.TableName, alias, item.JoinString);
            if (!string.IsNullOrWhiteSpace(param.MainTableFilter))
            {
                sql.AppendFormat(" WHERE {0} ", param.MainTableFilter);
            }
            return sql.ToString();
        }

        /// <summary>The joins (on the caller's alias) and the rate expressions for a query of the caller's; materialFieldName holds material ids.</summary>
        public UnitConvertSqlItem GetUnitConvertSqlItem(string tableAlias, string srcUnitFieldName, string dstUnitFieldName, string materialFieldName)
        {
            return BuildSqlItem(tableAlias, srcUnitFieldName, dstUnitFieldName, materialFieldName, false);
        }

        private static void AddColumn(List<string> columns, UnitConvertParam param, ShowField field, string expression, string name)
        {
            if (param.ContainsField(field))
            {
                columns.Add(string.Format("{0} AS {1}", expression, name));
            }
        }

        private static UnitConvertSqlItem BuildSqlItem(string alias, string srcUnitField, string dstUnitField, string materialField, bool isMasterId)
        {
            string src = alias + "." + srcUnitField;
            string dst = alias + "." + dstUnitField;
            string master = isMasterId ? alias + "." + materialField : string.Format("COALESCE(UCVM.FMASTERID, {0}.{1})", alias, materialField);
            StringBuilder join = new StringBuilder();
            if (!isMasterId)
            {
                join.AppendFormat(" LEFT JOIN T_BD_MATERIAL UCVM ON UCVM.FMATERIALID = {0}.{1} ", alias, materialField);
            }
            join.AppendFormat(" LEFT JOIN {0} UCVR1 ON UCVR1.FMASTERID = {1} AND UCVR1.FCURRENTUNITID = {2} AND UCVR1.FDESTUNITID = {3} ", RateTableSql(false), master, src, dst);
            join.AppendFormat(" LEFT JOIN {0} UCVR0 ON UCVR0.FCURRENTUNITID = {1} AND UCVR0.FDESTUNITID = {2} ", RateTableSql(true), src, dst);
            join.AppendFormat(" LEFT JOIN T_BD_UNIT UCVU ON UCVU.FUNITID = {0} ", dst);
            string pick = "CASE WHEN {0} = {1} THEN {2} WHEN UCVR1.FCURRENTUNITID IS NOT NULL THEN {3} WHEN UCVR0.FCURRENTUNITID IS NOT NULL THEN {4} ELSE {5} END";
            string rateNum = string.Format(pick, src, dst, "1", "UCVR1.FCONVERTNUMERATOR", "UCVR0.FCONVERTNUMERATOR", "0");
            string rateNom = string.Format(pick, src, dst, "1", "UCVR1.FCONVERTDENOMINATOR", "UCVR0.FCONVERTDENOMINATOR", "1");
            return new UnitConvertSqlItem
            {
                JoinString = join.ToString(),
                RateNum = rateNum,
                RateNom = rateNom,
                Rate = string.Format("({0}) / ({1})", rateNum, rateNom),
                Precision = "COALESCE(UCVU.FPRECISION, 0)",
                RoundType = "UCVU.FROUNDTYPE",
                ConvertType = "'0'",
                IsGroup = string.Format(pick, src, dst, "'0'", "'0'", "'1'", "'0'")
            };
        }

        /// <summary>
        /// The rates of the materials (general = false; by FMASTERID) or the general ones, each unit pair once: the stored
        /// direction, and the other direction of a pair stored only one way.
        /// </summary>
        private static string RateTableSql(bool general)
        {
            string kind = general ? "FMATERIALID = 0" : "FMATERIALID <> 0";
            string key = general ? string.Empty : "R.FMASTERID, ";
            return string.Format(@"(SELECT {0}R.FCURRENTUNITID, R.FDESTUNITID, MAX(R.FCONVERTNUMERATOR) AS FCONVERTNUMERATOR, MAX(R.FCONVERTDENOMINATOR) AS FCONVERTDENOMINATOR
 FROM (SELECT FMASTERID, FCURRENTUNITID, FDESTUNITID, FCONVERTNUMERATOR, FCONVERTDENOMINATOR FROM T_BD_UNITCONVERTRATE
        WHERE {1} AND FCONVERTNUMERATOR > 0 AND FCONVERTDENOMINATOR > 0
       UNION ALL
       SELECT D.FMASTERID, D.FDESTUNITID, D.FCURRENTUNITID, D.FCONVERTDENOMINATOR, D.FCONVERTNUMERATOR FROM T_BD_UNITCONVERTRATE D
        WHERE D.{1} AND D.FCONVERTNUMERATOR > 0 AND D.FCONVERTDENOMINATOR > 0
          AND NOT EXISTS (SELECT 1 FROM T_BD_UNITCONVERTRATE E WHERE E.{1} AND E.FMASTERID = D.FMASTERID
                          AND E.FCURRENTUNITID = D.FDESTUNITID AND E.FDESTUNITID = D.FCURRENTUNITID)) R
 GROUP BY {0}R.FCURRENTUNITID, R.FDESTUNITID)", key, kind);
        }

        /// <summary>Each material id's master id (T_BD_MATERIAL.FMASTERID); an id that is no material row is taken as a master id.</summary>
        private static Dictionary<long, long> GetMasterIds(Context ctx, IEnumerable<long> materialIds)
        {
            Dictionary<long, long> result = materialIds.Distinct().ToDictionary(id => id, id => id);
            List<long> ids = result.Keys.Where(id => id != 0L).ToList();
            if (ids.Count > 0)
            {
                List<SqlParam> paras = new List<SqlParam>();
                string sql = "SELECT FMATERIALID, FMASTERID FROM T_BD_MATERIAL WHERE FMATERIALID IN (" + InList(ids, paras) + ")";
                foreach (DynamicObject row in DBUtils.ExecuteDynamicObject(ctx, sql, null, null, System.Data.CommandType.Text, paras.ToArray()))
                {
                    long masterId = Convert.ToInt64(row["FMASTERID"]);
                    if (masterId != 0L)
                    {
                        result[Convert.ToInt64(row["FMATERIALID"])] = masterId;
                    }
                }
            }
            return result;
        }

        private static string InList(IEnumerable<long> ids, List<SqlParam> paras)
        {
            List<string> names = new List<string>();
            foreach (long id in ids.Distinct())
            {
                string name = "@id" + paras.Count;
                names.Add(name);
                paras.Add(new SqlParam(name, KDDbType.Int64, id));
            }
            return string.Join(",", names);
        }

        /// <summary>The rates touching the units asked for and the units' precision and rounding, read once per call.</summary>
        private sealed class RateBook
        {
            private readonly Dictionary<string, decimal[]> _materialRates = new Dictionary<string, decimal[]>();
            private readonly Dictionary<string, decimal[]> _generalRates = new Dictionary<string, decimal[]>();
            private readonly Dictionary<long, KeyValuePair<int, Enu_RoundType>> _units = new Dictionary<long, KeyValuePair<int, Enu_RoundType>>();

            public RateBook(Context ctx, IEnumerable<long> unitIds)
            {
                List<long> units = unitIds.Where(id => id != 0L).Distinct().ToList();
                if (units.Count == 0)
                {
                    return;
                }
                List<SqlParam> paras = new List<SqlParam>();
                string inList = InList(units, paras);
                List<DynamicObject> rows = DBUtils.ExecuteDynamicObject(ctx, "SELECT FMATERIALID, FMASTERID, FCURRENTUNITID, FDESTUNITID, FCONVERTNUMERATOR, FCONVERTDENOMINATOR FROM T_BD_UNITCONVERTRATE"
                    + " WHERE FCONVERTNUMERATOR > 0 AND FCONVERTDENOMINATOR > 0 AND FCURRENTUNITID IN (" + inList + ") AND FDESTUNITID IN (" + inList + ")",
                    null, null, System.Data.CommandType.Text, paras.ToArray()).ToList();
                // the stored direction first, then the other direction of the pairs stored one way only
                foreach (bool reverse in new[] { false, true })
                {
                    foreach (DynamicObject row in rows)
                    {
                        bool general = Convert.ToInt64(row["FMATERIALID"]) == 0L;
                        long from = Convert.ToInt64(row[reverse ? "FDESTUNITID" : "FCURRENTUNITID"]);
                        long to = Convert.ToInt64(row[reverse ? "FCURRENTUNITID" : "FDESTUNITID"]);
                        decimal numerator = Convert.ToDecimal(row[reverse ? "FCONVERTDENOMINATOR" : "FCONVERTNUMERATOR"]);
                        decimal denominator = Convert.ToDecimal(row[reverse ? "FCONVERTNUMERATOR" : "FCONVERTDENOMINATOR"]);
                        string key = UnitConvert.BuildCId(general ? 0L : Convert.ToInt64(row["FMASTERID"]), from, to);
                        Dictionary<string, decimal[]> rates = general ? _generalRates : _materialRates;
                        if (!rates.ContainsKey(key))
                        {
                            rates[key] = new[] { numerator, denominator };
                        }
                    }
                }
                foreach (DynamicObject row in DBUtils.ExecuteDynamicObject(ctx, "SELECT FUNITID, FPRECISION, FROUNDTYPE FROM T_BD_UNIT WHERE FUNITID IN (" + inList + ")",
                    null, null, System.Data.CommandType.Text, paras.ToArray()))
                {
                    int roundType;
                    int.TryParse(Convert.ToString(row["FROUNDTYPE"]).Trim(), out roundType);
                    _units[Convert.ToInt64(row["FUNITID"])] = new KeyValuePair<int, Enu_RoundType>(
                        row["FPRECISION"] == null || row["FPRECISION"] is DBNull ? 0 : Convert.ToInt32(row["FPRECISION"]),
                        roundType >= 1 && roundType <= 3 ? (Enu_RoundType)roundType : Enu_RoundType.KdRound);
                }
            }

            /// <summary>The conversion of the master's material from one unit into the other; null when no rate is found.</summary>
            public UnitConvert Find(long masterId, long sourceUnitId, long destUnitId)
            {
                decimal[] rate = null;
                bool isGroup = false;
                if (sourceUnitId == destUnitId)
                {
                    rate = new[] { 1m, 1m };
                }
                else if (!_materialRates.TryGetValue(UnitConvert.BuildCId(masterId, sourceUnitId, destUnitId), out rate))
                {
                    isGroup = _generalRates.TryGetValue(UnitConvert.BuildCId(0L, sourceUnitId, destUnitId), out rate);
                }
                if (rate == null)
                {
                    return null;
                }
                KeyValuePair<int, Enu_RoundType> unit;
                if (!_units.TryGetValue(destUnitId, out unit))
                {
                    unit = new KeyValuePair<int, Enu_RoundType>(0, Enu_RoundType.KdRound);
                }
                return new UnitConvert
                {
                    MasterId = masterId,
                    SourceUnitId = sourceUnitId,
                    DestUnitId = destUnitId,
                    ConvertNumerator = rate[0],
                    ConvertDenominator = rate[1],
                    DestUnitPrecision = unit.Key,
                    RoundType = unit.Value,
                    ConvertType = UnitConvert.EnumConvertType.Steady,
                    IsGroup = isGroup
                };
            }
        }
    }
}
