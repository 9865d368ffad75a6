/*
 * Wraps an array of DynamicObject as warning data so it can be read like the DataTable version.
 * Each object becomes a WarnRowDynamicObject when rows are enumerated, and field names come from
 * the property names of the first object's type. Count treats a null array as zero rows.
 */
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Kingdee.BOS.Core.Warn.Message
{
    public class WarnDynamicObjectCollection : WarnObjectDataCollection
    {
        /// <summary>
        /// 动态对象
        /// </summary>
        public override WarnDataType WarnDataType
        {
            get
            {
                return WarnDataType.DynamicObject;
            }
        }
        public DynamicObject[] DynamicObjects { get; private set; }

        public override object DataCollection
        {
            get { return DynamicObjects; }
        }
        private List<WarnRowData> _rows;
        public override IEnumerable<WarnRowData> Rows
        {
            get
            {
                // Like the table version, rows are wrapped lazily and cached in _rows once they
                // have all been enumerated.
                if (_rows != null)
                {
                    return _rows;
                }
                return CreateRows();
            }
        }
        /// <summary>
        /// An iterator as in the table version: stopping before the end leaves _rows null, and the
        /// next read builds fresh wrappers.
        /// </summary>
        private IEnumerable<WarnRowData> CreateRows()
        {
            List<WarnRowData> rows = new List<WarnRowData>();
            foreach (DynamicObject dyobj in DynamicObjects)
            {
                WarnRowDynamicObject rdo = new WarnRowDynamicObject(dyobj);
                rows.Add(rdo);
                yield return rdo;
            }
            _rows = rows;
        }
        public override IEnumerable<WarnRowData> GetRows()
        {
            if (_rows != null)
            {
                return _rows;
            }
            return CreateRows();
        }

        public override int Count
        {
            get
            {
                if (DynamicObjects != null)
                {
                    return DynamicObjects.Length;
                }
                return 0;
            }
        }
        public WarnDynamicObjectCollection(DynamicObject[] dynamicObjects)
        {
            this.DynamicObjects = dynamicObjects;
        }
        public WarnDynamicObjectCollection(DynamicObjectCollection dynamicObjects)
        {
            this.DynamicObjects = dynamicObjects.ToArray();
        }
        /// <summary>
        /// Cache for GetFields, set only for an empty array or for a type whose property list is
        /// null.
        /// </summary>
        private List<string> _fileds;

        public override bool IsExistsField(string field)
        {
            List<string> fields = GetFields();
            // Names are compared ignoring case, so "fname" matches a property named "FName".
            return fields.Any(c => c.Equals(field, StringComparison.OrdinalIgnoreCase));
        }

        public override List<string> GetFields()
        {
            if (_fileds == null)
            {
                //相同的Dynamicobject，所以只取第一个
                if (DynamicObjects.Length < 1)
                {
                    // With no objects there are no fields, and the empty list is cached.
                    _fileds = new List<string>();
                }
                else
                {
                    var d0s = DynamicObjects[0];
                    List<string> fileds = new List<string>();
                    if (d0s.DynamicObjectType.Properties != null)
                    {
                        foreach (DynamicProperty p in d0s.DynamicObjectType.Properties)
                        {
                            fileds.Add(p.Name);
                        }
                        // Returning here leaves _fileds null, so each call on a type that lists
                        // properties reads the names again.
                        return fileds;
                    }
                    // Reached only when Properties is null, caching an empty list.
                    _fileds = fileds;
                }
            }
            return _fileds;
        }
    }
}
