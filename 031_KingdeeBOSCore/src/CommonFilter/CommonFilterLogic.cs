/*
 * Holds the column layout of a list: ColumnField and its sequence and flexible-field subclasses
 * describe each column, and ColumnObject keeps three lists of them. Columns are first registered
 * in the full list through AddField, then SetSelectEntity or SetFieldList fills a working list and
 * the displayed FieldList with the same column objects. The Setting property turns the working
 * list into a JSON array of per-column name, index, width and visibility, and applies such an
 * array back by matching names, so saved layouts round-trip. ColumnFieldComparer orders columns
 * for the list sorts, and GetShowHideRows and GetAllFieldList turn columns into JSON objects.
 */
using System;
using System.Collections.Generic;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Core.SqlBuilder;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.Util;
using Kingdee.BOS.Log;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using System.Data;
using System.Text;
using Kingdee.BOS.Core.Enums;
using System.Collections;
using Kingdee.BOS.Core.DynamicForm;
using System.Linq;

namespace Kingdee.BOS.Core.CommonFilter
{
    /// <summary>
    /// 列表界面自定义过滤器
    /// </summary>
    [Serializable]
    public class ColumnField : ICommonFilterField, ICloneable
    {
        #region 变量
        /// <summary>
        /// 列表默认列宽
        /// </summary>
        public static int defaultWidth = 100;
        #endregion

        #region 属性
        /// <summary>
        /// 字段显示名称
        ///</summary>
        public LocaleValue Caption { get; set;}
        /// <summary>
        /// 字段名称
        ///</summary>
        public string FieldName { get; set;}
        /// <summary>
        /// 实体标识
        /// </summary>
        public string EntityKey { get; set; }
        /// <summary>
        /// 实体名称
        /// </summary>
        public LocaleValue EntityCaption { get; set; }
        /// <summary>
        /// 列顺序
        /// </summary>
        public int ColIndex { get; set; }
        /// <summary>
        /// 列顺序
        /// </summary>
        public int SubColIndex { get; set; }
        /// <summary>
        /// 列宽度
        /// </summary>
        public int ColWidth { get; set; }
        /// <summary>
        /// 默认列宽度
        /// </summary>
        public int DefaultColWidth { get; set; }
        /// <summary>
        /// 默认是否可见
        /// </summary>
        public bool DefaultVisible { get; set; }
        /// <summary>
        /// 是否可见
        /// </summary>
        public bool Visible { get; set; }
        /// <summary>
        /// 是否超链接
        /// </summary>
        public bool IsHyperlink { get; set; }
        /// <summary>
        /// 是否列锁定
        /// </summary>
        public bool IsFilterShowHideLock { get; set;}
        /// <summary>
        /// 是否核心字段
        /// <remarks>
        /// 如果是核心字段，那么就强制显示，不受查询方案的ColumnObject影响
        /// </remarks>
        /// </summary>
        public bool CoreField { get; set; }

        /// <summary>
        /// 属性：三列式过滤条件：数据库类型  
        /// </summary>
        public SqlStorageType ColType { get; set; }

        #region KEY相关
        /// <summary>
        /// 是否属于弹性域字段
        /// </summary>
        public bool IsFlexSubField { get; set; }

        /// <summary>
        /// 是否V6.1表格单据-信息字段
        /// </summary>
        public bool IsVchInfoField { get; set; }

        /// <summary>
        /// 弹性域父字段KEY
        /// </summary>
        public string FlexParentFieldKey { get; set; }

        /// <summary>
        /// 弹性域父字段
        /// </summary>
        public Metadata.FieldElement.RelatedFlexGroupField FlexParentField { get; set; }

        /// <summary>
        /// 字段KEY
        /// </summary>
        public string Key { get; set; }
        /// <summary>
        /// Cache behind RealKey; InitVariant resets it to empty.
        /// </summary>
        private string strRealKey = string.Empty;
        /// <summary>
        /// 原始实体KEY
        /// </summary>
        public string RealKey
        {
            get
            {
                // Empty means not derived yet, so the first read with a non-empty Key fixes the
                // value and later changes to Key are not reflected. Example: Key "FStock.FNumber"
                // gives "FStock". A Key of "" leaves the cache empty, so it is derived again on
                // every read.
                if (strRealKey != string.Empty) return strRealKey;
                //弹性域字段的RealKey，解析KEY的构造成字段名
                strRealKey = Key.Split(new char[] { '.' })[0];
                return strRealKey;

            }
        }
        #endregion KEY相关
        #endregion

