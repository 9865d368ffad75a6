/*
 * Raises product levels pass by pass: each product that uses a material at the current level goes
 * up one, until no product matches or a cycle forces a stop.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace IxbeNo.FIN.Core.Object.CostCal
{
    public class CalLevel
    {
        /// <param name="prodData">物料数据</param>
        /// <param name="relaData">关系数据</param>
        /// <returns>中间是否出现循环，true=没有出现循环</returns>
        public bool CalcLevel(List<ProdInfo> prodData, List<RelaInfo> relaData)
        {
            var iLevel = 1; //迭代层级
            IEnumerable<long> llMat;
            IEnumerable<ProdInfo> theData;

            // Lazy query capturing iLevel, so Count and foreach below re-run it with the current
            // level and updated Level values.
            llMat = from a in (from r in relaData join p in prodData on r.Mat equals p.Prod select new { r = r, p = p }) where a.p.Level == iLevel select a.r.Prod;
            theData = from p in prodData join m in llMat on p.Prod equals m select p;
            theData = theData.Distinct();

            while (theData.Count<ProdInfo>() > 0)
            {
                foreach (var p in theData)
                {
                    p.Level = p.Level + 1;
                }

                iLevel++;
                // A cycle keeps matching forever, so stop after 100 passes.
                if (iLevel > 100)
                {
                    break;
                }
            }

            return iLevel < 100;
        }
    }
}
