/*
 * Carries one row of warning output: the source row, the entity that produced the message, and
 * key-value JSON used for keyword replacement. The source row is either a DynamicObject from
 * business data or a DataRow from a report. Each other constructor first runs the parameterless
 * one, which assigns a new GUID string and empty JSON objects. It then records the row and message
 * entity and keeps the row as a WarnRowData. When the entity is a MessageEntity with a nonblank
 * KeyValue, it parses that text into both DataKeyValues and MoblieKeyValues.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Kingdee.BOS.BusinessEntity.BusinessFlow;
using Kingdee.BOS.Core.Warn.Enums;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Util;

namespace Kingdee.BOS.Core.Warn.Message
{
    /// <summary>
    /// Marked serializable, so every object reachable from an instance must also be serializable
    /// for binary serialization to succeed.
    /// </summary>
    [Serializable]
    public class WarnMessageItem
    {
        /// <summary>
        /// 业务数据检索出来的行
        /// 只能用于取数据，千万不能改值！！
        /// </summary>
        public DynamicObject DataRow { get; set; }

        /// <summary>
        /// 报表数据的行
        /// </summary>
        public DataRow ReportDataRow { get; set; }

        /// <summary>
        /// 产生消息的对象
        /// 应设置为MessageEntity类型
        /// </summary>
        public Object MessageEntity { get; set; }

        /// <summary>
        /// 产生消息的对象, 多语言属性
        /// </summary>
        public MessageEntity_L MessageEntity_L { get; set; }

        /// <summary>
        /// 产生预警的预警级别
        /// </summary>
        public WarnEnums.WarnLevel Level { get; set; }

        public WarnMobileMessage MobileMessage { get; set; }

        /// <summary>
        /// 当前预警单数据行信息内容对象
        /// </summary>
        [Obsolete("repalce with DataKeyValues or MoblieKeyValues")]
        public Dictionary<string, string> PrivateKeyValueString { get; set; }

        /// <summary>
        /// 当前预警单行数据
        /// </summary>
        public WarnRowData WarnRowData { get; set; }

        /// <summary>
        /// 当前预警单数据行关键信息内容对象
        /// 用于关键字替换
        /// 保存原始数据
        /// </summary>
        public JSONObject DataKeyValues { get; set; }

        /// <summary>
        /// 当前预警单数据行关键信息内容对象
        /// 用于关键字替换
        /// 可以替换
        /// </summary>
        public JSONObject MoblieKeyValues { get; set; }

        /// <summary>
        /// 当前预警单行数据传入消息详情后的主键
        /// </summary>
        public string MessageDetialPKId { get; set; }
        #region
        /// <summary>
        /// Set only in the parameterless constructor, which every other constructor chains to, so
        /// each instance gets a distinct value.
        /// </summary>
        public string Guid {
            get; private set;
        }
        #endregion
        public WarnMessageItem()
        {
            this.Guid = System.Guid.NewGuid().ToString();
            // Empty objects rather than null, so callers can read or add keys even when no
            // KeyValue is parsed.
            this.DataKeyValues = new JSONObject();
            this.MoblieKeyValues = new JSONObject();
        }

        public WarnMessageItem(DynamicObject dataRow, object messageEntity) : this()
        {
            DataRow = dataRow;
            MessageEntity = messageEntity;
            // Only the row constructors start PrivateKeyValueString as an empty dictionary; the
            // parameterless constructor leaves it null.
            PrivateKeyValueString = new Dictionary<string, string>();
            // Any other kind of message entity, or a null one, leaves both JSON objects empty.
            if (messageEntity is Kingdee.BOS.BusinessEntity.BusinessFlow.MessageEntity)
            {
                string keyValueString = (messageEntity as Kingdee.BOS.BusinessEntity.BusinessFlow.MessageEntity).KeyValue;
                if (!string.IsNullOrWhiteSpace(keyValueString))
                {
                    // Parsed twice, so the two properties are separate objects and changes made to
                    // MoblieKeyValues leave DataKeyValues holding the original values.
                    this.MoblieKeyValues = JSONObject.Parse(keyValueString);
                    this.DataKeyValues = JSONObject.Parse(keyValueString);
                }
            }
            // Wraps the same DynamicObject so later code can read business and report rows through
            // one WarnRowData view.
            this.WarnRowData = new WarnRowDynamicObject(dataRow);
        }

        public WarnMessageItem(DataRow dataRow, object messageEntity) : this()
        {
            ReportDataRow = dataRow;
            MessageEntity = messageEntity;
            PrivateKeyValueString = new Dictionary<string, string>();
            if (messageEntity is Kingdee.BOS.BusinessEntity.BusinessFlow.MessageEntity)
            {
                string keyValueString = (messageEntity as Kingdee.BOS.BusinessEntity.BusinessFlow.MessageEntity).KeyValue;
                if (!string.IsNullOrWhiteSpace(keyValueString))
                {
                    this.MoblieKeyValues = JSONObject.Parse(keyValueString);
                    this.DataKeyValues = JSONObject.Parse(keyValueString);
                }
            }
            // Report rows get the DataRow-based wrapper; the shared key-value handling above is
            // identical in all three constructors.
            this.WarnRowData = new WarnRowDataRow(dataRow);
        }

        /// <summary>
        /// Unpacks an existing WarnRowData into DataRow or ReportDataRow according to its concrete
        /// wrapper; a null value or any other subtype leaves both null.
        /// </summary>
        public WarnMessageItem(WarnRowData dataRow, object messageEntity) : this()
        {
            if (dataRow is WarnRowDataRow)
            {
                this.ReportDataRow = (dataRow as WarnRowDataRow).DataRow;
            }
            if (dataRow is WarnRowDynamicObject)
            {
                this.DataRow = (dataRow as WarnRowDynamicObject).DataRow;
            }
            MessageEntity = messageEntity;
            PrivateKeyValueString = new Dictionary<string, string>();
            if (messageEntity is Kingdee.BOS.BusinessEntity.BusinessFlow.MessageEntity)
            {
                string keyValueString = (messageEntity as Kingdee.BOS.BusinessEntity.BusinessFlow.MessageEntity).KeyValue;
                if (!string.IsNullOrWhiteSpace(keyValueString))
                {
                    this.MoblieKeyValues = JSONObject.Parse(keyValueString);
                    this.DataKeyValues = JSONObject.Parse(keyValueString);
                }
            }
            // The given wrapper is kept as is, not wrapped again.
            this.WarnRowData = dataRow;
        }
    }
}
