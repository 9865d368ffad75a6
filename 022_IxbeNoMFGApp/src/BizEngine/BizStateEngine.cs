/*
 * Runs an ordered list of business states from a current state to a destination state. It calls Do
 * on each state when moving forward and Undo when moving back. States sit in BusinessStateItems
 * between the built-in initial state at index 0 and the built-in finish state at the end, and
 * registration order fixes the run order. Current and destination states are resolved lazily from
 * the state codes given to the constructor, so states must be registered before either property is
 * first read. Run picks the direction by comparing list indices. Each step validates the state,
 * fires before and after events through the context and may run in its own transaction, and any
 * failure recorded in the shared OperationResult stops the walk.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Orm.DataEntity;
using IxbeNo.MFG.App.BizEngine.BusinessState;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.App.Data;
using IxbeNo.Core.MFG.PRD.PlugIn;

namespace IxbeNo.MFG.App.BizEngine
{
    /// <summary>
    /// 业务状态运行引擎
    /// </summary>
    public class BizStateEngine
    {
        #region Construction

        /// <summary>
        /// 初始化此引擎的新实例;在初始这个实例时，状态机会自动查找初始状态与结束的状态位置(初始状态的位置是由任意起始状态
        /// 到最终需要运行的状态而定)，比如A,B,C,D,E,(状态位置为A,B,C,D,E)，如果我需要从A执行到C，那么这个引擎会跳过
        /// B，直接执行到C。这样，会节省执行开销
        /// </summary>
        /// <param name="bizContext">执行此引擎需要的相关数据上下文对象</param>
        public BizStateEngine(BizStateContext bizContext)
            : this(bizContext, initialBusinessStateCode, destBusinessStateCode)
        {
        }

        /// <summary>
        /// 初始化此引擎的新实例;在初始这个实例时，状态机会自动查找初始状态与结束的状态位置(初始状态的位置是由任意起始状态
        /// 到最终需要运行的状态而定)，比如A,B,C,D,E,(状态位置为A,B,C,D,E)，如果我需要从A执行到C，那么这个引擎会跳过
        /// B，直接执行到C。这样，会节省执行开销
        /// </summary>
        /// <param name="bizContext">执行此引擎需要的相关数据上下文对象</param>
        /// <param name="refStateTransferDirection">
        /// 状态转移方向，如果从A到B方向为true，但该状态转移方向不能进入转换，那么
        /// 这个引擎也不会只运行任意状态，会整体运行心态机
        /// </param>
        public BizStateEngine(BizStateContext bizContext, bool refStateTransferDirection)
            : this(bizContext, initialBusinessStateCode, destBusinessStateCode)
        {
            // Only this constructor turns on the direction check. InternalRun then refuses a
            // forward run when refStateTransferDirection is false, and InternalRunReverse refuses
            // a backward run when it is true; both record a failure instead of running.
            bConsiderRefStateTransferDirection = true;
            RefTransferStateDirection = refStateTransferDirection;
        }

        /// <summary>
        /// 初始化此引擎的新实例，此方法指定了初始状态与结束的状态位置(初始状态的位置是由任意起始状态
        /// 到最终需要运行的状态而定)；在初始这个实例时，状态机会自动预设初始状态与结束的状态位置，比如A,B,C,D,E,(状态位置为A,B,C,D,E)，如果我需要从A执行到C，那么这个引擎便会跳过
        /// B，直接执行到C,如果没有指定初始状态与最终状态，则状态机以内置的初始状态开始，以内置的结束状态终止；
        /// </summary>
        /// <param name="bizContext">执行此引擎需要的相关数据上下文对象</param>
        /// <param name="initalStateCode">初始状态</param>
        /// <param name="destStateCode">结束状态</param>
        public BizStateEngine(BizStateContext bizContext, long initalStateCode, long destStateCode)
        {
            // The codes are only stored here. They are matched against registered states on the
            // first read of CurrentBusinessState or DestinationBusinessState, so states registered
            // after that first read are never matched by these codes.
            this.engineInitialStateCode = initalStateCode;
            this.engineDestStateCode = destStateCode;
            InitialState = new InitialBusinessState();
            FinishState = new FinishBusinessState();
            // The list starts as [initial, finish]. Both RegisterBusinessState overloads insert
            // before the last item, so the finish state stays last and the initial state stays
            // first.
            BusinessStateItems = new List<AbstractBusinessState>() { InitialState, FinishState };
            this.BizStateContext = bizContext;
            bConsiderRefStateTransferDirection = false;
        }

        #endregion

        #region Property

        /// <summary>
        /// 流程方向是否是标准流程方向
        /// </summary>
        protected bool RefTransferStateDirection { get; private set; }

        /// <summary>
        /// 业务状态条目
        /// </summary>
        protected List<AbstractBusinessState> BusinessStateItems { get; private set; }

        /// <summary>
        /// 当前业务状态在业务状态数组中的s索引
        /// </summary>
        private int CurrentBusinessStateIndex
        {
            get
            {
                // FindIndex compares with Equals, which neither built-in state overrides, so for
                // them this is a reference match. A current state that is not an item of the list
                // yields -1.
                return this.BusinessStateItems.FindIndex(
                    o => {
                        return o.Equals(CurrentBusinessState);
                    }
                    );
            }
        }

        /// <summary>
        /// 目标业务状态在业务状态数组中的索引
        /// </summary>
        private int DestinationBusinessStateIndex
        {
            get
            {
                // This is the same Equals-based lookup as CurrentBusinessStateIndex. Run and
                // MoveToNextState decide direction and stopping by comparing these two indices.
                return this.BusinessStateItems.FindIndex(
                    o =>
                    {
                        return o.Equals(DestinationBusinessState);
                    }
                    );
            }
        }


        /// <summary>
        /// 以内置的初始状态
        /// 
        /// </summary>
        internal AbstractBusinessState InitialState { get; private set; }

        /// <summary>
        /// 以内置的结束状态
        /// </summary>
        internal AbstractBusinessState FinishState { get; private set; }

        /// <summary>
        /// 当前业务状态对象
        /// </summary>
        public AbstractBusinessState CurrentBusinessState
        {
            get
            {
                // The first read resolves engineInitialStateCode against the list and caches the
                // result. With the default code 0 no built-in state matches, because the initial
                // state has code 1, so unless a registered state has code 0 this falls through to
                // InitialState.
                if (this.currentBusinessState == null)
                    this.currentBusinessState = this.BusinessStateItems.FirstOrDefault(o => o.StateCode == this.engineInitialStateCode);
                if (this.currentBusinessState == null)
                    this.currentBusinessState = this.InitialState;
                return this.currentBusinessState;
            }
            private set
            {
                // A null assignment, as from SetCurrentBusinessState with an unknown code, falls
                // back to the built-in initial state.
                if (value == null)
                    value = InitialState;
                this.currentBusinessState = value;
            }
        }

        /// <summary>
        /// 目标业务状态
        /// </summary>
        public AbstractBusinessState DestinationBusinessState
        {
            get
            {
                // Registered states sit ahead of FinishState in the list, so a registered state
                // with the default code 999 would be found before FinishState; otherwise
                // FinishState, whose code is 999, matches.
                if (this.destBusinessState == null)
                    this.destBusinessState = this.BusinessStateItems.FirstOrDefault(o => o.StateCode == this.engineDestStateCode);
                if (this.destBusinessState == null)
                    this.destBusinessState = this.FinishState;
                return this.destBusinessState;
            }
            private set
            {
                // Unknown codes passed to SetDestinationBusinessState arrive here as null and
                // become the finish state.
                if (value == null)
                    value = FinishState;
                this.destBusinessState = value;
            }
        }

        /// <summary>
        /// 业务状态机所用的一些独立的上下文环境数据
        /// </summary>
        public BizStateContext BizStateContext { get; private set; }
        #endregion

        #region Method

        /// <summary>
        /// 注册业务状态
        /// </summary>
        /// <param name="businessState">实现业务状态逻辑的对象</param>
        public void RegisterBusinessState(AbstractBusinessState businessState)
        {
            // Count - 1 is the finish state's index, so the new state goes just before it. For
            // example, [initial, A, finish] plus B gives [initial, A, B, finish].
            this.BusinessStateItems.Insert(BusinessStateItems.Count - 1,businessState);
        }

        /// <summary>
        /// 注册业务状态
        /// </summary>
        /// <param name="businessStates">实现业务状态逻辑的对象数组</param>
        public void RegisterBusinessState(IEnumerable<AbstractBusinessState> businessStates)
        {
            this.BusinessStateItems.InsertRange(BusinessStateItems.Count - 1, businessStates);
        }

        /// <summary>
        /// 设定当前业务状态
        /// </summary>
        /// <param name="businessStateCode">业务状态代码</param>
        public void SetCurrentBusinessState(long businessStateCode)
        {
            // When codes repeat, FirstOrDefault takes the first match in list order. It returns
            // null when nothing matches, which the setter turns into the initial state.
            this.CurrentBusinessState = this.BusinessStateItems.FirstOrDefault(o => o.StateCode == businessStateCode);
        }

        /// <summary>
        /// 设定目标业务状态
        /// </summary>
        /// <param name="businessStateCode">业务状态代码</param>
        public void SetDestinationBusinessState(long businessStateCode)
        {
            this.DestinationBusinessState = this.BusinessStateItems.FirstOrDefault(o => o.StateCode == businessStateCode);
        }

        /// <summary>
        /// 开始执行当前业务状态至目标业务状态
        /// </summary>
        public void Run()
        {
            // Missing or empty input data throws before any state is touched.
            if (this.BizStateContext.InputBizData == null ||
                this.BizStateContext.InputBizData.Count <= 0)
                throw new ArgumentNullException("BizStateContext.InputBizData");

            // Equal indices leave nothing to run, so this is recorded as a failure on the shared
            // result rather than thrown.
            if (this.CurrentBusinessStateIndex == this.DestinationBusinessStateIndex)
            {
                this.BizStateContext.OperationResult.IsSuccess = false;
                this.BizStateContext.OperationResult.OperateResult.Add(
                    new OperateResult()
                    {
                        MessageType = MessageType.Normal,
                        Message = ResManager.LoadKDString("目标业务状态和当前业务状态是同一状态！", "015064000001216", SubSystemType.MFG),
                        Name = "0xF1000"       // 加载失败原因有很多种，所以统一为0xF1000
                    }
                    );
                return;
            }

            // Direction comes from list positions, not from state codes. A current state that sits
            // later in the list than the destination runs backward with Undo.
            if (this.CurrentBusinessStateIndex > this.DestinationBusinessStateIndex)
                InternalRunReverse();
            else
                InternalRun();
        }
        #endregion

        #region Private Methods

        private void InternalRun()
        {
            if (this.bConsiderRefStateTransferDirection == true &&
                RefTransferStateDirection == false)
            {
                this.BizStateContext.OperationResult.IsSuccess = false;
                this.BizStateContext.OperationResult.OperateResult.Add(
                    new OperateResult()
                    {
                        MessageType = MessageType.Normal,
                        Message = String.Format(ResManager.LoadKDString("不能从[{0}]执行到[{1}]!", "015064000002247", SubSystemType.MFG) , 
                        this.CurrentBusinessState.Name, this.DestinationBusinessState.Name),
                        Name = "0xF1000"      
                    }
                    );
                return;
            }
            // The starting state itself is not executed: MoveToNextState advances first, then Do
            // runs on the new state, up to and including the destination. For [initial, A, B, C,
            // finish] going from A to C, B and C are done.
            while (MoveToNextState())
            {
                // A state is skipped if a failure was recorded or the input data has been emptied.
                // A failure also makes the next MoveToNextState call return false.
                if (this.BizStateContext.OperationResult.IsSuccess &&
                   this.BizStateContext.InputBizData.Count > 0)
                    ExecuteBusinessStateLogic(true);
            }
        }

        private void InternalRunReverse()
        {
            if (this.bConsiderRefStateTransferDirection == true &&
                RefTransferStateDirection == true)
            {
                this.BizStateContext.OperationResult.IsSuccess = false;
                this.BizStateContext.OperationResult.OperateResult.Add(
                     new OperateResult()
                     {
                         MessageType = MessageType.Normal,
                         Message = String.Format(ResManager.LoadKDString("不能从[{0}]执行到[{1}]!", "015064000002247", SubSystemType.MFG),
                        this.CurrentBusinessState.Name, this.DestinationBusinessState.Name),
                         Name = "0xF1000"       
                     }
                     );
                return;
            }

            // A backward run executes Undo on the starting state first and stops before the
            // destination. Going from C to A in [initial, A, B, C, finish], C and B are undone and
            // A is not.
            do
            {
                if (CurrentBusinessState.Equals(DestinationBusinessState))
                {
                    return;
                }
                if (this.BizStateContext.OperationResult.IsSuccess &&
                   this.BizStateContext.InputBizData.Count > 0)
                    ExecuteBusinessStateLogic(false);
            }
            while (MoveToNextState());
        }

        private void ExecuteBusinessStateLogic(bool bExecuteForward)
        {
            // The context is handed to the state before Validate, which reads it through
            // BizStateContext. Validation runs outside any transaction, so an exception from a
            // validator stops the step before any event fires.
            this.CurrentBusinessState.InitializeBusinessState(this.BizStateContext);
            this.CurrentBusinessState.Validate(bExecuteForward);

            Action action = bExecuteForward ? new Action(this.CurrentBusinessState.Do) : new Action(this.CurrentBusinessState.Undo);
            // A transaction is used only when the state asks for one and the context does not
            // force it off. Apart from the scope, both branches run the same sequence of before
            // event, action and after event.
            if (this.CurrentBusinessState.NeedTrasaction &&
                this.BizStateContext.ForceNoTransaction == false)
            {
                // RequiresNew gives each state its own transaction scope. Complete is reached only
                // if the before event, the action and the after event all return without throwing.
                using (var ts = new KDTransactionScope(System.Transactions.TransactionScopeOption.RequiresNew))
                {
                    BeforeExecuteArg beforeExecuteArg = new BeforeExecuteArg()
                    {
                        InputDataItems = this.BizStateContext.InputBizData,
                        OperationResult = this.BizStateContext.OperationResult,
                        IsExecuteForward = bExecuteForward,
                        StateCode = this.CurrentBusinessState.StateCode,
                        StateName = this.CurrentBusinessState.Name,
                        BusinessInfo = this.BizStateContext.BusinessInfo,
                        Option = this.BizStateContext.Option
                    };
                    this.BizStateContext.EventProxy.FireOnBeforeStateRun(beforeExecuteArg);
                    action();
                    AfterExecuteArg afterExecuteArg = new AfterExecuteArg()
                    {
                        InputDataItems = this.BizStateContext.InputBizData,
                        OperationResult = this.BizStateContext.OperationResult,
                        IsExecuteForward = bExecuteForward,
                        StateCode = this.CurrentBusinessState.StateCode,
                        StateName = this.CurrentBusinessState.Name,
                        BusinessInfo = this.BizStateContext.BusinessInfo,
                        Option = this.BizStateContext.Option
                    };
                    this.BizStateContext.EventProxy.FireOnAfterSateRun(afterExecuteArg);
                    
                    ts.Complete();
                }
            }
            else
            {
                // This repeats the sequence above without a transaction scope of its own.
                BeforeExecuteArg beforeExecuteArg = new BeforeExecuteArg()
                {
                    InputDataItems = this.BizStateContext.InputBizData,
                    OperationResult = this.BizStateContext.OperationResult,
                    IsExecuteForward = bExecuteForward,
                    StateCode = this.CurrentBusinessState.StateCode,
                    StateName = this.CurrentBusinessState.Name,
                    BusinessInfo = this.BizStateContext.BusinessInfo,
                    Option = this.BizStateContext.Option
                };
                this.BizStateContext.EventProxy.FireOnBeforeStateRun(beforeExecuteArg);
                action();
                AfterExecuteArg afterExecuteArg = new AfterExecuteArg()
                {
                    InputDataItems = this.BizStateContext.InputBizData,
                    OperationResult = this.BizStateContext.OperationResult,
                    IsExecuteForward = bExecuteForward,
                    StateCode = this.CurrentBusinessState.StateCode,
                    StateName = this.CurrentBusinessState.Name,
                    BusinessInfo = this.BizStateContext.BusinessInfo,
                    Option = this.BizStateContext.Option
                };
                this.BizStateContext.EventProxy.FireOnAfterSateRun(afterExecuteArg);
            }
        }
        /// <summary>
        /// 状态机移动到下一个状态
        /// </summary>
        /// <returns></returns>
        private bool MoveToNextState()
        {
            // Reaching the destination or any recorded failure ends the walk. Both run loops rely
            // on this false return to stop.
            if (this.CurrentBusinessStateIndex == this.DestinationBusinessStateIndex)
                return false;
            if (this.BizStateContext.OperationResult.IsSuccess == false)
                return false;

            // The direction is recomputed on each call from the current indices.
            bool bIsReverse = this.DestinationBusinessStateIndex < this.CurrentBusinessStateIndex;

            int index = bIsReverse ? CurrentBusinessStateIndex - 1 : CurrentBusinessStateIndex + 1;

            // Forward accepts an index up to and including the destination, while backward accepts
            // only indices strictly above it, so a reverse run never reaches the destination
            // state. For example, with current 2 and destination 1, index 1 is not greater than 1,
            // so the walk ends.
            if (index >= 0
                &&
                ((bIsReverse == false && index <= DestinationBusinessStateIndex) ||
                (bIsReverse && index > DestinationBusinessStateIndex)))
            {
                CurrentBusinessState = this.BusinessStateItems[index];
                return true;
            }

            // When no next state qualifies, current becomes a fresh initial state that is not an
            // item of BusinessStateItems. Index lookups then return -1 until a state is set again.
            CurrentBusinessState = new InitialBusinessState();
            return false;
        }

        #endregion
        #region fields

        /// <summary>
        /// These are the default codes used by the first two constructors: 999 matches
        /// FinishState's code, and 0 matches neither built-in state.
        /// </summary>
        private static long initialBusinessStateCode = 0;
        private static long destBusinessStateCode = 999;
        private long engineInitialStateCode;
        private long engineDestStateCode;
        /// <summary>
        /// Cache for the lazily resolved current state; null means it has not been resolved yet.
        /// </summary>
        private AbstractBusinessState currentBusinessState = null;
        private AbstractBusinessState destBusinessState = null;
        private bool bConsiderRefStateTransferDirection;

        #endregion
    }
}
