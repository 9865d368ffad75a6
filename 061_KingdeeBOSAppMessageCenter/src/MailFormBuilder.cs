/*
 * Renders the table part of a mail as HTML from a mail template's table variables and the data
 * rows of a send-type message item. CreatMailContent calls BuildHeaderLine before BuildBody, and
 * that order matters. The header pass fills FieldKeyList with one "Key.FieldKey" entry per
 * template variable, and the body and summary rows use that list to pick and order their cells.
 * The header opens the table and the body closes it, so neither is complete HTML on its own.
 */
using System.Collections.Generic;
using System.Net;
using System.Text;
using Kingdee.BOS.Core.MessageCenter;
using Kingdee.BOS.Core.MessageCenter.MessageTemplate;
using Kingdee.BOS.MessageCenter;
using Kingdee.BOS.MessageCenter.Model;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Util;

namespace Kingdee.BOS.App.MessageCenter
{
    /// <summary>
    /// 邮件表单生成器
    /// </summary>
    public class MailFormBuilder
    {
        /// <summary>
        /// 邮件模板
        /// </summary>
        public MailMessageTemplateChannelInfo MessageTemplateChannelInfo { get; set; }

        /// <summary>
        /// 消息内容
        /// </summary>
        public MessageItemInfo MessageItem { get; set; }

        /// <summary>
        /// 字段集合
        /// </summary>
        public List<string> FieldKeyList { get; set; }

        /// <summary>
        /// 构造 
        /// </summary>
        /// <param name="messageTemplateChannelInfo">邮件模板</param>
        /// <param name="messageItem">消息内容</param>
        public MailFormBuilder(MailMessageTemplateChannelInfo messageTemplateChannelInfo, MessageItemInfo messageItem)
        {
            MessageTemplateChannelInfo = messageTemplateChannelInfo;
            MessageItem = messageItem;
            FieldKeyList = new List<string>();
        }

        /// <summary>
        /// 创建邮件
        /// </summary>
        /// <returns></returns>
        public string CreatMailContent()
        {
            var mailContent = string.Empty;
            var mailTableKeys = MessageTemplateChannelInfo.TabListBusInfoMessageVariables;
            // With no table variables there is nothing to lay out, so no HTML is produced, not
            // even an empty table.
            if (mailTableKeys == null || mailTableKeys.Count == 0)
            {
                return string.Empty;
            }
            mailContent += BuildHeaderLine();
            mailContent += BuildBody();
            return mailContent;
        }

        /// <summary>
        /// 构件表头行数据
        /// </summary>
        /// <returns></returns>
        public string BuildHeaderLine()
        {
            string tableHeader = "<table style=\"border-collapse: collapse; width: 100%;\" border=\"2\"><tbody><tr>";
            // The first column holds the row number and is fixed at 50px; its caption is a
            // localized resource string.
            string headerStr = string.Format("<th width=50px>{0}</th>", ResManager.LoadKDString("序号", "002002030026728", SubSystemType.FORM));


            string endRow = "</tr>";
            SendMessageItemInfo smi = MessageItem as SendMessageItemInfo;
            // If the message is not a send-type item or has no data table, the header has only the
            // row-number column and FieldKeyList stays empty.
            if (smi != null && smi.DataTableKeyValueCollection != null)
            {
                var dataKeyValueCol = smi.DataTableKeyValueCollection;
                var columnNames = dataKeyValueCol.ColumnName;
                foreach (var col in MessageTemplateChannelInfo.TabListBusInfoMessageVariables)
                {
                    // Body columns follow the template variable order. Calling BuildHeaderLine again appends
                    // the keys a second time.
                    FieldKeyList.Add($"{col.Key}.{col.FieldKey}");
                }
                foreach (var messageVariable in MessageTemplateChannelInfo.TabListBusInfoMessageVariables)
                {
                    string tempFieldKey = $"{messageVariable.Key}.{messageVariable.FieldKey}";
                    string tempFieldName = string.Empty;
                    // A key missing from the column names leaves the name null, which renders as
                    // an empty header cell.
                    columnNames.TryGetValue(tempFieldKey, out tempFieldName);
                    // A width of zero or less falls back to 150px; a variable with ColumnWidth 80
                    // gets width=80px.
                    int tempColWidth = 150;
                    if (messageVariable.ColumnWidth > 0)
                    {
                        tempColWidth = messageVariable.ColumnWidth;
                    }
                    string tempHeaderStr = string.Format("<th width={0}px>{1}</th>", tempColWidth, WebUtility.HtmlEncode(tempFieldName));
                    headerStr += tempHeaderStr;
                }
            }
            return tableHeader + headerStr + endRow;
        }

        /// <summary>
        /// 构造表体数据
        /// </summary>
        /// <returns></returns>
        public string BuildBody()
        {
            string bodyStr = string.Empty;
            //设置数据源列表
            SendMessageItemInfo smi = MessageItem as SendMessageItemInfo;
            if (smi != null && smi.DataTableKeyValueCollection != null)
            {
                var dataKeyValueCol = smi.DataTableKeyValueCollection;
                // Rows are numbered from 1 in collection order. A field absent from a row gives an
                // empty cell, so every row has as many cells as the header.
                var lineHeader = 1;
                foreach (DataRowKeyValue dataKeyValue in dataKeyValueCol)
                {
                    string singleRow = string.Format("<tr><td>{0}</td>", lineHeader);
                    foreach (var fieldKey in FieldKeyList)
                    {
                        if (dataKeyValue.ContainsKey(fieldKey))
                        {
                            // Values and header names are HTML-encoded, so markup in business data
                            // shows as text instead of altering the table.
                            singleRow += string.Format("<td>{0}</td>", WebUtility.HtmlEncode(ObjectUtils.GetString(dataKeyValue[fieldKey])));
                        }
                        else
                        {
                            singleRow += "<td></td>";
                        }
                    }
                    singleRow += "</tr>";
                    bodyStr += singleRow;
                    lineHeader++;
                }

                bodyStr = AddSummaryLine(bodyStr, dataKeyValueCol);
            }

            // The closing tags are added even when there is no data, to match the opening tags
            // written by BuildHeaderLine.
            bodyStr += "</tbody></table>";

            return bodyStr;
        }

        private string AddSummaryLine(string body, DataTableKeyValueCollection dataKeyValueCol)
        {
            // A summary row is added only when the collection has summary values. Its first cell
            // is a localized caption, and its other cells follow FieldKeyList like a data row.
            if (dataKeyValueCol.Summary.Count > 0)
            {
                string sumRow = string.Format("<tr><td>{0}</td>", ResManager.LoadKDString("汇总", "00226034030042578", SubSystemType.FORM));
                foreach (var fieldKey in FieldKeyList)
                {
                    if (dataKeyValueCol.Summary.ContainsKey(fieldKey))
                    {
                        sumRow += string.Format("<td>{0}</td>", WebUtility.HtmlEncode(ObjectUtils.GetString(dataKeyValueCol.Summary[fieldKey])));
                    }
                    else
                    {
                        sumRow += "<td></td>";
                    }
                }
                sumRow += "</tr>";
                body += sumRow;
            }
            return body;
        }
    }
}
