/*
 * Wraps a DynamicObject of a type this class registers itself as a detail row holding a string
 * key, two link codes, a source code and an amount. The static DynamicObjectType and its five
 * properties are registered once, when the class is first used. Every typed accessor then reads or
 * writes the wrapped DataEntity through those property objects. Create builds an empty object of
 * that type and converts it through the implicit operator, which fills in a GUID key. InitData
 * then sets the remaining values.
 */
using System;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;

namespace Kingdee.BOS.BusinessEntity.BillTrack
{
    [Serializable]
    public class DataDetail : DynamicObjectView
    {
        /// <summary>
        /// Gives the wrapped object a key before any caller sees it: a null Id, or one whose text
        /// is empty, gets a new GUID string. A row that already has an Id keeps it when wrapped
        /// again. The write goes into the passed object itself.
        /// </summary>
        public DataDetail(DynamicObject obj) : base(obj)
        {
            if (obj["Id"] == null || obj["Id"].ToString().Length <= 0)
            {
                obj["Id"] = System.Guid.NewGuid().ToString();
            }
        }
        /// <summary>
        /// Every conversion from DynamicObject goes through the constructor, so casting also
        /// assigns a missing Id as a side effect.
        /// </summary>
        public static implicit operator DataDetail(DynamicObject obj)
        {
            return new DataDetail(obj);
        }
        /// <summary>
        /// Static fields initialize in textual order, so this type must stay above the property
        /// fields, each of which calls RegisterSimpleProperty on it during initialization.
        /// </summary>
        public static readonly DynamicObjectType DataDetailType = new DynamicObjectType("DataDetail",
                                                                        null,
                                                                        null,
                                                                        DataEntityTypeFlag.None,
                                                                        new DataEntityTypeAttribute());
        /// <summary>
        /// Only the key is registered with SimplePropertyAttribute(true); Amount is registered with
        /// no attribute argument at all.
        /// </summary>
        public static readonly DynamicProperty IdProperty =
                                        DataDetailType.RegisterSimpleProperty("Id",
                                                                          typeof(string),
                                                                          null,
                                                                          false,
                                                                          new SimplePropertyAttribute(true));
        public static readonly DynamicProperty LinkIdProperty =
                                        DataDetailType.RegisterSimpleProperty("LinkId",
                                                                          typeof(string),
                                                                          null,
                                                                          false,
                                                                          new SimplePropertyAttribute());
        public static readonly DynamicProperty SourceIdProperty =
                                       DataDetailType.RegisterSimpleProperty("SourceId",
                                                                         typeof(string),
                                                                         null,
                                                                         false,
                                                                         new SimplePropertyAttribute());
        public static readonly DynamicProperty AmountProperty =
                                         DataDetailType.RegisterSimpleProperty("Amount",
                                                                           typeof(Decimal),
                                                                           null,
                                                                           false);
        public static readonly DynamicProperty LinkCIdProperty =
                                        DataDetailType.RegisterSimpleProperty("LinkCId",
                                                                          typeof(string),
                                                                          null,
                                                                          false,
                                                                          new SimplePropertyAttribute());
        /// <summary>
        /// Example: Create("A", 5m) yields an object with a fresh GUID Id, LinkId "A", Amount 5 and
        /// null LinkCId and SourceId. The cast on the first line already assigns the Id, so the
        /// check in InitData finds it set and keeps it.
        /// </summary>
        public static DataDetail Create(string linkId, decimal amount = 0, string linkCId = null, string sourceId = null)
        {
            var result = (DataDetail)new DynamicObject(DataDetailType);
            result.InitData(linkId, amount, linkCId, sourceId);
            return result;
        }
        /// <summary>
        /// Overwrites all four values on every call, so omitted optional arguments reset LinkCId
        /// and SourceId to null and Amount to 0 rather than keeping earlier values. Only an
        /// existing Id is preserved.
        /// </summary>
        public void InitData(string linkId, decimal amount = 0, string linkCId = null, string sourceId = null)
        {
            if (this.Id == null || this.Id.ToString().Length <= 0)
            {
                this.Id = System.Guid.NewGuid().ToString();
            }
            this.LinkId = linkId;
            this.SourceId = sourceId;
            this.LinkCId = linkCId;
            this.Amount = amount;
        }
        /// <summary>
        /// 主键
        /// </summary>
        public string Id
        {
            get
            {
                return (string)IdProperty.GetValue(this.DataEntity);
            }
            set
            {
                IdProperty.SetValue(this.DataEntity, value);
            }
        }

        /// <summary>
        /// 关联的引用表头编码
        /// </summary>
        public string LinkId
        {
            get
            {
                return (string)LinkIdProperty.GetValue(this.DataEntity);
            }
            set
            {
                LinkIdProperty.SetValue(this.DataEntity, value);
            }
        }

        /// <summary>
        /// 关联被引用的表头编码
        /// </summary>
        public string SourceId
        {
            get
            {
                return (string)SourceIdProperty.GetValue(this.DataEntity);
            }
            set
            {
                SourceIdProperty.SetValue(this.DataEntity, value);
            }
        }
        /// <summary>
        /// Alias of LinkId: reading or writing either name touches the same stored LinkId value.
        /// </summary>
        public string TargetId
        {
            get
            {
                return LinkId;
            }
            set
            {
                LinkId = value;
            }
        }
        /// <summary>
        /// 金额
        /// </summary>
        public decimal Amount
        {
            get
            {
                return (decimal)AmountProperty.GetValue(this.DataEntity);
            }
            set
            {
                AmountProperty.SetValue(this.DataEntity, value);
            }
        }
        /// <summary>
        /// 关联的引用表体编码
        /// </summary>
        public string LinkCId
        {
            get
            {
                return (string)LinkCIdProperty.GetValue(this.DataEntity);
            }
            set
            {
                LinkCIdProperty.SetValue(this.DataEntity, value);
            }
        }

    }
}
