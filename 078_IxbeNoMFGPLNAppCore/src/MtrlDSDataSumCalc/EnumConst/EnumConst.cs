/*
 * Holds the string codes and settings shared by the demand/supply summary calculation. DSDataType
 * groups, by kind, the codes stored in a detail row's FDATATYPE: demand D1–D6, inventory I1–I3,
 * scheduled receipt S1–S3, plan order P1–P3, requirement order R1–R3 and ending availability
 * E1–E6. DSType holds the two codes D and S. QueryOption bundles a compute id, the two type codes,
 * a DynamicObjectType and the names of the MRP tables to read. The codes are plain static fields
 * rather than const, so they are read when the code that uses them runs.
 */
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS;
using Kingdee.BOS.Orm;

namespace IxbeNo.MFG.PLN.App.Core.MtrlDSDataSumCalc.EnumConst
{
    public static class DSDataType
    {
        /// <summary>
        /// D3 also appears as a literal in the SQL of UpdateDSDataTypeSubsUnit, so changing
        /// Substitutive here does not change that statement.
        /// </summary>
        public static class Demand
        {
            public static string Independent = "D1";
            public static string Relative = "D2";
            public static string Substitutive = "D3";
            public static string Balance = "D4";
            public static string SafeStock = "D5";
            /// <summary>
            /// Summed on its own into the summary column FSUBSTITUTEDQTY, separate from D3, which
            /// goes to FSUBDEMANDQTY.
            /// </summary>
            public static string Substitutived = "D6";
            
        }

        public static class Inventory
        {
            public static string Total = "I1";
            public static string Available = "I2";
            public static string Distribute = "I3";
        }

        public static class ScheduledReceipt
        {
            public static string Total = "S1";
            public static string Available = "S2";
            public static string Distribute = "S3";
        }

        /// <summary>
        /// Each plan order code shares a summary column with the requirement order code of the same
        /// number: P1 and R1 both add to FORDERTOTALQTY, P2 and R2 to FORDERCOUNT, and P3 and R3 to
        /// FORDERDISTRQTY.
        /// </summary>
        public static class PlanOrder
        {
            public static string Total = "P1";
            public static string Count= "P2";
            public static string Distribute = "P3";
        }

        public static class RequirementOrder
        {
            public static string Total = "R1";
            public static string Count = "R2";
            public static string Distribute = "R3";
        }

        /// <summary>
        /// All six E codes add to FENDINGAVAILQTY, and E3 and E4 also add to FSCHRECAVAILQTY, so
        /// one such detail row counts in both columns.
        /// </summary>
        public static class EndingAvail
        {
           public class Inventory
            {
               public static string PartNoReserve = "E1";
               public static string WholeNoReserve = "E2";
            }

            public static class ScheduledReceipt
            {
                public static string PartNoReserve = "E3";
                public static string WholeNoReserve = "E4";
            }

            public static class PlanOrder
            {
                public static string PartNoReserve = "E5";
            }

            public static class RequirementOrder
            {
                public static string PartNoReserve = "E6";
            }
        }
    }

    /// <summary>
    /// Its table properties hold table names as strings, not the data itself.
    /// </summary>
    public class QueryOption
    {
        /// <summary>
        /// 动态对象类型
        /// </summary>
        public DynamicObjectType DynamicObjectType { get; set; }

        /// <summary>
        /// 计算号
        /// </summary>
        public string ComputeId { get; set; }

        /// <summary>
        /// 需求供应类型
        /// </summary>
        public string DSType { get; set; }

        /// <summary>
        /// 需求供应数据类型
        /// </summary>
        public string DSDataType { get; set; }

        /// <summary>
        /// MRP需求数据[数据表]
        /// </summary>
        public string T_MRP_DEMANDDATA{ get; set; }

        /// <summary>
        /// MRP需求数据扩展[数据表]
        /// </summary>
        public string T_MRP_DEMANDDATA_F { get; set; }

        /// <summary>
        /// MRP预留关系[数据表]
        /// </summary>
        public string T_MRP_RESERVELINK { get; set; }

        /// <summary>
        /// MRP预留关系供应明细[数据表]
        /// </summary>
        public string T_MRP_RESERVELINKENTRY { get; set; }

        /// <summary>
        /// MRP供应数据[数据表]
        /// </summary>
        public string T_MRP_SUPPLYDATA { get; set; }

        /// <summary>
        /// 物料替代组详细信息[数据表]
        /// </summary>
        public string T_PLN_MTRLSUBSUGRPT {get;set;}
    }

    public static class DSType
    {
        public static string Demand = "D";
        public static string Supply = "S";
    }
}
