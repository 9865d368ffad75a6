/*
 * Wraps one field-control entry row of a bill type as a DynamicObject view, reading and writing
 * its values by string key on DataEntity. Each getter supplies a fallback when its key holds null.
 * The key and entry id fall back to an empty string, optional texts to null, numbers to 0 and
 * flags to false. BillType looks entries up by FieldKey, which is why that getter never returns
 * null.
 */
using System;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Collections.Generic;

namespace Kingdee.BOS.BusinessEntity.BillType
{
    /// <summary>
    /// 单据类型变量控制对象
    /// </summary>
    [Serializable]
    public class BillTypeFieldControl : DynamicObjectView
    {
        /// <summary>
        /// Lets a DynamicObject row be converted to this view implicitly, which BillType relies on
        /// when it adds entries.
        /// </summary>
        public static implicit operator BillTypeFieldControl(DynamicObject obj)
        {
            return new BillTypeFieldControl(obj);
        }

        public BillTypeFieldControl(DynamicObject obj) : base(obj) { }
        /// <summary>
        /// 变量参数内码
        /// </summary>
        public string EntryID
        {
            // Backed by the row's "Id" key; a missing id reads as an empty string.
            get
            {
                if (DataEntity["Id"] != null)
                {
                    return DataEntity["Id"].ToString();
                }
                return "";
            }
            set
            {
                DataEntity["Id"] = value;
            }
        }
        /// <summary>
        /// 序号
        /// </summary>
        public Int16 Seq
        {
            get
            {
                // Convert.ToInt16 throws OverflowException for stored numbers outside -32768 to
                // 32767; a missing value reads as 0.
                if (DataEntity["Seq"] != null)
                {
                    return Convert.ToInt16(DataEntity["Seq"]);
                }
                return 0;
            }
            set
            {
                DataEntity["Seq"] = value;
            }
        }
        /// <summary>
        /// 变量Key
        /// </summary>
        public string FieldKey
        {
            get
            {
                // Falls back to an empty string rather than null, so callers can call Equals on
                // the result without a null check, as GetFieldControlByKey in BillType does.
                if (DataEntity["FieldKey"] != null)
                {
                    return DataEntity["FieldKey"].ToString();
                }

                return "";
            }
            set
            {
                DataEntity["FieldKey"] = value;
            }
        }
        /// <summary>
        /// 变量名
        /// </summary>
        public LocaleValue FieldName
        {
            get
            {
                return DataEntity["FieldName"] as LocaleValue;
            }
            set
            {
                DataEntity["FieldName"] = value;
            }
        }

        /// <summary>
        /// 必录项
        /// </summary>
        public bool MustInput
        {
            get
            {
                // A missing value reads as false; otherwise Convert.ToBoolean handles a stored
                // bool or number, with non-zero meaning true. SysMustInput, Enabled and
                // EditEnabled use the same rule.
                return DataEntity["MustInput"] != null && Convert.ToBoolean(DataEntity["MustInput"]);
            }
            set
            {
                DataEntity["MustInput"] = value;
            }
        }
        /// <summary>
        /// 系统必录项
        /// </summary>
        public bool SysMustInput
        {
            get
            {
                return DataEntity["SysMustInput"] != null && Convert.ToBoolean(DataEntity["SysMustInput"]);
            }
            set
            {
                DataEntity["SysMustInput"] = value;
            }
        }
        /// <summary>
        /// 默认值
        /// </summary>
        public string DefaultValue
        {
            get
            {
                // Unlike FieldKey, a missing default reads as null, and any stored value is
                // returned as its ToString text. DefaultFuncName, DefaultFuncParam and
                // DefPrintTemplate behave the same way.
                if (DataEntity["DefaultValue"] != null)
                {
                    return DataEntity["DefaultValue"].ToString();
                }
                return null;
            }
            set
            {
                // Stores the string as given, including null, which the getter then reports back
                // as null.
                DataEntity["DefaultValue"] = value;
            }
        }
        /// <summary>
        /// 默认值函数名
        /// </summary>
        public string DefaultFuncName
        {
            get
            {
                if (DataEntity["DefaultFuncName"] != null)
                {
                    return DataEntity["DefaultFuncName"].ToString();
                }
                return null;
            }
            set
            {
                DataEntity["DefaultFuncName"] = value;
            }
        }

