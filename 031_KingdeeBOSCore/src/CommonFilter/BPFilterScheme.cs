/*
 * Adds typed properties to FilterScheme for SQL text, summary data, counts, progress and form
 * parameters, all stored in keys of the wrapped DataEntity. Scalars are read and written directly.
 * Collections and parameter objects are turned into byte arrays with BinaryFormatter on set and
 * rebuilt on get. Every byte-backed getter returns null when the stored value is null or a
 * zero-length array. Every setter stores null for a null or empty value, so an empty dictionary or
 * list written here reads back as null.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Util;
using Kingdee.BOS.Core.DynamicForm;

namespace Kingdee.BOS.Core.CommonFilter
{
    public class BPFilterScheme : FilterScheme
    {
        /// <summary>
        /// All properties read and write the DynamicObject passed in, so changes are visible to
        /// anyone else holding that object.
        /// </summary>
        public BPFilterScheme(DynamicObject obj) : base(obj) { }
        
        public string GetDataSql
        {
            get
            {
                // A direct string cast: null stays null, but any non-string stored value would
                // make the cast throw.
                return (String)DataEntity["FGetDataSql"];
            }
            set
            {
                DataEntity["FGetDataSql"] = value;
            }
        }

        public string HeadSummarySql
        {
            get
            {
                return (String)DataEntity["FHeadSummarySql"];
            }
            set
            {
                DataEntity["FHeadSummarySql"] = value;
            }
        }

        /// <summary>
        /// Stored as serialized bytes under FEntrySummarySql. For example, assigning an empty
        /// dictionary writes null, and the getter then returns null rather than an empty
        /// dictionary.
        /// </summary>
        public Dictionary<string, string> EntrySummarySql
        {
            get
            {
                if (this.DataEntity["FEntrySummarySql"] == null)
                {
                    return null;
                }
                var codeBytes = (byte[])this.DataEntity["FEntrySummarySql"];
                // A zero-length array is treated like a missing value, so Deserialize is never
                // called on empty input.
                if (!codeBytes.Any())
                {
                    return null;
                }
                using (var stream = new MemoryStream(codeBytes))
                {
                    var fmt = new BinaryFormatter();
                    // The cast assumes the bytes were written by this setter; bytes of any other
                    // type would make the cast throw.
                    return (Dictionary<string, string>)fmt.Deserialize(stream);
                }
            }
            set
            {
                byte[] codeBytes = null;
                // Only a non-null collection with at least one entry is serialized; otherwise
                // codeBytes stays null and the column is cleared.
                if (value != null && value.Any())
                {
                    using (var stream = new MemoryStream())
                    {
                        var fmt = new BinaryFormatter();
                        fmt.Serialize(stream, value);
                        codeBytes = stream.GetBuffer();
                    }
                }
                this.DataEntity["FEntrySummarySql"] = codeBytes;
            }
        }

        /// <summary>
        /// Uses the same byte round trip as EntrySummarySql, under FSqlParams, for the list of SQL
        /// parameters.
        /// </summary>
        public List<SqlParam> SqlParams
        {
            get
            {
                if (this.DataEntity["FSqlParams"] == null)
                {
                    return null;
                }
                var codeBytes = (byte[])this.DataEntity["FSqlParams"];
                if (!codeBytes.Any())
                {
                    return null;
                }
                using (var stream = new MemoryStream(codeBytes))
                {
                    var fmt = new BinaryFormatter();
                    return (List<SqlParam>)fmt.Deserialize(stream);
                }
            }
            set
            {
                byte[] codeBytes = null;
                if (value != null && value.Any())
                {
                    using (var stream = new MemoryStream())
                    {
                        var fmt = new BinaryFormatter();
                        fmt.Serialize(stream, value);
                        codeBytes = stream.GetBuffer();
                    }
                }
                this.DataEntity["FSqlParams"] = codeBytes;
            }
        }

        public int TotalRowCount
        {
            get
            {
                // Object2Int is given 0 as the fallback, so a missing value reads as 0.
                return ObjectUtils.Object2Int(DataEntity["FTotalRowCount"], 0);
            }
            set
            {
                DataEntity["FTotalRowCount"] = value;
            }
        }

        public int TotalBillCount
        {
            get
            {
                return ObjectUtils.Object2Int(DataEntity["FTotalBillCount"], 0);
            }
            set
            {
                DataEntity["FTotalBillCount"] = value;
            }
        }

        public Int64 RecordId
        {
            get
            {
                // Read as Int64 with 0 as the fallback, matching the long type of the property.
                return ObjectUtils.Object2Int64(DataEntity["FRecordId"], 0);
            }
            set
            {
                DataEntity["FRecordId"] = value;
            }
        }

        public int Progress
        {
            get
            {
                return ObjectUtils.Object2Int(DataEntity["FProgress"], 0);
            }
            set
            {
                DataEntity["FProgress"] = value;
            }
        }

		public DynamicFormOpenParameter OpenParameter
        {
            get
            {
                if (this.DataEntity["FOpenParameter"] == null)
                {
                    return null;
                }
                var codeBytes = (byte[])this.DataEntity["FOpenParameter"];
                if (!codeBytes.Any())
                {
                    return null;
                }
                using (var stream = new MemoryStream(codeBytes))
                {
                    var fmt = new BinaryFormatter();
					return (DynamicFormOpenParameter)fmt.Deserialize(stream);
                }
            }
            set
            {
                byte[] codeBytes = null;
                // Emptiness here is decided by ObjectUtils.IsNullOrEmptyOrWhiteSpace on the object
                // rather than by Any(), since the value is not a collection.
                if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(value))
                {
                    using (var stream = new MemoryStream())
                    {
                        var fmt = new BinaryFormatter();
                        fmt.Serialize(stream, value);
                        codeBytes = stream.GetBuffer();
                    }
                }
                this.DataEntity["FOpenParameter"] = codeBytes;
            }
        }

        /// <summary>
        /// Same byte round trip as OpenParameter, stored under FTreeViewFilterParameter.
        /// </summary>
        public FilterParameter TreeViewFilterParameter
        {
            get
            {
                if (this.DataEntity["FTreeViewFilterParameter"] == null)
                {
                    return null;
                }
                var codeBytes = (byte[])this.DataEntity["FTreeViewFilterParameter"];
                if (!codeBytes.Any())
                {
                    return null;
                }
                using (var stream = new MemoryStream(codeBytes))
                {
                    var fmt = new BinaryFormatter();
                    return (FilterParameter)fmt.Deserialize(stream);
                }
            }
            set
            {
                byte[] codeBytes = null;
                if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(value))
                {
                    using (var stream = new MemoryStream())
                    {
                        var fmt = new BinaryFormatter();
                        fmt.Serialize(stream, value);
                        codeBytes = stream.GetBuffer();
                    }
                }
                this.DataEntity["FTreeViewFilterParameter"] = codeBytes;
            }
        }
    }
}
