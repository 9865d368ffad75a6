/*
 * Shares one total length among a set of rows or columns and writes each XYInfo's size through
 * setCxy. init must run first: it sums the minimum, maximum and preferred sizes and orders the
 * infos by level, highest first. arrange fills every info at min, max or preferred when the total
 * reaches those sums. Otherwise it walks the ordered infos, using up each one's slack in turn. The
 * policy then decides whether the leftover goes to the info where the walk stopped, or is spread
 * evenly over every info of that info's level.
 */
#region

using System.Collections;

#endregion

namespace Kingdee.BOS.NotePrinting.ReportOne.Form.Engine.X.Common.XYGrid
{
    public class XYArrange
    {
        public XYArrange()
        {
        }

        /// <summary>
        /// ARRANGE_SINGLE gives the leftover to one info; ARRANGE_LEVEL, the default, spreads it
        /// over every info sharing that info's level.
        /// </summary>
        public const int ARRANGE_SINGLE = 0;
        public const int ARRANGE_LEVEL = 1;

        public int getPolicy()
        {
            return policy;
        }

        public void setPolicy(int policy)
        {
            this.policy = policy;
        }

        /// <summary>
        /// count must equal the number of items in list, because later loops trust it, and each
        /// item must be an XYInfo or the foreach cast throws. The sums are longs, so adding
        /// int.MaxValue maxima does not overflow.
        /// </summary>
        public void init(int count, ICollection list)
        {
            var sortedList = new ArrayList();
            minCxy = 0;
            maxCxy = 0;
            prefCxy = 0;
            this.count = count;
            foreach (XYInfo info in list)
            {
                minCxy = minCxy + info.getMinCxy();
                maxCxy =  maxCxy + info.getMaxCxy();
                prefCxy = prefCxy + info.getPrefCxy();

                //根据level的大小进行插入
                var level = info.getLevel();
                var size = sortedList.Count;
                var j = 0;
                for (; j < size; j++)
                {
                    // Inserts before the first entry with a lower level, and equal levels do not
                    // stop the scan, so ties keep their input order. Example: levels 1, 2, 1 end
                    // up as 2, 1, 1.
                    if (level > ((XYInfo) sortedList[j]).getLevel())
                        break;
                }

                sortedList.Insert(j, info);
            }

            infos = (XYInfo[]) sortedList.ToArray(typeof(XYInfo));
        }

        public void arrange(int cxy)
        {
            // At or below the minimum sum every info gets its minimum, even though the total then
            // exceeds cxy; for example, a minimum sum of 100 with cxy 80 still yields 100.
            if (cxy <= minCxy)
                toMinCxy(0, count - 1);
            else if (cxy >= maxCxy)
                toMaxCxy(0, count - 1);
            else if (cxy == prefCxy)
                toPrefCxy(0, count - 1);
            else
            {
                //minCxy 小于cxy 小于maxCxy
                arrangeCxy(cxy);
            }
        }

        /// <summary>
        /// i到i2座标，设置成最大
        /// </summary>
        /// <param name="i"></param>
        /// <param name="i2"></param>
        private void toMaxCxy(int i, int i2)
        {
            // The range is inclusive, and an empty range such as (0, -1) writes nothing.
            for (; i <= i2; i++)
            {
                var info = infos[i];
                info.setCxy(info.getMaxCxy());
            }
        }

        private void toMinCxy(int i, int i2)
        {
            for (; i <= i2; i++)
            {
                var info = infos[i];
                info.setCxy(info.getMinCxy());
            }
        }

        private void toPrefCxy(int i, int i2)
        {
            for (; i <= i2; i++)
            {
                var info = infos[i];
                info.setCxy(info.getPrefCxy());
            }
        }

        /// <summary>
        /// Only reached with cxy strictly between the sums and not equal to the preferred sum, so
        /// remainCxy is positive; the walk always breaks at or before the last info because the
        /// slacks add up to more than remainCxy.
        /// </summary>
        private void arrangeCxy(int cxy)
        {
            var isMaxCxy = cxy > prefCxy;
                
            long remainCxy = isMaxCxy ? cxy - prefCxy : prefCxy - cxy;
            //从头开始算具体调整

            //remainCxy是从传进来的要求size， - 首选的值，如果>0, 那这个remainCxy就是额外的size
            //从头开始，减去每一个的冗余量（maxCxy-prefCxy）或者（prefCxy-minCxy)
            int remainIdx = 0;
            // Example: cxy 230 and a preferred sum of 200 give remainCxy 30; with slacks 20 and 50
            // the first info uses 20, and the walk stops at index 1 since 10 <= 50.
            for (; remainIdx < count; remainIdx++)
            {
                var info = infos[remainIdx];
                int d = isMaxCxy ? info.getMaxCxy() - info.getPrefCxy() : info.getPrefCxy() - info.getMinCxy();
                if (remainCxy <= d)
                {
                    break;
                }

                remainCxy -= d;
            }

            // A policy value other than the two constants matches no case, so no size is written.
            switch (policy)
            {
                case ARRANGE_LEVEL:
                    arrangeLevelCxy(isMaxCxy, remainIdx, remainCxy);
                    break;
                case ARRANGE_SINGLE:
                    arrangeSingleCxy(isMaxCxy, remainIdx, remainCxy);
                    break;
            }
        }

