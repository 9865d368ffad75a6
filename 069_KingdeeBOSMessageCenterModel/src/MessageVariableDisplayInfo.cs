/*
 * Extends a message variable with display data (order, decimal flag, width and field) and builds
 * one from an existing variable through Convert.
 */
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Core.MessageCenter.Variable;
using System;
using System.Collections.Generic;

namespace Kingdee.BOS.MessageCenter.Model
{
    public class MessageVariableDisplayInfo : MessageVariable
    {
        /// <summary>
        /// Backs the read-only MessageVariableType override. Only this class can set it, which is
        /// how Convert carries over the source variable's type.
        /// </summary>
        private MessageVariableType _messageVariableType;

        public MessageVariableDisplayInfo(string key) : base(key)
        {
            // A directly constructed instance has no variable type (None); only Convert copies
            // another variable's type.
            _messageVariableType = MessageVariableType.None;
        }


        public override MessageVariableType MessageVariableType
        {
            get { return _messageVariableType; }
        }

        /// <summary>
        /// 排序
        /// </summary>
        public int Order { get; set; }

        /// <summary>
        /// 是否小数
        /// </summary>
        public bool IsDecimal { get; set; }

        /// <summary>
        /// 宽度
        /// </summary>
        public int Width { get; set; }

        /// <summary>
        /// 字段信息
        /// </summary>
        public Field Field { get; set; }


        public static MessageVariableDisplayInfo Convert(MessageVariable messageVariable)
        {
            // Copies key, apply mode, category, field key, variable type, name and summary
            // category; Order, IsDecimal and Field keep their defaults.
            MessageVariableDisplayInfo displayInfo = new MessageVariableDisplayInfo(messageVariable.Key)
            {
                ApplyMode = messageVariable.ApplyMode,
                Category = messageVariable.Category,
                FieldKey = messageVariable.FieldKey,
                _messageVariableType = messageVariable.MessageVariableType,
                Name = messageVariable.Name,
                SummaryCategory = messageVariable.SummaryCategory
            };

            var businessInfoMessageVariable = messageVariable as Core.MessageCenter.Variable.BusinessInfoMessageVariable;
            // Width is copied from ColumnWidth only for business-info variables; for any other
            // variable Width stays 0.
            if (businessInfoMessageVariable != null)
            {
                displayInfo.Width = businessInfoMessageVariable.ColumnWidth;
            }

            return displayInfo;
        }
    }

    public class MessageVariableDisplayInfoCollection : List<MessageVariableDisplayInfo>
    {

    }
}
