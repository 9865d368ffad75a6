/*
 * Works out an order for the actions of a set of business policies and then runs them. The
 * constructor stores the policies, the timing point and two name-to-type dictionaries. Do calls
 * BuildActions, which lets each policy add actions to one shared collection and then, step by
 * step, groups the actions whose input properties can all be filled from variables known so far.
 * At run time each action's input properties are filled from the OperateOption variables, the
 * action runs unless a conversion result asks to abort, and its output properties are written
 * back. Steps with more than one action run in parallel, and variables no later action or declared
 * output needs are removed after each step.
 */
using Kingdee.BOS.Core.Metadata.ConvertElement;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Resource;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading.Tasks;

namespace Kingdee.BOS.Core.BusinessPolicyModel
{
    /// <summary>
    /// 业务策略引擎
    /// </summary>
    public class BusinessPolicyEngine
    {
        private IEnumerable<IBusinessPolicy> _policies;

        /// <summary>
        /// Passed unchanged to each policy's Initialize; the constructor does not check it for
        /// null.
        /// </summary>
        private string _timingPoint;

        /// <summary>
        /// 输入变量（必须事先准备好）
        /// </summary>
        private IDictionary<string, Type> _inputVariables;

        /// <summary>
        /// 输出变量（这些变量会在操作结束前被加载到上下文中）
        /// </summary>
        private IDictionary<string, Type> _outputVariables;

        /// <summary>
        /// 实例化
        /// </summary>
        /// <param name="policies">所有业务策略的实例化集合</param>
        /// <param name="timingPoint">要应用的时机点</param>
        /// <param name="inputVariables">输入自定义变量字典</param>
        /// <param name="outputVariables">输出自定义变量字典</param>
        public BusinessPolicyEngine(IEnumerable<IBusinessPolicy> policies, string timingPoint, IDictionary<string, Type> inputVariables, IDictionary<string, Type> outputVariables)
        {
            // The policies and both variable dictionaries are required, while timingPoint may be
            // null.
            if (policies == null)
            {
                throw new ArgumentNullException("policies");
            }

            if (inputVariables == null)
            {
                throw new ArgumentNullException("inputVariables");
            }

            if (outputVariables == null)
            {
                throw new ArgumentNullException("outputVariables");
            }

            this._policies = policies;
            this._timingPoint = timingPoint;
            this._inputVariables = inputVariables;
            this._outputVariables = outputVariables;
        }

        /// <summary>
        /// 执行
        /// </summary>
        /// <param name="context"></param>
        /// <exception cref="ApplicationException"></exception>
        public virtual void Do(OperateOption context)
        {
            // 1.创建队列（使用引入的流程决定动作的顺序）
            var steps = BuildActions();

            // Steps run strictly in the order BuildActions produced, so an action can rely on
            // outputs written by any earlier step.
            foreach (var step in steps)
            {
                // 引擎执行部分
                if (step.Actions.Length == 1)
                {
                    // A step with one action runs on the calling thread without Parallel.ForEach.
                    var action = step.Actions[0];
                    SetInputVariable(context, action);

                    // 如果动作的转换结果设置了中止操作，那么这个动作就不能执行
                    if (CanDoAction(action))
                    {
                        action.Do();
                    }

                    // Outputs are copied back even when CanDoAction skipped the action, so
                    // whatever its output properties then hold still overwrites the context
                    // variables.
                    GetOutputVariable(context, action);
                }
                else
                {
                    // Actions in one step share the context concurrently; GetCanRunAction keeps an
                    // action that reads another same-step action's output out of the step.
                    Parallel.ForEach(step.Actions, (action) =>
                    {
                        SetInputVariable(context, action);

                        if (CanDoAction(action))
                        {
                            action.Do();
                        }

                        GetOutputVariable(context, action);
                    });
                }

                // Removal waits until every action of the step has finished, because parallel
                // actions may still be reading those variables.
                ClearNotUsingVariable(context, step);
            }
        }

        // 清理后续不再使用的变量
        private void ClearNotUsingVariable(OperateOption convertContext, Step step)
        {
            foreach (var item in step.RemoveVariables)
            {
                convertContext.RemoveVariable(item);
            }
        }

        // 设置动作需要的输入变量
        private void SetInputVariable(OperateOption c, LogicalUnit action)
        {
            foreach (var item in action.InputProperties)
            {
                // The value is read as object; the planning phase has already checked that the
                // variable's declared type is assignable to the property type.
                var value = c.GetVariableValue<object>(item.Name);
                item.SetValue(action, value, null);
            }
        }

        // 从动作里面获取输出变量
        private void GetOutputVariable(OperateOption c, LogicalUnit action)
        {
            foreach (var item in action.OutputProperties)
            {
                var value = item.GetValue(action, null);
                c.SetVariableValue(item.Name, value);
            }
        }