        #region 构造方法
        /// <summary>
        /// 初始化构造方法
        /// </summary>
        public ColumnField()
        {
            // Every constructor starts here so widths fall back to defaultWidth and Key, FieldName
            // and FlexParentFieldKey are non-null before any argument is applied.
            this.InitVariant();
        }
        /// <summary>
        /// 初始化构造方法
        /// </summary>
        ///<param name="caption">字段显示名称</param>
        ///<param name="fieldname">字段名称</param>
        ///<param name="colIndex">列顺序</param>
        ///<param name="colWidth">列宽度</param>
        ///<param name="defaultColWidth">默认列宽度</param>
        ///<param name="defaultVisible">默认是否可见</param>
        ///<param name="visible">是否可见</param>
        public ColumnField(LocaleValue caption, string fieldname, int colIndex, int colWidth,int defaultColWidth,bool defaultVisible,bool visible)
        {
            this.InitVariant();
            this.Caption = caption;
            // The fieldname argument goes into Key, not FieldName, so FieldName stays empty unless
            // set later and GetFieldName of a plain column built this way returns an empty string.
            this.Key = fieldname;
            this.ColIndex = colIndex;
            this.ColWidth = colWidth;
            this.DefaultColWidth = defaultColWidth;
            this.DefaultVisible = defaultVisible;
            this.Visible = visible;
        }

        /// <summary>
        /// 初始化构造方法
        /// </summary>
        ///<param name="caption">字段显示名称</param>
        ///<param name="fieldname">字段名称</param>
        ///<param name="colIndex">列顺序</param>
        ///<param name="colWidth">列宽度</param>
        ///<param name="defaultColWidth">默认列宽度</param>
        ///<param name="defaultVisible">默认是否可见</param>
        ///<param name="visible">是否可见</param>
        /// <param name="isFilterShowHideLock">是否列锁定</param>
        public ColumnField(LocaleValue caption, string fieldname, int colIndex, int colWidth, int defaultColWidth, bool defaultVisible, bool visible,bool isFilterShowHideLock)
        {
            this.InitVariant();
            this.Caption = caption;
            this.Key = fieldname;
            this.ColIndex = colIndex;
            this.ColWidth = colWidth;
            this.DefaultColWidth = defaultColWidth;
            this.DefaultVisible = defaultVisible;
            this.Visible = visible;
            // Only this overload sets the lock; the other constructors leave it false from
            // InitVariant.
            this.IsFilterShowHideLock = isFilterShowHideLock;
        }

        private void InitVariant()
        {
            // The static defaultWidth is read at construction, so changing it affects only columns
            // built afterwards.
            this.ColWidth = ColumnField.defaultWidth;
            this.DefaultColWidth = ColumnField.defaultWidth;
            this.Caption = new LocaleValue();
            this.ColIndex = 0;
            this.DefaultVisible = true;
            this.Key = "";
            this.strRealKey = string.Empty;
            this.FieldName = "";
            this.Visible = true;
            this.IsFilterShowHideLock = false;
            this.IsFlexSubField = false;
            this.FlexParentFieldKey = "";
        }
        #endregion

        #region 覆盖方法
        /// <summary>
        /// 取字段显示名称
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            return this.Caption;
        }

        /// <summary>
        /// 比较
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        public override bool Equals(object obj)
        {
            if (obj == null)
            {
                return false;
            }

            // Any ColumnField subclass passes this test, so a FlexColumnField can equal a plain
            // column holding the same compared values.
            if (obj is ColumnField)
            {
                ColumnField another = (ColumnField)obj;

                // Equality needs caption, ColIndex, ColWidth, DefaultColWidth, DefaultVisible,
                // Key, FieldName, Visible and IsFilterShowHideLock to match; EntityKey,
                // SubColIndex, CoreField, ColType and the flex keys are not compared.
                if (!this.Caption.Equals(another.Caption))
                {
                    return false;
                }
                else
                {
                    int sourceInt = this.ColIndex;
                    if (!sourceInt.Equals(another.ColIndex))
                    {
                        return false;
                    }

                    sourceInt = this.ColWidth;
                    if (!sourceInt.Equals(another.ColWidth))
                    {
                        return false;
                    }
                    if (!this.DefaultColWidth.Equals(another.DefaultColWidth))
                    {
                        return false;
                    }

                    bool sourceBool;
                    sourceBool = this.DefaultVisible;
                    if (!sourceBool.Equals(another.DefaultVisible))
                    {
                        return false;
                    }

                    // Key and FieldName compare case-sensitively here, unlike the case-insensitive
                    // name lookups in ColumnObject.
                    if (!this.Key.Equals(another.Key))
                    {
                        return false;
                    }

                    if (!this.FieldName.Equals(another.FieldName))
                    {
                        return false;
                    }

                    sourceBool = this.Visible;
                    if (!sourceBool.Equals(another.Visible))
                    {
                        return false;
                    }
                    if (!this.IsFilterShowHideLock.Equals(another.IsFilterShowHideLock))
                    {
                        return false;
                    }
                }
            }
            else
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// GetHashCode
        /// </summary>
        /// <returns></returns>
        public override int GetHashCode()
        {
            return base.GetHashCode();
        }
        #endregion

        #region ICloneable 成员
        /// <summary>
        /// 克隆
        /// </summary>
        /// <returns></returns>
        public virtual object Clone()
        {
            // Copies the listed properties into a new instance made by the parameterless
            // constructor; members not listed, such as IsFlexSubField, FlexParentFieldKey and
            // IsVchInfoField, keep InitVariant defaults, and RealKey is derived again from the
            // copied Key.
            ColumnField field = new ColumnField()
            {
                Caption = this.Caption,
                EntityCaption = this.EntityCaption,
                ColIndex = this.ColIndex,
                ColType = this.ColType,
                ColWidth = this.ColWidth,
                CoreField = this.CoreField,
                DefaultColWidth = this.DefaultColWidth,
                DefaultVisible = this.DefaultVisible,
                EntityKey = this.EntityKey,
                FieldName = this.FieldName,
                Key = this.Key,
                Visible = this.Visible,
                IsHyperlink = this.IsHyperlink,
                IsFilterShowHideLock = this.IsFilterShowHideLock,
                SubColIndex = this.SubColIndex
            };
            return field;
        }
        #endregion

        #region ICommonFilterField 成员
        /// <summary>
        /// 取字段名
        /// </summary>
        /// <returns></returns>
        public virtual string GetFieldName()
        {
            // Plain columns are matched by this name in saved settings and in GetField; the
            // subclasses return a different name.
            return this.FieldName;
        }
        #endregion
    }

