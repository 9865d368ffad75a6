/*
 * Runs one state instance for MapSchedular. The constructor finds the compiled state by the
 * instance's MapStateId and builds its MapStateContext. ExecuteMapState runs the action events,
 * resuming after an idle. Only when the instance ends Completed does it check PostCondtion and
 * schedule forward states back through the context's scheduler, falling back to a backward state
 * when no link passes. The Pre methods follow the same path with PreExecute and never fail on a
 * false post-condition. SendMessage fires the action for a message type.
 */
using Kingdee.BOS.Condition;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Workflow.Kernel.Condition;
using System;
using System.Collections.Generic;
using System.Linq;


namespace Kingdee.BOS.Workflow.Kernel.Runtime
{
    internal class MapStateExecutor
    {
        private MapContext _mapContext;
        private CompiledMapState _compiledState;
        private IMapStateInstance _stateInstance;
        private MapStateContext _stateContext;

        public MapStateExecutor(MapContext ctx, IMapStateInstance instance, bool isPre=false)
        {
            _mapContext = ctx;
            _stateInstance = instance;
            _compiledState = ctx.CompiledMap[instance.MapStateId];
            _stateContext = new MapStateContext(ctx, _compiledState, instance, isPre);
        }

        /// <summary>
        /// 执行节点
        /// </summary>
        public void ExecuteMapState()
        {
            var stateInstance = ExecuteActionEvents();
            // Idled and Discarded instances stop here and schedule nothing.
            if (stateInstance.Result == MapStateResult.Completed)
            {
                var isMatchPostCondition = EvaluateToBool(_compiledState.MapState.PostCondtion);
                if (isMatchPostCondition)
                {
                    ScheduleForwardStates();
                }
                else
                {
                    // A false post-condition is an error only when the state has outgoing links; a
                    // state without them just ends.
                    if (_compiledState.ForwardStates != null && _compiledState.ForwardStates.Count() > 0)
                    {
                        throw new Exception(string.Format(ResManager.LoadKDString("KEY={0}的节点实例，解析后置条件，返回结果为否，流程挂起；表达式为：{1}", "002530000002688", SubSystemType.WF),
                                    _compiledState.MapState.MapStateId.ToString(), _compiledState.MapState.PostCondtion.ExpressionText));
                    }
                }
            }
        }

        public void PreExecuteMapState()
        {
            var stateInstance = PreExecuteActionEvents();
            if (stateInstance.Result == MapStateResult.Completed)
            {
                var isMatchPostCondition = EvaluateToBool(_compiledState.MapState.PostCondtion);
                if (isMatchPostCondition)
                {
                    ScheduleForwardStates();
                }
            }
        }

        public void PreExecuteSetExtendProperties(Action<object> SetExtendProperties)
        {
            _mapContext.SetExtendExpressionProperties(SetExtendProperties);
        }

        public void SendMessage(Enum.ActionMessageType messageType)
        {
            try
            {
                // Only the first action matching the type runs; with none, nothing happens.
                var action = _compiledState.MapState.ActionEvents.FirstOrDefault(i => i.IsMessageType(this._stateContext, messageType));
                if (action != null)
                {
                    _stateContext.IsForceExecute = true;
                    action.Execute(_stateContext);
                }
            }
            catch (Exception ex)
            {
                // Failures here are logged and swallowed, and so is a failure to log. The finally
                // resets IsForceExecute in every case.
                try
                {
                    Log.Logger.Info("WF", ex.ToString());
                }
                catch (Exception) { }
            }
            finally
            {
                _stateContext.IsForceExecute = false;
            }
        }


