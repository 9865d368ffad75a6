/*
 * Static helpers for the material supply/demand summary. SaveData marks entity objects dirty and
 * hands them to the platform save helper. SaveDetailData bulk-inserts detail objects by copying
 * them into a caller-supplied DataTable in fixed-size chunks, through SetDTData. GetData runs a
 * SQL text query into objects of a given type. DefineTypeFieldRelation returns a lookup from
 * summary quantity field names to the supply/demand data type codes that feed each field. Because
 * SetDTData maps detail-object properties to table columns by name, a new detail column must be
 * added both to the table schema and to that mapping.
 */
using Kingdee.BOS;
using Kingdee.BOS.App.Data;
using Kingdee.BOS.Contracts;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.Util;
using IxbeNo.MFG.App;
using IxbeNo.MFG.PLN.App.Core.MtrlDSDataSumCalc.EnumConst;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace IxbeNo.MFG.PLN.App.Core.MtrlDSDataSumCalc.CalcUtil
{
    public class CalcGeneralUtil
    {
        public static int SAVE_DATA_BATCH = 5000;

        /// <summary>
        /// Saves any kind of entity object through MFGDataManagerUtil. It returns at once when
        /// ListUtils.IsEmpty reports the input as empty, so an empty batch never reaches the save
        /// helper.
        /// </summary>
        public static void SaveData(Context ctx, IEnumerable<DynamicObject> data, DynamicObjectType dt) {
            if (ListUtils.IsEmpty<DynamicObject>(data)) {
                return;
            }
            List<DynamicObject> saveLst = new List<DynamicObject>();
            // Copying into a local list enumerates the input a single time. It also gives a List
            // on which ForEach can be called, whatever enumerable the caller passed.
            saveLst.AddRange(data);
            saveLst.ForEach(delegate (DynamicObject f) {
                // Flags every object's entity state as dirty before the list is handed to the save
                // helper.
                f.DataEntityState.SetDirty(true);
            });
            MFGDataManagerUtil.SaveData(ctx, saveLst, dt, false, true);
        }

        /// <summary>
        /// Writes detail rows with DBUtils.BulkInserts rather than through the entity save. DT must
        /// already carry every column that SetDTData writes. The caller's list is consumed: items
        /// are removed as they are inserted, so it is empty when the method returns normally.
        /// </summary>
        public static void SaveDetailData(Context ctx, List<DynamicObject> saveItems, DataTable DT)
        {
            if (ListUtils.IsEmpty<DynamicObject>(saveItems))
            {
                return;
            }
            // This is the chunk size. For example, 250000 items are inserted in three passes of
            // 100000, 100000 and 50000 rows.
            int num = 100000;
            while (saveItems.Count > 0)
            {
                // Take copies at most num items from the front. The last chunk is simply smaller
                // than num.
                List<DynamicObject> curSaveItems = saveItems.Take<DynamicObject>(num).ToList<DynamicObject>();
                SetDTData(DT, curSaveItems);
                // The chunk is removed from the caller's list before BulkInserts runs. If that
                // insert throws, the current chunk is no longer in the list.
                saveItems.RemoveRange(0, curSaveItems.Count);

                DBUtils.BulkInserts(ctx, DT);
                // Clearing the rows keeps the table's schema but drops the rows just inserted.
                // Without this, the next pass would insert the earlier chunk again.
                DT.Rows.Clear();

            }
        }

        /// <summary>
        /// Maps each detail object to one new row of dt by fixed column names. A column name that
        /// dt lacks makes the DataRow indexer throw an ArgumentException. Text-typed fields go
        /// through Convert.ToString. The other fields are assigned as stored.
        /// </summary>
        private static void SetDTData(DataTable dt, List<DynamicObject> curSaveItems)
        {
            foreach (DynamicObject o in curSaveItems)
            {
                DataRow row = dt.NewRow();
                row.BeginEdit();
                row["FID"] = o["Id"];
                row["FMATERIALID"] = o["MATERIALID_Id"];
                row["FDSTYPE"] = Convert.ToString(o["DSTYPE"]);
                row["FDATATYPE"] = Convert.ToString(o["DATATYPE"]);
                row["FORGID"] = o["ORGID_Id"];
                row["FBILLFORMID"] = (o["BILLFORMID_Id"]);
                row["FBILLNUMBER"] = Convert.ToString(o["BILLNUMBER"]);
                row["FBILLID"] = Convert.ToString(o["BILLID"]);
                row["FBILLENTRYID"] = Convert.ToString(o["BILLENTRYID"]);
                row["FBASEQTY"] = o["BASEQTY"];
                row["FBASEUNITID"] = (o["BASEUNITID_Id"]);
                row["FCOMPUTEID"] = Convert.ToString(o["COMPUTEID"]);
                row["FMATERIALNUMBER"] = Convert.ToString(o["MATERIALNUMBER"]);
                row["FMATERIALERPCLSID"] = Convert.ToString(o["MATERIALERPCLSID"]);
                row["FORDERPOLICY"] = Convert.ToString(o["ORDERPOLICY"]);
                row["FFIXLEADTIME"] = Convert.ToString(o["FIXLEADTIME"]);
                row["FFIXLEADTIMETYPE"] = Convert.ToString(o["FIXLEADTIMETYPE"]);
                row["FVARLEADTIME"] = o["VARLEADTIME"];
                row["FVARLEADTIMETYPE"] = Convert.ToString(o["VARLEADTIMETYPE"]);
                row["FVARLEADTIMELOTSIZE"] = o["VARLEADTIMELOTSIZE"];
                row["FMINPOQTY"] = (o["MINPOQTY"]);
                row["FMAXPOQTY"] = (o["MAXPOQTY"]);
                row["FINCREASEQTY"] = o["INCREASEQTY"];
                row["FBOMID"] = o["BOMID_Id"];
                row["FMTONO"] = Convert.ToString(o["MTONO"]);
                row["FAUXPROPID"] = o["AUXPROPID_Id"];
                row["FDEMANDPRIORITY"] = o["DEMANDPRIORITY"];
                // FDATE is written only when the object holds a real value. A null or DBNull date
                // leaves the row's column at its default instead.
                object val = o["DATE"];
                if (val != DBNull.Value && val != null)
                {
                    row["FDATE"] = val;
                }
                row["FRESERVELINKID"] = o["RESERVELINKID"];
                row["FRESERVEENTRYID"] = o["RESERVEENTRYID"];
                row["FMRPDEMANDENTRYID"] = Convert.ToString(o["MRPDEMANDENTRYID"]);
                row["FMRPSUPPLYENTRYID"] = Convert.ToString(o["MRPSUPPLYENTRYID"]);
                row["FGROUPID"] = o["GROUPID"];
                row["FMATERIALMASTERID"] = o["MATERIALMASTERID"];
                row["FSALEORDERID"] = o["SALEORDERID"];
                row["FBILLENTITYKEY"] = Convert.ToString(o["BILLENTITYKEY"]);
                row["FAUXPROPGROUPID"] = o["AUXPROPGROUPID_Id"];
                row["FBOMMASTERID"] = o["BOMMASTERID"];
                row["FBILLENTRYSEQ"] = o["BILLENTRYSEQ"];
                row["FEXCEPTIONINFO"] = Convert.ToString(o["EXCEPTIONINFO"]);
                row.EndEdit();
                dt.Rows.Add(row);
            }
        }

        /// <summary>
        /// Runs strSql as plain command text with no parameters. Each result row becomes an object
        /// of type dt.
        /// </summary>
        public static DynamicObjectCollection GetData(Context ctx, string strSql, DynamicObjectType dt)
        {
            return DBUtils.ExecuteDynamicObject(ctx, strSql, dt, null, CommandType.Text);
        }

        /// <summary>
        /// Builds a new dictionary on each call, so callers may change it freely. Each key is a
        /// summary quantity field. Its set holds the data type codes whose detail quantities feed
        /// that field.
        /// </summary>
        public static Dictionary<string, HashSet<string>> DefineTypeFieldRelation()
        {
            // One code can feed more than one field. The two scheduled-receipt ending-available
            // codes appear under both SCHRECAVAILQTY and ENDINGAVAILQTY. ENDINGAVAILQTY collects
            // the six codes set by the ending-available strategies. ORDERTOTALQTY, ORDERCOUNT and
            // ORDERDISTRQTY each combine a plan-order code with a requirement-order code.
            return new Dictionary<string, HashSet<string>>
            {
                {
                    "SAFESTOCKQTY",
                    new HashSet<string>
                    {
                        DSDataType.Demand.SafeStock
                    }
                },
                {
                    "INDDEMANDQTY",
                    new HashSet<string>
                    {
                        DSDataType.Demand.Independent
                    }
                },
                {
                    "RELDEMANDQTY",
                    new HashSet<string>
                    {
                        DSDataType.Demand.Relative
                    }
                },
                {
                    "SUBDEMANDQTY",
                    new HashSet<string>
                    {
                        DSDataType.Demand.Substitutive
                    }
                },
                {
                    "SUBSTITUTEDQTY",
                    new HashSet<string>
                    {
                        DSDataType.Demand.Substitutived
                    }
                },
                {
                    "INVTOTALQTY",
                    new HashSet<string>
                    {
                        DSDataType.Inventory.Total
                    }
                },
                {
                    "INVAVAILQTY",
                    new HashSet<string>
                    {
                        DSDataType.Inventory.Available
                    }
                },
                {
                    "INVDISTRQTY",
                    new HashSet<string>
                    {
                        DSDataType.Inventory.Distribute
                    }
                },
                {
                    "SCHRECTOTALQTY",
                    new HashSet<string>
                    {
                        DSDataType.ScheduledReceipt.Total
                    }
                },
                {
                    "SCHRECAVAILQTY",
                    new HashSet<string>
                    {
                        DSDataType.EndingAvail.ScheduledReceipt.PartNoReserve,
                        DSDataType.EndingAvail.ScheduledReceipt.WholeNoReserve
                    }
                },
                {
                    "SCHRECDISTRQTY",
                    new HashSet<string>
                    {
                        DSDataType.ScheduledReceipt.Distribute
                    }
                },
                {
                    "ORDERTOTALQTY",
                    new HashSet<string>
                    {
                        DSDataType.PlanOrder.Total,
                        DSDataType.RequirementOrder.Total
                    }
                },
                {
                    "ORDERCOUNT",
                    new HashSet<string>
                    {
                        DSDataType.PlanOrder.Count,
                        DSDataType.RequirementOrder.Count
                    }
                },
                {
                    "ORDERDISTRQTY",
                    new HashSet<string>
                    {
                        DSDataType.PlanOrder.Distribute,
                        DSDataType.RequirementOrder.Distribute
                    }
                },
                {
                    "ENDINGAVAILQTY",
                    new HashSet<string>
                    {
                        DSDataType.EndingAvail.Inventory.PartNoReserve,
                        DSDataType.EndingAvail.Inventory.WholeNoReserve,
                        DSDataType.EndingAvail.ScheduledReceipt.PartNoReserve,
                        DSDataType.EndingAvail.ScheduledReceipt.WholeNoReserve,
                        DSDataType.EndingAvail.PlanOrder.PartNoReserve,
                        DSDataType.EndingAvail.RequirementOrder.PartNoReserve
                    }
                }
            };
        }
    }
}
