/*
 * Drives a map instance through its states with a depth-first stack. The constructor registers
 * itself as the context's scheduler and takes the stack and instance a data handler prepared. Run
 * pops instances and executes each through MapStateExecutor, whose forward scheduling calls back
 * into Schedule and pushes onto the same stack. Waiting and idled instances are kept in Entries,
 * and on failure the remaining stack goes to Pendings. The jump and discard entry points rewrite
 * the stack top before running, and a tracker, when set, is told of each transition.
 */
using Kingdee.BOS.Workflow.Kernel.Condition;
using Kingdee.BOS.Resource;
using System;
using System.Collections.Generic;
using System.Linq;


namespace Kingdee.BOS.Workflow.Kernel.Runtime
{
    internal class MapSchedular
    {

        /// <summary>
        /// Set by DiscardAndRun; while true, every executed state is also sent a Cancel message.
        /// </summary>
        private bool _isDiscardAndRun;
        private MapContext _mapContext;
        private Stack<IMapStateInstance> _executingStack;
        /// <summary>
        /// The instance being run or jumped from; passed to the tracker as the previous instance of
        /// each scheduled state.
        /// </summary>
        private IMapStateInstance _currentStateInstace;




        public MapSchedular(MapContext ctx, AbstractDataHandler dataHandler)
        {
            if (dataHandler == null)
            {
                throw new ArgumentNullException("dataHandler", ResManager.LoadKDString("DataHandler不能为空", "002530030017212", SubSystemType.WF, new object[0]));
            }
            // Registered before anything runs, since MapStateExecutor schedules forward states
            // through ctx.Schedular.
            ctx.Schedular = this;
            ctx.MapInstance = dataHandler.MapData.MapInstance;

            _mapContext = ctx;
            _executingStack = dataHandler.MapData.Stack;
            _currentStateInstace = null;
        }


        public void Schedule(IMapState state, bool waiting = false)
        {
            #region 确定现有节点

            // 检查相同的节点是否已经存在对应的节点了
            var instance = _mapContext.MapInstance.Entries.FirstOrDefault(item => item.MapStateId == state.MapStateId);

            InstanceCreator.MergeStateInstance(state, instance);

            // A Ready entry is taken out of Entries and goes through the waiting checks again. An
            // entry with any other result stays where it is, and only the transition is tracked.
            if (instance != null && instance.Result == MapStateResult.Ready)
            {
                _mapContext.MapInstance.Entries.Remove(instance);
            }
            else
            {
                if (instance != null)
                {
                    TrackOnStateTransiting(instance, _currentStateInstace);
                    return;
                }

                // 不存在，创建
                instance = InstanceCreator.CreateStateInstance(state);
            }
            #endregion

            #region 检查是否需要进入待入队列

            TrackOnStateTransiting(instance, _currentStateInstace);

            // MapStateExecutor passes true when the state's PreCondtion evaluates false; the
            // instance is then parked in Entries and not run.
            if (waiting)
            {
                _mapContext.MapInstance.Entries.Add(instance);
                return;
            }

            // Also parked while any predecessor still sits in Entries or on the stack, so it
            // cannot run before them.
            if (CheckHasPreMapStateWaiting(state))
            {
                _mapContext.MapInstance.Entries.Add(instance);
                return;
            }
            #endregion

            // Before pushing, PreDiscardMapStates are discarded whatever their result, and
            // FollowMapStates only when not Ready.
            AutoDiscardMapStates(state.PreDiscardMapStates, false);
            AutoDiscardMapStates(state.FollowMapStates, true);
            // 加入调度队列
            _executingStack.Push(instance);
        }


        /// <summary>
        /// Forward states scheduled while an instance executes are pushed on top, so they run
        /// before older stack items.
        /// </summary>
        public void Run()
        {
            var mapInstance = _mapContext.MapInstance;

            bool success = true;
            while (_executingStack.Count > 0)
            {
                _currentStateInstace = _executingStack.Pop();
                var curInstance = _currentStateInstace;

                var isSuccess = ExecuteMapStateInstance(curInstance);

                if (!isSuccess)
                {
                    success = false;
                }
                // Tracked even for a failed instance, after ProceedFailed has marked it Failure.
                TrackOnStateTransited(curInstance);
                // The rest of the stack is kept in Pendings for the retry (see ProceedFailed), so it is not run now.
                if (!success) break;
            }



            // On failure the map Result was already set to Failed by ProceedFailed.
            if (!success)
            {
                return;
            }


            // If any entry is left, for example one idled approval step, the map is Idled;
            // otherwise it is Completed.
            mapInstance.Result = (mapInstance.Entries.Count > 0) ? MapResult.Idled : MapResult.Completed;
        }

