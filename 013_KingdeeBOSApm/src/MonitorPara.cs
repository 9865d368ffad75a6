/*
 * Per database-user thresholds that ApmConfig.IsCanDelete uses to drop records.
 */
namespace Kingdee.BOS.Apm
{
    public class MonitorPara
    {
        public bool OnlySaveCurrentForm { get; set; }

        public double MinTimeConsuming { get; set; }
    }
}
