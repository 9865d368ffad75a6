/*
 * Builds a column dictionary for one table from a schema DataTable, then attaches cleaned-up
 * column default values from a second table. Each schema row becomes an EntityFieldSchema keyed by
 * its upper-cased column name. GetField looks fields up the same way.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Data;

namespace Kingdee.BOS.Core.Metadata.EntityElement
{
    /// <summary>
    /// 描    述：实体元素集合
    /// </summary>
    [Serializable]
    public class EntityTableSchema
    {

        #region 构造方法
        /// <summary>
        /// 构造方法
        /// </summary>
        public EntityTableSchema(DataTable dt, DataTable dtDefault)
        {
            // Fields is always created. A null dt therefore yields an empty but usable dictionary,
            // and dtDefault is then not read.
            Fields = new Dictionary<string, EntityFieldSchema>();
            if (dt != null)
            {
                EntityFieldSchema field;
                foreach (DataRow dr in dt.Rows)
                {
                    field = new EntityFieldSchema(dr);
                    // Dictionary.Add throws ArgumentException if two schema rows share a column
                    // name after upper-casing.
                    Fields.Add(field.ColumnName, field);
                }

                EntityFieldSchema fd;
                foreach (DataRow dr in dtDefault.Rows)
                {
                    // The ksql_col_name value is used as it stands, so it matches only when it
                    // equals an upper-cased key. The default text itself is read from column index
                    // 1.
                    if (Fields.TryGetValue(dr["ksql_col_name"].ToString(), out fd))
                    {
                        fd.DefaultValue = dr[1] == DBNull.Value ? null : dr[1].ToString();
                        // Strips the wrapping around a stored default expression in a fixed order:
                        // a leading "((" then "(", a trailing "))" then ")", then one quote at
                        // each end. For example, "((0))" becomes "0", and "('abc')" becomes "abc".
                        if (fd.DefaultValue != null)
                        {
                            fd.DefaultValue = fd.DefaultValue.Trim();
                            if (fd.DefaultValue.StartsWith("(("))
                            {
                                fd.DefaultValue = fd.DefaultValue.Substring(2);
                            }
                            if (fd.DefaultValue.StartsWith("("))
                            {
                                fd.DefaultValue = fd.DefaultValue.Substring(1);
                            }
                            if (fd.DefaultValue.EndsWith("))"))
                            {
                                fd.DefaultValue = fd.DefaultValue.Substring(0, fd.DefaultValue.Length - 2);
                            }
                            if (fd.DefaultValue.EndsWith(")"))
                            {
                                fd.DefaultValue = fd.DefaultValue.Substring(0, fd.DefaultValue.Length - 1);
                            }
                            if (fd.DefaultValue.StartsWith("'"))
                            {
                                fd.DefaultValue = fd.DefaultValue.Substring(1);
                            }
                            if (fd.DefaultValue.EndsWith("'"))
                            {
                                fd.DefaultValue = fd.DefaultValue.Substring(0, fd.DefaultValue.Length - 1);
                            }
                        }
                    }
                }
            }
        }
        #endregion

        /// <summary>
        /// 字段
        /// </summary>
        public Dictionary<string, EntityFieldSchema> Fields { get; set; }

        /// <summary>
        /// 获取字段
        /// </summary>
        /// <param name="fieldName"></param>
        /// <returns></returns>
        public EntityFieldSchema GetField(string fieldName)
        {
            // A null name returns null instead of throwing. The name is upper-cased with the
            // invariant culture to match the keys built in the constructor, so "fid" finds the
            // "FID" entry; an unknown name also returns null.
            if (fieldName == null)
            {
                return null;
            }

            if (Fields.Keys.Contains(fieldName.ToUpperInvariant()))
            {
                return Fields[fieldName.ToUpperInvariant()];
            }

            return null;

        }

        public string Version { get; set; }
    }
}