        // 构建动作队列
        // 第一步要求所有的策略见识自己的输入变量所标记的输入属性并不会产生依赖性
        // 尽管转换策略可以声明输入变量，但是同样不能标记非必须依赖另外一个动作创建的变量
        private List<Step> BuildActions()
        {
            // 第一步是获取所有策略的动作
            var allAvailableActions = new LogicalUnitCollection();
            foreach (var policy in this._policies)
            {
                // Each policy adds its actions for this timing point into the shared collection,
                // which BuildActions then drains.
                policy.Initialize(allAvailableActions, this._timingPoint);
            }

            // 其次是变量数组输入既有的变量数据类型字典
            var currentVariables = new Dictionary<string, Type>();
            // The inputs are copied so that planning, which adds and removes names, leaves the
            // caller's dictionary untouched.
            foreach (var kv in this._inputVariables)
            {
                currentVariables.Add(kv.Key, kv.Value);
            }

            // 一直根据变量分析可用的动作，直到所有动作使用完毕或者无可用动作（异常）
            List<Step> result = new List<Step>();
            // Each pass removes at least one action (RegisterOutput drops the step's actions) or
            // throws, so the loop always ends.
            while (allAvailableActions.Count > 0)
            {
                // 获取当前变量下可以执行的动作集合
                var currentActionStep = GetCanRunAction(currentVariables, allAvailableActions);

                // 将这些动作产生的输出变量存放到变量当中
                RegisterOutput(currentVariables, currentActionStep, allAvailableActions);

                result.Add(currentActionStep);
            }

            return result;
        }

        // 获取当前可以执行的动作集合
        private Step GetCanRunAction(Dictionary<string, Type> currentVariables, IList<LogicalUnit> currentActions)
        {
            // 分析每个动作属于那些属于第一层的动作，那些属于<i>级动作
            List<LogicalUnit> runActions = new List<LogicalUnit>();

            // 用于冲突诊断时输出详细信息
            List<Tuple<LogicalUnit, List<System.Reflection.PropertyInfo>>> cannotRunActions = new List<Tuple<LogicalUnit, List<System.Reflection.PropertyInfo>>>();

            // 1.找到满足当前变量条件的动作
            foreach (var action in currentActions)
            {
                // An action is ready when every input property has a variable of the same name
                // whose type is assignable to the property type.
                bool canrun = true;
                // 当前动作需要的变量是不是都有了，而且是不是都是一样类型的
                List<System.Reflection.PropertyInfo> cannotFindInputProperties = new List<System.Reflection.PropertyInfo>();
                foreach (var item in action.InputProperties)
                {
                    Type actionType;
                    // Checking stops at the first missing input, so the error message lists only
                    // that one property for each blocked action.
                    if (!currentVariables.TryGetValue(item.Name, out actionType))
                    {
                        cannotFindInputProperties.Add(item);
                        canrun = false;
                        break;
                    }
                    else
                    {
                        // A variable that exists with an incompatible type fails at once instead
                        // of leaving the action to wait.
                        if (!item.PropertyType.IsAssignableFrom(actionType))
                        {
                            throw new ApplicationException(string.Format(ResManager.LoadKDString("动作{0}上的属性{1}其数据类型是{2}，但之前能够提供的变量{3}是{4}类型。", "002022030011410", SubSystemType.BOS, new object[0]), new object[]
                            {
                                action.Name,
                                item.Name,
                                item.PropertyType.Name,
                                item.Name,
                                actionType.Name
                            }));
                        }
                    }
                }

                if (canrun)
                {
                    runActions.Add(action);
                }
                else
                {
                    cannotRunActions.Add(Tuple.Create(action, cannotFindInputProperties));
                }
            }

            // 2.排除那些会等待其他因素两个不能执行的动作
            // 2.1 如果其中有对其他动作依赖的的动作，则检查其产生的输出属性是否与之前产生的输出属性一致
            // 2.2 如果能将所有动作等待完毕，尽管出现了变量覆写的情况，也可以继续执行策略。
            if (runActions.Count > 1)
            {
                // A copied array is iterated because runActions shrinks inside the loop; actions
                // already removed no longer count as producers for those checked after them.
                var actions = runActions.ToArray();
                var outputRegisted = new Dictionary<string, int>();
                foreach (var a in actions)
                {
                    Dictionary<string, Type> outputs = new Dictionary<string, Type>();
                    foreach (var item in runActions)
                    {
                        if (!ReferenceEquals(item, a))
                        {
                            foreach (var output in item.OutputProperties)
                            {
                                outputs[output.Name] = output.PropertyType;
                            }
                        }
                    }

                    // For example, if ready action A reads X and ready action B outputs X, A is
                    // deferred to a later step so it sees B's value.
                    foreach (var item in a.InputProperties)
                    {
                        if (outputs.ContainsKey(item.Name))
                        {
                            if (!a.OutputProperties.Contains(item.Name))
                            {
                                runActions.Remove(a);
                                break;//不可能再删除的动作内锁依赖的动作了
                            }
                            else
                            {
                                // When several ready actions each read and write the same name,
                                // only the first keeps its place: if A and B both read and output
                                // X, A registers X and B is deferred.
                                if (outputRegisted.ContainsKey(item.Name))
                                {
                                    runActions.Remove(a);
                                    break;
                                }
                                else
                                {
                                    outputRegisted.Add(item.Name, 0);
                                }
                            }
                        }
                    }
                }
            }

            // 3.尝试找到了可以执行的动作（如果没有，则意味着策略定义不正确）
            if (runActions.Count == 0)
            {
                StringBuilder messAge = new StringBuilder(cannotRunActions.Count * 50);
                messAge.AppendLine(ResManager.LoadKDString("当前转换策略定义不正确，因为其创建的某些动作需要的输入变量没有任何上级动作提供，请检查策略的完整性或与开发商联系。", "002022030011413", SubSystemType.BOS, new object[0]));
                messAge.AppendLine(ResManager.LoadKDString("未能正确找到输入变量的动作包括：", "002022030011416", SubSystemType.BOS, new object[0]));
                foreach (var cra in cannotRunActions)
                {
                    messAge.Append(ResManager.LoadKDString("动作：", "002022030011419", SubSystemType.BOS, new object[0]) + cra.Item1.Name);
                    messAge.Append("(" + cra.Item1.GetType().FullName + ")");
                    messAge.AppendLine();

                    // 输出缺失的属性名称
                    foreach (var pi in cra.Item2)
                    {
                        messAge.AppendLine("     " + pi.Name + ":" + pi.PropertyType.Name);
                    }
                }

                throw new ApplicationException(messAge.ToString());
            }
            else
            {
                return new Step()
                {
                    Actions = runActions.ToArray()
                };
            }
        }