        /// <summary>
        /// Runs the stack through the pre-execution path. Unlike Run, it tracks no transitions and
        /// sets no map Result on success. An exception is recorded through ProceedFailed and ends
        /// the loop without being rethrown. A null SetExtendProperties skips setting extend
        /// properties.
        /// </summary>
        public void PreRun(Action<object> SetExtendProperties)
        {

            var mapInstance = _mapContext.MapInstance;

            while (_executingStack.Count > 0)
            {
                _currentStateInstace = _executingStack.Pop();
                var curInstance = _currentStateInstace;

                var isSuccess = false;

                try
                {
                    PreExecuteMapStateInstance(curInstance, SetExtendProperties);
                }
                catch (Exception ex)
                {
                    ProceedFailed(curInstance, ex);
                    // The flag here means stop, not success: it ends the loop after a failure.
                    isSuccess = true;
                }

                if (isSuccess)
                {
                    return;
                }
            }
        }

        /// <summary>
        /// Moves execution from the stack top to the target state without running the source's
        /// actions, then runs normally. Throws ArgumentException for a key not in the compiled map
        /// and WorkflowKernelException when the stack is empty.
        /// </summary>
        public void JumpAndRun(int targetStateKey)
        {
            if (!_mapContext.CompiledMap.Contains(targetStateKey))
            {
                throw new ArgumentException(ResManager.LoadKDString("跳转的目标在Map中不存在, Key = ", "002530030017185", SubSystemType.WF, new object[0]) + targetStateKey, "targetStateKey");
            }

            if (_executingStack.Count == 0)
            {
                throw new WorkflowKernelException(ResManager.LoadKDString("跳转异常：调度堆栈为空，可能在调度器初始化时出现了错误", "002530030017215", SubSystemType.WF, new object[0]));
            }

            Jump(targetStateKey);
            Run();
        }

        /// <summary>
        /// Same checks as JumpAndRun, but the source is marked Discarded rather than Completed, and
        /// the rest runs through PreRun.
        /// </summary>
        public void PreJumpAndRun(int targetStateKey)
        {
            if (!_mapContext.CompiledMap.Contains(targetStateKey))
            {
                throw new ArgumentException(ResManager.LoadKDString("跳转的目标在Map中不存在, Key = ", "002530030017185", SubSystemType.WF, new object[0]) + targetStateKey, "targetStateKey");
            }

            if (_executingStack.Count == 0)
            {
                throw new WorkflowKernelException(ResManager.LoadKDString("跳转异常：调度堆栈为空，可能在调度器初始化时出现了错误", "002530030017215", SubSystemType.WF, new object[0]));
            }

            PerformJump(targetStateKey);
            PreRun(null);
        }

        /// <summary>
        /// Discards every instance on the stack, schedules the target and runs it.
        /// </summary>
        public void DiscardAndRun(int targetStateKey)
        {
            if (!_mapContext.CompiledMap.Contains(targetStateKey))
            {
                throw new ArgumentException(ResManager.LoadKDString("跳转的目标在Map中不存在, Key = ", "002530030017185", SubSystemType.WF, new object[0]) + targetStateKey, "targetStateKey");
            }

            if (_executingStack.Count == 0)
            {
                throw new WorkflowKernelException(ResManager.LoadKDString("跳转异常：调度堆栈为空，可能在调度器初始化时出现了错误", "002530030017215", SubSystemType.WF, new object[0]));
            }

            PerformDiscard(targetStateKey);
            // Set after PerformDiscard, so the Cancel message goes only to states executed by Run,
            // not to the ones just discarded.
            _isDiscardAndRun = true;
            Run();
        }








        /// <summary>
        /// Only an Idled source becomes Completed; any other result is kept. The source is set as
        /// current before Schedule, so the tracker sees it as the previous instance.
        /// </summary>
        private void Jump(int targetStateKey)
        {
            var sourceInstance = _executingStack.Pop();
            _currentStateInstace = sourceInstance;
            if (sourceInstance.Result == MapStateResult.Idled)
            {
                sourceInstance.Result = MapStateResult.Completed;
            }

            TrackOnStateTransited(sourceInstance);

            var targetState = _mapContext.CompiledMap[targetStateKey].MapState;
            Schedule(targetState);
        }

