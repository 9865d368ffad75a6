/*
 * Flat hardware record keyed by HostId. Memory and disk are each kept twice: as a raw long size
 * and as a display string.
 */
namespace Kingdee.BOS.BusinessEntity.CloudHealthCenter
{
    public class AppHostConfignfo
    {
        public string HostId { get; set; }
        public string NumberOrCores { get; set; }
        public string MemorySizeDesc { get; set; }
        public long MemorySize { get; set; }
        public long DiskSize { get; set; }
        public string DiskSizeDesc { get; set; }
        public string CpuModel { get; set; }
    }
}