        // 注册（收集）动作的输出数据类型
        private void RegisterOutput(Dictionary<string, Type> currentVariables, Step step, LogicalUnitCollection currentActions)
        {
            foreach (var action in step.Actions)
            {
                foreach (var item in action.OutputProperties)
                {
                    Type outType;
                    // Outputs must match a known variable's type exactly, which is stricter than
                    // the assignability used for inputs.
                    if (currentVariables.TryGetValue(item.Name, out outType))
                    {
                        if (outType != item.PropertyType)
                        {
                            throw new ApplicationException(string.Format(ResManager.LoadKDString("检测到动作{0}的输出变量类型{1}与之前动作的输出类型{2}不一致。", "002022030011422", SubSystemType.BOS, new object[0]), action.Name, item.PropertyType.Name, outType.Name));
                        }
                    }
                    else
                    {
                        currentVariables.Add(item.Name, item.PropertyType);
                    }
                }
            }

            // 删除当前活动的动作
            foreach (var item in step.Actions)
            {
                // The step's actions are removed first so the usage scan below considers only
                // actions in later steps.
                currentActions.Remove(item);
            }

            // 从变量字典中删除那些已经不使用的变量，以便节省资源
            var removeVariables = new List<string>();
            foreach (var kv in currentVariables)
            {
                bool declareRequired = false;
                foreach (var action in currentActions)
                {
                    if (action.InputProperties.Contains(kv.Key))
                    {
                        declareRequired = true;
                        break;
                    }
                }

                // A variable is kept while any remaining action reads it or it is a declared
                // output. For example, if step 1 produces Y and no later action reads Y and Y is
                // not in _outputVariables, Y is removed from context after step 1.
                if (!declareRequired && !this._outputVariables.ContainsKey(kv.Key))
                {
                    removeVariables.Add(kv.Key);
                }
            }

            foreach (var item in removeVariables)
            {
                currentVariables.Remove(item);
            }

            // The same names are stored on the step so that Do deletes exactly these variables
            // from the context at run time.
            step.RemoveVariables = removeVariables.ToArray();
        }

        // 用于引擎的动作编排和执行的类
        private class Step
        {
            /// <summary>
            /// Actions that run together as one step, and the variable names to remove once all of
            /// them have finished.
            /// </summary>
            public LogicalUnit[] Actions;
            public string[] RemoveVariables;
        }

        // 根据当前动作设定来判断能够否执行动作
        private bool CanDoAction(object action)
        {
            // Only ConvertLogicalUnit<DefaultConvertPolicyElement> actions can be skipped, and
            // only when their ConvertOperationResult is present and has IsAbortOperation set;
            // every other action always runs.
            var convertAction = action as ConvertLogicalUnit<DefaultConvertPolicyElement>;
            return convertAction == null || convertAction.ConvertOperationResult == null || !convertAction.ConvertOperationResult.IsAbortOperation;
        }
    }
}