    /// <summary>
    /// 序号字段
    /// </summary>
    [Serializable]
    public class SeqColumnField : ColumnField
    {
        /// <summary>
        /// Sequence columns are identified by Key instead, so saved settings and GetField find them
        /// under their Key.
        /// </summary>
        public override string GetFieldName()
        {
            return this.Key;
        }

        public override object Clone()
        {
            // Same copy as the base Clone but producing a SeqColumnField, so the working list
            // built by SetSelectEntity keeps the Key-based naming.
            SeqColumnField field = new SeqColumnField()
            {
                Caption = this.Caption,
                EntityCaption = this.EntityCaption,
                ColIndex = this.ColIndex,
                ColType = this.ColType,
                ColWidth = this.ColWidth,
                CoreField = this.CoreField,
                DefaultColWidth = this.DefaultColWidth,
                DefaultVisible = this.DefaultVisible,
                EntityKey = this.EntityKey,
                FieldName = this.FieldName,
                Key = this.Key,
                Visible = this.Visible,
                IsHyperlink = this.IsHyperlink,
                IsFilterShowHideLock = this.IsFilterShowHideLock,
                SubColIndex = this.SubColIndex
            };
            return field;
        }
    }

    #region 列排序类
    /// <summary>
    /// 列排序类
    /// </summary>
    class ColumnFieldComparer : IComparer<ColumnField>
    {
        #region IComparer<ColumnField> 成员

        /// <summary>
        /// 比较方法
        /// </summary>
        /// <param name="x">对象1</param>
        /// <param name="y">对象2</param>
        /// <returns></returns>
        public int Compare(ColumnField x, ColumnField y)
        {
            // Orders by ColIndex, using SubColIndex only on ties. Example: (1,5) sorts before
            // (2,3), and (2,1) before (2,3).
            int result = x.ColIndex.CompareTo(y.ColIndex);

            if (result == 0)
            {
                return x.SubColIndex.CompareTo(y.SubColIndex);
            }
            return result;
        }

        #endregion
    }

    #endregion

    /// <summary>
    /// 弹性域字段
    /// </summary>
    [Serializable]
    public class FlexColumnField : ColumnField
    {
        /// <summary>
        /// "*#06#" 字段分割符
        /// </summary>
        public static string FlexColumnSep = "*#06#";

        /// <summary>
        /// 字段KEY，补充生成规则，增加附加字段
		/// 目前组装规则：关联的本地弹性域类型+查找字段类型+BOS表单标识（非本地）+来源显示字段+字段名
        /// <remarks>FlexGuidKey</remarks>
        /// </summary>
        public string FlexGuidKey
        {
            get
            {
                return _flexGuidKey;
            }
            set
            {
                _flexGuidKey = value;
            }
        }
        /// <summary>
        /// V7兼容key，已经弃用，请使用FlexGuidKey匹配
        /// </summary>
        [Obsolete("V7兼容key，已经弃用，请使用FlexGuidKey匹配")]
        public string FlexGuidKeyV7 { get; private set; }