        private void ScheduleForwardStates()
        {
            int successedCount = 0;

            // Each scheduled state is pushed on the scheduler's stack, so later links run first:
            // if B and C both pass in that order, C is on top and runs before B, unless either is
            // parked.
            foreach (var item in _compiledState.ForwardStates)
            {
                var forwardState = item.Key;
                var ruleExp = item.Value.Rule;
                var preCon = item.Key.PreCondtion;

                // The link's rule, combined with its customized rows, decides whether the link
                // passes at all.
                var pass = EvaluateToBool(ruleExp, item.Value.CustomizeConditionRows);
                if (pass) 
                {
                    /*
                     * MOM-721559 
                     * 1、BOS配置节点动作，且不含条件，则不管连线上是否有定制条件都执行节点动作后直接流转
                     * 2、BOS仅按照连线上定制条件决定是否流转
                     * */
                    var isOnlyBosActionEvent = _compiledState.MapState.ActionEvents.Count == 1 && _compiledState.MapState.ActionEvents.First().IsMessageType(_stateContext, Enum.ActionMessageType.Normal);
                    // The map instance's condition check is bypassed when the state's only action
                    // is of the Normal message type, or when the context has no map instance.
                    if (isOnlyBosActionEvent || _mapContext.MapInstance == null || _mapContext.MapInstance.IsConditionPass(forwardState))
                    {
                        successedCount++;

                        // A null PreCondtion counts as true, so the target runs at once; false
                        // passes waiting, and Schedule parks the target in Entries.
                        var result = EvaluateToBool(preCon);

                        // 如果满足前置条件会等待前置节点，否则直接流转
                        bool waiting = result ? false : true;

                        // The link id is recorded on the target state before it is scheduled.
                        forwardState.AddPreLineId(item.Value.GetLineId());
                        _mapContext.Schedular.Schedule(forwardState, waiting);
                    }
                }
            }

            // The backward state is tried only when there were links and none passed; with no
            // links nothing is scheduled.
            if (_compiledState.ForwardStates.Count() > 0 && successedCount == 0)
            {
                if (!ScheduleBackwardState())
                {
                    throw new KDException("", ResManager.LoadKDString("找不到符合条件的连线，流程挂起", "002530030017218", SubSystemType.WF));
                }
            }
        }

        /// <summary>
        /// 流转返回节点
        /// </summary>
        private bool ScheduleBackwardState()
        {
            // Returns false when GetBackwardState gives zero or less, when the compiled map has no
            // Map, or when no state has that id; the caller then throws.
            bool scuccess = false;

            var instance = this._stateInstance;
            var state = this._compiledState;
            var ctx = this._mapContext;

            #region 获取返回节点
            var map = ctx.CompiledMap.Map;
            var backwardStateId = instance.GetBackwardState(_mapContext.MapInstance, state.MapState);

            if (backwardStateId > 0 && map != null)
            {
                var backwardState = map.MapStates.FirstOrDefault(i => i.MapStateId == backwardStateId);
                if (backwardState != null)
                {
                    scuccess = true;
                    // The backward state is parked instead of run when its PreCondtion is false;
                    // AddBackwardState is recorded either way.
                    var isMatchPreCondition = EvaluateToBool(backwardState.PreCondtion);
                    // 如果符合前置条件，就立即调度，否则只是加入等待队列
                    bool waiting = isMatchPreCondition ? false : true;

                    ctx.Schedular.Schedule(backwardState, waiting);
                    instance.AddBackwardState();
                }
            }
            #endregion 获取返回节点

            return scuccess;
        }

        /// <summary>
        /// A null rule counts as true. Customized rows are ANDed with the rule's text in a new
        /// expression; the link's own rule is left as it is. For example, "A" and rows "B" become
        /// " ( A ) And ( B ) ".
        /// </summary>
        private bool EvaluateToBool(Scripting.Expression rule, List<CustomizeConditionRow> customizeConditionRows = null)
        {
            bool result = false;
            try
            {
                // The rows are executed before their expression is parsed; if parsing yields only
                // white space, the rule is used unchanged.
                if (customizeConditionRows != null && customizeConditionRows.Count > 0)
                {
                    var executor=new ConditionExecutorProxy();
                    executor.Execute(_stateContext, customizeConditionRows);
                    var parseExp = new CustomizeLogicParse(customizeConditionRows).ParseExpression();
                    if (!string.IsNullOrWhiteSpace(parseExp))
                    {
                        if (rule == null)
                        {
                            rule = new Scripting.BOSExpression(parseExp);
                        }
                        else
                        {
                            // The combined expression keeps the rule's CodeKind; a rule with blank
                            // text is replaced by the parsed rows alone.
                            rule = new Scripting.BOSExpression(string.IsNullOrWhiteSpace(rule.ExpressionText) ? parseExp : string.Format(" ( {0} ) And ( {1} ) ", rule.ExpressionText, parseExp), rule.CodeKind);
                        }
                    }
                }
                if (rule == null || _stateContext.EvaluateToBool(rule))
                {
                    result = true;
                }
            }
            catch (Exception ex)
            {
                // Any failure, from the rows or from the evaluation, becomes a KDException naming
                // the rule text, which after a rewrite is the combined text.
                var exceptionMsg = string.Format(ResManager.LoadKDString("条件({0})解析出错：{1}", "002530030017221", SubSystemType.WF), rule != null ? rule.ExpressionText : string.Empty, ex.Message);
                throw new KDException("", exceptionMsg);
            }
            return result;
        }

        


        

        