        private void PerformJump(int targetStateKey)
        {
            var sourceInstance = _executingStack.Pop();
            _currentStateInstace = sourceInstance;
            // 跳转实现为丢弃源节点，执行目标节点
            sourceInstance.Result = MapStateResult.Discarded;

            TrackOnStateTransited(sourceInstance);

            var targetState = _mapContext.CompiledMap[targetStateKey].MapState;
            Schedule(targetState);
        }

        /// <summary>
        /// Empties the stack, marking each popped instance Discarded and tracking it; Entries is
        /// left as it is.
        /// </summary>
        private void PerformDiscard(int targetStateKey)
        {
            var mapInstance = _mapContext.MapInstance;

            while (_executingStack.Count > 0)
            {
                var sourceInstance = _executingStack.Pop();
                _currentStateInstace = sourceInstance;
                sourceInstance.Result = MapStateResult.Discarded;

                TrackOnStateTransited(sourceInstance);
            }

            var targetState = _mapContext.CompiledMap[targetStateKey].MapState;

            Schedule(targetState);
        }



        /// <summary>
        /// Records a failure on the map instance. The remaining stack is copied into Pendings in
        /// enumeration order, top first, so the first item added is the one that would have run
        /// next. The stack itself is not cleared, which is why Run breaks and PreRun returns.
        /// </summary>
        private void ProceedFailed(IMapStateInstance failedInstance, Exception exception)
        {
            var mapInstance = _mapContext.MapInstance;
            // 清空Pendings，保存执行失败项，栈顶项
            mapInstance.Pendings.Clear();
            mapInstance.FailureMessage = exception.ToString();
            mapInstance.FailureOutInfo = exception.Message;
            // Only a TimeoutException as the direct inner exception gets the extra prefix; one
            // nested deeper does not.
            if (exception.InnerException is System.TimeoutException)//为超时时增加说明
            {
                var str = ResManager.LoadKDString("执行超时。", "002530030032208", SubSystemType.WF);
                mapInstance.FailureMessage = str + mapInstance.FailureMessage;
            }

            failedInstance.Result = MapStateResult.Failure;
            foreach (var stateInstance in _executingStack)
            {
                mapInstance.Pendings.Add(stateInstance);
            }

            mapInstance.FailureItem = failedInstance;
            mapInstance.Result = MapResult.Failed;
        }

        /// <summary>
        /// Returns false when execution threw. The failure is recorded and the state is sent an
        /// Exception message. If the executor constructor itself throws, executor stays null and no
        /// message is sent.
        /// </summary>
        private bool ExecuteMapStateInstance(IMapStateInstance instance)
        {
            var success = true;

            MapStateExecutor executor = null;

            #region

            try
            {

                executor = new MapStateExecutor(_mapContext, instance);
                executor.ExecuteMapState();

                // An idled instance is kept in Entries so a later run can resume it.
                if (instance.Result == MapStateResult.Idled)
                {
                    _mapContext.MapInstance.Entries.Add(instance);
                }
            }
            catch (Exception ex)
            {
                ProceedFailed(instance, ex);
                success = false;
                if (executor != null)
                {
                    executor.SendMessage(Enum.ActionMessageType.Exception);
                }
            }
            finally
            {
                // In discard mode Cancel is sent after success and after failure alike, so a
                // failed state gets both messages.
                if (_isDiscardAndRun && executor != null)
                {
                    executor.SendMessage(Enum.ActionMessageType.Cancel);
                }
            }

            #endregion

            return success;
        }

        /// <summary>
        /// No catch here: exceptions reach PreRun, which records the failure.
        /// </summary>
        private void PreExecuteMapStateInstance(IMapStateInstance instance, Action<object> SetExtendProperties)
        {
            var executor = new MapStateExecutor(_mapContext, instance, true);

            if (SetExtendProperties != null)
            {
                executor.PreExecuteSetExtendProperties(SetExtendProperties);
            }

            executor.PreExecuteMapState();

            if (instance.Result == MapStateResult.Idled)
            {
                _mapContext.MapInstance.Entries.Add(instance);
            }
        }


