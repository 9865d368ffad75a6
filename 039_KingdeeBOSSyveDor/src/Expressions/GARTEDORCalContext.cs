/*
 * Carries the state a calculation reads: the workbook, its settings, a string-keyed cache and the
 * index of the sheet used when a reference names none.
 */
using System;
using System.Collections.Generic;
using Kingdee.BOS.SyveDor.Model;

namespace Kingdee.BOS.SyveDor.Expressions
{
    /// <summary>
    /// 计算时的上下文
    /// </summary>
    [Serializable]
    public class GARTEDORCalContext
    {
        public GARTEDORWorkBook WorkBook { get; set; }

        public GARTEDORWorkbookSettings Settings { get; set; }

        public Dictionary<string, Object> CacheData { get; set; }

        public int ActivieSheetIndex { get; set; }
    }
}
