/*
 * Describes one field a user can pick in a filter panel: its caption, database column, entity,
 * storage type, editor settings and the comparison types it offers. GetJSONObject turns the field
 * into panel JSON. GetQuickFilterJSONObject starts from that output and swaps in the quick-filter
 * editor and element type, plus a different default comparison for text and decimal storage. Both
 * methods run IgnoreTailZero on the editor they use, which rewrites its numeric mask in place.
 */
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Util;
using System;
using System.Collections.Generic;

namespace Kingdee.BOS.Core.CommonFilter
{
    /// <summary>
    /// 过滤项可选字段定义
    /// 每个字段条件面板上
    /// </summary>
    [Serializable]
    public class FilterField : ICommonFilterField, IFilterField
    {
        #region IFilterField 成员

        public LocaleValue Caption { get; set; }

        public string FieldName { get; set; }

        public string EntityKey { get; set; }

        /// <summary>
        /// 标识过滤项实体名称。当它不为null或""时，会在“过滤项”前增加实体名信息，
        /// </summary>
        public LocaleValue EntityCaption { get; set; }

        public string CompareGroupID { get; set; }

        public List<CompareType> CompareType { get; set; }

        public string DefaultCompareID { get; set; }

        public SqlStorageType FieldType { get; set; }

        public int DatabaseType { get; set; }

        /// <summary>
        /// FilterField[SCMIC]
        /// TreeView[SEMC]
        /// ElementTypeCalendar = 100,//日期
        /// ElementTypeTextBox=1,//文本
        /// ElementTypeTime=90,//时间
        /// ElementTypeFlex
        /// ElementTypeCombobox=60,//枚举
        /// ElementTypePrice=20,//价格.可输入商品
        /// ElementTypeQty=15,//数量可输入产品
        /// ElementTypePercent=65,//百分比
        /// ElementTypeMultiCheckbox=117,//多选
        /// ElementTypeInteger=95,//数量控件
        /// ElementTypeSubtotal=26,//金额控件
        /// </summary>
        public int ElementTypeID { get; set; }
        /// <summary>
        /// 快速过滤使用的控件类型，目前只有SQLCommonFilter才会使用,ElementTypeID = 60(枚举过滤性） 在QuickFilter时
        /// 为了实现快速过滤中的默认值功能，在快速过滤是需使用特定的ElementTypeID,因QuickFilter与QuickFilter为不同的产品共用代码
        /// 为了避免兼容问题，单独添加ElementTypeID 的属性
        /// </summary>
        public int QuickFilterElementTypeID { get; set; }
        /// <summary>
        /// 过滤项在面板上的顺序号
        /// 因面板上之后支持一种排序方式
        /// 某些时候需要显示字段外的其他字段信息
        /// 不应该影响面板过滤项的排序
        /// 此处的排序仅用于SQLOption的排序
        /// </summary>
        public int Seq { get; set; }

        public int SubFieldSeq { get; set; }

        public JSONObject Editor { get; set; }

        public JSONObject QuickFilterEditor { get; set; }

        public bool IsFlexSubField { get; set; }

        public string FlexParentFieldKey { get; set; }

        

        #endregion

        /// <summary>
        /// Gives the strings and lists non-null starting values so Equals and GetCompareTypeByName
        /// can use them without null checks. EntityCaption is set to null, which means no entity
        /// prefix in the JSON captions. EntityKey, Editor and QuickFilterEditor are left unset, and
        /// GetJSONObject dereferences EntityKey and Editor, so those must be assigned first.
        /// </summary>
        private void InitVariant()
        {
            this.Caption = new LocaleValue();
            this.EntityCaption = null;
            this.FieldName = "";
            this.CompareGroupID = "";
            this.FieldType = default(SqlStorageType);

            this.DefaultCompareID = "";
            this.CompareType = new List<Kingdee.BOS.Core.CommonFilter.CompareType>();

            this.IsFlexSubField = false;
            this.FlexParentFieldKey = "";
        }

        public FilterField()
        {
            this.InitVariant();
        }

        /// <summary>
        /// 通过CompareType.name在CompareType集合中查找指定的CompareType
        /// </summary>
        /// <param name="name"></param>
        /// <returns></returns>
        public CompareType GetCompareTypeByName(string name)
        {
            // Runs a linear search with an exact, case-sensitive match on Name. When names repeat,
            // the first match wins, and the method returns null when nothing matches or the list
            // is empty.
            foreach (CompareType compareType in CompareType)
            {
                if (compareType.Name == name)
                    return compareType;
            }
            return null;
        }

        /// <summary>
        /// Uses LocaleValue's explicit string conversion, so the field's text form is its caption.
        /// </summary>
        public override string ToString()
        {
            return (string)this.Caption;
        }

