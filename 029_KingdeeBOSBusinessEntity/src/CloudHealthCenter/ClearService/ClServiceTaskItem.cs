namespace Kingdee.BOS.BusinessEntity.CloudHealthCenter.ClearService
{
   //保各清理任务t_gc的实体信息
    public class ClServiceTaskItem
    {
        /// <summary>
        /// 分录内码
        /// </summary>
        public int EntryId { get; set; }

        /// <summary>
        /// 清理任务ID
        /// </summary>
        public int TaskId { get; set; }

        /// <summary>
        /// 清理任务项内码
        /// </summary>

        public int ItemId { get; set; }
    }
}
