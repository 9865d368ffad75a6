/*
 * Saves reserve-link conversion logs in one DataService.WriteLinkConvertLog call. It stamps each
 * log with the run's SysDateTime and gives a new sequential GUID to any log whose ID is blank. It
 * writes nothing when the log sequence is null or empty.
 */
using Kingdee.BOS;
using Kingdee.BOS.Core.BusinessPolicyModel;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Util;
using IxbeNo.Core.MFG.PLN.Reserved;
using IxbeNo.Core.MFG.PLN.Reserved.PlugIn;
using IxbeNo.MFG.Common.BusinessEntity.PLN;
using IxbeNo.MFG.PLN.App.Core.Reserve;
using System;
using System.Collections.Generic;

namespace IxbeNo.MFG.PLN.App.Core.Reserve.DefaultPolicyAction
{
    public class LinkConvertLogSaveAction : ReserveLogicaUnit<ReserveDefaultPolicyElement>
    {
        [InputProperty]
        public ReserveLinkPlugInProxy EventProxy { get; set; }
        [InputProperty]
        public Context Context { get; set; }
        [InputProperty]
        public OperateOption Option { get; set; }
        [InputProperty]
        public FormMetadata LinkMetaData { get; set; }
        [InputProperty]
        public ReserveDataService DataService { get; set; }
        [InputProperty]
        public IEnumerable<ReserveLinkConvertLogView> linkConvertLogs { get; set; }
        [InputProperty]
        public DateTime SysDateTime { get; set; }
        public override String Name
        {
            get { return "LinkConvertLogSaveAction"; }
        }
        public override void Do()
        {
            if (ListUtils.IsEmpty(this.linkConvertLogs))
            {
                return;
            }
            var writeLog = new List<ReserveLinkConvertLogView>();
            var sysDateTime = this.SysDateTime;
            foreach (var log in this.linkConvertLogs)
            {
                // The log objects are changed in place, so the caller's instances also carry the
                // new time and any new ID.
                log.UpateTime = sysDateTime;
                if (String.IsNullOrWhiteSpace(log.ID))
                {
                    // Existing IDs are kept; only null, empty or whitespace IDs are replaced.
                    log.ID = SequentialGuid.NewGuid().ToString();
                }
                writeLog.Add(log);
            }
            this.DataService.WriteLinkConvertLog(writeLog);
        }
    }
}