        /// <summary>
        /// 默认值类型
        /// </summary>
        public Int32 DefaultValueType
        {
            get
            {
                // A missing value means 0; otherwise Convert.ToInt32 converts the stored value and
                // throws on numbers outside the Int32 range.
                if (DataEntity["DefaultValueType"] != null)
                {
                    return Convert.ToInt32(DataEntity["DefaultValueType"]);
                }
                return 0;
            }
            set
            {
                DataEntity["DefaultValueType"] = value;
            }
        }

        /// <summary>
        /// 函数ID
        /// </summary>
        public long DefaultFuncID
        {
            get
            {
                // Read as a 64-bit value with Convert.ToInt64, with 0 when missing.
                if (DataEntity["DefaultFuncID"] != null)
                {
                    return Convert.ToInt64(DataEntity["DefaultFuncID"]);
                }
                return 0;
            }
            set
            {
                DataEntity["DefaultFuncID"] = value;
            }
        }
        /// <summary>
        /// 函数参数
        /// </summary>
        public string DefaultFuncParam
        {
            get
            {
                if (DataEntity["DefaultFuncParam"] != null)
                {
                    return DataEntity["DefaultFuncParam"].ToString();
                }
                return null;
            }
            set
            {
                DataEntity["DefaultFuncParam"] = value;
            }
        }

        /// <summary>
        /// 字段元素类型
        /// </summary>
        public int FieldElementType
        {
            get
            {
                // Same rule as DefaultValueType: 0 when missing, Convert.ToInt32 otherwise.
                if (DataEntity["FieldElementType"] != null)
                {
                    return Convert.ToInt32(DataEntity["FieldElementType"]);
                }
                return 0;
            }
            set
            {
                DataEntity["FieldElementType"] = value;
            }
        }
        /// <summary>
        /// 启用
        /// </summary>
        public bool Enabled
        {
            get
            {
                return DataEntity["Enabled"] != null && Convert.ToBoolean(DataEntity["Enabled"]);
            }
            set
            {
                DataEntity["Enabled"] = value;
            }
        }
        /// <summary>
        /// 可编辑
        /// </summary>
        public bool EditEnabled
        {
            get
            {
                return DataEntity["EditEnabled"] != null && Convert.ToBoolean(DataEntity["EditEnabled"]);
            }
            set
            {
                DataEntity["EditEnabled"] = value;
            }
        }
        /// <summary>
        /// 打印模板
        /// </summary>
        public string DefPrintTemplate
        {
            get
            {
                if (DataEntity["DefPrintTemplate"] != null)
                {
                    return DataEntity["DefPrintTemplate"].ToString();
                }
                return null;
            }
            set
            {
                DataEntity["DefPrintTemplate"] = value;
            }
        }

        public string FieldFormId
        {
            get
            {
                // Stored under the key "FormId", not "FieldFormId"; a missing value reads as null.
                if (DataEntity["FormId"] != null)
                {
                    return DataEntity["FormId"].ToString();
                }
                return null;
            }
            set
            {
                DataEntity["FormId"] = value;
            }
        }

        public string DefaultValueID
        {
            get
            {
                // Stored under "DefaultValueId", cased differently from the property name, and
                // kept as text; a missing value reads as null.
                if (DataEntity["DefaultValueId"] != null)
                {
                    return DataEntity["DefaultValueId"].ToString();
                }
                return null;
            }
            set
            {
                DataEntity["DefaultValueId"] = value;
            }
        }

    }
}
