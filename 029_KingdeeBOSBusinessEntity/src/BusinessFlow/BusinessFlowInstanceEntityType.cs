/*
 * Describes the ORM metadata for a business-flow instance row that links a source record to a
 * target record. Each row owns a child collection named Amount, built from
 * BusinessFlowInstanceAmountType. The constructor takes two table names: one becomes this type's
 * alias and the other is kept for the child type. CreateProperties then registers nine simple
 * properties and the collection, and caches each handle in a field. After deserialization only the
 * handle fields are looked up again. The child type object and the stored amount table name are
 * serializable fields and are not rebuilt.
 */
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using System;
using System.Data;

namespace Kingdee.BOS.BusinessEntity.BusinessFlow
{
     [Serializable]
     public class BusinessFlowInstanceEntityType : DynamicObjectType
     {
          public const string DEFAULTENTITYNAME = "BFInstanceEntity";

          /// <summary>
          /// This field is not marked NonSerialized, so the child table name stays with a
          /// serialized type.
          /// </summary>
          private string _instanceAmountTable;

          #region 构造函数，属性
          /// <summary>
          /// instanceEntityTable names this row's table. instanceAmountTable names the table of the
          /// nested Amount rows.
          /// </summary>
          public BusinessFlowInstanceEntityType(string instanceEntityTable, string instanceAmountTable)
               : base(DEFAULTENTITYNAME, null, null, default(DataEntityTypeFlag), new DataEntityTypeAttribute { Alias = instanceEntityTable })
          {
               // This must be assigned before CreateProperties runs, because CreateProperties
               // builds the child type from it. In the reverse order the child type would get a
               // null table alias.
               _instanceAmountTable = instanceAmountTable;
               CreateProperties();
          }

          [NonSerialized]
          private DynamicProperty _idProperty;

          [NonSerialized]
          private DynamicProperty _lineIdProperty;

          [NonSerialized]
          private DynamicProperty _sourceTableNameProperty;

          [NonSerialized]
          private DynamicProperty _sourceIdProperty;
          
          [NonSerialized]
          private DynamicProperty _targetTableNameProperty;

          [NonSerialized]
          private DynamicProperty _targetIdProperty;
          
          [NonSerialized]
          private DynamicProperty _firstNodeProperty;

          [NonSerialized]
          private DynamicProperty _createTimeProperty;

          [NonSerialized]
          private DynamicProperty _isBreakProperty;

          /// <summary>
          /// Unlike the property handles, the child type is serialized with this type, so
          /// OnDeserialization does not re-create it.
          /// </summary>
          private BusinessFlowInstanceAmountType _amountEntityType;

          [NonSerialized]
          private DynamicProperty _amountEntityProperty;

