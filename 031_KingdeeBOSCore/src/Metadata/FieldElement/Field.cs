/*
 * Defines the base metadata for one form field. It maps the field to storage through FieldName,
 * PropertyName, EntityKey, Entity and Suffix, and from that builds ORM dynamic properties, DTO
 * properties, query select fields, column DDL fragments and required-input validators. Behaviour
 * switches come from three sources: the FunControl bit mask, which is filtered on every
 * assignment; the FunControlExt and FunControlExtendEdit strings, where each index holds a '1' or
 * '0' character; and the DataScope text, whose min and max parts are parsed once and cached.
 * RegisterDynamicProperty must run before GetFieldValue, ValueEqual or SetFieldValue, because they
 * read the DynamicProperty it stores. Check appends designer warnings when the entity key, column
 * name or bound property name is blank.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using System.ComponentModel;
using Kingdee.BOS.Util;
using Kingdee.BOS.Resource;

using Kingdee.BOS.DataEntity.Metadata.Service;

using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;

using Kingdee.BOS.Core.Enums;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Core.Metadata.FormValidationElement;

using Kingdee.BOS.Core.Metadata.QueryElement;

using Kingdee.BOS.Core.Metadata.Util;
using Kingdee.BOS.Core.Metadata.FormElement;
using Kingdee.BOS.Core.Metadata.ControlElement;

using Kingdee.BOS.Core.Validation;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DependencyRules;
using Kingdee.BOS.Core.Metadata.ElementMetadata;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Cvp.Mk;

namespace Kingdee.BOS.Core.Metadata.FieldElement
{
    /// <summary>
    /// 实体字段定义
    /// </summary>
    [Serializable]
	public class Field : Element
	{
		/// <summary>
		/// Initial value of lookUpObjectID, meaning no lookup object has been assigned yet.
		/// </summary>
		protected static readonly int NO_LOOKUP_OBJECT = -1;

        /// <summary>
        /// 最大功能控制位,目前有16个。如果加不下,可以增加类型控制参数,具体定义有扩展类型来修改
        /// </summary>
        public static readonly int MAXFUNCONTROL = 65535;
        /// <summary>
        /// 多个控件控件公用
        /// </summary>
        public static readonly int FUNCONTROL_MULTI = 1;
        /// <summary>
        /// 大字段文本导入
        /// </summary>
        public static readonly int FUNCONTROL_IMPORT_FIELD = 16;
        /// <summary>
        /// 带字段说明的模板导出
        /// </summary>
        public static readonly int FUNCONTROL_EXPORT_FIELD_TEMPLATE = 32;
        /// <summary>
        /// 复制归零控制位
        /// </summary>
        public static readonly int FUNCONTROL_COPY = 64;

		/// <summary>
		/// 默认的带字段说明的模板导出
		/// </summary>
		public static readonly int FUNCONTROL_DEFAULT_EXPORT_FIELD_TEMPLATE = 128;

		/// <summary>
		/// 交叉报表中的字段
		/// </summary>
		public static readonly int FUNCONTROL_CROSS_REPORT = 256;

		/// <summary>
		/// 连号新增托盘控制位
		/// </summary>
		public static readonly int FUNCONTROL_SERIES_NEW_TOTE = 512;

        /// <summary>
        /// Batch-fill bit. Each FUNCONTROL_ constant is a distinct power of two, so flags combine
        /// with bitwise OR and are tested with AND; MAXFUNCONTROL (65535) has all of the low 16
        /// bits set.
        /// </summary>
        public static readonly int FUNCONTROL_BATCHFILL = 1024;
        /// <summary>
        /// 支持批量编辑
        /// </summary>
        public static readonly int FUNCONTROL_BULK_EDIT = 2048;
        /// <summary>
        /// 支持转化为托盘
        /// </summary>
        public static readonly int FUNCONTROL_CONVERT_TOTE = 4096;

        /// <summary>
        /// 字段范围最小值
        /// </summary>
        public static readonly string DATASCOPE_MIN = "Min()";
        /// <summary>
        /// 字段范围最大值
        /// </summary>
        public static readonly string DATASCOPE_MAX = "MAX()";

        /// <summary>
        /// A shared zero-length array that callers can return instead of allocating a new empty
        /// one.
        /// </summary>
        public static readonly Field[] EmptyFields = new Field[0];

        /// <summary>
        /// Raw scope text; the setter clears the cached min and max parts only when this value
        /// actually changes.
        /// </summary>
        private string _dataScope;
        /// <summary>
        /// 解决在公式工具创建公式时，数据管理容器超长问题。减少此字段数据填充。非序列化
        /// </summary>
        [NonSerialized]
        private Field _controlField;
        /// <summary>
        /// 解决在公式工具创建公式时，数据管理容器超长问题。减少此字段数据填充。非序列化
        /// </summary>
        [NonSerialized]
        private List<Field> _childrenFields;

		/// <summary>
		/// 用于记录不同字段的编码规则编辑
		/// </summary>
		[SimpleProperty]
		public bool EnableCvpInfo { get; set; }
        
		/// <summary>
		/// 麦哥方案标识
		/// </summary>
		[NonSerialized]
		private CvpMkSchemeMeta _cvpMkScheme;

		/// <summary>
		/// Built with the decimal(lo, mid, hi, isNegative, scale) constructor at scale 9.
		/// DecimalMinValue passes the same three words with the sign flag set, so the two bounds
		/// differ only in sign, and each get returns a new value.
		/// </summary>
		public static decimal DecimalMaxValue
		{
			get
			{
				return new decimal(-559939585, 902409669, 54, false, (byte)9);
			}
		}
		public static decimal DecimalMinValue
		{
			get
			{
				return new decimal(-559939585, 902409669, 54, true, (byte)9);
			}
		}

        /// <summary>
        /// "-1" is the sentinel for "not yet parsed". A scope whose real min or max text is exactly
        /// "-1" is therefore recomputed on every call.
        /// </summary>
        protected string _minScope = "-1";
        protected string _maxScope = "-1";

        /// <summary>
        /// Starts at NO_LOOKUP_OBJECT until a lookup-capable subclass assigns an id.
        /// </summary>
        protected int lookUpObjectID = NO_LOOKUP_OBJECT;

        /// <summary>
        /// Used only while Entity is null; once an Entity is attached, TableName is derived from it
        /// instead.
        /// </summary>
        protected string _tableName = string.Empty;

        private string funControlExt = string.Empty;

        private string _funControlExtendEdit = string.Empty;

        /// <summary>
        /// Initial mask before the constructor reassigns it through the FunControl setter.
        /// </summary>
        private int _funControl = 62591;


        /// <summary>
        /// The parameterless constructor forwards an empty key, so both constructors share the same
        /// initialisation.
        /// </summary>
        public Field()
            : this("")
		{
		}

        /// <summary>
        /// Sets defaults: an empty action list, the header entity "FBillHead", list tab 1 and
        /// encryption off. DefaultFunControl is virtual, so a subclass override supplies the
        /// starting mask here, and that mask is passed through FilterFunControl and
        /// MustIncludeFunControl by the setter.
        /// </summary>
        public Field(string key) : base(key)
        {
            this.UpdateActions = new List<FormBusinessService>();
            this.EntityKey = "FBillHead";
            //所属列表的“选项卡标识”属性默认给“表头”。
            this.FunControl = DefaultFunControl;
            this.ListTabIndex = 1;
            this.FieldEncrty = false;
        }

        /// <summary>
        /// 界面上的控件的Tab号
        /// 以前描述为：控件在页面上的顺序号
        /// </summary>
        public int Tabindex { get; set; }

        /// <summary>
        /// 初始化及修改时触发程序效号
        /// </summary>
        [SimpleProperty]
        public int FireUpdateEvent { get; set; }

        /// <summary>
        /// 数据字段访问权限：删除，修改，新增，查看
        /// </summary>
        public string Permission { get; set; }

        /// <summary>
        /// 为控件定义的默认值
        /// </summary>
        [ComplexProperty]
        public virtual DefaultValue DefValue { get; set; }

        /// <summary>
        /// 绑定在实体数据包结构上的属性名称
        /// </summary>
        [SimpleProperty]
        public string PropertyName { get; set; }

        /// <summary>
        /// ShaProperpty 帮助绑定属性
        /// </summary>
        [JsonIgnore]
        public DynamicProperty ShaDynamicProperty { get; set; }

        /// <summary>
        /// 关联的控制字段的Key；当前控件由此控制字段来控制功能（eg.是否显示/是否只读/是否禁用等）
        /// </summary>
        [SimpleProperty]
        public virtual string ControlFieldKey { get; set; }

        /// <summary>
        /// 此字段所属的实体名称
        /// </summary>
        [DefaultValue("FBillHead")]
        [SimpleProperty]
        public string EntityKey { get; set; }

        /// <summary>
        /// 此字段所属的实体表字段名称
        /// </summary>
        [SimpleProperty]
        public virtual string FieldName { get; set; }

        /// <summary>
        /// 此字段所属的实体表字段类型
        /// </summary>
        [SimpleProperty]
        public virtual int FieldType { get; set; }

        /// <summary>
        /// 此字段的数据库类型
        /// </summary>
        [System.ComponentModel.DefaultValue(0)]
        [SimpleProperty]
        public virtual int DatabaseType { get; set; }
        /// <summary>
        /// 此字段范围说明
        /// </summary>
        [SimpleProperty]
        public virtual string DataScope
        {
            // Returns the raw scope text; use GetMinDataScope or GetMaxDataScope for the parsed
            // bounds.
            get
            {
                return _dataScope;
            }
            set
            {
                // Resetting both caches only on a real change keeps repeated assignments of the
                // same text from forcing a reparse.
                if (_dataScope != value)
                {
                    _maxScope = "-1";
                    _minScope = "-1";
                    _dataScope = value;
                }
            }
        }

        /// <summary>
        /// Parses the minimum once and caches it. An empty result is not cached, so a blank or
        /// unparsable scope is parsed again on each call.
        /// </summary>
        public virtual string GetMinDataScope()
        {
            if (_minScope != "-1")
            {
                return _minScope;
            }
            string minDataScope = GetMinDataScopeWithoutCache(DataScope);
            if (!string.IsNullOrEmpty(minDataScope))
            {
                _minScope = minDataScope;
            }
            return minDataScope;
        }


        /// <summary>
        /// Takes the piece that StringUtils.GetString returns for index 1 with a ',' separator,
        /// then drops everything up to and including the first '['. For example, a piece "[0"
        /// yields "0", and a piece with no '[' is returned unchanged. Empty input gives "".
        /// </summary>
        public virtual string GetMinDataScopeWithoutCache(string dataScope)
        {
            if (StringUtils.IsEmpty(dataScope))
            {
                return "";
            }
            string str = StringUtils.GetString(dataScope, 1, ",");
            int index = str.IndexOf("[");
            if (index >= 0)
            {
                str = str.Substring(index + 1);
            }
            return str;
        }

        /// <summary>
        /// A plain integer bound, separate from the string-based GetMinDataScope and
        /// GetMaxDataScope; nothing in this class sets it from DataScope.
        /// </summary>
        public int MaxDataScope
        {
            get;
            set;
        }

        public int MinDataScope
        {
            get;
            set;
        }

        /// <summary>
        /// Mirrors GetMinDataScope, caching the maximum bound in _maxScope with the same "-1"
        /// sentinel and the same rule of not caching empty results.
        /// </summary>
        public virtual string GetMaxDataScope()
        {
            if (_maxScope != "-1")
            {
                return _maxScope;
            }
            string maxDataScope = GetMaxDataScopeWithoutCache(DataScope);
            if (!string.IsNullOrEmpty(maxDataScope))
            {
                _maxScope = maxDataScope;
            }
            return maxDataScope;
        }

        /// <summary>
        /// Takes the piece for index 2 and keeps only the text before the first ']'. For example,
        /// "100]" yields "100", and text without ']' is kept whole.
        /// </summary>
        public virtual string GetMaxDataScopeWithoutCache(string dataScope)
        {
            if (StringUtils.IsEmpty(dataScope))
            {
                return "";
            }
            string str = StringUtils.GetString(dataScope, 2, ",");
            int index = str.IndexOf("]");
            if (index >= 0)
            {
                str = str.Substring(0, index);
            }
            return str;
        }

        /// <summary>
        /// The base type accepts every value; subclasses with real ranges override this and
        /// CheckScopeWithoutCache.
        /// </summary>
        public virtual bool CheckScope(object value)
        {
            return true;
        }

        public virtual bool CheckScopeWithoutCache(object value, string dataScope)
        {
            return true;
        }

        /// <summary>
        /// 字段值改变时执行的业务程序
        /// </summary>
        [CollectionProperty]
        public List<FormBusinessService> UpdateActions { get; set; }

        /// <summary>
        /// 字段条件类型
        /// </summary>
        [SimpleProperty]
        public virtual string ConditionType { get; set; }

        /// <summary>
        /// 字段的默认条件
        /// </summary>
        [SimpleProperty]
        public virtual string DefaultCondition { get; set; }

        /// <summary>
        /// Table下的合并字段TableName用来区分不同的Table
        /// </summary>
        [SimpleProperty]
        public string Suffix { get; set; }

        /// <summary>
        /// 是否必录：0|不必录; 1|必录
        /// </summary>
        [SimpleProperty]
        public int MustInput { get; set; }

        /// <summary>
        /// 字段的扩展控制属性处理
        /// </summary>
        [SimpleProperty(ExtendUnDeser = true)]
        public string ExtCtl { get; set; }

        /// <summary>
        /// 表名相关（现在用在大字段关联的表的sysId）
        /// </summary>
        public virtual string TableName
        {
            // With no Entity, returns the stored _tableName. Otherwise it uses the entity's table,
            // adding "_" plus Suffix when Suffix is not blank: entity table T_SAL with Suffix "L"
            // gives "T_SAL_L".
            get
            {
                if (this.Entity == null)
                {
                    return _tableName;
                }
                else
                {
                    if (string.IsNullOrWhiteSpace(this.Suffix))
                    {
                        return this.Entity.TableName;
                    }
                    else
                    {
                        return this.Entity.TableName + "_" + this.Suffix;
                    }
                }
            }
            // The stored value is read back only while Entity is null.
            set
            {
                _tableName = value;
            }
        }

        /// <summary>
        /// Any nonzero MustInput counts as required, not just 1.
        /// </summary>
        public bool IsMustInput()
        {
            return this.MustInput != 0 ? true : false;
        }

        /// <summary>
        /// 列表选项卡的云表号
        /// </summary>
        [DefaultValue(1)]
        [SimpleProperty]
        public int ListTabIndex { get; set; }

        /// <summary>
        /// 快捷查询页签的云表号
        /// 0:查询设置列表字段
        /// 1:查询设置浏览表单字段
        /// 2:查询设置查询字段
        /// </summary>
        public int QkQueryTabIndex { get; set; }

        /// <summary>
        /// The display name doubles as the text form of the field in lists and debugging.
        /// </summary>
        public override string ToString()
        {
            return (string)base.Name;
        }

        /// <summary>
        /// 控件在界面上的顺序号【只有明细录入界面的控件的顺序号才有效】
        /// </summary>
        public int DisplayOrder
        {
            get;
            set;
        }

        /// <summary>
        /// 业务法人扩展控制字段
        /// </summary>
        [SimpleProperty, DefaultValue("")]
        public virtual string FunControlExt
        {
            // A null backing value is replaced with an empty string, so callers such as
            // SetFunControlExtValue can read Length without checking for null.
            get
            {
                if (funControlExt == null)
                {
                    funControlExt = string.Empty;
                }
                return funControlExt;
            }
            set
            {
                funControlExt = value;
            }
        }

        /// <summary>
        /// 扩展自定义边界内控制
        /// </summary>
        [SimpleProperty(ExtendUnDeser = true), DefaultValue("")]
        public virtual string FunControlExtendEdit
        {
            // Null is normalised to an empty string in the same way as FunControlExt.
            get
            {
                if (_funControlExtendEdit == null)
                {
                    _funControlExtendEdit = string.Empty;
                }
                return _funControlExtendEdit;
            }
            set
            {
                _funControlExtendEdit = value;
            }
        }

        /// <summary>
        /// Reads one '0' or '1' flag by enum index. An empty string or an index outside it yields
        /// false, so unset edit flags default to off.
        /// </summary>
        public bool GetFunControlExtendEditValue(BOSEnums.Enu_FunControlExtendEditIndex funControlEdit)
        {

            int position = (int)funControlEdit;

            if (StringUtils.IsEmpty(FunControlExtendEdit))
                return false;

            char[] funChars = FunControlExtendEdit.ToCharArray();
            if (position >= funChars.Length || position < 0)
                return false;


            return funChars[position] == '1';
        }
        /// <summary>
        /// 返回业务法人扩展控制数据
        /// </summary>
        /// <param name="funControl"></param>
        /// <returns></returns>
        public bool GetFunControlExtValue(BOSEnums.Enu_FunControlExtIndex funControl)
        {

            // Unlike the edit flags, an empty string or an out-of-range index yields true, so an
            // unset extension flag defaults to on.
            int position = (int)funControl;

            if (StringUtils.IsEmpty(FunControlExt))
                return true;

            char[] funChars = FunControlExt.ToCharArray();
            if (position >= funChars.Length || position < 0)
                return true;


            return funChars[position] == '1';
        }

        /// <summary>
        /// 是否设置了业务法人扩展控制数据isExistFunControlExtValue
        /// </summary>
        /// <param name="funControl"></param>
        /// <returns></returns>
        public bool IsSetFunControlExtValue(BOSEnums.Enu_FunControlExtIndex funControl)
        {

            // Reports only whether the string is long enough to hold this index; the character
            // stored there does not affect the result.
            int position = (int)funControl;

            if (StringUtils.IsEmpty(FunControlExt))
                return false;

            char[] funChars = FunControlExt.ToCharArray();
            if (position >= funChars.Length || position < 0)
                return false;
            return true;
        }
        /// <summary>
        ///  设置业务法人扩展控制数据set
        /// </summary>
        /// <param name="funControl"></param>
        public void SetFunControlExtValue(BOSEnums.Enu_FunControlExtIndex funControl, bool value)
        {
            // Pads with '1' up to the requested index so the new positions keep reading true, as
            // they did while out of range, and then writes the target flag. For example, with
            // FunControlExt "" and index 2, the string becomes "111" and then "110" when value is
            // false.
            int position = (int)funControl;
            #region 自动增加长度
            if (FunControlExt.Length < position + 1)
            {
                for (var i = FunControlExt.Length; i <= position; i++)
                {
                    FunControlExt = FunControlExt + "1";
                }
            }
            #endregion
            char[] funChars = FunControlExt.ToCharArray(0, FunControlExt.Length);
            funChars[position] = value ? '1' : '0';
            FunControlExt = string.Join("", funChars);
        }
        /// <summary>
        /// 字段是否支持批量转换是否确定
        /// </summary>
        /// <returns></returns>
        public bool IsConvertToteControl()
        {
            // With no stored flag, converting to a tote is allowed; otherwise the stored character
            // decides.
            if (!IsSetFunControlExtValue(BOSEnums.Enu_FunControlExtIndex.ConvertTote))
                return true;
            else
                return GetFunControlExtValue(BOSEnums.Enu_FunControlExtIndex.ConvertTote);
        }
        /// <summary>
        /// 功能控制。参看FUNCONTROL_XXX常量。
        /// </summary>
        [SimpleProperty]
        [DefaultValue(62591)]
        public virtual int FunControl
        {
            // Assignments go through FilterFunControl and then MustIncludeFunControl, so the
            // stored mask may differ from the value assigned.
            get
            {
                return _funControl;
            }
            set
            {
                _funControl = this.FilterFunControl(value);
                _funControl = this.MustIncludeFunControl(_funControl);
            }
        }


        /// <summary>
        /// 字段所用到的所有功能控制位
        /// </summary>
        public int EnabledFunControl
        {
            // In the base type this is 65535 with the 128 and 256 bits removed by the filter,
            // which gives 65151; subclasses that override the filter change the result.
            get
            {
                int enableControl = FilterFunControl(MAXFUNCONTROL);
                MustIncludeFunControl(0);
                return enableControl;
            }
        }

        /// <summary>
        /// 字段类型的默认控制位
        /// </summary>
        protected virtual int DefaultFunControl
        {
            // Subclasses override this to give their own type's default mask;
            // ShouldSerializeFunControl compares against it.
            get
            {
                return 62591;
            }
        }

        /// <summary>
        /// 过滤功能控制
        /// </summary>
        /// <param name="funControl">过滤前功能控制值</param>
        /// <returns>过滤后功能控制值</returns>
        protected virtual int FilterFunControl(int funControl)
        {
            // Strips the default-export-template bit (128) and the cross-report bit (256) whenever
            // they are present. For example, 511 becomes 511 - 128 - 256 = 127. Checking each bit
            // before subtracting keeps an absent bit from being subtracted.
            if ((funControl & FUNCONTROL_DEFAULT_EXPORT_FIELD_TEMPLATE) == FUNCONTROL_DEFAULT_EXPORT_FIELD_TEMPLATE)
            {
                funControl -= FUNCONTROL_DEFAULT_EXPORT_FIELD_TEMPLATE;
            }
            if ((funControl & FUNCONTROL_CROSS_REPORT) == FUNCONTROL_CROSS_REPORT)
            {
                funControl -= FUNCONTROL_CROSS_REPORT;
            }
            return funControl;
        }

        /// <summary>
        /// 过滤必须控制
        /// </summary>
        /// <param name="funControl">过滤前功能控制值</param>
        /// <returns>过滤后功能控制值</returns>
        protected virtual int MustIncludeFunControl(int funControl)
        {
            // The base type forces no bits on; subclasses override this to OR in bits that must
            // always be present.
            return funControl;
        }

        /// <summary>
        /// Follows the ShouldSerialize naming convention honoured by serializers such as Json.NET,
        /// so FunControl is written only when it differs from the type's default mask.
        /// </summary>
        private bool ShouldSerializeFunControl()
        {
            if ((this.FunControl == this.DefaultFunControl))
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// 是否为多个控件共有的字段
        /// </summary>
        /// <returns></returns>
        public bool IsMultiControl()
        {
            // This and the Is*Control methods below test one FUNCONTROL_ bit in the filtered mask
            // held by FunControl.
            return ((this.FunControl & FUNCONTROL_MULTI) == FUNCONTROL_MULTI);
        }

        /// <summary>
        /// 带字段说明的模板导出
        /// </summary>
        public bool IsExportFieldTemplateControl()
        {
            return (this.FunControl & FUNCONTROL_EXPORT_FIELD_TEMPLATE) == FUNCONTROL_EXPORT_FIELD_TEMPLATE;
        }

        public bool IsImportFieldControl()
        {
            return (this.FunControl & FUNCONTROL_IMPORT_FIELD) == FUNCONTROL_IMPORT_FIELD;
        }

        public bool IsCopyControl()
        {
            return (this.FunControl & FUNCONTROL_COPY) == FUNCONTROL_COPY;
        }

        /// <summary>
        /// 校验原值和新值是否相等
        /// </summary>
        /// <param name="oldValue"></param>
        /// <param name="newValue"></param>
        /// <returns></returns>
        public virtual bool ValueEqual(Object newValue, DynamicObject activeRow, out object oldValue)
        {
            // Reads the current value from activeRow through the registered DynamicProperty; with
            // no property registered, the old value is treated as null.
            if (this.DynamicProperty != null)
            {
                oldValue = DynamicProperty.GetValue(activeRow);
            }
            else
            {
                oldValue = null;
            }
            // Null and empty values count as equal, so replacing null with an empty value reports
            // no change.
            if (ObjectUtils.IsNullOrEmpty(newValue) && ObjectUtils.IsNullOrEmpty(oldValue))
            {
                return true;
            }
            if ((newValue != null) && (oldValue != null))
            {
                if (object.Equals(oldValue, newValue))
                {
                    return true;
                }
                else
                {
                    // When Equals fails, DynamicObject values are reduced to their "Id" entry and
                    // both sides are compared as strings. For example, old 5 and new "5" are
                    // reported equal.
                    object check_oldValue = oldValue;
                    object check_newValue = newValue;

                    if (oldValue is DynamicObject)
                        check_oldValue = ((DynamicObject)oldValue)["Id"];
                    if (newValue is DynamicObject)
                        check_newValue = ((DynamicObject)newValue)["Id"];
                    return check_oldValue.ToString().Equals(check_newValue.ToString());
                }
            }
            // Reached when exactly one side is null, such as null replaced by "x".
            return false;
        }

        /// <summary>
        /// 默认导出时带字段说明的模板导出
        /// </summary>
        public bool IsDefaultExportFieldTemplateControl()
        {
            return (this.FunControl & FUNCONTROL_DEFAULT_EXPORT_FIELD_TEMPLATE) == FUNCONTROL_DEFAULT_EXPORT_FIELD_TEMPLATE;
        }

        /// <summary>
        /// 用于创建交叉报表的普通控件
        /// </summary>
        /// <returns>true:可作为交叉报表的普通列接收者  false:不可作为交叉报表的普通列接收者</returns>
        public bool IsCrossReportControl()
        {
            return (this.FunControl & FUNCONTROL_CROSS_REPORT) == FUNCONTROL_CROSS_REPORT;
        }

        /// <summary>
        /// 支持连号新增托盘
        /// </summary>
        /// <returns>true:支持连号新增托盘  false:不支持连号新增托盘</returns>
        public bool IsSeriesNewToteControl()
        {
            return (this.FunControl & FUNCONTROL_SERIES_NEW_TOTE) == FUNCONTROL_SERIES_NEW_TOTE;
        }
        /// <summary>
        /// 判断当前类型的字段是否支持批量修改？
        /// </summary>
        /// <returns></returns>
        public bool IsBulkEditControl()
        {
            return (this.FunControl & FUNCONTROL_BULK_EDIT) == FUNCONTROL_BULK_EDIT;
        }

        /// <summary>
        /// 移除关联
        /// </summary>
        /// <param name="field"></param>
        public virtual void RemoveBindingAction(Field field)
        {
        }

        /// <summary>
        /// The base field stores a string; typed subclasses override this, and the result feeds the
        /// ORM, DTO and select-field registrations.
        /// </summary>
        public virtual Type GetPropertyType()
        {
            return typeof(System.String);
        }

        public override int BusinessServiceType
        {
            get { return 4; }
        }

        /// <summary>
        /// 解决在公式工具创建公式时，数据管理容器超长问题。减少此字段数据填充。非序列化
        /// </summary>
        [JsonIgnore]
        public Field ControlField
        {
            // The backing field is NonSerialized and the property is JsonIgnore, so the link is
            // lost after serialization and must be assigned again internally.
            get { return _controlField; }
            internal set { _controlField = value; }
        }

        /// <summary>
        /// 解决在公式工具创建公式时，数据管理容器超长问题。减少此字段数据填充。非序列化
        /// </summary>
        [JsonIgnore]
        public List<Field> ChildrenFields
        {
            get
            {
                // The list is created on first read, so callers never receive null; it is not
                // serialized.
                if (_childrenFields == null)
                {
                    _childrenFields = new List<Field>();
                }

                return _childrenFields;
            }
            internal set { _childrenFields = value; }
        }

        /// <summary>
        /// 所属实体
        /// 注：主要用于提供控件关联的表单控制类
        /// </summary>
        [JsonIgnore]
        public Entity Entity { get; set; }

        /// <summary>
        /// Set by RegisterDynamicProperty; GetFieldValue returns null and ValueEqual treats the old
        /// value as null while this is unset.
        /// </summary>
        [JsonIgnore]
        public DynamicProperty DynamicProperty { get; set; }

        /// <summary>
        /// Registers the field on the ORM type under PropertyName, using the subclass's property
        /// type, default value and attributes. When EnableSha is on, it also registers a string
        /// companion named ShaPropertyName. Only the main property is stored in DynamicProperty.
        /// </summary>
        protected internal virtual void RegisterDynamicProperty(DynamicObjectType dt)
        {
            var prop = dt.RegisterSimpleProperty(this.PropertyName, this.GetPropertyType(), this.OrmDefaultValue
                , false
                , this.GetPropertyAttribute().ToArray());

            if (this.EnableSha)
            {
                ShaDynamicProperty = dt.RegisterSimpleProperty(ShaPropertyName, typeof(string), null
                    , false
                    , this.GetShaPropertyAttribute().ToArray());
            }

            this.DynamicProperty = prop;
        }

        /// <summary>
        /// DTO properties are keyed by Key, not by PropertyName, and the hash companion is Key plus
        /// "_SHA".
        /// </summary>
        protected internal virtual void RegisterDTOProperty(DTOType dt)
        {
            dt.RegisterSimpleProperty(this.Key, this.GetPropertyType());
            if (this.EnableSha)
            {
                dt.RegisterSimpleProperty(this.Key + "_SHA", typeof(string));
            }
        }

        /// <summary>
        /// NoteTable字段转换为动态属性：目前NoteTable动态对象类型，是一个单属性类型，直接用于bulk copy数据
        /// 目前继承于Field类的子类可以直接实现这个方法，将字段转换为动态对象类型，然后至NoteTable时，可以任意的构建出Sql用以插入
        /// </summary>
        /// <param name="dt"></param>
        public virtual void RegisterNoteDynamicProperty(DynamicObjectType dt)
        {
            // Skipping keys that are already present lets several fields share one note type
            // without registering a property twice.
            if (dt.Properties.Contains(Key))
            {
                return;
            }
            dt.RegisterSimpleProperty(Key, typeof(string), null, false, new SimplePropertyAttribute { Alias = Key});
        }

        /// <summary>
        /// The key comparison ignores case, so "FNote" and "FNOTE" produce a single selector item.
        /// </summary>
        public virtual void AddNoteSelectedItem(List<SelectorItemInfo> selectedItems)
        {
            if (!selectedItems.Exists(p => p.Key.Equals(Key, StringComparison.OrdinalIgnoreCase)))
            {
                selectedItems.Add(new SelectorItemInfo(Key));
            }
        }

        /// <summary>
        /// Subclasses supply a non-null default for value types; the base field registers a null
        /// default.
        /// </summary>
        protected virtual object OrmDefaultValue
        {
            get
            {
                return null;
            }
        }

        /// <summary>
        /// Returning null means no PropertyConverterAttribute is added in GetPropertyAttribute.
        /// </summary>
        protected virtual Type GetPropertyConverterType()
        {
            return null;
        }

        /// <summary>
        /// 是否字段加密
        /// </summary>
        public bool FieldEncrty
        {
            get;
            set;
        }

        /// <summary>
        /// Virtual, so subclasses can force encryption on or off regardless of the stored flag;
        /// GetPropertyAttribute reads through this method.
        /// </summary>
        public virtual bool GetFieldEncrty()
        {
            return FieldEncrty;
        }

        /// <summary>
        /// 字段加密类型
        /// </summary>
        public int FieldEncryptionType
        {
            get;
            set;
        }


        /// <summary>
        /// 获取字段加密类型
        /// </summary>
        /// <returns></returns>
        public virtual int GetFieldEncryptionType()
        {
            // Read by GetPropertyAttribute through this virtual method, so subclass overrides
            // reach the ORM attribute.
            return FieldEncryptionType;
        }

        /// <summary>
        /// Passed only into the SimplePropertyAttribute built by GetPropertyAttribute.
        /// </summary>
        public string SecretKey { get; set; }

        /// <summary>
        /// Adds a companion "_SHA" property in RegisterDynamicProperty and RegisterDTOProperty.
        /// </summary>
        public bool EnableSha { get; set; }

        /// <summary>
        /// Derived column name for the hash companion: FieldName "FNAME" gives "FNAME_SHA", and no
        /// FieldName gives an empty string.
        /// </summary>
        public string ShaFieldName
        {
            get
            {
                if (string.IsNullOrEmpty(FieldName))
                {
                    return string.Empty;
                }
                return string.Format("{0}_SHA", FieldName);
            }
        }

        public string ShaPropertyName
        {
            // Derived in the same way from PropertyName; RegisterDynamicProperty uses it as the
            // companion property name.
            get
            {
                if (string.IsNullOrEmpty(PropertyName))
                {
                    return string.Empty;
                }
                return string.Format("{0}_SHA", PropertyName);
            }
        }

        /// <summary>
        /// 云平台可配置标识
        /// </summary>
        /// <value>The CVP provider identifier.</value>
        public string CvpProviderId
        {
            // Copied into the ORM attribute by GetPropertyAttribute.
            get;
            set;
        }

        /// <summary>
        /// With no FieldName, the property gets DbIgnoreAttribute and is not stored. Otherwise the
        /// attribute carries the column alias, the Suffix table group, the encryption settings and
        /// the provider id. A converter attribute is appended only when GetPropertyConverterType
        /// returns a type.
        /// </summary>
        internal virtual List<Attribute> GetPropertyAttribute()
        {
            var attrs = new List<Attribute>();
            if (string.IsNullOrEmpty(FieldName))
            {
                attrs.Add(new DbIgnoreAttribute());
            }
            else
            {
                attrs.Add(new SimplePropertyAttribute
                {
                    Alias = FieldName,
                    TableGroup = Suffix,
                    Encrypt = GetFieldEncrty(),
                    FieldEncryptionType = GetFieldEncryptionType(),
                    SecretKey = SecretKey,
                    CvpProviderId = CvpProviderId,
                });
            }
            var converterType = GetPropertyConverterType();
            if (converterType != null)
            {
                attrs.Add(new PropertyConverterAttribute(converterType));
            }
            return attrs;
        }

        /// <summary>
        /// Follows the same rule as the main attributes: DbIgnore without a FieldName, otherwise an
        /// alias to ShaFieldName.
        /// </summary>
        private List<Attribute> GetShaPropertyAttribute()
        {
            var attrs = new List<Attribute>();
            if (string.IsNullOrEmpty(FieldName))
            {
                attrs.Add(new DbIgnoreAttribute());
            }
            else
            {
                attrs.Add(new SimplePropertyAttribute
                {
                    Alias = ShaFieldName
                });
            }
            return attrs;
        }

        /// <summary>
        /// Returns an empty list when FieldName is empty or entityTable is null. Otherwise it
        /// returns one select field whose full name is the table alias plus the upper-cased column,
        /// so alias "t0" and column "fname" give "t0.FNAME".
        /// </summary>
        internal virtual List<SelectField> GetSelectFields(QueryInfo queryInfo, EntityTable entityTable)
        {
            var list = new List<SelectField>();
            if (!string.IsNullOrEmpty(FieldName))
            {
                if (entityTable != null)
                {
                    var selectField = new SelectField()
                    {
                        EntityTable = entityTable,
                        Caption = Name,
                        FieldName = Key.ToUpperInvariant(),
                        FullFieldName = entityTable.TableNameAs + "." + FieldName.ToUpperInvariant(),
                        FieldType = (SqlStorageType)FieldType,
                        PropertyType = GetPropertyType(),
                        Key = this.Key,
                        Visible = Enu_SelectFieldVisble.All,
                        DatabaseType = this.DatabaseType,
                    };
                    list.Add(selectField);
                }
            }
            return list;
        }


        /// <summary>
        /// Produces at most one validator: a required-input check when MustInput is nonzero. That
        /// path reads Entity.Key, so Entity must be assigned for required fields.
        /// </summary>
        public virtual List<AbstractValidator> GetValidators()
        {
            List<AbstractValidator> validators = new List<AbstractValidator>();
            //必输性校验
            if (this.IsMustInput())
            {
                RequiredValidation rv = new RequiredValidation();
                rv.EntityKey = this.Entity.Key;
                rv.FieldKey = this.Key;
                rv.DisplayToFieldKey = new LocaleValue(this.Key);
                AbstractValidator av = rv.CreateValidator();
                av.EntityKey = this.Entity.Key;
                validators.Add(av);
            }
            return validators;
        }

        /// <summary>
        /// Returns null both for a missing entity and for an unregistered property, so callers
        /// cannot tell "no value" from "not bound".
        /// </summary>
        public virtual object GetFieldValue(DynamicObject dataEntity)
        {
            if (dataEntity == null)
            {
                return null;
            }
            if (this.DynamicProperty == null)
            {
                return null;
            }
            return DynamicProperty.GetValue(dataEntity);
        }

        /// <summary>
        /// Writes straight through DynamicProperty, so RegisterDynamicProperty must have run first;
        /// the model argument is not used by the base type.
        /// </summary>
        internal virtual void SetFieldValue(IDynamicFormModel model, DynamicObject activeRow, object value)
        {
            DynamicProperty.SetValue(activeRow, value);
        }

        /// <summary>
        /// 得到字段最大长度的描述
        /// </summary>
        /// <returns></returns>
        public virtual string GetFieldLengthDescription()
        {
            // The base type has no length limit to describe; sized subclasses override this.
            return "";
        }

        /// <summary>
        /// Builds one column definition fragment with a leading space, such as " FNUMBER
        /// VARCHAR(80) DEFAULT('') NOT NULL", for use in a table statement. Returns an empty string
        /// when no FieldName is set.
        /// </summary>
        public virtual string ToDbStatement()
        {
            string sqlstr = String.Empty;
            if (StringUtils.IsEmpty(FieldName))
                return sqlstr;
            // Lookup fields take their column type from the target object's primary-key type
            // rather than from FieldType. If no lookup object is set, the result stays empty.
            if (this is ILookUpField)
            {
                var lookField = (ILookUpField)this;
                if (lookField.LookUpObject != null)
                {
                    switch (lookField.LookUpObject.PkFieldType)
                    {
                        case EnumPkFieldType.INT:
                            sqlstr = string.Format(" {0} int DEFAULT(0) NOT NULL", FieldName);
                            break;
                        case EnumPkFieldType.STRING:
                            // String keys use a fixed width of 36.
                            sqlstr = string.Format(" {0} VARCHAR({1}) DEFAULT('') NOT NULL", FieldName, 36);
                            break;
                        case EnumPkFieldType.LONG:
                            sqlstr = string.Format(" {0} BIGINT DEFAULT(0) NOT NULL", FieldName);
                            break;
                        default:
                            sqlstr = string.Format(" {0} BIGINT DEFAULT(0) NOT NULL", FieldName);
                            break;
                    }
                }
                return sqlstr;
            }

            switch (FieldType)
            {
                case (int)SqlStorageType.SqlBinary:
                    sqlstr = string.Format(" {0} BLOB NULL", FieldName);
                    break;
                case (int)SqlStorageType.SqlNText:
                    sqlstr = string.Format(" {0} NCLOB NULL", FieldName);
                    break;
                case (int)SqlStorageType.SqlUniqueIdentify:
                    sqlstr = string.Format(" {0} uniqueidentifier DEFAULT(NewID()) NOT NULL", FieldName);
                    break;
                case (int)SqlStorageType.SqlDatetime:
                    sqlstr = string.Format(" {0} DATETIME NULL", FieldName);
                    break;
                case (int)SqlStorageType.SqlInt:
                    sqlstr = string.Format(" {0} INT DEFAULT(0) NOT NULL", FieldName);
                    break;
                case (int)SqlStorageType.SqlBigInt:
                    sqlstr = string.Format(" {0} BIGINT DEFAULT(0) NOT NULL", FieldName);
                    break;
                case (int)SqlStorageType.SqlChar:
                    {
                        // Editlen is read by property name, so any subclass that exposes it sets
                        // the width. The value is unboxed as an int, and a missing value falls
                        // back to CHAR(1).
                        var editlen = PropertyUtil.GetPropertyValue(this, "Editlen");
                        if (editlen != null)
                        {
                            sqlstr = string.Format(" {0} CHAR({1}) DEFAULT('') NOT NULL", FieldName, (int)editlen);
                        }
                        else
                        {
                            sqlstr = string.Format(" {0} CHAR(1) DEFAULT('') NOT NULL", FieldName);
                        }
                        break;
                    }
                case (int)SqlStorageType.SqlDecimal:
                    sqlstr = string.Format(" {0} DECIMAL(23,10) DEFAULT(0) NOT NULL", FieldName);
                    break;
                case (int)SqlStorageType.SqlVarchar:
                    {
                        // Uses the same Editlen lookup; with no length the column defaults to
                        // VARCHAR(50).
                        var editlen = PropertyUtil.GetPropertyValue(this, "Editlen");
                        if (editlen != null)
                        {
                            sqlstr = string.Format(" {0} VARCHAR({1}) DEFAULT('') NOT NULL", FieldName, (int)editlen);
                        }
                        else
                        {
                            sqlstr = string.Format(" {0} VARCHAR(50) DEFAULT('') NOT NULL", FieldName);
                        }
                        break;
                    }
                case (int)SqlStorageType.SqlNVarchar:
                    {
                        var editlen = PropertyUtil.GetPropertyValue(this, "Editlen");
                        // Only this branch also requires Editlen to be positive before using it;
                        // zero or negative falls back to NVARCHAR(50).
                        if (editlen != null && (int)editlen > 0)
                        {
                            var le = (int)editlen;
                            sqlstr = string.Format(" {0} NVARCHAR({1}) DEFAULT('') NOT NULL", FieldName, le);
                        }
                        else
                        {
                            sqlstr = string.Format(" {0} NVARCHAR(50) DEFAULT('') NOT NULL", FieldName);
                        }
                        break;
                    }
                default:
                    // Any unmapped storage type becomes NVARCHAR(50).
                    sqlstr = string.Format(" {0} NVARCHAR(50) DEFAULT('') NOT NULL", FieldName);
                    break;
            }

            return sqlstr;
        }
        #region 麦哥相关
        /// <summary>
        /// 麦哥方案
        /// </summary>
        public CvpMkSchemeMeta CvpMkScheme
        {
            get
            {
                return this._cvpMkScheme;
            }
            set
            {
                this._cvpMkScheme = value;
            }
        }

        /// <summary>
        /// 麦哥方案ID
        /// </summary>
        public string CvpMkTypeId
        {
            // Null when no scheme is attached; otherwise the scheme's MkType.
            get
            {
                if (this._cvpMkScheme == null)
                {
                    return null;
                }
                return this._cvpMkScheme.MkType;
            }
        }

        /// <summary>
        /// 是否需要麦哥
        /// </summary>
        /// <param name="showType">麦哥显示类型:IsMkForm,IsMkExport,IsMkPrint,IsMkWebApi</param>
        /// <returns></returns>
		public bool IsNeedMk(CvpMkShowType showType = CvpMkShowType.IsMkForm)
        {
            // Requires both the global configuration switch and an attached scheme. The form view
            // accepts "1" or "2", while export, print and web API accept only "1"; any other show
            // type yields false.
            if (!KDConfiguration.Current.IsEnableCvpMk || this._cvpMkScheme == null)
            {
                return false;
            }
            switch (showType)
            {
                case CvpMkShowType.IsMkForm:
                    return _cvpMkScheme.MkForm == "1" || _cvpMkScheme.MkForm == "2";
                case CvpMkShowType.IsMkExport:
                    return _cvpMkScheme.MkExport == "1";
                case CvpMkShowType.IsMkPrint:
                    return _cvpMkScheme.MkPrint == "1";
                case CvpMkShowType.IsMkWebApi:
                    return _cvpMkScheme.MkWebAPI == "1";
                default:
                    return false;
            }
        }
		#endregion

        /// <summary>
        /// Returns null when there is no active row. Sub-head entities are wrapped from the row's
        /// parent object, and all others from the row itself. The table looked up by EntityKey is
        /// passed on as found.
        /// </summary>
        protected BOSDynamicRow GetDynamicRow(IDynamicFormModel model, DynamicObject activeRow)
        {
            if (activeRow == null)
            {
                return null;
            }
            BOSTable bosTable;
            model.BillBusinessInfo.TryGetBOSTableByKey(this.EntityKey, out bosTable);
            if (this.Entity is SubHeadEntity)
            {
                return new BOSDynamicRow((DynamicObject)activeRow.Parent, bosTable, model);
            }
            return new BOSDynamicRow(activeRow, bosTable, model);
        }
		/// <summary>
		/// 检查字段的属性是否可以更新成新值
		/// </summary>
		/// <param name="metadata">当前的元数据</param>
		/// <param name="currentLocaleId">当前本地语言，翻译了中文之后会产生一个方案，该方案会有语言配置</param>
		/// <param name="propertys">当前的元数据的字段的所有属性定义（所有的不一定重新赋值，类变了）</param>
		/// <param name="isv">被检查的字段对象本身的属性值，可以</param>
		/// <returns>检查结果</returns>
		public override PropertyCheckResult Check(AbstractBusinessMetadata metadata, int currentLocaleId, List<ElementProperty> propertys, ISV isv)
		{
			// Runs the base checks first, then the entity, column-name and property-name checks,
			// each of which appends to the same result.
			var checkResult = base.Check(metadata, currentLocaleId, propertys, isv);
			this.CheckEntity(metadata, propertys, checkResult);
			this.CheckFieldName(metadata, propertys, checkResult);
			this.CheckPropertyName(metadata, propertys, checkResult);
			return checkResult;
		}

		/// <summary>
		/// 检查字段设置的实体是否正确
		/// </summary>
		/// <param name="metadata">数据的</param>
		/// <param name="propertys"></param>
		/// <param name="checkResult"></param>
		private void CheckEntity(AbstractBusinessMetadata metadata,
			List<ElementProperty> propertys, PropertyCheckResult checkResult)
		{
			// Each check runs only when the designer's property list defines the rule key. A blank
			// value then adds a warning rather than an error, so saving is not blocked.
			string ruleKey = "EntityKey";
			ElementProperty rule = null;
			if (!this.TryGetPropertyDefine(propertys, ruleKey, out rule))
			{
				//没有检查的设置属性
				return;
			}

			if (string.IsNullOrWhiteSpace(this.EntityKey))
			{
				string checkMessage = ResManager.LoadKDString("字段必须设置其所在的实体", "002024030022823", SubSystemType.BOS, new object[0]);
				checkResult.Add(checkMessage,
					metadata.Id, metadata.Name.ToString(), this.Key, this.Name.ToString(),
					ruleKey, rule.Name.ToString(), PropertyCheckResultRow.CheckResultType.Warning);
			}
		}

		/// <summary>
		/// 检查字段名
		/// </summary>
		/// <param name="metadata">数据的</param>
		/// <param name="propertys"></param>
		/// <param name="checkResult"></param>
		private void CheckFieldName(AbstractBusinessMetadata metadata,
			List<ElementProperty> propertys, PropertyCheckResult checkResult)
		{
			// A blank FieldName is reported because the field will not be stored; this matches the
			// DbIgnoreAttribute path in GetPropertyAttribute.
			string ruleKey = "FieldName";
			ElementProperty rule = null;
			if (!this.TryGetPropertyDefine(propertys, ruleKey, out rule))
			{
				//没有检查的设置属性
				return;
			}

			if (string.IsNullOrWhiteSpace(this.FieldName))
			{
				string checkMessage = ResManager.LoadKDString("字段未配置字段名，将不会把数据存储到数据库", "002024030022824", SubSystemType.BOS, new object[0]);
				checkResult.Add(checkMessage,
					metadata.Id, metadata.Name.ToString(), this.Key, this.Name.ToString(),
					ruleKey, rule.Name.ToString(), PropertyCheckResultRow.CheckResultType.Warning);
			}
		}

		/// <summary>
		/// 检查绑定实体属性
		/// </summary>
		/// <param name="metadata">数据的</param>
		/// <param name="propertys"></param>
		/// <param name="checkResult"></param>
		private void CheckPropertyName(AbstractBusinessMetadata metadata,
			List<ElementProperty> propertys, PropertyCheckResult checkResult)
		{
			// A blank PropertyName is reported because the field will not bind data;
			// RegisterDynamicProperty registers under this name.
			string ruleKey = "PropertyName";
			ElementProperty rule = null;
			if (!this.TryGetPropertyDefine(propertys, ruleKey, out rule))
			{
				//没有检查的设置属性
				return;
			}

			if (string.IsNullOrWhiteSpace(this.PropertyName))
			{
				string checkMessage = ResManager.LoadKDString("字段未配置绑定实体属性，将无法绑定数据", "002024030022825", SubSystemType.BOS, new object[0]);
				checkResult.Add(checkMessage,
					metadata.Id, metadata.Name.ToString(), this.Key, this.Name.ToString(),
					ruleKey, rule.Name.ToString(), PropertyCheckResultRow.CheckResultType.Warning);
			}
		}
	}
}
