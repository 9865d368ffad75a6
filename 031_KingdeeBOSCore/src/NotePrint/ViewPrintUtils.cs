/*
 * Provides shared helpers that read and remove values in a view's Session and ConcurrentSession,
 * plus a builder for export requests. Reads return a ViewSessionData record of which store held
 * the key, so removal can target that same store. Session is read and changed only under a lock on
 * the view.
 */
using System;
using System.Collections.Generic;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Util;

namespace Kingdee.BOS.Core.NotePrint
{
    /// <summary>
    /// NOTE读取/存储Session的统一方法
    /// </summary>
    public static class ViewPrintUtils
    {
        /// <summary>
        /// ConcurrentSession is checked first, without locking; Session is checked only if the key
        /// is missing there, so a key present in both resolves to the concurrent value. A null
        /// store counts as a miss.
        /// </summary>
        public static bool TryGetValueInSession(this IDynamicFormView view, string key, out ViewSessionData sessionData)
        {
            // ConcurrentSession优先
            if (view.ConcurrentSession != null && view.ConcurrentSession.TryGetValue(key, out object result))
            {
                sessionData = new ViewSessionData(ViewSessionType.ConcurrentSession, key, result);
                return true;
            }

            // Session
            lock (view)
            {
                if (view.Session != null && view.Session.TryGetValue(key, out result))
                {
                    sessionData = new ViewSessionData(ViewSessionType.Session, key, result);
                    return true;
                }
            }

            sessionData = null;
            return false;
        }

        /// <summary>
        /// <para>尝试移除Session里的值，用于一些情况下的数据复原/释放</para>
        /// <para>例如客户端将变量缓存于服务端Session，那么在客户端缓存后执行本方法即可释放Session</para>
        /// <para>如果客户端主要靠缓存在本地，需要时才拿Session里的副本。那么应该仅在打开新的套打预览/重置/刷新/变更数据时才执行本方法以释放Session</para>
        /// </summary>
        public static bool TryRemoveValueInSession(this IDynamicFormView view, ViewSessionData sessionData)
        {
            // A null record removes nothing. Only the store named in the record is touched, so a
            // copy of the key in the other store stays.
            if (sessionData == null)
            {
                return false;
            }

            switch (sessionData.SessionType)
            {
                case ViewSessionType.Session:
                    lock (view)
                    {
                        return view.Session != null && view.Session.Remove(sessionData.Key);
                    }
                case ViewSessionType.ConcurrentSession:
                    return view.ConcurrentSession != null && view.ConcurrentSession.TryRemove(sessionData.Key, out _);
                default:
                    return false;
            }
        }

        /// <summary>
        /// Returns null for a null view. Each operation item becomes an export item with economize
        /// off and no sort string; printOpItems must not be null.
        /// </summary>
        public static PrintExportInfo CreatePrintExportInfo(this IDynamicFormView view,
            List<PrintOperationItem> printOpItems, ExportFileType fileType, ExportType exportType)
        {
            if (view == null)
            {
                return null;
            }

            PrintExportInfo exportInfo = new PrintExportInfo()
            {
                PageId = view.PageId,
                FormId = view.BillBusinessInfo.GetForm().Id,
                ExportItems = new List<PrintExportItem>(),
                FileType = fileType,
                ExportType = exportType
            };

            PrintExportItem item;
            foreach (PrintOperationItem printOpItem in printOpItems)
            {
                item = new PrintExportItem()
                {
                    BillIds = printOpItem.BillIds,
                    TemplateId = printOpItem.TemplateId,
                    Economize = false,
                    SortString = null,
                };

                exportInfo.ExportItems.Add(item);
            }

            // A blank ExportFileName falls back to the form name plus a timestamp down to
            // hundredths of a second; the name is then made valid for the file system.
            string exportName = exportInfo.ExportFileName.IsNullOrEmptyOrWhiteSpace()
                ? $"{view.BillBusinessInfo.GetForm().Name}_{DateTime.Now.ToString("yyyyMMddHHmmssff")}"
                : exportInfo.ExportFileName;

            exportName = PathUtils.GetValidFileName(exportName);

            // XLSX and PDF get their own extension; every other type, XLS included, gets ".xls".
            if (exportInfo.FileType == ExportFileType.XLSX)
            {
                exportName += ".xlsx";
            }
            else if (exportInfo.FileType == ExportFileType.PDF)
            {
                exportName += ".pdf";
            }
            else
            {
                exportName += ".xls";
            }

            // The file path resolves into the folder named by KeyConst.TEMPFILEPATH.
            exportInfo.FilePath =
                PathUtils.GetPhysicalPath(KeyConst.TEMPFILEPATH, exportName);

            return exportInfo;

        }
    }
}
