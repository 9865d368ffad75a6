using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Kingdee.BOS;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Workflow.Kernel;
using Kingdee.BOS.Workflow.Kernel.Enum;
using Kingdee.BOS.Workflow.Kernel.Runtime;
using Xunit;
using Rule = Kingdee.BOS.Scripting.Expression;

namespace Enterprise.Tests
{
    public class P014_WorkflowKernelTests
    {
        // The map definitions and instances the kernel reads; rules and conditions are left empty, which the kernel takes as "pass".
        class State : IMapState
        {
            readonly List<int> lines = new List<int>();
            public State(int id, params int[] pre) { MapStateId = id; PreMapStates = pre.ToList(); }
            public int MapStateId { get; }
            public Rule PreCondtion => null; public Rule PostCondtion => null;
            public List<int> PreMapStates { get; }
            public List<int> PreDiscardMapStates { get; } = new List<int>(); public List<int> FollowMapStates { get; } = new List<int>();
            public Collection<IActionEvent> ActionEvents { get; } = new Collection<IActionEvent>();
            public IMapStateInstance CreateInstance() => new StateInstance();
            public List<int> GetPreLineIds() => lines.ToList();
            public void AddPreLineId(int value) => lines.Add(value);
        }
        class Link : ITransition
        {
            public Rule Rule { get; set; } public List<Kingdee.BOS.Condition.CustomizeConditionRow> CustomizeConditionRows { get; set; }
            public int Origination { get; set; } public int Destination { get; set; }
            public int GetLineId() => Origination * 100 + Destination;
        }
        class Map : ITransitionMap
        {
            public string MapId => "m"; public int EntryStateId { get; set; }
            public Collection<IMapState> MapStates { get; } = new Collection<IMapState>();
            public Collection<ITransition> Transitions { get; } = new Collection<ITransition>();
            public IMapInstance CreateInstance() => new MapInstance();
        }
        class Binder : IExpressionBinder
        {
            public bool TryGetMember(string key, out object value) { value = null; return false; }
            public bool TrySetMember(string key, object value) => false;
        }
        class StateInstance : Binder, IMapStateInstance
        {
            public string StateInstanceId { get; set; } public int LastActionEventId { get; set; } public int MapStateId { get; set; }
            public MapStateResult Result { get; set; } public string PreLineIds { get; set; }
            public int GetBackwardState(IMapInstance mapInstance, IMapState currentState) => 0;
            public void AddBackwardState() { }
        }
        class MapInstance : Binder, IMapInstance
        {
            public string MapInstanceId { get; set; } public MapResult Result { get; set; } public IMapStateInstance FailureItem { get; set; }
            public string FailureMessage { get; set; } public string FailureOutInfo { get; set; }
            public Collection<IMapStateInstance> Entries { get; } = new Collection<IMapStateInstance>();
            public Collection<IMapStateInstance> Pendings { get; } = new Collection<IMapStateInstance>();
            public long OriginatorId { get; set; } public long? OriginatorPostId { get; set; }
            public bool IsConditionPass(IMapState mapState) => true;
        }
        class Session : MapContext
        {
            public Session(ITransitionMap map) : base(map) { }
            public override Context BOSContext { get; protected set; }
            public override string BillFormId => "f"; public override DynamicObject BillDataObject => null;
        }
        /// <summary>An action that logs its state ("2", or "1'" when resumed) and lets the test make it sleep or throw.</summary>
        class Act : IActionEvent
        {
            readonly List<string> log; readonly Action<MapStateContext, bool> body;
            public Act(List<string> log, Action<MapStateContext, bool> body) { this.log = log; this.body = body; }
            public int ActionEventId => 1;
            public void PreExecute(MapStateContext ctx) { }
            public void Execute(MapStateContext ctx) { log.Add(ctx.MapState.MapStateId.ToString()); body?.Invoke(ctx, false); }
            public void ExecuteAfterIdled(MapStateContext ctx) { log.Add(ctx.MapState.MapStateId + "'"); body?.Invoke(ctx, true); }
            public bool IsMessageType(MapStateContext ctx, ActionMessageType type) => false;
        }

        static Map NewMap(int entry, int[] states, params (int from, int to)[] links)
        {
            var map = new Map { EntryStateId = entry };
            foreach (int s in states) map.MapStates.Add(new State(s));
            foreach (var l in links) map.Transitions.Add(new Link { Origination = l.from, Destination = l.to });
            return map;
        }

        [Fact]
        public void AWellFormedMapIsValidatedAndCompiledWithEachStatesForwardLinks()
        {
            Map map = NewMap(0, new[] { 0, 1, 2, 3 }, (0, 1), (0, 2), (1, 3), (2, 3));

            Assert.True(MapValidator.Validate(map, out ValidationResult result));
            Assert.Null(result);
            var compiled = new CompiledTransitionMap(map);
            Assert.Equal(new[] { 1, 2 }, compiled[0].ForwardStates.Select(f => f.Key.MapStateId));
            Assert.Empty(compiled[3].ForwardStates);
        }

