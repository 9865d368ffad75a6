/*
 * Writes off each group of objects that share a supply organisation. One strategy instance is made
 * per group, all instances run their write-off in parallel, and their results, unmatched leftovers
 * and relations are joined into the three SameSupplyOrg outputs. The single MatchProxy input is
 * handed to every instance, so it is used concurrently.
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
    public class SameSupplyOrgWriteOffAction : WriteOffLogicalUnit<WriteOffDefaultPolicyElement>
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
        public IEnumerable<object> SameSupplyOrgGroupingData { get; set; }

        [OutputProperty]
        public IEnumerable<WriteOffObject> SameSupplyOrgDataEntities { get; set; }

        [OutputProperty]
        public IEnumerable<WriteOffObject> SameSupplyOrgWriteOffResults { get; set; }

        [OutputProperty]
        public IEnumerable<WriteOffRelation> SameSupplyOrgWriteOffRelations { get; set; }

        public override string Name
        {
            get { return "SameSupplyOrgWriteOffAction"; }
        }

        public override void Do()
        {
            // With no groups the method exits before assigning any output, so those properties
            // keep whatever values they already held.
            if (SameSupplyOrgGroupingData.Count() == 0)
            {
                return;
            }

            var tasks = new List<AbstractWriteOffStrategy>();
            foreach (var entities in SameSupplyOrgGroupingData)
            {
                var task = WriteOffStrategyFactory.CreateStrategyInstance(base.Configuration.WriteOffArgs);
                task.MatchProxy = this.MatchProxy;
                // GetDataObjList turns one untyped group into the objects this instance writes
                // off.
                task.WriteOffDataEntities = WriteOffHelper.GetDataObjList(entities);
                tasks.Add(task);
            }

            var results = new List<WriteOffObject>();
            var surplus = new List<WriteOffObject>();
            var relations = new List<WriteOffRelation>();

            // Blocks until all instances finish. An exception from any DoWriteOff surfaces as an
            // AggregateException, and then no output is assigned.
            Parallel.ForEach(tasks, task => task.DoWriteOff());

            // Appending in task order keeps each group's output together and in input order.
            foreach (var task in tasks)
            {
                results.AddRange(task.WriteOffResults);
                surplus.AddRange(task.SurplusWriteOffObjets);
                relations.AddRange(task.WriteOffRelations);
            }

            this.SameSupplyOrgWriteOffResults = results;
            this.SameSupplyOrgDataEntities = surplus;
            this.SameSupplyOrgWriteOffRelations = relations;
        }
    }
}
