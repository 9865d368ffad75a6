/*
 * Splits write-off objects into demand rows (BillCategory B, ordered by ReqDate) and four forecast
 * candidate lists (BillCategory A, split by CustId above zero or equal to zero, each sorted
 * ascending or descending by StartDate). DoWriteOff runs InitVariable, BuildWriteOffQueue,
 * OnDoWriteOff, SetSurplusDatas and SetWriteOffResults in that order. Each subclass overrides only
 * BuildWriteOffQueue, choosing the date windows and list order for each demand. Each queued unit
 * pairs one demand with the forecasts whose dates overlap its window. Units run in queue order,
 * their relations are gathered, and the objects are finally split by their remaining
 * SurplusBaseQty.
 */
using Kingdee.BOS.Orm.DataEntity;
using IxbeNo.MFG.PLN.App.Core.WriteOff.DefaultPolicy.MatchStrategy;
using System;
using System.Collections.Generic;
using System.Linq;

namespace IxbeNo.MFG.PLN.App.Core.WriteOff.DefaultPolicy.WriteOffStrategy
{
    public class WriteOffBackward : AbstractWriteOffStrategy
    {
        public Int32 BackwardDays { get; set; }
        /// <summary>
        /// 向需求单销预测
        /// </summary>
        protected override void BuildWriteOffQueue()
        {
            // The window runs from ReqDate to ReqDate plus BackwardDays; ReqDate on the 10th with
            // BackwardDays 5 covers the 10th to the 15th. Only ascending lists are used, so the
            // earliest-starting forecasts come first, with CustId above zero ahead of CustId zero.
            var bakwardDate = default(DateTime);
            var forewardDate = default(DateTime);
            foreach (var currObj in this.WriteOffObjects)
            {
                bakwardDate = currObj.ReqDate;
                forewardDate = currObj.ReqDate.AddDays(BackwardDays);
                this.WriteOffUnitQueue.Enqueue(this.CreateWriteOffUnit(currObj, this.AscForecastObjects, bakwardDate, forewardDate));
                this.WriteOffUnitQueue.Enqueue(this.CreateWriteOffUnit(currObj, this.AscForecastObjects2, bakwardDate, forewardDate));
            }
        }
    }
    /// <summary>
    /// 向下先消
    /// </summary>
    public class WriteOffBackwardFirst : AbstractWriteOffStrategy
    {
        /// <summary>
        /// 向后消耗时间范围
        /// </summary>
        public Int32 BackwardDays { get; set; }

        /// <summary>
        /// 向前消耗时间范围
        /// </summary>
        public Int32 ForwardDays { get; set; }

        /// <summary>
        /// 先向下消预测，后向上消预测
        /// </summary>
        protected override void BuildWriteOffQueue()
        {
            foreach (var currObj in this.WriteOffObjects)
            {
                // For each demand, the window after ReqDate is tried in ascending order, then the
                // window before it in descending order, so forecasts nearest ReqDate come first on
                // each side. The same pair is then repeated for CustId zero. A forecast
                // overlapping ReqDate fits both windows and so appears in two units.
                var startDate = currObj.ReqDate.AddDays(-ForwardDays);
                var endDate = currObj.ReqDate.AddDays(BackwardDays);
                this.WriteOffUnitQueue.Enqueue(this.CreateWriteOffUnit(currObj, this.AscForecastObjects, currObj.ReqDate, endDate));
                this.WriteOffUnitQueue.Enqueue(this.CreateWriteOffUnit(currObj, this.DescForecastObjects, startDate, currObj.ReqDate));
                this.WriteOffUnitQueue.Enqueue(this.CreateWriteOffUnit(currObj, this.AscForecastObjects2, currObj.ReqDate, endDate));
                this.WriteOffUnitQueue.Enqueue(this.CreateWriteOffUnit(currObj, this.DescForecastObjects2, startDate, currObj.ReqDate));
            }
        }
    }
    /// <summary>
    /// 向上消耗策略
    /// </summary>
    public class WriteOffForward : AbstractWriteOffStrategy
    {
        /// <summary>
        /// 向前消耗时间范围
        /// </summary>
        public Int32 ForwardDays { get; set; }
        protected override void BuildWriteOffQueue()
        {
            var startDate = default(DateTime);
            var endDate = default(DateTime);
            foreach (var currObj in this.WriteOffObjects)
            {
                // The window runs from ReqDate minus ForwardDays up to ReqDate; ReqDate on the
                // 10th with ForwardDays 3 covers the 7th to the 10th. Descending order puts the
                // latest-starting forecast before the demand first.
                startDate = currObj.ReqDate.AddDays(-ForwardDays);
                endDate = currObj.ReqDate;
                this.WriteOffUnitQueue.Enqueue(this.CreateWriteOffUnit(currObj, this.DescForecastObjects, startDate, endDate));
                this.WriteOffUnitQueue.Enqueue(this.CreateWriteOffUnit(currObj, this.DescForecastObjects2, startDate, endDate));
            }
        }
    }
    /// <summary>
    /// 向上先消
    /// </summary>
    public class WriteOffForwardFirst : AbstractWriteOffStrategy
    {
        /// <summary>
        /// 向后消耗时间范围
        /// </summary>
        public Int32 BackwardDays { get; set; }