        /// <summary>
        /// Infos before remainIdx were fully used by the walk and go to their limit, remainIdx
        /// takes the leftover on top of or below its preferred size, and later infos stay
        /// preferred; in the example above, info 1 gets preferred plus 10.
        /// </summary>
        private void arrangeSingleCxy(bool toMax, int remainIdx, long remainCxy)
        {
            var info = infos[remainIdx];
            if (toMax)
            {
                toMaxCxy(0, remainIdx - 1);
                info.setCxy((int) (info.getPrefCxy() + remainCxy));
            }
            else
            {
                toMinCxy(0, remainIdx - 1);
                info.setCxy((int) (info.getPrefCxy() - remainCxy));
            }

            toPrefCxy(remainIdx + 1, count - 1);
        }

        private void arrangeLevelCxy(bool toMax, int remainIdx, long remainCxy)
        {
            //级别
            var level = infos[remainIdx].getLevel();
            //记录 起止
            //前面我们已经确认remainIdx级别的起止点，可以调整，remanCxy就是要加回到remainIdx

            var id1 = remainIdx - 1;
            for (; id1 >= 0; id1--)
            {
                XYInfo info = infos[id1];
                if (level != info.getLevel())
                    break;

                var diff = toMax ? info.getMaxCxy() - info.getPrefCxy() : info.getPrefCxy() - info.getMinCxy();
                // Slack the walk already spent on same-level infos before remainIdx is added back,
                // so the whole equal-level run, contiguous because of the sort, shares it afresh.
                remainCxy += diff;
            }

            id1++;

            var id2 = remainIdx + 1;
            // id2 ends on the run's last info; the local count below shadows the field, hence
            // this.count.
            for (; id2 < this.count; id2++)
            {
                if (level != infos[id2].getLevel())
                    break;
            }

            id2--;


            var count = id2 - id1 + 1;
            if (toMax)
            {
               toMaxCxy(0, id1 - 1);
               avgCxy(id1, id2, count, remainCxy);
            }
            else
            {
              toMinCxy(0, id1 - 1);
                // Shrinking passes a negative amount, so avgCxy moves sizes toward their minimums.
                avgCxy(id1, id2, count, -remainCxy);
            }

            toPrefCxy(id2 + 1, this.count - 1);
        }

        /// <summary>
        /// An info that would pass its limit is set to that limit but stored negated to mark it
        /// full, leaves count, and only what it could take is charged. Example: two infos at 100
        /// with maxima 110 and 150 and remainCxy 30: avg 15 caps the first at 110 (remain 20) and
        /// lifts the second to 115 (remain 5); the next round ends at 120.
        /// </summary>
        private void avgCxy(int idx1, int idx2, int count, long remainCxy)
        {
            var idx = idx1;
            XYInfo info;
            for (; idx <= idx2; idx++)
            {
                info = infos[idx];
                info.setCxy(info.getPrefCxy());
            }

            //每一轮均分剩余值到每一个info上，直到被均分完 ，或者容量全满了
            while (count > 0 && remainCxy != 0)
            {
                int avg = (int) (remainCxy / count); // 平均的剩余值， 看每个info最后剩余多少即可
                // Integer division yields 0 when remainCxy is below count; stepping by one unit
                // keeps progress, so 3 over 5 infos adds 1 to the first three.
                if (avg == 0) avg = remainCxy > 0 ? 1 : -1;
                idx = idx1;
                while (idx <= idx2)
                {
                    info = infos[idx];
                    // A negative size means the info was fixed at a limit in an earlier round.
                    if (info.getCxy() < 0)
                    {
                        idx++;
                        continue;
                    }

                    var size = info.getCxy() + avg;
                    if (size > info.getMaxCxy())
                    {
                        //大于的，余量减掉一些，并且info的cxy是负值代表已经“满”了
                        remainCxy += info.getCxy() - info.getMaxCxy();
                        count--;
                        info.setCxy(-info.getMaxCxy());
                    }
                    else if (size < info.getMinCxy())
                    {
                        remainCxy += info.getCxy() - info.getMinCxy();
                        count--;
                        info.setCxy(-info.getMinCxy());
                    }
                    else
                    {
                        remainCxy -= avg;
                        info.setCxy(size);
                    }

                    if (remainCxy == 0)
                        break;


                    idx++;
                }
            }

            // Undoes the negated marks of full infos.
            idx = idx1;
            for (; idx <= idx2; idx++)
            {
                info = infos[idx];
                if (info.getCxy() < 0)
                    info.setCxy(-info.getCxy());
            }
        }

        private int policy = ARRANGE_LEVEL;
        private int count;
        private long maxCxy;
        private long minCxy;
        private long prefCxy;
        private XYInfo[] infos;
    }
}