        /// <summary>
        /// 根据参数，产生FlexGuidKey，用于与解析KEY匹配
        /// </summary>
        /// <param name="selectFlextLookUpField"></param>
        [Obsolete("废弃不用")]
        public void GenerateFlexGuidKey(Metadata.QueryElement.SelectFlexLookUpField selectFlextLookUpField)
        {
            //本地弹性域特殊处理下不改变KEY
            if (selectFlextLookUpField.FlexGroupField.RelatedBDFlexItemLinkField.Equals("BD_FLEXITEMDETAILV")
                || selectFlextLookUpField.FlexGroupField.RelatedBDFlexItemLinkField.Equals("BD_FLEXVALUESDETAIL"))
            {
                // For either of the two listed link values the select field's Key is used
                // unchanged and the composed key below is skipped.
                _flexGuidKey = selectFlextLookUpField.Key;
                return;
            }

            string strRelatedFlexLinkKey = "";
            string strLookupType = "";
            string strLookupTargetFormId = "";
            string strLookupDispayFieldName = "";
            // A missing entity table adds nothing to the composed key.
            string strEntityTableKey = selectFlextLookUpField.EntityTable != null ? selectFlextLookUpField.EntityTable.Key : "";

            Metadata.FieldElement.ILookUpField lookupField = selectFlextLookUpField.LookUpField2;
            Metadata.FieldElement.IRelatedFlexGroupField groupField = selectFlextLookUpField.FlexGroupField;

            strRelatedFlexLinkKey = groupField.RelatedBDFlexItemLinkField;

            // Assistant and base data lookups contribute their type name, target form id and
            // display field; any other lookup contributes the fixed text placeholders in the else
            // branch.
            if (lookupField is Metadata.FieldElement.AssistantField)
            {
                strLookupType = "AssistantField";
                strLookupTargetFormId = lookupField.LookUpObjectID;
                strLookupDispayFieldName = selectFlextLookUpField.DispalyFieldName2;
            }
            else if (lookupField is Metadata.FieldElement.BaseDataField)
            {
                strLookupType = "BaseDataField";
                strLookupTargetFormId = lookupField.LookUpObject.FormId;
                strLookupDispayFieldName = selectFlextLookUpField.DispalyFieldName2;
            }
            else
            {
                strLookupType = "TextField";
                strLookupTargetFormId = "Empty";
                strLookupDispayFieldName = "Empty";
            }
            // Parts are joined without separators; e.g. link "L", type "AssistantField", form "A",
            // display "N" and table "T" give "LAssistantFieldANT".
            _flexGuidKey = strRelatedFlexLinkKey + strLookupType + strLookupTargetFormId + strLookupDispayFieldName + strEntityTableKey;

        }

        /// <summary>
        /// 根据参数，产生FlexGuidKey，用于与解析KEY匹配
        /// </summary>
        /// <param name="selectFlexField"></param>
        public void GenerateNewFlexGuidKey(Metadata.QueryElement.SelectFlexField selectFlexField)
        {
            //本地弹性域特殊处理下不改变KEY
            if (selectFlexField.FlexGroupField.RelatedBDFlexItemLinkField.Equals("BD_FLEXITEMDETAILV")
                || selectFlexField.FlexGroupField.RelatedBDFlexItemLinkField.Equals("BD_FLEXVALUESDETAIL"))
            {
                // Same shortcut as the method above: these two link values keep the select field's
                // Key.
                _flexGuidKey = selectFlexField.Key;
                return;
            }

            string strRelatedFlexLinkKey = "";
            string strLookupType = "";
            string strLookupTargetFormId = "";
            string strLookupDispayFieldName = "";
            string strEntityTableKey = selectFlexField.EntityTable != null ? selectFlexField.EntityTable.Key : "";

            // Only lookup flex fields get a composed key; any other select flex field falls back
            // to its Key in the else branch.
            Metadata.QueryElement.SelectFlexLookUpField lookUp = selectFlexField as Metadata.QueryElement.SelectFlexLookUpField;

            if (lookUp != null)
            {

                Metadata.FieldElement.ILookUpField lookupField = lookUp.LookUpField2;
                Metadata.FieldElement.IRelatedFlexGroupField groupField = lookUp.FlexGroupField;

                strRelatedFlexLinkKey = groupField.RelatedBDFlexItemLinkField;

                // A lookup that is neither assistant nor base data leaves type, form id and
                // display name empty, so its key is only link plus entity table.
                if (lookupField is Metadata.FieldElement.AssistantField)
                {
                    strLookupType = "AssistantField";
                    strLookupTargetFormId = lookupField.LookUpObjectID;
                    strLookupDispayFieldName = lookUp.DispalyFieldName2;
                }
                else if (lookupField is Metadata.FieldElement.BaseDataField)
                {
                    strLookupType = "BaseDataField";
                    strLookupTargetFormId = lookupField.LookUpObject.FormId;
                    strLookupDispayFieldName = lookUp.DispalyFieldName2;
                }
                // Same concatenation as in GenerateFlexGuidKey, e.g. link "L", "BaseDataField",
                // form "F", display "D" and table "T" give "LBaseDataFieldFDT".
                _flexGuidKey = strRelatedFlexLinkKey + strLookupType + strLookupTargetFormId + strLookupDispayFieldName + strEntityTableKey;
            }
            else
            {
                _flexGuidKey = selectFlexField.Key;
            }
            //为了兼容客户个性化方案和模板特殊增加备用V7的KEY匹配
            if (selectFlexField.FlexGroupField.RelatedBDFlexItemLinkField.Equals("BD_FLEXSITEMDETAILV"))
            {
                _flexGuidKey = selectFlexField.Key;
                //兼容V7的Key
                FlexGuidKeyV7 = strRelatedFlexLinkKey + strLookupType + strLookupTargetFormId + strLookupDispayFieldName + strEntityTableKey;
            }
            
        }

