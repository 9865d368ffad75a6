/*
 * Bundles one group of print jobs with the before-print event arguments and gives each instance a
 * fresh GUID as its print action key. The exposed event values fall back to null when no event
 * arguments were given, except ShowPreviewButton, which falls back to true.
 */
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.NotePrint;
using Kingdee.BOS.JSON;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Kingdee.BOS.Business.Bill.Operation
{
    public class PrintCommandArg
    {
        private readonly BeforeNotePrintEventArgs _eventArgs;
        //通用打印按钮标识
        public string PrintActionKey { get; private set; }

        public List<PrintJob> PrintJobs { get; private set; }

        public string PrintType => _eventArgs?.PrintType;

        public string PrintBarName => _eventArgs?.PrintBarName;

        public JSONObject PageNumber => _eventArgs?.PageNumberSetting;

        /// <summary>
        /// Printer of the first job, or null for an empty job list.
        /// </summary>
        public string Printer => PrintJobs.FirstOrDefault()?.Printer;

        public BeforeNotePrintEventArgs EventArgs => _eventArgs;

        public bool ShowPreviewButton => _eventArgs != null ? _eventArgs.ShowPreviewButton : true;

        public PrintCommandArg(List<PrintJob> groupPrintJobs, BeforeNotePrintEventArgs e)
        {
            PrintActionKey = Guid.NewGuid().ToString();
            PrintJobs = groupPrintJobs;
            _eventArgs = e;
        }
    }
}
