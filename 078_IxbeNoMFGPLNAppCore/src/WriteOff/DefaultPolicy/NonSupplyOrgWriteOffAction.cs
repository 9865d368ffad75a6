/*
 * Runs write-off for groups of objects without a supply organisation, with one strategy instance
 * per group, all in parallel. It then gathers each instance's results, leftover objects and
 * relations into the three output properties. Every instance shares the same MatchProxy, so its
 * strategies are called from several threads at once. When the grouping input is empty, Do returns
 * early and the outputs are not assigned.
 */
using Kingdee.BOS;
using Kingdee.BOS.Core.BusinessPolicyModel;
using Kingdee.BOS.Orm;
using IxbeNo.Core.MFG.PLN.WriteOff;
using IxbeNo.Core.MFG.PLN.WriteOff.PlugIn;
using IxbeNo.MFG.PLN.App.Core.WriteOff.DefaultPolicy.MatchStrategy;
using IxbeNo.MFG.PLN.App.Core.WriteOff.DefaultPolicy.WriteOffStrategy;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace IxbeNo.MFG.PLN.App.Core.WriteOff.DefaultPolicy
{
    public class NonSupplyOrgWriteOffAction : WriteOffLogicalUnit<WriteOffDefaultPolicyElement>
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
        public IEnumerable<object> NonSupplyOrgGroupingData { get; set; }

        [OutputProperty]
        public IEnumerable<WriteOffObject> NonSupplyOrgDataEntities { get; set; }

        [OutputProperty]
        public IEnumerable<WriteOffObject> NonSupplyOrgWriteOffResults { get; set; }

        [OutputProperty]
        public IEnumerable<WriteOffRelation> NonSupplyOrgWriteOffRelations { get; set; }

        public override string Name
        {
            get { return "NonSupplyOrgWriteOffAction"; }
        }

        public override void Do()
        {
            // Count() enumerates the whole input, and a null input throws here.
            if (NonSupplyOrgGroupingData.Count() == 0)
            {
                return;
            }

            var tasks = new List<AbstractWriteOffStrategy>();
            foreach (var entities in NonSupplyOrgGroupingData)
            {
                // The factory is called once per group, always with the same configured write-off
                // arguments.
                var task = WriteOffStrategyFactory.CreateStrategyInstance(base.Configuration.WriteOffArgs);
                task.MatchProxy = this.MatchProxy;
                task.WriteOffDataEntities = WriteOffHelper.GetDataObjList(entities);
                tasks.Add(task);
            }

            var results = new List<WriteOffObject>();
            var surplus = new List<WriteOffObject>();
            var relations = new List<WriteOffRelation>();

            // Parallel.ForEach returns only after every DoWriteOff has finished, so the merge
            // below reads completed instances. The merge follows group order, not completion
            // order.
            Parallel.ForEach(tasks, task => task.DoWriteOff());

            foreach (var task in tasks)
            {
                results.AddRange(task.WriteOffResults);
                surplus.AddRange(task.SurplusWriteOffObjets);
                relations.AddRange(task.WriteOffRelations);
            }

            this.NonSupplyOrgWriteOffResults = results;
            // Leftover objects are exposed apart from the results rather than mixed into them.
            this.NonSupplyOrgDataEntities = surplus;
            this.NonSupplyOrgWriteOffRelations = relations;
        }
    }
}