        public override string GetFieldName()
        {
            // Joins FieldName and FlexGuidKey with FlexColumnSep; SetJsonSetting splits saved
            // names on the same separator and passes both parts to GetFlexField.
            return base.GetFieldName() + FlexColumnField.FlexColumnSep + FlexGuidKey;
        }

        public override object Clone()
        {
            // Unlike the base Clone this also copies both flex keys, so the clone still matches
            // saved settings through GetFlexField.
            FlexColumnField field = new FlexColumnField()
            {
                Caption = this.Caption,
                EntityCaption = this.EntityCaption,
                ColIndex = this.ColIndex,
                ColType = this.ColType,
                ColWidth = this.ColWidth,
                CoreField = this.CoreField,
                DefaultColWidth = this.DefaultColWidth,
                DefaultVisible = this.DefaultVisible,
                EntityKey = this.EntityKey,
                FieldName = this.FieldName,
                Key = this.Key,
                Visible = this.Visible,
                IsHyperlink = this.IsHyperlink,
                IsFilterShowHideLock = this.IsFilterShowHideLock,
                FlexGuidKey = this.FlexGuidKey,
                FlexGuidKeyV7= this.FlexGuidKeyV7,
                SubColIndex = this.SubColIndex
            };
            return field;
        }

        /// <summary>
        /// Starts empty so GetFieldName and the key comparisons have a non-null value before a
        /// Generate method runs.
        /// </summary>
        private string _flexGuidKey = "";
    }

    /// <summary>
    /// <para>列对象，自定义过滤时使用</para>
    /// <remarks>列对象，自定义过滤时使用</remarks>
    /// </summary>
    [Serializable]
    public class ColumnObject
    {
        /// <summary>
        /// 构造方法
        /// </summary>
        public ColumnObject()
        {
            // Only FieldList is created here; _setFieldList stays unassigned until SetFieldList,
            // SetSelectEntity or ClearAll sets it, and GetField and GetJsonSetting read it.
            this.FieldList = new List<ColumnField>();
        }
        /// <summary>
        /// Working list that settings are applied to and written from; FieldList holds the same
        /// column objects, or the subset chosen by entity.
        /// </summary>
        private List<ColumnField> _setFieldList;
        /// <summary>
        /// 全部显示字段列表
        /// </summary>
        private List<ColumnField> _allFieldList = new List<ColumnField>();

        /// <summary>
        /// 设置字段排序
        /// </summary>
        /// <param name="list"></param>
        public void SetFieldList(List<ColumnField> list)
        {
            // FieldList is cleared and refilled rather than replaced, so a reference taken earlier
            // from FieldList sees the new items, and those items are the very objects kept in
            // _setFieldList.
            this._setFieldList = ObjectUtils.CreateCopy(list) as List<ColumnField>;
            this.FieldList.Clear();
            foreach (ColumnField field in this._setFieldList)
            {
                this.FieldList.Add(field);
            }
        }



        public List<ColumnField> ShowFields
        {
            get
            {
                // A new list on every read, so adding or removing through it leaves FieldList
                // unchanged, while edits to the columns inside do reach it.
                return this.GetShowFieldsFromList();
            }
        }

        /// <summary>
        /// 全部显示字段列表
        /// </summary>
        public List<ColumnField> AllFieldList
        {
            get
            {
                // Returns the live list, so additions through it land in the same storage AddField
                // uses.
                return _allFieldList;
            }
        }

        /// <summary>
        /// 显示列表字段
        /// </summary>
        public List<ColumnField> FieldList
        {
            get;
            set;
        }

        /// <summary>
        /// 清除所有字段
        /// </summary>
        public void ClearAll()
        {
            // Replaces the lists with new instances instead of clearing them, so lists obtained
            // earlier through AllFieldList or FieldList keep their old contents.
            _allFieldList = new List<ColumnField>();
            FieldList = new List<ColumnField>();
            this._setFieldList = new List<ColumnField>();
        }

