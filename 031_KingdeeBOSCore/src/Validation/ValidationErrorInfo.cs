/*
 * Describes one validation error: the data package and row it concerns, the fields to show it
 * against, an error-type id, a message, a title, a level and optional extra data. The main
 * constructor checks the id and the two indexes and then fills the fields. The other public
 * constructors delegate to it and set one extra item, either the custom info dictionary or the
 * warning-confirm flag. ValidateContext reads Level and DataEntityIndex when the error is added,
 * and GetDisplayFieldsCaption later maps the field keys to captions through BusinessInfo.
 */
using Kingdee.BOS.Core.Metadata;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;

namespace Kingdee.BOS.Core.Validation
{
    /// <summary>
    /// 校验错误信息
    /// </summary>
    [Serializable]
    public class ValidationErrorInfo
    {
        private string _displayToFieldKey;
        private int _dataEntityIndex;
        private int _rowIndex;
        private string _id;
        private string _message;
        private ErrorLevel _level;
        private Dictionary<string, object> _userDefinedErrorInfos;

        /// <summary>
        /// 初始化类，
        /// </summary>
        /// <param name="displayToFieldKey">需要显示具体的错误字段，以逗号分割</param>
        /// <param name="billPKID"></param>
        /// <param name="dataEntityIndex"></param>
        /// <param name="rowIndex">如果校验报错是因为分录行，此处填写行号，如果不是分录出的错误请填写0</param>
        /// <param name="id">错误ID,例如Name-不能为空, 如果在一次校验出现多条相同的Name 不能为空的错误，此id会被多次使用，
        /// 只有当两个错误的id和rowIndex都一样的时候错误多次出现才会被屏蔽</param>
        /// <param name="message">错误具体内容:例如名称不能为空</param>
        /// <param name="title">错误标题:例如名称不能为空</param>
        /// <param name="level">错误级别</param>
        public ValidationErrorInfo(string displayToFieldKey, string billPKID, int dataEntityIndex, int rowIndex, string id, string message, string title, ErrorLevel level = ErrorLevel.Error)
        {
            // An empty id is rejected in the same way as a null one, and both indexes must be 0 or
            // greater.
            if (string.IsNullOrEmpty(id))
                throw new ArgumentNullException("id");
            if (dataEntityIndex < 0)
                throw new ArgumentOutOfRangeException("dataEntityIndex");
            if (rowIndex < 0)
                throw new ArgumentOutOfRangeException("rowIndex");
            _displayToFieldKey = displayToFieldKey;
            _dataEntityIndex = dataEntityIndex;
            _rowIndex = rowIndex;
            _id = id;
            _message = message;
            _level = level;
            this.BillPKID = billPKID;
            this.Title = title;
        }

        /// <summary>
        /// Creates an instance without any checks; every field keeps its default, so Id is null and
        /// Level holds the enum's zero value.
        /// </summary>
        private ValidationErrorInfo()
        {
        }

        /// <summary>
        /// 初始化类，携带自定义扩展错误信息
        /// </summary>
        /// <param name="userDefinedErrorInfos">自定义扩展错误信息</param>
        /// <summary>An error with no title.</summary>
        public ValidationErrorInfo(string displayToFieldKey, string billPKID, int dataEntityIndex, int rowIndex, string id, string message)
            : this(displayToFieldKey, billPKID, dataEntityIndex, rowIndex, id, message, string.Empty, ErrorLevel.Error)
        {
        }

        /// <summary>
        /// Same as the main constructor plus the custom info dictionary, which is stored by
        /// reference; UserDefinedErrorInfos is null for errors made by the other constructors.
        /// </summary>
        public ValidationErrorInfo(string displayToFieldKey, string billPKID, int dataEntityIndex, int rowIndex, string id, string message, string title, Dictionary<string, object> userDefinedErrorInfos, ErrorLevel level = ErrorLevel.Error)
            : this(displayToFieldKey, billPKID, dataEntityIndex, rowIndex, id, message, title, level)
        {
            _userDefinedErrorInfos = userDefinedErrorInfos;
        }