        /// <summary>
        /// 向前消耗时间范围
        /// </summary>
        public Int32 ForwardDays { get; set; }

        /// <summary>
        /// 先向上消预测，后向下消预测
        /// </summary>
        protected override void BuildWriteOffQueue()
        {
            var startDate = default(DateTime);
            var endDate = default(DateTime);
            foreach (var currObj in this.WriteOffObjects)
            {
                // Uses the same windows as WriteOffBackwardFirst, but for each CustId group the
                // earlier window is tried before the later one.
                startDate = currObj.ReqDate.AddDays(-ForwardDays);
                endDate = currObj.ReqDate.AddDays(BackwardDays);
                this.WriteOffUnitQueue.Enqueue(this.CreateWriteOffUnit(currObj, this.DescForecastObjects, startDate, currObj.ReqDate));
                this.WriteOffUnitQueue.Enqueue(this.CreateWriteOffUnit(currObj, this.AscForecastObjects, currObj.ReqDate, endDate));
                this.WriteOffUnitQueue.Enqueue(this.CreateWriteOffUnit(currObj, this.DescForecastObjects2, startDate, currObj.ReqDate));
                this.WriteOffUnitQueue.Enqueue(this.CreateWriteOffUnit(currObj, this.AscForecastObjects2, currObj.ReqDate, endDate));
            }
        }
    }

    /// <summary>
    /// 同月优先
    /// </summary>
    public class WriteOffOneMonth : AbstractWriteOffStrategy
    {
        /// <summary>
        /// 先向下消预测，后向上消预测
        /// </summary>
        protected override void BuildWriteOffQueue()
        {
            var startDate = default(DateTime);
            var lastDate = default(DateTime);
            foreach (var currObj in this.WriteOffObjects)
            {
                // The window is the calendar month of ReqDate, from the first day at midnight to
                // the first day of the next month minus one day. ReqDate on the 17th of a 30-day
                // month gives the 1st to the 30th. Forecasts later in the month are queued before
                // earlier ones.
                startDate = new DateTime(currObj.ReqDate.Year, currObj.ReqDate.Month, 1);
                lastDate = startDate.AddMonths(1).AddDays(-1);
                this.WriteOffUnitQueue.Enqueue(this.CreateWriteOffUnit(currObj, this.AscForecastObjects, currObj.ReqDate, lastDate));
                this.WriteOffUnitQueue.Enqueue(this.CreateWriteOffUnit(currObj, this.DescForecastObjects, startDate, currObj.ReqDate));
                this.WriteOffUnitQueue.Enqueue(this.CreateWriteOffUnit(currObj, this.AscForecastObjects2, currObj.ReqDate, lastDate));
                this.WriteOffUnitQueue.Enqueue(this.CreateWriteOffUnit(currObj, this.DescForecastObjects2, startDate, currObj.ReqDate));
            }
        }
    }
    /// <summary>
    /// 核销策略抽象类
    /// </summary>
    public abstract class AbstractWriteOffStrategy
    {
        /// <summary>
        /// 匹配代理
        /// </summary>
        public WriteOffMatchProxy MatchProxy { get; set; }

        /// <summary>
        /// 核销对象
        /// </summary>
        public IEnumerable<WriteOffObject> WriteOffDataEntities { get; set; }
        /// <summary>
        /// 核销单元
        /// </summary>
        public Queue<WriteOffUnit> WriteOffUnitQueue { get; set; }

        /// <summary>
        /// 核销结果
        /// </summary>
        public IEnumerable<WriteOffObject> WriteOffResults { get; set; }
        /// <summary>
        /// 剩余的数据
        /// </summary>
        public IEnumerable<WriteOffObject> SurplusWriteOffObjets { get; set; }

        /// <summary>
        /// 核销关系
        /// </summary>
        public IEnumerable<WriteOffRelation> WriteOffRelations { get; set; }


        /// <summary>
        /// 所有预测类型的BOM升序预测列表
        /// </summary>
        protected IEnumerable<WriteOffObject> AscForecastObjects { get; set; }

        /// <summary>
        /// 所有预测类型的BOM升序预测列表
        /// </summary>
        protected IEnumerable<WriteOffObject> AscForecastObjects2 { get; set; }

        /// <summary>
        /// 所有预测类型的BOM降序预测列表
        /// </summary>
        protected IEnumerable<WriteOffObject> DescForecastObjects { get; set; }

        /// <summary>
        /// 所有预测类型的BOM降序预测列表
        /// </summary>
        protected IEnumerable<WriteOffObject> DescForecastObjects2 { get; set; }

        /// <summary>
        /// 核销需求列表
        /// </summary>
        protected IEnumerable<WriteOffObject> WriteOffObjects { get; set; }
        
