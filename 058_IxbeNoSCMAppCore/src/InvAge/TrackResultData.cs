namespace IxbeNo.SCM.App.Core.InvAge
{
    // 复杂的匹配结果记录，含借/贷都会有
    // 匹配过程中持续计算更新
    internal class TrackResultData
    {
        /// <summary>
        /// 明细行号（生成后不再更改）
        /// </summary>
        public long RowNo { get; set; }

        /// <summary>
        /// 明细的原始行号（生成后不再更改）
        /// </summary>
        public long OriginRowNo { get; set; }

        /// <summary>
        /// 借贷方时，对应单据物料。
        /// 取对应单据的物料进行分组查询库存；
        /// </summary>
        public long InvId { get; set; }

        // <summary>
        // BillDate
        // 领/发货用业务日期，GR\SA用其他的辅助日期字段，JBHZ用入库单据日期
        // </summary>
        public System.DateTime BillDate { get; set; }

        /// <summary>
        /// 单据标识
        /// </summary>
        public string FormId { get; set; }

        /// <summary>
        /// 分录ID
        /// </summary>
        public long EntryId { get; set; }

        /// <summary>
        /// 领料发货中，是可结单的数量;
        /// 其他取总数，调拨部分用于记录转余下的，转调出是已用的
        /// </summary>
        public decimal CanMatchQty { get; set; }

        /// <summary>
        /// 匹配了的数量
        /// </summary>
        public decimal CurMatchQty { get; set; }

        /// <summary>
        /// 匹配后计算的可用量
        /// 计算方式为：CanMatchQty 减去匹配中发生改变的量
        /// </summary>
        public decimal CanUseQty { get; set; }

        
        // 数据与本行的数据是一致的，不考虑其算法
        // 需要用这个字段定位下一轮匹配记录
        // 下一轮匹配需要排除掉前面的记录，排除方式为：
        // MatchData.OriginDestRowNo==本记录.OriginRowNo
        // matchingData.OriginSrcRowNo == local.OriginSrcRowNo
        // OriginRowNo（原始行号）为表TRACK_BILLDATA中（也即取数过程中）产生的idSequence
        // 每个内部类型单据产生一个OriginRowNo，产生的是一个序列，两个类型单据用余数来区分是不是同一个
        /// <summary>
        /// 原始行号，来源单据匹配、借贷方匹配；
        /// 标识匹配来源，（来源行号）
        /// </summary>
        public long OriginSrcRowNo { get; set; }

        /// <summary>
        /// 原始的行号，考虑到调拨会多次匹配的情况
        /// 生成后不再更改
        /// </summary>
        public long SrcRowNo { get; set; }

        /// <summary>
        /// 对应单据的OriginRowNo话；
        /// 标识借贷匹配指向，（来源行号）
        /// </summary>
        public long OriginDestRowNo { get; set; }

        /// <summary>
        /// 依赖字段
        /// 因为匹配中是有余数的，
        /// 所以在最一次匹配中，需要特别指定，供下一轮匹配来使用，
        /// 匹配后再更新此字段为整数行
        /// </summary>
        public long DestRowNo { get; set; }

        /// <summary>
        /// 追踪层次
        /// </summary>
        public int TrackLevel { get; set; }

        /// <summary>
        /// 对应单据的追踪层次
        /// </summary>
        public int DestTrackLevel { get; set; }

        // 需要用的时候再赋值
        /// <summary>
        /// 是否已更新OriginDestRowNo为整数行
        /// </summary>
        public string Updated { get; set; }

        // 克隆行用用
        public TrackResultData Clone(long newRowNo)
        {
            // Copies the matching state into a new row that has its own RowNo. SrcRowNo, DestRowNo
            // and Updated are not copied, so the copy starts with 0, 0 and null in those fields.
            var l = new TrackResultData();

            l.BillDate = this.BillDate;
            l.CanMatchQty = this.CanMatchQty;
            l.CanUseQty = this.CanUseQty;
            l.CurMatchQty = this.CurMatchQty;
            l.EntryId = this.EntryId;
            l.FormId = this.FormId;
            l.InvId = this.InvId;
            // OriginRowNo, OriginSrcRowNo and OriginDestRowNo are kept. This lets the next round's
            // exclusion by original row number treat the copy like the row it came from.
            l.OriginDestRowNo = this.OriginDestRowNo;
            l.OriginRowNo = this.OriginRowNo;
            l.OriginSrcRowNo = this.OriginSrcRowNo;
            l.TrackLevel = this.TrackLevel;
            l.DestTrackLevel = this.DestTrackLevel;
    
            // The new row number is the only field that differs from the source row among those
            // copied.
            l.RowNo = newRowNo;

            return l;
        }
    }
}
