using System.Collections.ObjectModel;

namespace Kingdee.BOS.Core.DependencyRules
{
    /// <summary>
    /// 规则
    /// </summary>
    public abstract class Rule<T, F, R, L, S, C>
        where T : Table<T, F, R, L>
        where F : Field<T, F, R, L>
        where R : Relation<T, F, R, L>
        where L : Rule<T, F, R, L, S, C>
        where S : RaiseEventSource<T, F, R, L, S, C>
        where C : ActionExecuteContext<T, F, R, L, S, C>
    {
        /// <summary>
        /// 来源，准确声明源的根
        /// </summary>
        public abstract T DeclarationSource { get; }

        /// <summary>
        /// 构成依赖关系的字段
        /// </summary>
        public abstract ReadOnlyCollection<F> DependencyFields { get; }

        /// <summary>
        /// 构成依赖关系的关系
        /// </summary>
        public abstract ReadOnlyCollection<R> DependencyRelations { get; }

        /// <summary>
        /// 执行Action
        /// </summary>
        /// <param name="context"></param>
        public abstract void Execute(C context);

        /// <summary>
        /// 是否可执行
        /// </summary>
        /// <param name="raiseEventType"></param>
        /// <returns></returns>
        public abstract bool QueryExecute(RaiseEventType raiseEventType);

        /// <summary>
        /// 判断一个字段是否在依赖中。
        /// </summary>
        /// <param name="field"></param>
        /// <returns></returns>
        internal protected virtual bool DependencyIt(F field)
        {
            // ReadOnlyCollection.Contains compares with EqualityComparer<F>.Default, so an F that
            // overrides Equals matches by value rather than by identity. Subclasses may replace
            // this test.
            return DependencyFields.Contains(field);
        }
    }
}
