/*
 * Deletes the attachment rows tied to a list of bill keys with one SQL DELETE run in the view's
 * context.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Kingdee.BOS.Core.Attachment;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.ServiceHelper;

namespace Kingdee.BOS.Business.Bill.Utils
{
    public static class AttachmentUitils
    {
        /// <summary>
        /// 删除单据相关附件的方法
        /// </summary>
        /// <param name="view"></param>
        /// <param name="attachmentKeys"></param>
        /// <param name="isAllBillAttachment">1，true,删除单据所相全部的附件，肯不管单据是不是有分录，删除附件时候会把所有分录的调用该管理也删除，而不是删除该分录的附件
        /// 2，false，只删除当前分录的附件，不会删除当前单据所有分录的附件，也不会删除当前分录下分录主键不一致的附件，明确指定了分录主键和分录id</param>
        public static void DelAttachment(this IDynamicFormView view, List<AttachmentKey> attachmentKeys, bool isAllBillAttachment = true)
        {
            // A null or empty key list executes nothing.
            if (attachmentKeys == null || attachmentKeys.Count <= 0)
                return;

            StringBuilder sb = new StringBuilder();
            sb.AppendLine("delete T_BAS_ATTACHMENT where");
            // With false, each clause matches bill type, bill id, entry key and entry id; with
            // true, only bill type and bill id, so all attachments of the bill go, entry ones
            // included.
            if (!isAllBillAttachment)
            {
                // 删除指定分录相关的附件
                foreach (var item in attachmentKeys)
                {
                    sb.AppendLine(string.Format("( FBILLTYPE='{0}' and FINTERID='{1}' and  FENTRYKEY='{2}' and  FENTRYINTERID='{3}')", ToSqlValue(item.BillType), ToSqlValue(item.BillInterID), ToSqlValue(item.EntryKey), ToSqlValue(item.EntryInterID)));
                    // Every clause is followed by "or"; the trailing one is cut off below.
                    sb.AppendLine(" or");
                }
            }
            else
            {
                // 删除所有数据包相关的附件
                foreach (var item in attachmentKeys)
                {
                    sb.AppendLine( string.Format(" ( FBILLTYPE='{0}' and FINTERID='{1}' ) ", ToSqlValue(item.BillType), ToSqlValue(item.BillInterID)));
                    sb.AppendLine(" or");
                    
                }
            }
                string sql = sb.ToString().Trim();
            // Trim removed the final line break, so the text ends in "or", and dropping the last
            // two characters leaves a WHERE clause that ends with the last condition.
            sql = sql.Substring(0, sql.Length - 2);
            DBServiceHelper.Execute(view.Context, sql);
        }

        private static string ToSqlValue(object value)
        {
            // Null becomes an empty string, and single quotes are doubled so the value stays
            // inside its quoted SQL literal.
            return value == null ? string.Empty : value.ToString().Replace("'", "''");
        }
    }
}