        [Fact]
        public void EachMalformedMapIsRefusedWithTheRuleItBreaks()
        {
            var cases = new (Map map, string message)[]
            {
                (NewMap(9, new[] { 0, 1 }, (0, 1)), "入口状态在状态集合中不存在"),
                (NewMap(0, new[] { 0, 1 }, (1, 1)), "入口状态必须至少有一个"),
                (NewMap(0, new[] { 0, 1 }, (0, 1), (1, 0)), "其他状态不允许迁移到入口状态"),
                (NewMap(0, new[] { 0, 1, 1 }, (0, 1)), "重复的状态, Key = 1"),
                (NewMap(0, new[] { 0, 1 }, (0, 1), (0, 1)), "Origination = 0, Destination = 1"),
                (NewMap(0, new[] { 0, 1, 2 }, (0, 1)), "后驱状态， Key = 2"),
                (NewMap(0, new[] { 0, 1 }, (0, 1), (1, 5)), "Destination = 5"),
            };
            foreach (var c in cases)
            {
                Assert.False(MapValidator.Validate(c.map, out ValidationResult result));
                Assert.Contains(c.message, result.Message);
                Assert.Contains(c.message, Assert.Throws<WorkflowKernelException>(() => new CompiledTransitionMap(c.map)).Message);
            }
        }

        [Fact]
        public void AJoinWaitsForAnIdledBranchAndTheMapCompletesWhenThatBranchResumes()
        {
            var log = new List<string>();
            Map map = NewMap(0, new[] { 0, 1, 2 }, (0, 1), (0, 2), (1, 3), (2, 3));
            map.MapStates.Add(new State(3, 1, 2));
            foreach (var s in map.MapStates) s.ActionEvents.Add(new Act(log, s.MapStateId == 1 ? (ctx, resumed) => { if (!resumed) ctx.Sleep(); } : (Action<MapStateContext, bool>)null));
            var transitor = new MapTransitor(new Session(map));
            IMapInstance instance = InstanceCreator.CreateMapInstance(map);

            transitor.Transit(instance);
            Assert.Equal(MapResult.Idled, instance.Result);
            IMapStateInstance idled = instance.Entries.Single(e => e.Result == MapStateResult.Idled);
            Assert.Equal(1, idled.MapStateId);

            transitor.TransitFromIdle(instance, idled.StateInstanceId);
            Assert.Equal(MapResult.Completed, instance.Result);
            Assert.Equal("0 2 1 1' 3", string.Join(" ", log));
            Assert.Throws<WorkflowKernelException>(() => transitor.TransitFromIdle(instance, idled.StateInstanceId));
        }

        [Fact]
        public void AFailedStateStopsTheRunAndARetryResumesFromItWithoutRepeatingOtherStates()
        {
            var log = new List<string>();
            bool fail = true;
            Map map = NewMap(0, new[] { 0, 1, 2 }, (0, 2), (0, 1));
            foreach (var s in map.MapStates) s.ActionEvents.Add(new Act(log, s.MapStateId == 1 ? (ctx, r) => { if (fail) throw new InvalidOperationException("disk full"); } : (Action<MapStateContext, bool>)null));
            var transitor = new MapTransitor(new Session(map));
            IMapInstance instance = InstanceCreator.CreateMapInstance(map);

            transitor.Transit(instance);
            Assert.Equal(MapResult.Failed, instance.Result);
            Assert.Equal(1, instance.FailureItem.MapStateId);
            Assert.Equal("disk full", instance.FailureOutInfo);

            fail = false;
            transitor.Transit(instance);
            Assert.Equal(MapResult.Completed, instance.Result);
            Assert.Null(instance.FailureItem);
            Assert.Equal("0 1 1 2", string.Join(" ", log));
        }

        [Fact]
        public void ALinksConditionRowsAreAndedWithItsRuleOnEachRunWithoutChangingTheRule()
        {
            var log = new List<string>();
            Map map = NewMap(0, new[] { 0, 1 }, (0, 1));
            foreach (var s in map.MapStates) s.ActionEvents.Add(new Act(log, null));
            var link = (Link)map.Transitions[0];
            link.Rule = new Kingdee.BOS.Scripting.BOSExpression("True");
            link.CustomizeConditionRows = new List<Kingdee.BOS.Condition.CustomizeConditionRow> { new Kingdee.BOS.Condition.CustomizeConditionRow { ConditionResult = true } };
            var transitor = new MapTransitor(new Session(map));

            for (int run = 0; run < 2; run++)
            {
                IMapInstance instance = InstanceCreator.CreateMapInstance(map);
                transitor.Transit(instance);
                Assert.Equal(MapResult.Completed, instance.Result);
            }
            Assert.Equal("0 1 0 1", string.Join(" ", log));
            Assert.Equal("True", link.Rule.ExpressionText);
        }
    }
}
