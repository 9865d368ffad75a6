/*
 * Display settings for one plan workbench group: its rows, order time, show type and priority.
 */
using Kingdee.BOS.Orm.DataEntity;
using System;
using System.Collections.Generic;

namespace IxbeNo.Core.MFG.PLN
{
    public class PlanWorkBenchShowEntity
    {
        public PlanWorkBenchShowEntity()
        {
            this.BenchGroupItem = new List<DynamicObject>();
            //默认按用料时间显示
            this.ShowType = 2;
            // OrderTime starts at a value equal to DateTime.MinValue rather than at null.
            this.OrderTime = new DateTime?(new DateTime(1, 1, 1));
        }

        public List<DynamicObject> BenchGroupItem { get; set; }

        public DateTime? OrderTime { get; set; }

        public int ShowType { get; set; }

        public long Proprity { get; set; }
    }
}
