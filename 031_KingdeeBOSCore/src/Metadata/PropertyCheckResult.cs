/*
 * Collects the rows produced by property check rules and keeps separate counted lists of errors
 * and warnings beside the full list. Add appends every row to Rows, but puts it into ErrorRows or
 * WarningRows only if no equal row (same message and result type) is there yet, so those counts
 * can be lower than RowCount. AddErrorMsg records an error outside Rows, and Marge folds another
 * result in, carrying over such errors too. GetErrorMsg joins the error messages into one text.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace Kingdee.BOS.Core.Metadata
{
    /// <summary>
    /// 元素属性测试结果
    /// </summary>
    [Serializable]
    public class PropertyCheckResult
    {
        /// <summary>
        /// 所有行
        /// </summary>
        public List<PropertyCheckResultRow> Rows
        {
            get;
            set;
        }

        /// <summary>
        /// 行数
        /// </summary>
        public int RowCount
        {
            get;
            set;
        }

        /// <summary>
        /// 错误数
        /// </summary>
        public int ErrorRowCount
        {
            get;
            set;
        }

        /// <summary>
        /// 错误集合
        /// </summary>
        public List<PropertyCheckResultRow> ErrorRows
        {
            get;
            set;
        }

        /// <summary>
        /// 警告数
        /// </summary>
        public int WarningRowCount
        {
            get;
            set;
        }

        /// <summary>
        /// 警告集合
        /// </summary>
        public List<PropertyCheckResultRow> WarningRows
        {
            get;
            set;
        }

        /// <summary>
        /// 构造函数
        /// </summary>
        public PropertyCheckResult()
        {
            // Clear sets up all three lists, so they are never null after construction.
            this.Clear();
        }

        /// <summary>
        /// 初始化
        /// </summary>
        public void Clear()
        {
            // New lists are assigned rather than emptied, so a list a caller obtained earlier
            // keeps its old rows.
            this.Rows = new List<PropertyCheckResultRow>();
            this.RowCount = 0;
            this.ErrorRows = new List<PropertyCheckResultRow>();
            this.ErrorRowCount = 0;
            this.WarningRows = new List<PropertyCheckResultRow>();
            this.WarningRowCount = 0;
        }

        /// <summary>
        /// 添加一行
        /// </summary>
        /// <param name="row"></param>
        public void Add(PropertyCheckResultRow row)
        {
            this.Rows.Add(row);
            // RowCount counts every row, duplicates included.
            this.RowCount++;

            switch (row.ResultType)
            {
                case PropertyCheckResultRow.CheckResultType.Warning:
                    // Matching uses PropertyCheckResultRow.Equals, which compares only Message and
                    // ResultType; two warnings with the same text on different elements count once
                    // here but twice in Rows.
                    if (this.WarningRows.Where(p => p.Equals(row)).Count() == 0)
                    {
                        this.WarningRowCount++;
                        this.WarningRows.Add(row);
                    }

                    break;

                case PropertyCheckResultRow.CheckResultType.Error:
                    // Same rule for errors: adding two errors with the message "A" gives RowCount
                    // 2 and ErrorRowCount 1.
                    if (this.ErrorRows.Where(p => p.Equals(row)).Count() == 0)
                    {
                        this.ErrorRowCount++;
                        this.ErrorRows.Add(row);
                    }

                    break;
                default:
                    //特殊情况下的提示，不统计
                    break;
            }
        }

        /// <summary>
        /// 添加
        /// </summary>
        /// <param name="errMsg"></param>
        /// <param name="objectId"></param>
        /// <param name="objectName"></param>
        /// <param name="elementKey"></param>
        /// <param name="elementName"></param>
        /// <param name="propertyKey"></param>
        /// <param name="propertyName"></param>
        /// <param name="errLevel"></param>
        public PropertyCheckResultRow Add(string errMsg, string objectId, string objectName, string elementKey, string elementName, string propertyKey, string propertyName, PropertyCheckResultRow.CheckResultType errLevel = PropertyCheckResultRow.CheckResultType.Warning)
        {
            // errLevel defaults to Warning, so callers must pass Error explicitly to get an error
            // row.
            var row = new PropertyCheckResultRow(errLevel, errMsg);
            row.ObjectId = objectId;
            row.ObjectName = objectName;
            row.ElementKey = elementKey;
            row.ElementName = elementName;
            row.PropertyKey = propertyKey;
            row.PropertyName = propertyName;
            // Goes through Add so the counting and duplicate rules apply.
            this.Add(row);

            // The returned row is the same instance stored in Rows, so later changes to it show in
            // this result.
            return row;
        }

        /// <summary>
        /// 合并
        /// </summary>
        /// <param name="checkResult"></param>
        public void Marge(PropertyCheckResult checkResult)
        {
            // A null result, or one whose Rows is null, is ignored and leaves this result
            // unchanged.
            if (checkResult == null || checkResult.Rows == null)
            {
                return;
            }

            foreach (var row in checkResult.Rows)
            {
                // Each incoming row is re-added, so the incoming counts are recomputed here and
                // duplicates across both results collapse in ErrorRows and WarningRows.
                this.Add(row);
            }

            if (checkResult.ErrorRows != null)
            {
                // Error rows that are not in the other result's Rows by reference, such as rows
                // added through AddErrorMsg, are copied without the duplicate test; ToList fixes
                // the selection before the loop.
                foreach (var row in checkResult.ErrorRows.Where(p => !checkResult.Rows.Any(r => ReferenceEquals(r, p))).ToList())
                {
                    this.ErrorRowCount = this.ErrorRowCount + 1;
                    this.ErrorRows.Add(row);
                }
            }
        }

        /// <summary>
        /// 添加错误结果
        /// </summary>
        /// <param name="msg"></param>
        public void AddErrorMsg(string msg)
        {
            // null, empty or whitespace messages are dropped without a row.
            if (!string.IsNullOrWhiteSpace(msg))
            {
                this.ErrorRowCount = this.ErrorRowCount + 1;
                var row = new PropertyCheckResultRow(PropertyCheckResultRow.CheckResultType.Error, msg);
                // The row goes only into ErrorRows, not Rows, and is not tested for duplicates, so
                // RowCount does not change.
                this.ErrorRows.Add(row);
            }
        }


        /// <summary>
        /// 获取错误信息
        /// </summary>
        /// <returns></returns>
        public string GetErrorMsg()
        {
            var msg = "";
            // Returns an empty string when ErrorRowCount is 0; otherwise each error message is on
            // its own line, with a trailing line break after the last.
            if (this.ErrorRowCount > 0)
            {
                StringBuilder sb = new StringBuilder();
                foreach (var row in this.ErrorRows)
                {
                    sb.AppendLine(row.Message);
                }

                msg = sb.ToString();
            }

            return msg;
        }
    }

    /// <summary>
    /// 元素属性测试结果行
    /// </summary>
    [Serializable]
    public class PropertyCheckResultRow
    {
        /// <summary>
        /// 消息级别
        /// </summary>
        public CheckResultType ResultType
        {
            get;
            set;
        }

        /// <summary>
        /// 消息内容
        /// </summary>
        public string Message
        {
            get;
            set;
        }

        /// <summary>
        /// 元素所在业务对象标识
        /// </summary>
        public string ObjectId
        {
            get;
            set;
        }
        /// <summary>
        /// 元素所在业务对象名
        /// </summary>
        public string ObjectName
        {
            get;
            set;
        }
        /// <summary>
        /// 测试元素KEY
        /// </summary>
        public string ElementKey
        {
            get;
            set;
        }

        /// <summary>
        /// 测试元素名成
        /// </summary>
        public string ElementName
        {
            get;
            set;
        }

        /// <summary>
        /// 属性名
        /// </summary>
        public string PropertyKey
        {
            get;
            set;
        }

        /// <summary>
        /// 属性名
        /// </summary>
        public string PropertyName
        {
            get;
            set;
        }

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="checkResultType"></param>
        /// <param name="message"></param>
        public PropertyCheckResultRow(CheckResultType checkResultType, string message)
        {
            ResultType = checkResultType;
            Message = message;
        }

        /// <summary>
        /// 重新方法
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        public override bool Equals(object obj)
        {
            var equals = false;
            // Equality looks only at Message and ResultType, so rows for different objects,
            // elements or properties are equal when their text and level match; this is what Add
            // uses to drop duplicates.
            if (obj != null && obj.GetType().IsAssignableFrom(this.GetType()))
            {
                var other = obj as PropertyCheckResultRow;
                if (other.Message == this.Message && other.ResultType == this.ResultType)
                {
                    equals = true;
                }
            }
            else
            {
                equals = false;
            }

            return equals;
        }

        /// <summary>
        /// 定义c消息类型枚举
        /// </summary>
        public enum CheckResultType
        {
            /// <summary>
            /// 警告
            /// </summary>
            Warning,

            /// <summary>
            /// 错误
            /// </summary>
            Error,
        }
    }
}
