using System;
using System.Collections.Generic;
using Kingdee.BOS.JSON;

namespace Kingdee.BOS.Core.CommonFilter
{
    /// <summary>
    /// 排序字段对象
    /// </summary>
    [Serializable]
    public class SortField : ICommonFilterField
    {
        /// <summary>
        /// 构造函数
        /// </summary>
        public SortField()
        {
            // EntityKey is left null here; ToJSONObject then writes a null EntityKey.
            this.Caption = new LocaleValue();
            this.FieldName = "";
            this.EntityCaption = null;
        }

        /// <summary>
        /// 初始化带参构造函数
        /// </summary>
        /// <param name="caption">排序字段标题</param>
        /// <param name="fieldName">排序字段名称</param>
        public SortField(LocaleValue caption, string fieldName)
            : this()
        {
            this.Caption = caption;
            this.FieldName = fieldName;
        }

        /// <summary>
        /// 排序字段标题
        /// </summary>
        public LocaleValue Caption { get; set; }

        /// <summary>
        /// 排序字段标题Key
        /// </summary>
        public string Key { get; set; }

        /// <summary>
        /// 排序字段名称
        /// </summary>
        public string FieldName { get; set; }

        /// <summary>
        /// 排序字段实体的Key
        /// </summary>
        public string EntityKey { get; set; }

        /// <summary>
        /// 排序字段所属实体的标题
        /// </summary>
        public LocaleValue EntityCaption { get; set; }

        /// <summary>
        /// 该字段的序号
        /// </summary>
        public int Seq { get; set; }

        /// <summary>
        /// 该字段的所属子项序号
        /// </summary>
        public int SubFieldSeq { get; set; }

        /// <summary>
        /// Lower-case toString does not override Object.ToString. The cast to string depends on an
        /// explicit conversion defined on LocaleValue.
        /// </summary>
        public string toString()
        {
            return (string)Caption;
        }

        public override bool Equals(object obj)
        {
            if (obj == null)
            {
                return false;
            }
            if (obj is SortField)
            {
                SortField x = (SortField)obj;
                // Compares only Caption and FieldName; Seq, EntityKey and Key are ignored. A null
                // Caption or FieldName on this instance throws.
                if (!this.Caption.Equals(x.Caption)) return false;
                if (!this.FieldName.Equals(x.FieldName)) return false;
            }
            else
            {
                return false;
            }
            return true;
        }


        public JSONObject ToJSONObject()
        {
            JSONObject JSONOb = new JSONObject();
            if (this.EntityCaption != null)
            {
                // With an entity caption, for example "Order" and "Date", the result is
                // "Order-Date".
                JSONOb.Put("Caption", this.EntityCaption.ToString() + "-" + this.Caption.ToString());
            }
            else
            {
                JSONOb.Put("Caption", this.Caption.ToString());
            }
            JSONOb.Put("FieldName", this.FieldName);
            // EntityKey is upper-cased invariantly; a null EntityKey stays null.
            JSONOb.Put("EntityKey", this.EntityKey == null ? null : this.EntityKey.ToUpperInvariant());
            return JSONOb;
        }

        /// <summary>
        /// Hashes FieldName only, so fields that are Equal always hash the same.
        /// </summary>
        public override int GetHashCode()
        {
            return this.FieldName == null ? 0 : this.FieldName.GetHashCode();
        }
    }

    /// <summary>
    /// 只需要实现compare函数按照seq进行排序
    /// </summary>
    internal class SortFieldComparer : IComparer<SortField>
    {

        /// <summary>
        /// Orders by Seq and then by SubFieldSeq; null arguments throw.
        /// </summary>
        public int Compare(SortField x, SortField y)
        {
            int par = (x.Seq).CompareTo(y.Seq);
            if (par == 0)
            {
                return x.SubFieldSeq.CompareTo(y.SubFieldSeq);
            }
            else
            {
                return par;
            }
        }
    }
}
