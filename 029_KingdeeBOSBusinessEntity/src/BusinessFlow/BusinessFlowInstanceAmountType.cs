/*
 * Describes the ORM metadata for rows of an amount table: one dynamic entity type whose logical
 * name is fixed by DEFAULTENTITYNAME and whose physical table comes from the constructor argument.
 * The constructor registers five simple properties mapped to columns and caches each returned
 * DynamicProperty handle in a field. Those handle fields are not serialized, so OnDeserialization
 * looks them up again by name. The read-only accessors hand out the cached handles, so callers can
 * get and set values on DynamicObject instances of this type without a name lookup.
 */
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using System;
using System.Data;

namespace Kingdee.BOS.BusinessEntity.BusinessFlow
{
     [Serializable]
     public class BusinessFlowInstanceAmountType : DynamicObjectType
     {
          public const string DEFAULTENTITYNAME = "BFInstanceAmount";
          #region 构造函数，属性
          /// <summary>
          /// The table name is passed as the type's alias, so each instance of this type can map
          /// the same logical entity to a different physical table.
          /// </summary>
          public BusinessFlowInstanceAmountType(string instanceAmountTable)
               : base(DEFAULTENTITYNAME, null, null, default(DataEntityTypeFlag), new DataEntityTypeAttribute { Alias = instanceAmountTable })
          {
               CreateProperties();
          }

          /// <summary>
          /// Handle fields are skipped during serialization and rebuilt in OnDeserialization from
          /// the Properties collection.
          /// </summary>
          [NonSerialized]
          private DynamicProperty _idProperty;

          [NonSerialized]
          private DynamicProperty _sourceFieldProperty;

          [NonSerialized]
          private DynamicProperty _targetFieldProperty;


          [NonSerialized]
          private DynamicProperty _amountProperty;
          
          [NonSerialized]
          private DynamicProperty _createTimeProperty;

          private void CreateProperties()
          {
               // Id is a string stored in FDetailId as ANSI text. It is the only property built
               // with SimplePropertyAttribute(true) instead of the default attribute.
               _idProperty = RegisterSimpleProperty("Id", typeof(string), null, false, new SimplePropertyAttribute(true)
               {
                    Alias = "FDetailId",
                    DbType = DbType.AnsiString
               });
               _sourceFieldProperty = RegisterSimpleProperty("SourceField", typeof(string), null, false, new SimplePropertyAttribute
               {
                    Alias = "FSourceField",
                    DbType = DbType.AnsiString
               });
               _targetFieldProperty = RegisterSimpleProperty("TargetField", typeof(string), null, false, new SimplePropertyAttribute
               {
                    Alias = "FTargetField",
                    DbType = DbType.AnsiString
               });
               // Amount is held as decimal. No DbType is given, unlike the string columns, which
               // all set AnsiString.
               _amountProperty = RegisterSimpleProperty("Amount", typeof(decimal), null, false, new SimplePropertyAttribute
               {
                    Alias = "FAmount",
               });
               _createTimeProperty = RegisterSimpleProperty("CreateTime", typeof(DateTime), null, false, new SimplePropertyAttribute
               {
                    Alias = "FCreateTime"
               });

          }

          /// <summary>
          /// Each name looked up here must match the name registered in CreateProperties exactly,
          /// or the matching cached handle is not restored after deserialization.
          /// </summary>
          protected override void OnDeserialization(object sender)
          {
               base.OnDeserialization(sender);

               _idProperty = Properties["Id"];
               _sourceFieldProperty = Properties["SourceField"];
               _targetFieldProperty = Properties["TargetField"];
               _amountProperty = Properties["Amount"];
               _createTimeProperty = Properties["CreateTime"];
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

          public DynamicProperty SourceFieldProperty
          {
               get
               {
                    return _sourceFieldProperty;
               }
          }

          public DynamicProperty TargetFieldProperty
          {
               get
               {
                    return _targetFieldProperty;
               }
          }

          public DynamicProperty AmountProperty
          {
               get
               {
                    return _amountProperty;
               }
          }

          public DynamicProperty CreateTimeProperty
          {
               get
               {
                    return _createTimeProperty;
               }
          }
          #endregion 属性

     }
}