        /// <summary>
        /// 增加一个列字段
        /// </summary>
        ///<param name="caption">字段显示名称</param>
        ///<param name="fieldname">字段名称</param>
        ///<param name="colIndex">列顺序</param>
        ///<param name="colWidth">列宽度</param>
        ///<param name="defaultColWidth">默认列宽度</param>
        ///<param name="defaultVisible">默认是否可见</param>
        ///<param name="visible">是否可见</param>
        public ColumnField AddField(LocaleValue caption, string fieldname, int colIndex, int colWidth, int defaultColWidth, bool defaultVisible, bool visible)
        {
            //新建字段并添加到最终列表
            ColumnField field = new ColumnField(caption, fieldname, colIndex, colWidth, defaultColWidth, defaultVisible, visible);
            // Added to the full list only; it reaches the working list and FieldList when
            // SetSelectEntity rebuilds them.
            _allFieldList.Add(field);
            return field;
        }

        /// <summary>
        /// 增加一个列字段
        /// </summary>
        /// <param name="field">列字段</param>
        public void AddField(ColumnField field)
        {
            _allFieldList.Add(field);
        }

        /// <summary>
        /// 设置字段显示顺序
        /// </summary>
        public void SetFieldsShowSeq()
        {
            // Sorts only the full list; List.Sort is not stable, so columns tying on both ColIndex
            // and SubColIndex may swap places.
            _allFieldList.Sort(new ColumnFieldComparer());
        }

        /// <summary>
        /// 重新设置字段显示顺序
        /// </summary>
        public void ReSetFieldShowSeq()
        {
            // FieldList is a separate list object holding the same columns as the working list, so
            // each of the three lists needs its own sort.
            _allFieldList.Sort(new ColumnFieldComparer());
            this._setFieldList.Sort(new ColumnFieldComparer());
            FieldList.Sort(new ColumnFieldComparer());
        }

        /// <summary>
        /// 设置查询方案指定实体
        /// </summary>
        /// <param name="entities"></param>
        public void SetSelectEntity(string entities)
        {
            // Rebuilds the working list from clones of the full list, so settings applied later
            // change the clones and never the columns in _allFieldList.
            FieldList.Clear();
            this._setFieldList = new List<ColumnField>(this._allFieldList.Count);
            foreach (ColumnField field in this._allFieldList)
            {
                object oo = field.Clone();
                // Each branch adds the clone, whose runtime type comes from the Clone override of
                // its own class.
                if (oo is FlexColumnField)
                {
                    this._setFieldList.Add((ColumnField)(FlexColumnField)oo);
                }
                else if (oo is SeqColumnField)
                {
                    this._setFieldList.Add((ColumnField)(SeqColumnField)oo);
                }
                else
                {
                    this._setFieldList.Add((ColumnField)oo);
                }
            }

            // A null or empty entity list keeps every column.
            if (string.IsNullOrEmpty(entities))
            {
                foreach (ColumnField field in this._setFieldList)
                {
                    this.FieldList.Add(field);
                }
            }
            else
            {
                foreach (ColumnField field in this._setFieldList)
                {
                    // entities must wrap each key in commas, ends included: ",FBILLHEAD,FENTITY,"
                    // accepts a column with EntityKey "FEntity" because case is ignored, while
                    // "FBILLHEAD,FENTITY" matches neither key.
                    string entitykey = string.Format(",{0},", field.EntityKey);
                    if (entities.IndexOf(entitykey, StringComparison.OrdinalIgnoreCase) >= 0)
                    {
                        this.FieldList.Add(field);
                    }
                }
            }
        }

        /// <summary>
        /// 获取可选择的字段列表
        /// </summary>
        /// <param name="bComplexCaption"></param>
        /// <returns></returns>
        public JSONArray GetAllFieldList(bool bComplexCaption)
        {
            var fieldList = new JSONArray();

            // OrderBy keeps insertion order among equal ColIndex values and ignores SubColIndex,
            // unlike GetShowHideRows.
            IOrderedEnumerable<ColumnField> list = this._allFieldList.OrderBy(p => p.ColIndex);
            foreach (ColumnField item in list)
            {
                // Columns with an empty Key are left out of the JSON.
                if (!string.IsNullOrEmpty(item.Key))
                {
                    var columnObject = GetJSONColumnObject(item, bComplexCaption);
                    fieldList.Add(columnObject);
                }
            }
            return fieldList;
        }