        /// <summary>
        /// 进行核销，并留存核销结果
        /// </summary>
        public void DoWriteOff()
        {
            //初始化变量
            this.InitVariable();
            //构建核销队列
            this.BuildWriteOffQueue();
            //进行核销
            this.OnDoWriteOff();
            //留存剩余数据集
            this.SetSurplusDatas();
            //获取最终核销结果，核销余量为0的即为理论核销完成数据
            this.SetWriteOffResults();
        }

        /// <summary>
        /// 初始化变量
        /// </summary>
        protected virtual void InitVariable()
        {
            // A new queue is made on each run, so units from an earlier DoWriteOff are not reused.
            // WriteOffDataEntities must be set beforehand. All five lists are deferred LINQ
            // queries over it, so each enumeration reads the source again.
            this.WriteOffUnitQueue = new Queue<WriteOffUnit>();
            this.WriteOffObjects = this.WriteOffDataEntities.Where(p => p.BillCategory == "B").OrderBy(p => p.ReqDate);
            // Forecasts are split into CustId above zero and CustId exactly zero; an object with a
            // negative CustId lands in none of the four lists.
            this.AscForecastObjects = this.WriteOffDataEntities.Where(p => p.BillCategory == "A" && p.CustId > 0).OrderBy(p => p.StartDate);
            this.AscForecastObjects2 = this.WriteOffDataEntities.Where(p => p.BillCategory == "A" && p.CustId == 0).OrderBy(p => p.StartDate);
            this.DescForecastObjects = this.WriteOffDataEntities.Where(p => p.BillCategory == "A" && p.CustId > 0).OrderByDescending(p => p.StartDate);
            this.DescForecastObjects2 = this.WriteOffDataEntities.Where(p => p.BillCategory == "A" && p.CustId == 0).OrderByDescending(p => p.StartDate);
        }

        /// <summary>
        /// 构建核销队列
        /// </summary>
        protected virtual void BuildWriteOffQueue()
        {
        }

        /// <summary>
        /// 进行核销
        /// </summary>
        protected virtual void OnDoWriteOff()
        {
            // Units run strictly in the order they were enqueued, so the order each strategy
            // builds decides which candidate lists a demand meets first. Every unit's relations
            // are appended, and an empty queue yields an empty list.
            var relations = new List<WriteOffRelation>();
            while (this.WriteOffUnitQueue.Count() > 0)
            {
                var currWriteOffUnit = this.WriteOffUnitQueue.Dequeue();
                currWriteOffUnit.DoWriteOff();
                relations.AddRange(currWriteOffUnit.WriteOffRelations);
            }
            this.WriteOffRelations = relations;
        }

        /// <summary>
        /// 留存剩余数据集
        /// </summary>
        protected virtual void SetSurplusDatas()
        {
            // This is a deferred query, evaluated when read. It therefore reflects SurplusBaseQty
            // at that moment, not at this call.
            this.SurplusWriteOffObjets = this.WriteOffDataEntities.Where(p => p.SurplusBaseQty > 0);
        }

        /// <summary>
        /// 获取核销结果数据，核销余量为0的即为理论核销完成数据
        /// </summary>
        protected virtual void SetWriteOffResults()
        {
            // Only objects with exactly zero left count as results; an object with negative
            // SurplusBaseQty falls in neither this set nor the surplus set.
            this.WriteOffResults = this.WriteOffDataEntities.Where(p => p.SurplusBaseQty == 0);
        }

        /// <summary>
        /// 创建核销单元
        /// </summary>
        protected WriteOffUnit CreateWriteOffUnit(WriteOffObject currObj, IEnumerable<WriteOffObject> writeOffObjects, DateTime startDate, DateTime endDate)
        {
            WriteOffUnit writeOffUnit = new WriteOffUnit();
            writeOffUnit.CurrObject = currObj;
            writeOffUnit.MatchProxy = this.MatchProxy;
            // Candidates are filtered and copied into the unit's ForecastQueue while the queue is
            // being built, before any unit runs, so order and membership are fixed at this point.
            foreach (var item in writeOffObjects)
            {
                if (this.IsDateOverlap(item, startDate, endDate))
                {
                    writeOffUnit.ForecastQueue.Enqueue(item);
                }
            }
            return writeOffUnit;
        }

        /// <summary>
        /// 日期是否重叠
        /// </summary>
        private Boolean IsDateOverlap(WriteOffObject obj, DateTime startDate, DateTime endDate)
        {
            // An inclusive overlap test: a forecast is excluded only when its whole period lies
            // before startDate or after endDate, so touching a boundary counts. With a window of
            // the 10th to the 20th, 5th–9th is excluded, while 5th–10th and 20th–25th are
            // included. The comparison uses full DateTime values, time of day included.
            if (obj.StartDate.CompareTo(startDate) < 0 && obj.EndDate.CompareTo(startDate) < 0)
            {
                return false;
            }
            if (obj.StartDate.CompareTo(endDate) > 0 && obj.EndDate.CompareTo(endDate) > 0)
            {
                return false;
            }
            return true;
        }
    }
}
