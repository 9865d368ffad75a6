/*
 * Finishes write-off for leftover groups. Objects that already carry a supply organisation pass
 * straight into the results. The rest go through one strategy instance per group, run in parallel.
 * Both the matched output and the unmatched remainder end up in SurplusWriteOffResults, while
 * relations are collected separately. An empty grouping input returns before either output is
 * assigned.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Kingdee.BOS;
using Kingdee.BOS.Core.BusinessPolicyModel;
using Kingdee.BOS.Orm;
using IxbeNo.Core.MFG.PLN.WriteOff;
using IxbeNo.Core.MFG.PLN.WriteOff.PlugIn;
using IxbeNo.MFG.PLN.App.Core.WriteOff.DefaultPolicy.MatchStrategy;
using IxbeNo.MFG.PLN.App.Core.WriteOff.DefaultPolicy.WriteOffStrategy;


namespace IxbeNo.MFG.PLN.App.Core.WriteOff.DefaultPolicy
{
    public class SurplusDataWriteOffAction : WriteOffLogicalUnit<WriteOffDefaultPolicyElement>
    {
        [InputProperty]
        public WriteOffPlugInProxy EventProxy { get; set; }

        [InputProperty]
        public Context Context { get; set; }

        [InputProperty]
        public OperateOption Option { get; set; }

        [InputProperty]
        public WriteOffMatchProxy MatchProxy { get; set; }

        [InputProperty]
        public IEnumerable<object> SurplusGroupingData { get; set; }

        [OutputProperty]
        public IEnumerable<WriteOffObject> SurplusWriteOffResults { get; set; }

        [OutputProperty]
        public IEnumerable<WriteOffRelation> SurplusWriteOffRelations { get; set; }

        public override string Name
        {
            get { return "SurplusDataWriteOffAction"; }
        }

        public override void Do()
        {
            if (SurplusGroupingData.Count() == 0)
            {
                return;
            }

            var results = new List<WriteOffObject>();
            var relations = new List<WriteOffRelation>();
            var tasks = new List<AbstractWriteOffStrategy>();
            foreach (var entities in SurplusGroupingData)
            {
                var task = WriteOffStrategyFactory.CreateStrategyInstance(base.Configuration.WriteOffArgs);
                task.MatchProxy = this.MatchProxy;
                var list = WriteOffHelper.GetDataObjList(entities);
                // Category "A" objects with a positive SupplyOrgId skip write-off entirely.
                results.AddRange(list.Where<WriteOffObject>(p => p.SupplyOrgId > 0 && p.BillCategory.Equals("A")));
                // && binds tighter than ||, so every category "B" object is written off whatever
                // its SupplyOrgId, together with "A" objects whose SupplyOrgId is 0. An "A" object
                // with a negative id, or an object of any other category, lands in neither list.
                task.WriteOffDataEntities = list.Where<WriteOffObject>(p => p.SupplyOrgId == 0 && p.BillCategory.Equals("A") || p.BillCategory.Equals("B"));
                tasks.Add(task);
            }

            // The Where filter is deferred, so each instance enumerates its filtered list on its
            // own thread.
            Parallel.ForEach(tasks, task => task.DoWriteOff());

            foreach (var task in tasks)
            {
                results.AddRange(task.WriteOffResults);
                results.AddRange(task.SurplusWriteOffObjets); // 剩余进入结果
                relations.AddRange(task.WriteOffRelations);
            }

            this.SurplusWriteOffResults = results;
            this.SurplusWriteOffRelations = relations;
        }
    }
}