        private static JSONObject GetJSONColumnObject(ColumnField lh, bool bComplexCaption)
        {
            JSONObject columnObject = new JSONObject();
            // The qualified caption joins both parts with a dot, e.g. entity "Header" and caption
            // "Date" give "Header.Date"; without an EntityCaption the plain caption is used.
            if (bComplexCaption && lh.EntityCaption != null)
            {
                columnObject.Put("Caption", string.Format("{0}.{1}", lh.EntityCaption.ToString(), lh.Caption.ToString()));
            }
            else
            {
                columnObject.Put("Caption", lh.Caption.ToString());
            }
            // Uses GetFieldName, so flex columns are sent under their joined name and sequence
            // columns under their Key.
            columnObject.Put("FieldName", lh.GetFieldName());
            // EntityKey has no default value; a null EntityKey is written as an empty string.
            columnObject.Put("EntityKey", (lh.EntityKey ?? string.Empty).ToUpperInvariant());
            columnObject.Put("ColIndex", lh.ColIndex);
            columnObject.Put("SubColIndex", lh.SubColIndex);
            columnObject.Put("ColWidth", lh.ColWidth);
            columnObject.Put("DefaultColWidth", lh.DefaultColWidth);
            columnObject.Put("DefaultVisible", lh.DefaultVisible);
            columnObject.Put("Visible", lh.Visible);
            // IsFilterShowHideLock is sent under the name Locked.
            columnObject.Put("Locked", lh.IsFilterShowHideLock);
            return columnObject;
        }

        /// <summary>
        ///  根据字段名取列
        /// </summary>
        public ColumnField GetField(string fieldName)
        {
            // Case-insensitive match on GetFieldName in the working list; returns the first match,
            // or null when none matches.
            return _setFieldList.FirstOrDefault(f => f.GetFieldName().EqualsIgnoreCase(fieldName));
        }

        private ColumnField GetFlexField(string fieldName, string flexGuidKey)
        {
            // Tries three matches in order: field name with the exact key, then the key alone,
            // then FlexGuidKeyV7; key comparisons are case-sensitive while the field name is not.
            ColumnField result = _setFieldList.FirstOrDefault(p => p is FlexColumnField && p.FieldName.EqualsIgnoreCase(fieldName) && ((FlexColumnField)p).FlexGuidKey.Equals(flexGuidKey));
            if (result == null)
            {
                result = _setFieldList.FirstOrDefault(p => p is FlexColumnField && ((FlexColumnField)p).FlexGuidKey.Equals(flexGuidKey));
            }
            //为了兼容客户个性化方案和方案模板特殊增加备用V7的KEY匹配
            if (result == null)
            {
                result = _setFieldList.FirstOrDefault(p => p is FlexColumnField && !((FlexColumnField)p).FlexGuidKeyV7.IsNullOrEmptyOrWhiteSpace() && ((FlexColumnField)p).FlexGuidKeyV7.Equals(flexGuidKey));
            }
            return result;
        }

        /// <summary>
        /// 设置JSON格式配置信息，此配置信息对应方案中的特殊字符，进来先解释，再去具体查找对应的FIELD
        /// </summary>
        private void SetJsonSetting(string strSetting)
        {
            // With an empty working list, it is first filled from ObjectUtils.CreateCopy of the
            // full list so the settings have columns to apply to.
            if (this._setFieldList.IsEmpty())
            {
                this._setFieldList = ObjectUtils.CreateCopy(this._allFieldList) as List<ColumnField>; ;
            }
            if (!string.IsNullOrEmpty(strSetting))
            {
                JSONArray jsonSettingArray = new JSONArray(strSetting);
                // Names of the non-flex working columns; each one the settings mention is removed,
                // and those left get back their DefaultVisible after the loop.
                var tempSet = this._setFieldList.Where(f => !(f is FlexColumnField)).Select(s => s.FieldName);
                HashSet<string> showFields = new HashSet<string>(tempSet, StringComparer.OrdinalIgnoreCase);

                for (int i = 0; i < jsonSettingArray.Count; i++)
                {
                    // Each entry is a dictionary with keys F (name), W (width), V (visible flag),
                    // I (index) and SI (sub index), as GetJsonSetting writes them.
                    Dictionary<string, object> setting = (Dictionary<string, object>)jsonSettingArray[i];
                    ColumnField cf = null;
                    string seting_fieldName = DictionaryUtils.GetString(setting, "F");
                    // A position above zero means text precedes FlexColumnSep, as
                    // FlexColumnField.GetFieldName produces; a name starting with the separator is
                    // looked up as a plain name.
                    if (seting_fieldName.IndexOf(FlexColumnField.FlexColumnSep) > 0)
                    {
                        string[] flexFields = seting_fieldName.Split(new string[] { FlexColumnField.FlexColumnSep }, StringSplitOptions.None);
                        cf = GetFlexField(flexFields[0], flexFields[1]);
                    }
                    else
                    {
                        cf = GetField(seting_fieldName);
                    }
                    if (cf != null)
                    {
                        showFields.Remove(seting_fieldName);
                        if (setting.ContainsKey("W"))
                        {
                            cf.ColWidth = (int)setting["W"];
                        }
                        if (setting.ContainsKey("V"))
                        {
                            // Any V other than 1 hides the column, while a missing V shows it.
                            cf.Visible = ((int)setting["V"] == 1);
                        }
                        else
                        {
                            cf.Visible = true;
                        }
                        //查询方案的显示的顺序与目前固定的显示顺序不同导致异常,需要读取column.ColIndex
                        int index; ;
                        // Without a parsable I, the entry's position in the array becomes
                        // ColIndex; e.g. the third entry gets 2.
                        if (setting.ContainsKey("I") && setting["I"] != null && int.TryParse(setting["I"].ToString(), out index))
                        {
                            cf.ColIndex = index;
                        }
                        else
                        {
                            cf.ColIndex = i;

                        }
                        int subIndex;
                        // SI is applied only when present, so a missing SI keeps the current
                        // SubColIndex; GetJsonSetting omits SI when it is zero.
                        if (setting.ContainsKey("SI") && setting["SI"] != null && int.TryParse(setting["SI"].ToString(), out subIndex))
                        {
                            cf.SubColIndex = subIndex;
                        }
                    }
                }
                // These names come from FieldName while GetField matches GetFieldName, so a column
                // is reset only where the two agree.
                foreach (string fieldKey in showFields)
                {
                    ColumnField field = GetField(fieldKey);
                    if (field != null)
                        field.Visible = field.DefaultVisible;
                }
            }
            else
            {
                // An empty setting resets each FieldList column to the full-list column with the
                // same Key: its ColIndex, its DefaultColWidth as width and its DefaultVisible; a
                // Key repeated in the full list keeps the last entry.
                Dictionary<string, ColumnField> _allColumnDictionary = new Dictionary<string, ColumnField>();
                foreach (var item in _allFieldList)
                {
                    _allColumnDictionary[item.Key] = item;
                }
                foreach (ColumnField column in FieldList)
                {
                    if (_allColumnDictionary.ContainsKey(column.Key) && _allColumnDictionary[column.Key] != null)
                    {
                        column.ColIndex = _allColumnDictionary[column.Key].ColIndex;
                        column.ColWidth = _allColumnDictionary[column.Key].DefaultColWidth;
                        column.Visible = _allColumnDictionary[column.Key].DefaultVisible;
                    }
                }
            }
        }