        public override bool Equals(object obj)
        {
            //比较依据:Caption,CompareGroupID,ElementTypeID,FieldName,DefaultCompareID,FieldType,CompareType
            if (obj == null)
                return false;
            if (obj is FilterField)
            {
                FilterField ff = (FilterField)obj;
                if (!this.Caption.Equals(ff.Caption))
                    return false;
                if (!this.CompareGroupID.Equals(ff.CompareGroupID))
                    return false;
                if (!this.ElementTypeID.Equals(ff.ElementTypeID))
                    return false;
                if (!this.FieldName.Equals(ff.FieldName))
                    return false;
                if (!this.DefaultCompareID.Equals(ff.DefaultCompareID))
                    return false;
                if (!this.FieldType.Equals(ff.FieldType))
                    return false;
                // Checks the counts first and then containment, which compares the comparison
                // types without regard to order: [A,B] equals [B,A].
                if (this.CompareType.Count != ff.CompareType.Count)
                    return false;
                foreach (CompareType ct in this.CompareType)
                {
                    if (!ff.CompareType.Contains(ct))
                        return false;
                }
            }
            else
                return false;
            return true;
        }

        /// <summary>
        /// Hashes FieldName only, so fields that are Equal always hash the same.
        /// </summary>
        public override int GetHashCode()
        {
            return this.FieldName == null ? 0 : this.FieldName.GetHashCode();
        }
        #region ICommonFilterField 成员

        public string Key { get; set; }

        public JSONObject GetJSONObject()
        {
            JSONObject json = new JSONObject();
            // With an entity caption the panel caption becomes "entity-field", for example
            // "Header-Date". Without one it is just the field caption.
            if (this.EntityCaption != null)
                json.Put("Caption", this.EntityCaption.ToString() + "-" + this.Caption.ToString());
            else
                json.Put("Caption", this.Caption.ToString());
            json.Put("FieldName", this.FieldName);
            // Upper-cases the entity key, so "FBillHead" is sent as "FBILLHEAD".
            json.Put("EntityKey", this.EntityKey.ToUpperInvariant());
            json.Put("CompareGroupID", this.CompareGroupID);
            json.Put("DefaultCompareID", this.DefaultCompareID);
            json.Put("FieldType", this.FieldType);
            json.Put("Editor", this.Editor);
            json.Put("ElementTypeID", this.ElementTypeID);
            // Editor must be non-null here, since IgnoreTailZero reads its keys directly.
            this.IgnoreTailZero(this.Editor);
            return json;
        }
        public JSONObject GetQuickFilterJSONObject()
        {
            // Starts from the full panel JSON, then overwrites the editor and element type with
            // the quick-filter versions.
            JSONObject json = this.GetJSONObject();
            this.IgnoreTailZero(this.QuickFilterEditor);
            json["Editor"] = this.QuickFilterEditor;
            json["ElementTypeID"] = this.QuickFilterElementTypeID;
            // The storage type chooses an override of the default comparison: SqlText gets 93 and
            // SqlDecimal gets 17. Every other type keeps DefaultCompareID from the panel JSON.
            if (this.FieldType == SqlStorageType.SqlText)//针对快速过滤处理，原来判断的是类型为大字段时用模糊匹配
                json.Put("DefaultCompareID", 93);//对快速过滤的大字段处理，快速过滤用模糊匹配
            if (this.FieldType == SqlStorageType.SqlDecimal)//负数特殊处理
                json.Put("DefaultCompareID", 17);
            // The quick-filter caption drops the entity prefix, and the "entity-field" text moves
            // to the tooltip instead.
            json["Caption"] = this.Caption.ToString();
            if (this.EntityCaption != null)
                json.Put("tooltip", this.EntityCaption.ToString() + "-" + this.Caption.ToString());
            else
                json.Put("tooltip", this.Caption.ToString());
            return json;
        }

        /// <summary>
        /// Makes the fraction digits of a decimal mask optional. For decimalIntLength 3 and
        /// decimalPrecision 2, intPart is "##0" and floatPart is "##", giving the mask "##0.##". It
        /// acts only when all three keys exist and both lengths are positive; otherwise the mask
        /// stays as it was.
        /// </summary>
        private void IgnoreTailZero(JSONObject filterEditor)
        {
            if (filterEditor.ContainsKey("mask") && filterEditor.ContainsKey("decimalIntLength") && filterEditor.ContainsKey("decimalPrecision"))
            {
                int intLength = filterEditor.GetInt("decimalIntLength");
                int precision = filterEditor.GetInt("decimalPrecision");
                if (intLength > 0 && precision > 0)
                {
                    string floatPart = "#".PadLeft(precision, '#');
                    string intPart = "0".PadLeft(intLength, '#');
                    filterEditor.Put("mask", string.Format("{0}.{1}", intPart, floatPart));
                }
            }
        }
        #endregion

    }
}
