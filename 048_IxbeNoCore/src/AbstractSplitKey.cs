/*
 * Builds a table-name suffix from the subclass's own properties that carry SplitAttribute.
 * GetSuffixKey finds them by reflection, orders them by BuildIndex, turns each value into text
 * with ValueToString and joins the pieces with JoinKey. Subclasses shape the result by overriding
 * those members.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Kingdee.BOS;
using Kingdee.BOS.Util;

namespace IxbeNo.Core
{
    public abstract class AbstractSplitKey
    {
        /// <summary>
        /// 用于保存分表的数据库的主键值
        /// </summary>
        public long SpliteKeyId;

        /// <summary>
        /// 可选。分表名称最大长度
        /// </summary>
        public virtual int MaxTableNameLength
        {
            get
            {
                return 30;
            }
        }

        /// <summary>
        /// 拼接表名后缀用的连接字符,如new2020_PRD_PPBOM,JoinKey为_
        /// </summary>
        public virtual char JoinKey
        {
            get
            {
                return '_';
            }
        }

        /// <summary>
        /// 分表忽略索引集合
        /// </summary>
        public HashSet<string> SpliteIgnoreIndexs  { get; set; }

        /// <summary>
        /// 获取分表的后缀
        /// </summary>
        /// <returns></returns>
        public virtual string GetSuffixKey()
        {
            // GetProperties returns only public properties, so a non-public property never becomes
            // part of the suffix.
            Dictionary<PropertyInfo, SplitAttribute> dicSplit = new Dictionary<PropertyInfo, SplitAttribute>();
            PropertyInfo[] properties = GetType().GetProperties();
            foreach (PropertyInfo propertyInfo in properties)
            {
                var splitAttrObj = propertyInfo.GetCustomAttributes(typeof(SplitAttribute), false);
                if (!ListUtils.IsEmpty(splitAttrObj))
                {
                    SplitAttribute splitAttr = splitAttrObj.First() as SplitAttribute;
                    dicSplit.Add(propertyInfo, splitAttr);
                }
            }
            List<string> lst = new List<string>();
            // OrderBy is stable, so properties with equal BuildIndex values keep reflection order.
            // Example: Year (index 1, value 2020) and Code (index 2, value "PRD") give "2020_PRD".
            foreach (var kv in dicSplit.OrderBy(o => o.Value.BuildIndex))
            {
                object objVal = kv.Key.GetValue(this, null);
                // A null value is skipped only when EnableNull is true; otherwise it reaches
                // ValueToString as null.
                if (objVal != null || !kv.Value.EnableNull)
                {
                    lst.Add(ValueToString(objVal, kv.Value.KeyType));
                }
            }
            // When no values are collected, the result is an empty string.
            return string.Join(JoinKey.ToString(), lst);
        }

        /// <summary>
        /// 将属性值转成字符串
        /// </summary>
        /// <returns></returns>
        protected virtual string ValueToString(object objValue, KDDbType dbType)
        {
            string strResult = string.Empty;
            switch (dbType)
            {
                case KDDbType.Boolean:
                    // true becomes "1"; false and null become "0".
                    strResult = Convert.ToInt32(objValue).ToString();
                    break;
                default:
                    // Other types use the value's own ToString, which needs a non-null value.
                    strResult = objValue.ToString();
                    break;
            }
            return strResult;
        }
    }
}