        /// <summary>
        /// 取JSON格式配置信息
        /// </summary>
        private string GetJsonSetting()
        {
            JSONArray jsonSetting = new JSONArray();
            JSONObject setting;
            foreach (ColumnField field in this._setFieldList)
            {
                setting = new JSONObject();
                // Example: a column named FQty with ColIndex 3, SubColIndex 0, width 80 and
                // visible writes {"F":"FQty","I":3,"W":80,"V":1}, with SI left out at zero.
                setting.Put("F", field.GetFieldName());
                setting.Put("I", field.ColIndex);
                if (field.SubColIndex > 0)
                {
                    setting.Put("SI", field.SubColIndex);
                }
                setting.Put("W", field.ColWidth);
                setting.Put("V", Convert.ToInt32(field.Visible));
                jsonSetting.Add(setting);
            }
            return jsonSetting.ToJSONString();
        }

        /// <summary>
        /// 取默认JSON格式配置信息
        /// </summary>
        public string GetDefaultSetting()
        {
            JSONArray jsonSetting = new JSONArray();
            JSONObject setting;
            foreach (ColumnField field in this._setFieldList)
            {
                setting = new JSONObject();
                setting.Put("F", field.GetFieldName());
                setting.Put("I", field.ColIndex);
                if (field.SubColIndex > 0)
                {
                    setting.Put("SI", field.SubColIndex);
                }
                setting.Put("W", field.DefaultColWidth);
                setting.Put("V", Convert.ToInt32(field.Visible));
                jsonSetting.Add(setting);
            }
            return jsonSetting.ToJSONString();
        }

        /// <summary>
        /// 字段设置HB
        /// </summary>
        public string Setting
        {
            get
            {
                // Reading and assigning Setting round-trip through the working list, with columns
                // named by GetFieldName.
                return GetJsonSetting();
            }
            set
            {
                SetJsonSetting(value);
            }
        }

        /// <summary>
		/// 取可显示列表
		/// </summary>
		/// <returns></returns>
		private List<ColumnField> GetShowFieldsFromList()
        {
            // CoreField columns are included even when hidden.
            return new List<ColumnField>(this.FieldList.Where(p => p.Visible || p.CoreField));
        }

        /// <summary>
        /// 获取可以显示的行集合
        /// </summary>
        /// <returns></returns>
        public JSONArray GetShowHideRows()
        {
            var returnValue = new JSONArray();
            // Orders by ColIndex then SubColIndex and always asks for the entity-qualified
            // caption; columns with an empty Key are skipped.
            var columnsSetting = this.FieldList.OrderBy(p => p.ColIndex).ThenBy(p => p.SubColIndex).ToList();
            columnsSetting.ForEach(lh =>
            {
                if (!string.IsNullOrEmpty(lh.Key))
                {
                    JSONObject columnObject = GetJSONColumnObject(lh, true);
                    returnValue.Add(columnObject);
                }
            });
            return returnValue;
        }
    }
}