        #region 调度

        private IMapStateInstance ExecuteActionEvents()
        {
            var stateInstance = this._stateInstance;
            var state = this._compiledState.MapState;
            var ctx = this._stateContext;

            // A LastActionEventId of -1 marks a first run; otherwise the list resumes at the
            // action the instance idled on. Example: with actions 10, 20, 30 idled at 20, the
            // resume runs 20 through ExecuteAfterIdled and then 30 through Execute. If the id is
            // not in the list, SkipWhile skips everything and the instance completes with no
            // action run.
            var firstExecute = stateInstance.LastActionEventId == -1;
            var actionEvents = firstExecute ? state.ActionEvents :
                state.ActionEvents.SkipWhile(a => a.ActionEventId != stateInstance.LastActionEventId);

            int lastActionEventKey = stateInstance.LastActionEventId;
            foreach (var action in actionEvents)
            {
                lastActionEventKey = action.ActionEventId;
                if (!firstExecute && action.ActionEventId == stateInstance.LastActionEventId)
                {
                    action.ExecuteAfterIdled(ctx);
                }
                else
                {
                    action.Execute(ctx);
                }

                // Discarded is checked before Idled and resets LastActionEventId to -1; Idled
                // keeps the current action's id for the next resume.
                if (ctx.Discarded)
                {
                    return SetExecutionResult(stateInstance, MapStateResult.Discarded);
                }
                if (ctx.Idled)
                {
                    return SetExecutionResult(stateInstance, MapStateResult.Idled, lastActionEventKey);
                }
            }

            // Completed stores the last action's id, or the old value when nothing ran; the pre
            // path stores -1 instead.
            return SetExecutionResult(stateInstance, MapStateResult.Completed, lastActionEventKey);
        }


        private IMapStateInstance PreExecuteActionEvents()
        {
            var stateInstance = this._stateInstance;
            var state = this._compiledState.MapState;
            var ctx = this._stateContext;

            var firstExecute = stateInstance.LastActionEventId == -1;
            var actionEvents = firstExecute ? state.ActionEvents :
                state.ActionEvents.SkipWhile(a => a.ActionEventId != stateInstance.LastActionEventId);

            foreach (var action in actionEvents)
            {
                // Unlike ExecuteActionEvents, the action the instance idled on is skipped rather
                // than resumed.
                if (!firstExecute && action.ActionEventId == stateInstance.LastActionEventId)
                {
                    continue;
                }

                action.PreExecute(ctx);
                if (ctx.Discarded)
                {
                    return SetExecutionResult(stateInstance, MapStateResult.Discarded);
                }

                if (ctx.Idled)
                {
                    return SetExecutionResult(stateInstance, MapStateResult.Idled, action.ActionEventId);
                }
            }

            return SetExecutionResult(stateInstance, MapStateResult.Completed);
        }

        /// <summary>
        /// lastActionEventKey defaults to -1, the first-run marker.
        /// </summary>
        private static IMapStateInstance SetExecutionResult(IMapStateInstance instance
            , MapStateResult result
            , int lastActionEventKey = -1)
        {
            instance.Result = result;
            instance.LastActionEventId = lastActionEventKey;
            return instance;
        }

        #endregion

    }
}