        /// <summary>
        /// True when any instance of a state in PreMapStates is in Entries or on the stack; a state
        /// with no predecessors never waits.
        /// </summary>
        private bool CheckHasPreMapStateWaiting(IMapState state)
        {
            if (state.PreMapStates == null || state.PreMapStates.Count == 0)
            {
                return false;
            }

            var instances = _mapContext.MapInstance.Entries;

            // 搜索等待的节点
            for (int index = instances.Count - 1; index >= 0; index--)
            {
                var inst = instances[index];
                if (state.PreMapStates.Contains(inst.MapStateId))
                {
                    return true;
                }
            }

            var hasPreInstance = false;

            // The stack is emptied into holderStack and refilled in the same order: with X on top
            // of Y and Z, holder ends with Z on top, and refilling pushes Z, Y, X. The loop never
            // stops early, because every item must be restored.
            var holderStack = new Stack<IMapStateInstance>();
            while (_executingStack.Count > 0)
            {
                var inst = _executingStack.Pop();

                // 先缓存到holderStack，否则影响目前的遍历
                holderStack.Push(inst);

                if (state.PreMapStates.Contains(inst.MapStateId))
                {
                    hasPreInstance = true;
                }
            }

            // 恢复
            while (holderStack.Count > 0)
            {
                var inst = holderStack.Pop();
                _executingStack.Push(inst);
            }

            return hasPreInstance;
        }

        /// <summary>
        /// 自动丢弃前置节点列表
        /// </summary>
        /// <param name="discardMapStateIds"></param>
        private void AutoDiscardMapStates(List<int> discardMapStateIds, bool keepReadyState = false)
        {
            if (discardMapStateIds == null || discardMapStateIds.Count == 0)
            {
                return;
            }
            // 搜索等待的节点
            for (int index = _mapContext.MapInstance.Entries.Count - 1; index >= 0; index--)
            {
                // Walking backward lets Remove take out the current entry without skipping the
                // next one.
                var inst = _mapContext.MapInstance.Entries[index];
                if (keepReadyState)
                {
                    if (inst.Result == MapStateResult.Ready)
                        continue;
                }
                if (discardMapStateIds.Contains(inst.MapStateId))
                {
                    //PLM14.8版本会启用驳回分支，驳回对应的分支节点不应该丢弃掉，否则会出现配置错误的分支连线丢弃失误的问题
                    if (_mapContext.MapInstance.GetType().Name == "ProcessInstance")
                    {
                        // An entry is kept when the instance's runtime type is named
                        // ProcessInstance, has a public GetCustomerVariable method, and
                        // KeyRejectReturnAct parses to a positive integer. Stack items get no such
                        // check.
                        var mcvMethodInfo = _mapContext.MapInstance.GetType().GetMethod("GetCustomerVariable");
                        if (mcvMethodInfo != null)
                        {
                            var rejObj = mcvMethodInfo.Invoke(_mapContext.MapInstance, new object[] { "KeyRejectReturnAct" });
                            var rejGatewayKey = 0;
                            if (rejObj != null && int.TryParse(rejObj.ToString(), out rejGatewayKey) && rejGatewayKey > 0)
                            {
                                continue;
                            }
                        }
                    }

                    _mapContext.MapInstance.Entries.Remove(inst);
                    inst.Result = MapStateResult.Discarded;

                    TrackOnStateTransited(inst);
                }
            }

            // 搜索执行堆栈上的节点
            var holderStack = new Stack<IMapStateInstance>();
            // Matching items are dropped and the rest are restored in their original order, as in
            // CheckHasPreMapStateWaiting.
            while (_executingStack.Count > 0)
            {
                var inst = _executingStack.Pop();

                // 先缓存到holderStack，否则影响目前的遍历
                if (discardMapStateIds.Contains(inst.MapStateId))
                {
                    inst.Result = MapStateResult.Discarded;

                    TrackOnStateTransited(inst);
                }
                else
                {
                    holderStack.Push(inst);
                }
            }

            // 恢复
            while (holderStack.Count > 0)
            {
                var inst = holderStack.Pop();
                _executingStack.Push(inst);
            }
        }





        #region Tracking
        /// <summary>
        /// Does nothing when the context has no tracker; the same holds for TrackOnStateTransiting.
        /// </summary>
        private void TrackOnStateTransited(IMapStateInstance stateInstance)
        {
            var tracker = _mapContext.Tracker;
            if (tracker == null) return;

            tracker.OnStateTransited(new MapStateTrackArgs(stateInstance));
        }



        private void TrackOnStateTransiting(IMapStateInstance stateInstance, IMapStateInstance lastInstance)
        {
            var tracker = _mapContext.Tracker;
            if (tracker == null) return;

            tracker.OnStateTransiting(new MapStateTransitingArgs(stateInstance, lastInstance));
        }




        #endregion
    }
}
