/*
 * Fans custom supply loading and matching out to a list of processors. CustSupLoadProxy keeps the
 * processors handed to Initialize. LoadCustSup calls LoadCustomSupply on each of them in list
 * order. MatchSupply asks every processor to match a requirement row, a material and a supply row,
 * and combines the answers with OR. The base processor loads nothing and matches everything, so a
 * derived processor narrows matching by overriding Match.
 */
using Kingdee.BOS;
using Kingdee.BOS.Orm.DataEntity;
using System.Collections.Generic;

namespace IxbeNo.Core.MFG.PrepareMtrl
{
    public abstract class AbstractCustSupProcessor
    {
        public virtual void LoadCustomSupply()
        { }
        /// <summary>
        /// 是否匹配了自定义供应数据的默认实现，在BFC中的CustomerSupply的实现默认匹配
        /// </summary>
        /// <param name="ppbomEntryData"></param>
        /// <param name="materialData"></param>
        /// <param name="supplyData"></param>
        /// <returns></returns>
        public virtual bool Match(DynamicObject ppbomEntryData, DynamicObject materialData, DynamicObject supplyData)
        {
            return true;
        }

        //用料清单的动态对象
        public DynamicObject PrepareMtrlCalView { get; set; }
        //日计算需求方案动态对象
        public DynamicObject PrepareMtrlBillView { get; set; }

        public Context Context { get; set; }

        public PRD.ParamOption.PrepareMtrlOption Option { get; set; }

        public SUB.ParamOption.SUBPrepareMtrlOption SUBOption { get; set; }

    }


    /// <summary>
    /// 如果子件供应方式为补料，根据Option.IsBuildPrepareSupply这个开关，判断是否需要额外补的 
    /// output DataTable
    /// 零星领料源单ID，零星领料源单行ID，供应物料（子件物料），供应辅助属性（子件辅助属性），供应仓库，仓位，批次，唯一码，供应数量(包含负数的情况，也包含报到的情况)，
    /// 供应BOM（如果需要生成零星领料单的话，FIssueBomid），供应产品（如果需要生成零星领料单的话，FISSUESUPPLYID） ，用料清单分录主键（如果需要生成零星领料单的话，FISSUEPpbomEntryID），
    /// 需求跟踪号，
    /// 累计供应数量，基本单位id
    /// </summary>
    public class CustSupLoadProxy
    {
        /// <summary>
        /// Starts as an empty list, so calling LoadCustSup or MatchSupply before Initialize does
        /// nothing, and MatchSupply then returns false.
        /// </summary>
        List<AbstractCustSupProcessor> processers = new List<AbstractCustSupProcessor>();

        public void Initialize(List<AbstractCustSupProcessor> prcs)
        {
            this.processers = prcs;
        }


        public void LoadCustSup()
        {
            foreach (var p in processers)
            {
                p.LoadCustomSupply();
            }
        }

        public bool MatchSupply(DynamicObject ppbomEntry, DynamicObject materialData, DynamicObject supplyData)
        {
            var result = false;

            foreach (var p in processers)
            {
                // The |= operator still calls every processor after one has returned true. For
                // answers false, true, false the result is true.
                result |= p.Match(ppbomEntry, materialData, supplyData);
            }
            return result;
        }



    }
}
