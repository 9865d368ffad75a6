/*
 * Fills the integer companion fields of reserve-link objects and their Entity rows by parsing the
 * string ID fields, writing 0 whenever a value is null or does not parse as a long. Lists of more
 * than 10 links are split into two halves, each converted on its own task, and the caller blocks
 * until both finish. Smaller lists are converted on the calling thread. On each Entity row, a
 * YieldRate of 0 is also replaced with 100.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Kingdee.BOS.Util;
using Kingdee.BOS.App.Data;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Log;
using IxbeNo.Core.MFG.EntityHelper;
using Kingdee.BOS.AppServer;

namespace IxbeNo.MFG.PLN.App.Core.Reserve
{
    /// <summary>
    /// 预留数据服务。
    /// </summary>
    public partial class ReserveDataService : AppServerObject
    {
        public void UpdateReserveLinkIntFieldByMulTask(IEnumerable<DynamicObject> lstReserveLink)
        {
            var iCount = lstReserveLink.Count(); 
            // Ten or fewer links run on the calling thread, so a list of exactly 10 takes the else
            // branch.
            if (iCount > 10)
            {
                // Integer division: with 11 links mid is 5, so the first task gets indexes 0–4 and
                // the second gets 5–10.
                var mid = iCount / 2;
                Action trans1 = () => { UpdateReserveLinkIntField(lstReserveLink.TakeWhile((o, index) => index < mid)); };
                Action trans2 = () => { UpdateReserveLinkIntField(lstReserveLink.Where((o, index) => index >= mid)); };

                // The tasks are created and started explicitly and then awaited together below, so
                // this method returns only after both halves are written.
                Task firstTask = new Task(trans1);
                Task secondTask = new Task(trans2);
                firstTask.Start();
                secondTask.Start();

                try
                {
                    // An exception in either task is logged and rethrown to the caller.
                    Task.WaitAll(firstTask, secondTask);
                }
                catch (AggregateException ex)
                {
                    Kingdee.BOS.Log.LoggerWithContext.Error(this.Context, "PLN", "IxbeNo.MFG.PLN.App.Core.Reserve.ReserveDataService,Call Method (UpdateReserveLinkIntFieldByMulTask)", ex);
                    throw;
                }
            }
            else
            {
                UpdateReserveLinkIntField(lstReserveLink);
            }
        }

        public void UpdateReserveLinkIntField(IEnumerable<DynamicObject> lstReserveLink)
        {
            foreach (DynamicObject reserveLink in lstReserveLink)
            {
                ConvertStringToIntField(reserveLink, "DemandInterID", "IntDemandId");
                ConvertStringToIntField(reserveLink, "DemandEntryID", "IntDemandEntryId");
                ConvertStringToIntField(reserveLink, "ParentInterID", "IntParentId");
                ConvertStringToIntField(reserveLink, "ParentEntryID", "IntParentEntryId");
                ConvertStringToIntField(reserveLink, "SrcInterID", "IntSrcId");
                ConvertStringToIntField(reserveLink, "SrcEntryID", "IntSrcEntryId");

                var entitys = reserveLink["Entity"] as DynamicObjectCollection;
                // Supply IDs live on the child Entity rows, so each row is converted after the
                // link's own six fields.
                foreach (DynamicObject reserveEntity in entitys)
                {
                    //不允许为0的字段
                    if (reserveEntity.GetDynamicValue<decimal>("YieldRate") == 0)
                    {
                        reserveEntity["YieldRate"] = 100;
                    }
                    ConvertStringToIntField(reserveEntity, "SupplyInterID", "IntSupplyId");
                    ConvertStringToIntField(reserveEntity, "SupplyEntryID", "IntSuppyEntryId");
                }
            }
        }

        /// <summary>
        /// 将字符串字段转成整数
        /// </summary>
        private void ConvertStringToIntField(DynamicObject data, string srcOrmName, string tarGetOrmName)
        {
            // A null source still writes 0, so the target field is always set.
            if (data[srcOrmName] == null)
            {
                data[tarGetOrmName] = 0;
                return;
            }

            string strSrc = data[srcOrmName].ToString();
            long iTar = 0; 
            // The text is parsed as a long, so "123" stores 123 while "12A" stores 0.
            if (long.TryParse(strSrc, out iTar))
            {
                data[tarGetOrmName] = iTar;
            }
            else
            {
                data[tarGetOrmName] = 0;
            }
        }
    }
}
