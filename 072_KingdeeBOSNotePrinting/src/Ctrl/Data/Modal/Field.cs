/*
 * Describes one bindable report field. It holds a unique name, a display alias and flags that
 * steer formatting, sorting and grouping. Equality and hashing use only the name and alias, so
 * flags and attached objects never affect lookups in hashed collections. All text forms come from
 * InnerToString: ToString adds the bracketed name unless the field is a workflow field, and
 * ToDrawString wraps the short form in $F{...}.
 */
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.JSON;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace Kingdee.BOS.NotePrinting.ReportOne.Common.Data
{
    public class Field
    {
        private string _name;		// 字段唯一标示，格式为 数据源.字段名
        private string _alias;		// 字段至于界面的显示名称
        private object _fieldObject;
        private bool _isFormula;	// 是否公式字段
        private string _fullAliasName; //全名(公式专用)
        private Boolean _isWorkFlow = false; //工作流标记
        private Boolean _isFullNameDisplay = false; //合并名称显示方式标记
        private bool _isDecimal = false;    //创建小数格式样式时会用到
        private bool _isLargeTextProperty = false;      //是否大文本字段:需按照数据类型返回I18N的文本字段使用
        private SotrTypeEnum _sortType = SotrTypeEnum.NONE;     //排序方式标识
        /// <summary>
        /// These are metadata fields from the platform's FieldElement namespace, a different type
        /// from this Field class, which is why the name is fully qualified.
        /// </summary>
        private List<Kingdee.BOS.Core.Metadata.FieldElement.Field> _entityFields;
        private bool _isProxyOrBaseProperty = false;
        private bool isProxy = false;
        private bool isBaseProperty = false;
        private bool _isSubFieldBaseProperty = false;
        private Boolean _isStatFieldCustom = false;		//是否分组统计自定义
        private bool _isRelatedFlexGroupFieldExtend = false;
        public bool IsRelatedFlexGroupFieldExtend
        {
            get { return this._isRelatedFlexGroupFieldExtend; }
            set { this._isRelatedFlexGroupFieldExtend = value; }
        }
        public bool IsStatFieldCustom
        {
            get { return _isStatFieldCustom; }
            set { _isStatFieldCustom = value; }
        }

        public bool IsSubFieldBaseProperty { get => _isSubFieldBaseProperty; set => _isSubFieldBaseProperty = value; }
        public bool IsProxyOrBaseProperty { get => _isProxyOrBaseProperty; set => _isProxyOrBaseProperty = value; }
        internal bool IsProxy { get => isProxy; set => isProxy = value; }
        internal bool IsBaseProperty { get => isBaseProperty; set => isBaseProperty = value; }
        public string Name { get => _name; set => _name = value; }
        public string Alias { get => _alias; set => _alias = value; }
        public object FieldObject { get => _fieldObject; set => _fieldObject = value; }
        public bool IsFormula { get => _isFormula; set => _isFormula = value; }
        public string FullAliasName { get => _fullAliasName; set => _fullAliasName = value; }
        public bool IsWorkFlow { get => _isWorkFlow; set => _isWorkFlow = value; }
        public bool IsFullNameDisplay { get => _isFullNameDisplay; set => _isFullNameDisplay = value; }
        public SotrTypeEnum SortType { get => _sortType; set => _sortType = value; }
        public List<Kingdee.BOS.Core.Metadata.FieldElement.Field> EntityFields { get => _entityFields; set => _entityFields = value; }
        public bool IsDecimal { get => _isDecimal; set => _isDecimal = value; }
        public bool IsLargeTextProperty { get => _isLargeTextProperty; set => _isLargeTextProperty = value; }
        /// <summary>
        /// ParentField takes no part in Equals or GetHashCode.
        /// </summary>
        private Field _parentField;
        public Field ParentField { get => _parentField; set => _parentField = value; }

        public static Field ValueOf(String name)
        {
            // The alias is left null, so ToString prints only the name.
            return ValueOf(name, null);
        }

        public static Field ValueOf(String name, String alias)
        {
            return new Field { Name = name, Alias = alias };
        }

        public static Field ValueOf(String name, String alias, Object fieldObject)
        {
            return new Field { Name = name, Alias = alias, FieldObject = fieldObject };
        }

        public static Field ValueOf(String name, String alias, List<Kingdee.BOS.Core.Metadata.FieldElement.Field> entityFields)
        {
            return new Field { Name = name, Alias = alias, EntityFields = entityFields };
        }

        /**
         * 获取名称(用于分组统计功能)
         * 
         * @return
         */
        public string GetAliasName()
        {
            return _alias;
        }

        override public string ToString()
        {
            // Workflow fields drop the bracketed name. For example, alias "Amount" with name
            // "bill.FAmount" gives "Amount" instead of "Amount ( bill.FAmount )".
            if (_isWorkFlow)
            {
                return InnerToString(false);
            }
            else
            {
                return InnerToString(true);
            }
        }

        public String InnerToString(Boolean aliasWithName)
        {
            StringBuilder sb = new StringBuilder();
            // A null or empty name yields a single space even when an alias is set, so the result
            // is never an empty string.
            if (string.IsNullOrEmpty(_name))
            {
                sb.Append(" ");
            }
            else
            {
                // With no alias the name is used on its own and is not repeated in brackets.
                if (string.IsNullOrEmpty(_alias))
                {
                    sb.Append(_name);
                }
                else
                {
                    sb.Append(_alias);
                    if (aliasWithName)
                    {
                        sb.Append(" ( ");
                        sb.Append(_name);
                        sb.Append(" )");
                    }

                }
            }
            return sb.ToString();
        }

        public String ToDrawString()
        {
            // For example, name "bill.FNumber" with alias "Number" gives "$F{Number}", and with no
            // alias it gives "$F{bill.FNumber}".
            StringBuilder sb = new StringBuilder("$F{");
            sb.Append(InnerToString(false));
            sb.Append("}");
            return sb.ToString();
        }

        override public Boolean Equals(Object another)
        {
            if (another is Field)
            {
                Field field = (Field)another;
                // Both parts are compared with string ==, which is ordinal and case-sensitive, and
                // two nulls match.
                if (_name == (field.Name) && _alias == (field.Alias))
                {
                    return true;
                }
            }
            return false;
        }


        override public int GetHashCode()
        {
            // The alias is combined first, then the name, with multiplier 31, using the same two
            // parts as Equals so that equal fields hash alike. A null part adds 0. For example, a
            // null alias and a name with hash h give 0*31 + h = h.
            int hashCode = 0;
            if (_alias != null)
            {
                hashCode = _alias.GetHashCode();
            }
            hashCode = hashCode * 31 + (_name != null ? _name.GetHashCode() : 0);
            return hashCode;
        }

        /// <summary>
        /// This comparison tolerates nulls: two nulls are equal, and a null never equals a non-null
        /// field because the instance Equals returns false for null.
        /// </summary>
        public static Boolean Equals(Field f1, Field f2)
        {
            if (f1 == null)
            {
                return f2 == null;
            }
            else
            {
                return f1.Equals(f2);
            }
        }

        /// <summary>
        /// This does nothing here. Because it is internal virtual, derived field types in this
        /// assembly may override it.
        /// </summary>
        internal virtual void Regist(IR1DataManager dm)
        {           
        }

    }
}
