/*
 * Wraps a DynamicObject as one series row of a chart scheme. Each property reads or writes the
 * wrapped object under a fixed key: id, series name, X and Y field keys, and sequence. The
 * implicit conversion lets a DynamicObject be used wherever a ChartSchemeEntry is expected,
 * creating a new wrapper each time.
 */
using System;
using System.Xml.Serialization;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;

namespace Kingdee.BOS.Core.ChartConfig
{
    [Serializable]
    public class ChartSchemeEntry : DynamicObjectView
    {
        #region construction Fcuntion

        public static implicit operator ChartSchemeEntry(DynamicObject obj)
        {
            return new ChartSchemeEntry(obj);
        }
        public ChartSchemeEntry(DynamicObject obj)
            : base(obj)
        {

        }

        public string Id
        {
            // Each string property casts the stored value. A value of another type throws, while
            // null passes through as null.
            get { return (string)this.DataEntity["Id"]; }
            set { DataEntity["Id"] = value; }
        }
        /// <summary>
        /// 列名
        /// </summary>
        public string SerieName
        {
            // Here the series name is a plain string, whereas ChartSchemeEntryEntity stores it as
            // a LocaleValue.
            get { return (string)this.DataEntity["FSERIENAME"]; }
            set { DataEntity["FSERIENAME"] = value; }
        }

        /// <summary>
        /// X指标key
        /// </summary>
        public string XFieldKey
        {
            get { return (string)this.DataEntity["FXFIELDKEY"]; }
            set { DataEntity["FXFIELDKEY"] = value; }
        }

        /// <summary>
        /// Y指标key
        /// </summary>
        public string YFieldKey
        {
            get { return (string)this.DataEntity["FYFIELDKEY"]; }
            set { DataEntity["FYFIELDKEY"] = value; }
        }

        /// <summary>
        /// 序号
        /// </summary>
        public int Seq
        {
            get
            {
                // When the row type has no FEntrySeq property, Seq reads as 0 and writes are
                // dropped, so code can use Seq on either row shape.
                if (DataEntity.DynamicObjectType.Properties.ContainsKey("FEntrySeq"))
                    return Convert.ToInt32(DataEntity["FEntrySeq"]);
                else
                    return 0;
            }
            set
            {
                if (DataEntity.DynamicObjectType.Properties.ContainsKey("FEntrySeq"))
                    DataEntity["FEntrySeq"] = value;
            }
        }
        #endregion
    }
}