          private void CreateProperties()
          {
               // Id is the string key stored as ANSI text in FRouteId. It is registered with
               // SimplePropertyAttribute(true), like the Id of the amount type.
               _idProperty = RegisterSimpleProperty("Id", typeof(string), null, false, new SimplePropertyAttribute(true)
               {
                    Alias = "FRouteId",
                    DbType = DbType.AnsiString
               });
               _lineIdProperty = RegisterSimpleProperty("LineId", typeof(int), null, false, new SimplePropertyAttribute
               {
                    Alias = "FLineId"
               });
               _sourceTableNameProperty = RegisterSimpleProperty("SourceTableName", typeof(string), null, false, new SimplePropertyAttribute
               {
                    Alias = "FSTableName",
                    DbType = DbType.AnsiString
               });
               // Source and target ids are 64-bit integers, while the table names that go with
               // them are ANSI strings.
               _sourceIdProperty = RegisterSimpleProperty("SourceId", typeof(long), null, false, new SimplePropertyAttribute
               {
                    Alias = "FSId",
               });
               _targetTableNameProperty = RegisterSimpleProperty("TargetTableName", typeof(string), null, false, new SimplePropertyAttribute
               {
                    Alias = "FTTableName",
                    DbType = DbType.AnsiString
               });
               _targetIdProperty = RegisterSimpleProperty("TargetId", typeof(long), null, false, new SimplePropertyAttribute
               {
                    Alias = "FTId",
               });
               // FirstNode is exposed as bool but is declared over a fixed-length column of size
               // 1.
               _firstNodeProperty = RegisterSimpleProperty("FirstNode", typeof(bool), null, false, new SimplePropertyAttribute
               {
                    Alias = "FFirstNode",
                    DbType = DbType.StringFixedLength,
                    Size = 1
               });
               _createTimeProperty = RegisterSimpleProperty("CreateTime", typeof(DateTime), null, false, new SimplePropertyAttribute
               {
                    Alias = "FCreateTime"
               });
               // IsBreak is an int, not a bool, even though FirstNode, which sits beside it, is a
               // bool.
               _isBreakProperty = RegisterSimpleProperty("IsBreak", typeof(int), null, false, new SimplePropertyAttribute
               {
                    Alias = "FIsBreak"
               });

               // A new child type is made for each parent type, so two parent types built with
               // different amount tables never share child metadata.
               _amountEntityType = new BusinessFlowInstanceAmountType(_instanceAmountTable);
               // The child rows appear as a collection property named Amount. The same name is
               // used when the handle is looked up after deserialization.
               _amountEntityProperty = RegisterCollectionProperty("Amount", _amountEntityType, null);
          }

          /// <summary>
          /// All ten names here must match those registered in CreateProperties, or the cached
          /// handle stays unset after deserialization.
          /// </summary>
          protected override void OnDeserialization(object sender)
          {
               base.OnDeserialization(sender);

               _idProperty = Properties["Id"];
               _lineIdProperty = Properties["LineId"];
               _sourceTableNameProperty = Properties["SourceTableName"];
               _sourceIdProperty = Properties["SourceId"];
               _targetTableNameProperty = Properties["TargetTableName"];
               _targetIdProperty = Properties["TargetId"];
               _firstNodeProperty = Properties["FirstNode"];
               _createTimeProperty = Properties["CreateTime"];
               _isBreakProperty = Properties["IsBreak"];


               // Only the collection handle is looked up here. _amountEntityType already came back
               // through normal serialization.
               _amountEntityProperty = Properties["Amount"];
          }
          #endregion 构造函数，属性


          #region 属性
          public DynamicProperty IdProperty
          {
               get
               {
                    return _idProperty;
               }
          }

          public DynamicProperty LineIdProperty
          {
               get
               {
                    return _lineIdProperty;
               }
          }

          public DynamicProperty SourceTableNameProperty
          {
               get
               {
                    return _sourceTableNameProperty;
               }
          }

          public DynamicProperty SourceIdProperty
          {
               get
               {
                    return _sourceIdProperty;
               }
          }

          public DynamicProperty TargetTableNameProperty
          {
               get
               {
                    return _targetTableNameProperty;
               }
          }

          public DynamicProperty TargetIdProperty
          {
               get
               {
                    return _targetIdProperty;
               }
          }

          public DynamicProperty FirstNodeProperty
          {
               get
               {
                    return _firstNodeProperty;
               }
          }

          public DynamicProperty CreateTimeProperty
          {
               get
               {
                    return _createTimeProperty;
               }
          }

          public DynamicProperty IsBreakProperty
          {
               get
               {
                    return _isBreakProperty;
               }
          }

          /// <summary>
          /// Exposes the child type so callers can create or inspect Amount rows with the same
          /// metadata.
          /// </summary>
          public BusinessFlowInstanceAmountType AmountEntityType
          {
               get
               {
                    return _amountEntityType;
               }
          }

          public DynamicProperty AmountEntityProperty
          {
               get
               {
                    return _amountEntityProperty;
               }
          }
          #endregion 属性

     }
}