        /// <summary>
        /// 初始化类，指定异步收敛时是否默认输出警告
        /// </summary>
        /// <param name="isDisableWarnMessageConfirm">异步收敛，默认输出警告</param>
        public ValidationErrorInfo(string displayToFieldKey, string billPKID, int dataEntityIndex, int rowIndex, string id, string message, string title, bool isDisableWarnMessageConfirm, ErrorLevel level = ErrorLevel.Error)
            : this(displayToFieldKey, billPKID, dataEntityIndex, rowIndex, id, message, title, level)
        {
            // Set after the main constructor has run, so this flag is the only difference from it;
            // the other constructors leave the flag false.
            this.IsDisableWarnMessageConfirm = isDisableWarnMessageConfirm;
        }

        /// <summary>
        /// BillPKID is stored without checks and stays publicly settable.
        /// </summary>
        public string BillPKID { get; set; }

        /// <summary>
        /// 错误信息的明细展开字段
        /// </summary>
        [JsonProperty]
        public string DisplayToFieldKey { get { return _displayToFieldKey; } private set { _displayToFieldKey = value; } }
        /// <summary>
        /// 对应ValidateContext.BatchRequest产生的行业务性数据ID
        /// </summary>
        [JsonProperty]
        public int DataEntityIndex { get { return _dataEntityIndex; } set { _dataEntityIndex = value; } }

        /// <summary>
        /// 行索引
        /// </summary>
        [JsonProperty]
        public int RowIndex { get { return _rowIndex; } private set { _rowIndex = value; } }

        /// <summary>
        /// 错误ID，标识错误类型ID
        /// </summary>
        [JsonProperty]
        public string Id { get { return _id; } private set { _id = value; } }
        /// <summary>
        /// 错误原因
        /// </summary>
        [JsonProperty]
        public virtual string Message { get { return _message; } private set { _message = value; } }

        /// <summary>
        /// 错误的级别
        /// </summary>
        [JsonProperty]
        public ErrorLevel Level { get { return _level; } private set { _level = value; } }
        /// <summary>
        /// 错误标题
        /// </summary>
        [JsonProperty]
        public string Title { get; private set; }
        /// <summary>
        /// 自定义扩展错误信息.可以携带此消息展示在有效性校验错误列表进行展开展示,异步收敛，可以携带此消息展示在服务操作错误列表进行展开展示
        /// </summary>
        public Dictionary<String, Object> UserDefinedErrorInfos
        {
            get
            {
                return _userDefinedErrorInfos;
            }
        }

        /// <summary>
        /// 异步收敛，默认输出警告
        /// </summary>
        public bool IsDisableWarnMessageConfirm
        {
            get; set;
        }
        /// <summary>
        /// 获取显示字段的标题
        /// </summary>
        /// <param name="info"></param>
        /// <param name="sFieldDelimChar"></param>
        /// <returns></returns>
        public virtual string GetDisplayFieldsCaption(BusinessInfo info, char sFieldDelimChar = ',')
        {
            if (string.IsNullOrWhiteSpace(this.DisplayToFieldKey))
                return string.Empty;
            // Example: with DisplayToFieldKey "FA,FB" where only FA resolves to an element named
            // Alpha, the result is "Alpha,FB"; keys are not trimmed, so " FB" after a comma and
            // space is looked up with its leading space.
            var fieldKeys = this.DisplayToFieldKey.Split(new char[] { sFieldDelimChar });

            var fKeys = string.Empty;
            Element ele;
            foreach (var key in fieldKeys)
            {
                ele = info.GetElement(key);
                if (ele != null)
                {
                    // The output is always joined with commas, whatever sFieldDelimChar the input
                    // was split on; the last comma is removed on return.
                    fKeys += string.Format("{0},", ele.Name);
                }
                else
                {
                    fKeys += string.Format("{0},", key);
                }
            }
            // Trim strips commas from both ends, so a caption that itself starts or ends with a
            // comma loses that comma too.
            return fKeys.Trim(new char[] { ',' });
        }

        /// <summary>
        /// 专供单据审核第二阶段调用修改报错信息
        /// </summary>
        /// <param name="message"></param>
        public void UpdateMessage(string message)
        {
            // Replaces only the message; the id, level, indexes and title stay as they were
            // created.
            _message = message;
        }
    }
}
