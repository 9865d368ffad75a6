/*
 * Describes how bill fields map onto inventory table columns and how a bill operation decides
 * whether, and in which direction, on-hand stock changes. The FieldDescription subclasses hold one
 * column name plus a value. They turn that value into a SqlParam, or into a literal and an
 * equality filter for the KSQL, MSSQL or Oracle dialect. FieldValueReader finds which row of a
 * loaded bill (current row, head, first sub-head row or an ancestor entry) owns a field, and
 * caches that row per entity until the next SetRowData call, which must come before Id,
 * GetFieldValue or SetFieldValue. The OperationController subclasses answer, per operation and
 * bill status, whether stock is updated, give a +1, -1 or 0 quantity factor, and fill flag rows.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Text;
using Kingdee.BOS;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.Util;

namespace IxbeNo.SCM.App.Core.AppBusinessService.UpdateStock
{
    /// <summary>
    /// 单据更新现存量
    /// </summary>
    internal abstract class FieldDescription
    {
        /// <summary>
        /// Picks the literal syntax in ValueToSqlString; in the string and date subclasses KSQL
        /// shares the default branch, so an unlisted value is rendered as KSQL.
        /// </summary>
        internal enum SQLDriverType
        {
            KSQL,
            MSSQL,
            Oracle
        }
        /// <summary>
        /// T_IM_PHYSICALINVENTORY的字段名称
        /// </summary>
        public string InventoryFieldName { get; set; }

        /// <summary>
        /// 单据字段对象
        /// </summary>
        public Field BillField { get; set; }

        /// <summary>
        /// 流水账库存字段的默认值
        /// </summary>
        public virtual object FieldValue { get; set; }

        /// <summary>
        /// 参数对象的DbType
        /// </summary>
        public DbType DBType { get; protected set; }

        /// <summary>
        /// 流水账库存字段对应的SQLParam中的ParamName
        /// </summary>
        public string SQLParamName
        {
            // The parameter name is the column name with an @ prefix, e.g. a column FStockId gives
            // @FStockId, so the column name must be a valid parameter identifier.
            get { return string.Format("@{0}", this.InventoryFieldName); }
        }

        /// <summary>
        /// 抽象构造函数
        /// </summary>
        /// <param name="inventoryFieldName">库存字段名称</param>
        /// <param name="dbtype">参数对象的DbType</param>
        /// <param name="defaultvalue">默认值</param>
        public FieldDescription(string inventoryFieldName, DbType dbtype, object defaultvalue)
        {
            // FieldValue is virtual, so in DateFieldDescription this assignment already runs the
            // derived setter: a MinValue default is stored as null and a default that is not a
            // DateTime throws InvalidCastException.
            this.InventoryFieldName = inventoryFieldName;
            this.DBType = dbtype;
            this.FieldValue = defaultvalue;
        }

        /// <summary>
        /// 创建库存字段对应的SqlParameter
        /// </summary>
        /// <returns></returns>
        public SqlParam BuildSqlParam()
        {
            // Uses FieldValue as it is at the time of the call, so the value must be set before
            // the parameter is built.
            return new SqlParam(this.SQLParamName, this.DBType, this.FieldValue);
        }

        /// <summary>
        ///  根据库存字段的值把库存字段转换成为SQL中的值
        /// </summary>
        /// <param name="sqldrivertype"></param>
        /// <returns></returns>
        public abstract string ValueToSqlString(SQLDriverType sqldrivertype);

        /// <summary>
        ///  构造行值过滤条件
        /// </summary>
        /// <param name="sqldrivertype"></param>
        /// <param name="sb"></param>
        /// <param name="ANDKey"></param>
        public virtual void BuildFieldFilter(SQLDriverType sqldrivertype, StringBuilder sb, string ANDKey)
        {
            //ANDKey为空值 或者  AND

            //Condation = ANDKey + Condation
            sb.AppendFormat(
                            "{0} {1} = {2} ",
                            ANDKey,
                            this.InventoryFieldName,
                            this.ValueToSqlString(sqldrivertype)
                           );
        }
    }

    /// <summary>
    /// 浮点类型的现存字段
    /// </summary>
    internal class DecimalFieldDescription : FieldDescription
    {
        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="inventoryFieldName"></param>
        /// <param name="dbtype"></param>
        /// <param name="defaultvalue"></param>
        public DecimalFieldDescription(string inventoryFieldName, DbType dbtype, object defaultvalue)
            : base(inventoryFieldName, dbtype, defaultvalue)
        {
        }

        /// <summary>
        /// 把此值转换为SQL字符串
        /// </summary>
        /// <param name="sqldrivertype"></param>
        /// <returns></returns>
        public override string ValueToSqlString(SQLDriverType sqldrivertype)
        {
            // A null value renders as the literal 0, so a filter on an empty numeric column
            // compares with zero rather than with NULL.
            string retVal = null;
            object obj = this.FieldValue;
            if (null != obj)
            {
                retVal = obj.ToString();
            }
            else
            {
                retVal = "0";
            }
            return retVal;
        }

        /// <summary>
        /// 返回一个浮点值
        /// </summary>
        /// <param name="sqldrivertype"></param>
        /// <returns></returns>
        public decimal GetDecimalValue(SQLDriverType sqldrivertype)
        {
            // Returns zero for null; otherwise this is an unboxing cast, so the stored object must
            // be a boxed decimal, and a boxed int or double throws InvalidCastException.
            if (null == this.FieldValue)
            {
                return 0.0M;
            }
            return (decimal)this.FieldValue;
        }
    }

    /// <summary>
    /// 基础资料
    /// </summary>
    internal class BaseDataFieldDescription : FieldDescription
    {
        /// <summary>
        /// When true, FieldValue is expected to be a DynamicObject, and its id property is read
        /// instead of the value itself.
        /// </summary>
        public bool IsDynamicValue { get; set; }
        /// <summary>
        /// Fallback id used by both readers when the resolved id comes out as zero.
        /// </summary>
        public long RefIdValue { get; set; }
        /// <summary>
        /// Cached property used to read the id out of a DynamicObject value; set by the BillField
        /// setter for RelatedFlexGroupField, otherwise resolved lazily on first read.
        /// </summary>
        private DynamicProperty pty;

        /// <summary>
        /// Declared with new, so this setter only runs when assigned through a
        /// BaseDataFieldDescription reference; an assignment through a FieldDescription reference
        /// leaves pty unset.
        /// </summary>
        public new Field BillField {
            get {
                return base.BillField;
            } set {
                base.BillField = value;
                // For a RelatedFlexGroupField the Id property of the referenced form's object type
                // is cached up front.
                if (value is RelatedFlexGroupField) {
                    pty = ((RelatedFlexGroupField)value).RefFormDynamicObjectType.Properties["Id"];
                }
            }
        }
        public BaseDataFieldDescription(string inventoryFieldName, DbType dbtype, object defaultvalue)
            : base(inventoryFieldName, dbtype, defaultvalue)
        {
        }

        /// <summary>
        /// Produces the id as plain, unquoted text, so the column is compared as a number in the
        /// filter.
        /// </summary>
        public override string ValueToSqlString(SQLDriverType sqldrivertype)
        {
            string retVal = null;
            object obj = null;
            // A dynamic value is cast to DynamicObject without a check; any other object type
            // throws InvalidCastException here.
            if (this.IsDynamicValue && this.FieldValue != null)
            {
                DynamicObject dyObj = (DynamicObject)(this.FieldValue);
                // The property is resolved when nothing is cached yet, and for an ItemClassField
                // it is resolved again on every call from the current value's own type.
                if (pty == null || BillField is ItemClassField) {
                    // The master id property is preferred over Id when the object's type defines
                    // it.
                    if (dyObj.DynamicObjectType.Properties.ContainsKey(FormConst.MASTER_ID)) {
                        pty = dyObj.DynamicObjectType.Properties[FormConst.MASTER_ID];
                    } else {
                        pty = dyObj.DynamicObjectType.Properties["Id"];
                    }
                }
                obj = pty.GetValue(dyObj);
                
            }
            else
            {
                // A non-dynamic value, such as a plain id, is rendered as it stands.
                obj = this.FieldValue;
            }
            if (null != obj)
            {
                retVal = obj.ToString();
            }
            else
            {
                retVal = "0";
            }
            // Zero falls back to RefIdValue: with a null value or an id of 0 and RefIdValue 1001
            // the result is "1001"; with RefIdValue 0 it stays "0".
            if (retVal == "0" && RefIdValue != 0) {
                retVal = RefIdValue.ToString();
            }
            return retVal;
        }


        /// <summary>
        /// Resolves the id the same way as ValueToSqlString, but only from a dynamic value: when
        /// IsDynamicValue is false, FieldValue is ignored and the result is RefIdValue, or 0.
        /// </summary>
        public long GetItemId(SQLDriverType sqldrivertype)
        {
            long retVal = 0;
            if (this.IsDynamicValue && this.FieldValue != null)
            {
                DynamicObject dyObj = (DynamicObject)(this.FieldValue);
                if (pty == null || BillField is ItemClassField)
                {
                    if (dyObj.DynamicObjectType.Properties.ContainsKey(FormConst.MASTER_ID))
                    {
                        pty = dyObj.DynamicObjectType.Properties[FormConst.MASTER_ID];
                    }
                    else
                    {
                        pty = dyObj.DynamicObjectType.Properties["Id"];
                    }
                }
                // Reads the id through the typed GetValue<long> of the resolved property.
                retVal = pty.GetValue<long>(dyObj);

            }
            if (retVal == 0 && RefIdValue != 0)
            {
                retVal = RefIdValue;
            }
            return retVal;
        }
    }

    /// <summary>
    /// 文本类型的现存量字段
    /// </summary>
    internal class StringFieldDescription : FieldDescription
    {
        /// <summary>
        /// 构造
        /// </summary>
        /// <param name="inventoryFieldName"></param>
        /// <param name="dbtype"></param>
        /// <param name="defaultvalue"></param>
        public StringFieldDescription(string inventoryFieldName, DbType dbtype, object defaultvalue)
            : base(inventoryFieldName, dbtype, defaultvalue)
        {
        }

        /// <summary>
        /// 把此值转换为SQL字符串
        /// </summary>
        /// <param name="sqldrivertype"></param>
        /// <returns></returns>
        public override string ValueToSqlString(SQLDriverType sqldrivertype)
        {
            string retVal = null;
            object obj = this.FieldValue;
            // Null, empty and whitespace-only values are all treated as empty.
            if ((null != obj) && (!string.IsNullOrWhiteSpace(obj.ToString())))
            {
                // Embedded single quotes are doubled so the literal stays closed, e.g. ab'c
                // becomes 'ab''c'.
                retVal = string.Format("'{0}'", obj.ToString().Replace("'", "''"));
            }
            else
            {
                // Oracle treats an empty string literal as NULL, under which the = filter would
                // match nothing, so a single space is emitted there instead.
                switch (sqldrivertype)
                {
                    case SQLDriverType.Oracle:
                        retVal = "' '";
                        break;
                    case SQLDriverType.KSQL:
                    case SQLDriverType.MSSQL:
                    default:
                        retVal = "''";
                        break;
                }
            }
            return retVal;
        }
    }

    /// <summary>
    /// 时间类型的现存量字段
    /// </summary>
    internal class DateFieldDescription : FieldDescription
    {
        /// <summary>
        /// 日期值，只有大于最小日期时才赋值
        /// </summary>
        public override object FieldValue
        {
            // Returns whatever the setter kept: a DateTime later than MinValue, or null.
            get
            {
                return base.FieldValue;
            }
            set
            {
                // Starts from null so that a null input or DateTime.MinValue both leave the value
                // empty.
                base.FieldValue = null;
                if (null != value)
                {
                    // The input must be a DateTime; any other type throws InvalidCastException.
                    DateTime dt = (DateTime)value;
                    if (dt > DateTime.MinValue)
                    {
                        base.FieldValue = dt;
                    }
                }
            }
        }

        /// <summary>
        /// 构造
        /// </summary>
        /// <param name="inventoryFieldName"></param>
        /// <param name="dbtype"></param>
        /// <param name="defaultvalue"></param>
        public DateFieldDescription(string inventoryFieldName, DbType dbtype, object defaultvalue)
            : base(inventoryFieldName, dbtype, defaultvalue)
        {
        }

        /// <summary>
        /// Each dialect receives only the date part; the time of day is dropped and midnight is
        /// written where the dialect needs a time.
        /// </summary>
        public override string ValueToSqlString(SQLDriverType sqldrivertype)
        {
            string retVal = null;
            object obj = this.FieldValue;
            if (null != obj)
            {
                switch (sqldrivertype)
                {
                    case SQLDriverType.MSSQL:
                        // MSSQL receives a quoted yyyy-MM-dd string and relies on the server
                        // converting it.
                        retVal = string.Format("'{0}'", ((DateTime)obj).ToString("yyyy-MM-dd"));
                        break;
                    case SQLDriverType.Oracle:
                        // Oracle needs an explicit TO_DATE with a matching mask, which here is
                        // year-month-day with a midnight time.
                        retVal = string.Format("TO_DATE('{0} 00:00:00','yyyy-mm-dd hh24:mi:ss')", ((DateTime)obj).ToString("yyyy-MM-dd"));
                        break;
                    case SQLDriverType.KSQL:
                    default:
                        // The doubled braces in the format produce literal braces, giving the
                        // ODBC-style timestamp escape used for KSQL.
                        retVal = string.Format("{{ts'{0} 00:00:00'}}", ((DateTime)obj).ToString("yyyy-MM-dd"));
                        break;
                }
            }
            else
            {
                // An empty date renders as the keyword null, which the BuildFieldFilter override
                // below keeps out of an = comparison.
                retVal = "null";
            }
            return retVal;
        }

        /// <summary>
        ///  构造行值过滤条件
        /// </summary>
        /// <param name="sqldrivertype"></param>
        /// <param name="sb"></param>
        /// <param name="ANDKey"></param>
        public override void BuildFieldFilter(SQLDriverType sqldrivertype, StringBuilder sb, string ANDKey)
        {
            // A comparison with = NULL never matches in SQL, so an empty date becomes an IS NULL
            // test; any other value goes through the base equality filter.
            if (null == this.FieldValue)
            {
                //ANDKey为空值 或者  AND
                //Condation = ANDKey + Condation
                sb.AppendFormat(
                                "{0} {1} IS NULL ",
                                ANDKey,
                                this.InventoryFieldName
                               );
            }
            else
            {
                base.BuildFieldFilter(sqldrivertype, sb, ANDKey);
            }
        }
    }

    /// <summary>
    /// 现存量字段的Reader
    /// </summary>
    internal class FieldValueReader
    {
        /// <summary>
        /// Used only for storage in the constructor; the lookups below do not read it.
        /// </summary>
        private BusinessInfo _businessInfo;
        /// <summary>
        /// The entity whose rows are passed to SetRowData; fields of this entity resolve straight
        /// to the current row.
        /// </summary>
        private Entity _entity;
        /// <summary>
        /// The current row set by SetRowData; all lookups walk from here.
        /// </summary>
        private DynamicObject _rowData;
        /// <summary>
        /// Per-row cache from entity to its resolved row; null results are stored as well but are
        /// recomputed, since a null hit counts as a miss.
        /// </summary>
        private Dictionary<Entity, DynamicObject> _entityRowData;

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="info">BusinessInfo</param>
        /// <param name="entity">
        /// 分录或者主表
        /// 如果是分录则每一行的分录肯定来自于一个单据行,因为字段设置在分录栏目上
        /// 如果是表头则每一行表头数据可能来自多个分录行(分录可能2行,文本字段对应了分录的文本栏目)
        /// 所以要判断文本字段来自哪个分录行,先取得第一行数据的字典
        /// <I><B><U>编码字段是文本类型的在分录中可以重复输入，更新现存量时可能会出错</U></B></I>
        /// 取 dataRow 中 entity 对应的集合， 然后要和editFlagRows 中的相关entity的集合对比条数，条数相等再deep clone 就是entity 的那一行指定的对象
        /// </param>
        public FieldValueReader(BusinessInfo info, Entity entity)
        {
            // Creates no cache; SetRowData must be called before any lookup, or the dictionary
            // access throws NullReferenceException.
            this._businessInfo = info;
            this._entity = entity;
        }

        /// <summary>
        /// 读行数据(存放了一组事务行记录)
        /// </summary>
        /// <param name="rowData"></param>
        public void SetRowData(DynamicObject rowData)
        {
            // A fresh dictionary per row keeps rows resolved for the previous row from leaking
            // into this one.
            this._rowData = rowData;
            this._entityRowData = new Dictionary<Entity, DynamicObject>();
        }

        /// <summary>
        /// Id
        /// </summary>
        public long Id
        {
            get
            {
                // Takes the current row's primary key through its type metadata and converts it to
                // long.
                return Convert.ToInt64(this._rowData.DynamicObjectType.PrimaryKey.GetValue(this._rowData));
            }
        }

        /// <summary>
        /// 获取字段值
        /// </summary>
        /// <param name="field"></param>
        /// <returns></returns>
        public object GetFieldValue(Field field)
        {
            // A null field or a field whose owning row cannot be found both read as null, which
            // callers cannot tell apart from a stored null.
            if (null == field)
            {
                return null;
            }
            DynamicObject fieldEntityRowData = this.FindFieldEntityRowData(field);
            if (null == fieldEntityRowData)
            {
                return null;
            }
            return field.DynamicProperty.GetValue(fieldEntityRowData);
        }

        /// <summary>
        /// 设置字段值
        /// </summary>
        /// <param name="field"></param>
        /// <param name="value"></param>
        public bool SetFieldValue(Field field, object value)
        {
            // Returns false and writes nothing when the owning row is not found; true after the
            // value is set on that row.
            DynamicObject fieldEntityRowData = this.FindFieldEntityRowData(field);
            if (null == fieldEntityRowData)
            {
                return false;
            }
            field.DynamicProperty.SetValue(fieldEntityRowData, value);
            return true;
        }

        /// <summary>
        /// 查找字段的分录所代表的行，如果没有返回null
        /// </summary>
        /// <param name="field"></param>
        /// <returns></returns>
        private DynamicObject FindFieldEntityRowData(Field field)
        {
            // A cached non-null row is returned at once; only the first lookup per entity walks
            // the object tree.
            DynamicObject retVal = null;
            this._entityRowData.TryGetValue(field.Entity, out retVal);
            if (null != retVal)
            {
                return retVal;
            }

            //字段所在的Entity是当前的Entity返回Entity的行数据，Entity应该就是 HeadEntity或者SubHeadEntity
            if (StringUtils.EqualsIgnoreCase(field.Entity.Key, this._entity.Key))
            {
                this._entityRowData[field.Entity] = this._rowData;
                return this._rowData;
            }

            //向上逐级找到HeadEntity(HeadEntity没有父节点)
            DynamicObject headEntryRowData = this.FindHeadEntityRowData();

            //字段的Entity是HeadEntity
            if (field.Entity is HeadEntity)
            {
                this._entityRowData[field.Entity] = headEntryRowData;
                return headEntryRowData;
            }
            //字段的Entity是SubHeadEntity
            else if (field.Entity is SubHeadEntity)
            {
                retVal = this.FindSubHeadEntityRowData(headEntryRowData, field.Entity as SubHeadEntity);
                this._entityRowData[field.Entity] = retVal;
                return retVal;
            }
            //字段的Entity是3级
            else
            {
                // A head-level reader has no entry ancestors to search, so a deeper field cannot
                // be placed and null is returned without caching.
                if (this._entity is HeadEntity)
                {
                    //entity是HeadEntity那么表单的库存数据功能已经出错了
                    return null;
                }

                // Walks up from the current row, comparing each ancestor's type name with the
                // field entity's entry name; the current row itself is not compared, but the
                // top-most object is, since the comparison runs before the loop test.
                DynamicObject parentRowData = this._rowData;
                do
                {
                    parentRowData = parentRowData.Parent as DynamicObject;
                    if (StringUtils.EqualsIgnoreCase(parentRowData.DynamicObjectType.Name, field.Entity.EntryName))
                    {
                        retVal = parentRowData;
                        break;
                    }

                } while (null != parentRowData.Parent);
                // When no ancestor matches, retVal is still null and that null is cached.
                this._entityRowData[field.Entity] = retVal;
                return retVal;
            }
        }

        /// <summary>
        /// 获得表头行数据
        /// </summary>
        /// <returns></returns>
        private DynamicObject FindHeadEntityRowData()
        {
            // A row with no Parent is returned as its own head.
            DynamicObject rowData = this._rowData;
            //向上逐级找到HeadEntity(HeadEntity没有父节点)
            while (null != rowData.Parent)
            {
                // The loop stops at the object whose Parent is null, which may be the current row
                // itself.
                rowData = rowData.Parent as DynamicObject;
            }
            return rowData;
        }

        /// <summary>
        /// 从billData中查找entity对应的行数据
        /// </summary>
        /// <param name="billData"></param>
        /// <param name="entity"></param>
        /// <returns></returns>
        private DynamicObject FindSubHeadEntityRowData(DynamicObject billData, SubHeadEntity entity)
        {
            // The collection is looked up on the head row by the entity's entry name.
            DynamicObjectCollection rows = billData[entity.EntryName] as DynamicObjectCollection;
            if ((null == rows) || (rows.Count == 0))
            {
                // A missing or empty collection gives null, so fields of that sub-head read as
                // null and writes to them fail.
                return null;
            }
            //SubHeadEntity直接取第一行作为对应行
            return rows[0];
        }
    }

    /// <summary>
    /// 实体操作控制器
    /// </summary>
    internal abstract class OperationController
    {
        /// <summary>
        /// Default answer of GetOperationNumber; each subclass sets it in its constructor.
        /// </summary>
        public string Name { get; protected set; }
        /// <summary>
        /// Set to true by every subclass here except UnSupportOperationController.
        /// </summary>
        public bool SupportUpdateStock { get; protected set; }
        /// <summary>
        /// Explicitly false where set, and false by default elsewhere.
        /// </summary>
        public bool NeedReLoadData { get; protected set; }
        /// <summary>
        /// Only SaveOperationController sets this to true.
        /// </summary>
        public bool NeedChargeOff { get; protected set; }

        /// <summary>
        /// Only Save maps the charge-off case to another name.
        /// </summary>
        public virtual string GetOperationNumber(bool chargeOff)
        {
            return this.Name;
        }

        /// <summary>
        /// Default for subclasses that do not override it, such as UnCancelOperationController,
        /// which therefore accepts every status.
        /// </summary>
        public virtual bool IsUpdatePoint(string billStatus, bool chargeOff)
        {
            return true;
        }

        /// <summary>
        /// Compares the configured update point with UpStockPoint_Save or UpStockPoint_Audit.
        /// </summary>
        public abstract bool ConformUpdatePoint(string pointSetting);

        /// <summary>
        /// Factor applied to a row's quantity: +1 adds, -1 subtracts, 0 leaves stock unchanged.
        /// </summary>
        public abstract int QtyMultiplicator(bool addQtyOption, bool updateFlag, bool chargeOff);

        /// <summary>
        /// 构造成功SQL语句到flagRow中
        /// </summary>
        /// <param name="updateFlagField"></param>
        /// <param name="rowData"></param>
        /// <param name="chargeOff"></param>
        /// <param name="flagRow"></param>
        /// <returns></returns>
        public abstract bool BuildUpdateFlagSQL(Field updateFlagField, DynamicObject rowData, bool chargeOff, ref DataRow flagRow);

        /// <summary>
        /// 保存时更新现存量
        /// </summary>
        public const string UpStockPoint_Save = "1";

        /// <summary>
        /// 审核时更新现存量
        /// </summary>
        public const string UpStockPoint_Audit = "2";

        /// <summary>
        /// 更新现存量标记的Sql
        /// </summary>
        public const string UpdateStockFlagSQL = "UPDATE {0} SET {1} = @Flag WHERE {2} = @Id";
    }

    /// <summary>
    /// 不支持任何控制
    /// </summary>
    internal class UnSupportOperationController : OperationController
    {
        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="name"></param>
        public UnSupportOperationController(string name)
        {
            // The name is kept only so GetOperationNumber can report it.
            this.Name = name;
        }

        /// <summary>
        /// Every answer in this class is negative or zero, so stock is never changed for this
        /// operation.
        /// </summary>
        public override bool ConformUpdatePoint(string pointSetting)
        {
            return false;
        }

        public override int QtyMultiplicator(bool addQtyOption, bool updateFlag, bool chargeOff)
        {
            return 0;
        }

        /// <summary>
        /// 不构造更新标记
        /// </summary>
        /// <param name="updateFlagField"></param>
        /// <param name="rowData"></param>
        /// <param name="chargeOff"></param>
        /// <param name="flagRow"></param>
        /// <returns></returns>
        public override bool BuildUpdateFlagSQL(Field updateFlagField, DynamicObject rowData, bool chargeOff, ref DataRow flagRow)
        {
            return false;
        }

        public override bool IsUpdatePoint(string billStatus, bool chargeOff)
        {
            return false;
        }
    }

    /// <summary>
    /// 暂存操作控制器(save)
    /// </summary>
    internal class SaveOperationController : OperationController
    {
        /// <summary>
        /// 构造函数
        /// </summary>
        public SaveOperationController()
        {
            // Save is the only controller that asks for charge-off handling.
            this.Name = "Save";
            this.SupportUpdateStock = true;
            this.NeedChargeOff = true;
        }
        /// <summary>
        /// With charge-off the Z status is excluded; otherwise Z, A, B and D all count as update
        /// points.
        /// </summary>
        public override bool IsUpdatePoint(string billStatus, bool chargeOff)
        {
            if (chargeOff)
            {
                return "A" == billStatus || "B" == billStatus || "D" == billStatus;
            }
            return "Z" == billStatus || "A" == billStatus || "B" == billStatus || "D" == billStatus;
        }

        /// <summary>
        /// 单据传入的操作执行的时候是否更新现存量
        /// </summary>
        /// <param name="pointSetting"></param>
        /// <returns></returns>
        public override bool ConformUpdatePoint(string pointSetting)
        {
            // pointSetting must not be null, since Equals is called on it; the match is exact and
            // case-sensitive.
            if (pointSetting.Equals(UpStockPoint_Save))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// 现存量增加或者减少
        /// <I><B><U>保存赋值的是单据W，冲销赋值的是单据S.当单据的状态是保存时需要对冲销进行特殊处理</U></B></I>
        /// 传入过来的单据是已经存在缓存中的<B><U>单据的缓存= chargeOff?冲销以前单据:冲销后单据</U></B>
        /// 如果冲销是减去数量,只有创建要增加,暂存/审核/其他的取消都减少对应的数量,总之对应的单据行和对应的数量应该对应起来
        /// </summary>
        /// <param name="addQtyOption"></param>
        /// <param name="updateFlag"></param>
        public override int QtyMultiplicator(bool addQtyOption, bool updateFlag, bool chargeOff)
        {
            // Trace: without charge-off the factor is +1 for adding and -1 for reducing,
            // regardless of updateFlag; with charge-off, adding and updateFlag true gives -1, and
            // updateFlag false gives 0, so only rows already counted are reversed.
            int retVal = 1;
            if (chargeOff)
            {
                retVal = -1 * (addQtyOption ? 1 : -1) * (updateFlag ? 1 : 0);
            }
            else
            {
                retVal = addQtyOption ? 1 : -1;
            }
            return retVal;
        }

        /// <summary>
        /// 构造成功SQL语句到flagRow中
        /// </summary>
        /// <param name="updateFlagField"></param>
        /// <param name="rowData"></param>
        /// <param name="chargeOff"></param>
        /// <param name="flagRow"></param>
        /// <returns></returns>
        public override bool BuildUpdateFlagSQL(Field updateFlagField, DynamicObject rowData, bool chargeOff, ref DataRow flagRow)
        {
            //如果不是冲销则更新标记
            if (!chargeOff)
            {
                // The flag is set in memory on the row itself, and only when the call is not a
                // charge-off.
                updateFlagField.DynamicProperty.SetValue(rowData, true);
            }
            //使用Save方式更新了现存量，处理为没有更新标志的数据需要批量更新
            return false;
        }

        /// <summary>
        /// 获取操作名称,不是冲销的话返回 Save ,是冲销的话返回　BeforeSave
        /// </summary>
        /// <param name="chargeOff"></param>
        /// <returns></returns>
        public override string GetOperationNumber(bool chargeOff)
        {
            // A charge-off reports the name BeforeSave; otherwise the name Save.
            if (chargeOff)
            {
                return "BeforeSave";
            }
            return this.Name;
        }
    }

    /// <summary>
    /// 删除操作控制器(Delete)
    /// </summary>
    internal class DeleteOperationController : OperationController
    {
        public DeleteOperationController()
        {
            // NeedChargeOff is left false for Delete.
            this.Name = "Delete";
            this.SupportUpdateStock = true;
            this.NeedReLoadData = false;
        }
        public override bool IsUpdatePoint(string billStatus, bool chargeOff)
        {
            // Only A and D count, and chargeOff is not considered.
            return "A" == billStatus || "D" == billStatus;
        }

        /// <summary>
        /// 单据传入的操作执行的时候是否更新现存量
        /// </summary>
        /// <param name="pointSetting"></param>
        /// <returns></returns>
        public override bool ConformUpdatePoint(string pointSetting)
        {
            // Delete follows the Save update point, not the Audit one.
            if (pointSetting.Equals(UpStockPoint_Save))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// 现存量增加或者减少
        /// <I><B><U>删除赋值的是单据W，冲销赋值的是单据S,当单据的状态不是已提交时直接忽略(一但处理就多删除一次)，当单据的状态是已提交时就需要对冲销进行特殊处理</U></B></I>
        /// 传入过来的单据是已经存在缓存中的<B><U>单据的缓存= chargeOff?冲销以前单据:冲销后单据</U></B>
        /// 删除的单据的行都是被删除的,对于没有审核的单据才更新现存量,而且只有在删除的时候才更新现存量.
        /// 冲销的时候还没有更新现存量,如果已提交的就减少掉数量,如果是是暂存的就已经提前增加了掉数量
        /// 总之对应的单据行和对应的数量应该对应起来
        /// </summary>
        /// <param name="addQtyOption"></param>
        /// <param name="updateFlag"></param>
        public override int QtyMultiplicator(bool addQtyOption, bool updateFlag, bool chargeOff)
        {
            // A charge-off always gives 0; otherwise the sign applies only when updateFlag is
            // true, e.g. adding with updateFlag true gives +1, and any row with updateFlag false
            // gives 0.
            int retVal = 1;
            if (chargeOff)
            {
                retVal = 0;
            }
            else
            {
                retVal = (addQtyOption ? 1 : -1) * (updateFlag ? 1 : 0);
            }
            return retVal;
        }

        /// <summary>
        /// 构造成功SQL语句到flagRow中
        /// </summary>
        /// <param name="updateFlagField"></param>
        /// <param name="rowData"></param>
        /// <param name="chargeOff"></param>
        /// <param name="flagRow"></param>
        /// <returns></returns>
        public override bool BuildUpdateFlagSQL(Field updateFlagField, DynamicObject rowData, bool chargeOff, ref DataRow flagRow)
        {
            // No flag row is produced and flagRow is left untouched.
            return false;
        }
    }

    /// <summary>
    /// 审核操作控制器(Audit)
    /// </summary>
    internal class AuditOperationController : OperationController
    {
        public AuditOperationController()
            : base()
        {
            // Audit and UnAudit follow UpStockPoint_Audit; the other controllers follow
            // UpStockPoint_Save.
            this.Name = "Audit";
            this.SupportUpdateStock = true;
            this.NeedReLoadData = false;
        }
        /// <summary>
        /// Every status counts as an update point for Audit.
        /// </summary>
        public override bool IsUpdatePoint(string billStatus, bool chargeOff)
        {
            return true;
        }

        /// <summary>
        /// 单据传入的操作执行的时候是否更新现存量
        /// </summary>
        /// <param name="pointSetting"></param>
        /// <returns></returns>
        public override bool ConformUpdatePoint(string pointSetting)
        {
            // Matches only the Audit point value, so Audit changes stock only when the setting is
            // 2.
            if (pointSetting.Equals(UpStockPoint_Audit))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// 现存量增加或者减少
        /// <I><B><U><审核>赋值的是单据W，冲销赋值的是单据S,是冲销的话直接忽略(一但处理就多处理一次)，是已保存且未审核时需要对冲销进行特殊处理</U></B></I>
        /// 审核的单据还没有过账
        /// 冲销的时候没有过账
        /// 总之对应的单据行和对应的数量应该对应起来
        /// </summary>
        /// <param name="addQtyOption"></param>
        /// <param name="updateFlag"></param>
        public override int QtyMultiplicator(bool addQtyOption, bool updateFlag, bool chargeOff)
        {
            // updateFlag is inverted here: a row not yet flagged gives +1 or -1, e.g. reducing
            // with updateFlag false gives -1, and a flagged row gives 0.
            int retVal = 1;
            if (chargeOff)
            {
                retVal = 0;
            }
            else
            {
                retVal = (addQtyOption ? 1 : -1) * (updateFlag ? 0 : 1);
            }
            return retVal;
        }

        /// <summary>
        /// 构造成功SQL语句到flagRow中
        /// </summary>
        /// <param name="updateFlagField"></param>
        /// <param name="rowData"></param>
        /// <param name="chargeOff"></param>
        /// <param name="flagRow"></param>
        /// <returns></returns>
        public override bool BuildUpdateFlagSQL(Field updateFlagField, DynamicObject rowData, bool chargeOff, ref DataRow flagRow)
        {
            // flagRow must have FENTRYID and FFLAG columns, or the DataRow indexer throws; the
            // flag is stored as the string 1, and true tells the caller a row was filled.
            flagRow["FENTRYID"] = rowData["Id"];
            flagRow["FFLAG"] ="1";
            return true;
        }
    }

    /// <summary>
    /// 反审核操作控制器(UnAudit)
    /// </summary>
    internal class UnAuditOperationController : OperationController
    {
        public UnAuditOperationController()
        {
            // Mirrors Audit: it applies where updateFlag is set and writes the flag back to 0.
            this.Name = "UnAudit";
            this.SupportUpdateStock = true;
            this.NeedReLoadData = false;
        }

        /// <summary>
        /// Every status counts as an update point for UnAudit.
        /// </summary>
        public override bool IsUpdatePoint(string billStatus, bool chargeOff)
        {
            return true;
        }

        /// <summary>
        /// 单据传入的操作执行的时候是否更新现存量
        /// </summary>
        /// <param name="pointSetting"></param>
        /// <returns></returns>
        public override bool ConformUpdatePoint(string pointSetting)
        {
            // Matches only the Audit point value, the same as AuditOperationController.
            if (pointSetting.Equals(UpStockPoint_Audit))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// 现存量增加或者减少
        /// <I><B><U><反审核>赋值的是单据W，冲销赋值的是单据S,是冲销的话直接忽略(一但处理就多处理一次)，是已审核/出库/完工入库时/再暂存时不忽略，需要对冲销进行特殊处理</U></B></I>
        /// 反审核的单据还没有过账
        /// 冲销的时候没有过账
        /// 总之对应的单据行和对应的数量应该对应起来
        /// </summary>
        /// <param name="addQtyOption"></param>
        /// <param name="updateFlag"></param>
        public override int QtyMultiplicator(bool addQtyOption, bool updateFlag, bool chargeOff)
        {
            // Only rows with updateFlag true change stock, e.g. reducing with updateFlag true
            // gives -1; a charge-off gives 0.
            int retVal = 1;
            if (chargeOff)
            {
                retVal = 0;
            }
            else
            {
                retVal = (addQtyOption ? 1 : -1) * (updateFlag ? 1 : 0);
            }
            return retVal;
        }

        /// <summary>
        /// 构造成功SQL语句到flagRow中
        /// </summary>
        /// <param name="updateFlagField"></param>
        /// <param name="rowData"></param>
        /// <param name="chargeOff"></param>
        /// <param name="flagRow"></param>
        /// <returns></returns>
        public override bool BuildUpdateFlagSQL(Field updateFlagField, DynamicObject rowData, bool chargeOff, ref DataRow flagRow)
        {
            // Fills the same columns as Audit but clears the flag with the string 0.
            flagRow["FENTRYID"] = rowData["Id"];
            flagRow["FFLAG"] = "0";
            return true;
        }
    }

    /// <summary>
    /// 作废操作控制(Cancel)
    /// </summary>
    internal class CancelOperationController : OperationController
    {
        public CancelOperationController()
        {
            // Cancel follows the Save update point.
            this.Name = "Cancel";
            this.SupportUpdateStock = true;
            this.NeedReLoadData = false;
        }

        /// <summary>
        /// Every status counts as an update point for Cancel.
        /// </summary>
        public override bool IsUpdatePoint(string billStatus, bool chargeOff)
        {
            return true;
        }

        /// <summary>
        /// 单据传入的操作执行的时候是否更新现存量
        /// </summary>
        /// <param name="pointSetting"></param>
        /// <returns></returns>
        public override bool ConformUpdatePoint(string pointSetting)
        {
            // Matches only the Save point value.
            if (pointSetting.Equals(UpStockPoint_Save))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// 现存量增加或者减少
        /// <I><B><U><作废>赋值的是单据W，冲销赋值的是单据S,是冲销的话直接忽略(一但处理就多处理一次)，需要对冲销进行特殊处理</U></B></I>
        /// 作废的单据还没有过账
        /// 冲销的时候没有过账
        /// 总之对应的单据行和对应的数量应该对应起来
        /// </summary>
        /// <param name="addQtyOption"></param>
        /// <param name="updateFlag"></param>
        public override int QtyMultiplicator(bool addQtyOption, bool updateFlag, bool chargeOff)
        {
            // Same rule as UnAudit: non-zero only when updateFlag is true and the call is not a
            // charge-off.
            int retVal = 1;
            if (chargeOff)
            {
                retVal = 0;
            }
            else
            {
                retVal = (addQtyOption ? 1 : -1) * (updateFlag ? 1 : 0);
            }
            return retVal;
        }

        /// <summary>
        /// 构造成功SQL语句到flagRow中
        /// </summary>
        /// <param name="updateFlagField"></param>
        /// <param name="rowData"></param>
        /// <param name="chargeOff"></param>
        /// <param name="flagRow"></param>
        /// <returns></returns>
        public override bool BuildUpdateFlagSQL(Field updateFlagField, DynamicObject rowData, bool chargeOff, ref DataRow flagRow)
        {
            // Clears the flag with the string 0 for the row's Id.
            flagRow["FENTRYID"] = rowData["Id"];
            flagRow["FFLAG"] = "0";
            return true;
        }
    }

    /// <summary>
    /// 反作废操作控制(UnCancel)
    /// </summary>
    internal class UnCancelOperationController : OperationController
    {
        public UnCancelOperationController()
        {
            // There is no IsUpdatePoint override, so the base version accepts every status.
            this.Name = "UnCancel";
            this.SupportUpdateStock = true;
            this.NeedReLoadData = false;
        }

        /// <summary>
        /// 单据传入的操作执行的时候是否更新现存量
        /// </summary>
        /// <param name="pointSetting"></param>
        /// <returns></returns>
        public override bool ConformUpdatePoint(string pointSetting)
        {
            // Matches only the Save point value, the same as Cancel.
            if (pointSetting.Equals(UpStockPoint_Save))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// 现存量增加或者减少
        /// <I><B><U><反作废>赋值的是单据W，冲销赋值的是单据S,是冲销的话直接忽略(一但处理就多处理一次)，需要对冲销进行特殊处理</U></B></I>
        /// 反作废的单据还没有过账
        /// 冲销的时候没有过账
        /// 总之对应的单据行和对应的数量应该对应起来
        /// </summary>
        /// <param name="addQtyOption"></param>
        /// <param name="updateFlag"></param>
        public override int QtyMultiplicator(bool addQtyOption, bool updateFlag, bool chargeOff)
        {
            // Inverted like Audit: a row with updateFlag false gives +1 or -1, a flagged row gives
            // 0, and a charge-off gives 0.
            int retVal = 1;
            if (chargeOff)
            {
                retVal = 0;
            }
            else
            {
                retVal = (addQtyOption ? 1 : -1) * (updateFlag ? 0 : 1);
            }
            return retVal;
        }

        /// <summary>
        /// 构造成功SQL语句到flagRow中
        /// </summary>
        /// <param name="updateFlagField"></param>
        /// <param name="rowData"></param>
        /// <param name="chargeOff"></param>
        /// <param name="flagRow"></param>
        /// <returns></returns>
        public override bool BuildUpdateFlagSQL(Field updateFlagField, DynamicObject rowData, bool chargeOff, ref DataRow flagRow)
        {
            // Sets the flag back to the string 1, reversing the 0 written by Cancel.
            flagRow["FENTRYID"] = rowData["Id"];
            flagRow["FFLAG"] = "1";
            return true;
        }
    }

}
