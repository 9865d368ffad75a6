using System;
using Kingdee.BOS.Orm.DataEntity;

namespace Kingdee.BOS.Workflow.Elements
{
    /// <summary>
    /// 流程：插入活动与连接线
    /// </summary>
    public partial class Process
    {
        /// <summary>
        /// 新建一个T类型的活动，取下一个未占用的活动序号与不重名的显示名，加入流程
        /// </summary>
        public T InsertActivity<T>(string displayName, int localeId) where T : Activity, new()
        {
            T activity = new T();
            activity.BOSContext = this.BOSContext;
            activity.ActivityId = NamingSequencer.NextSequence<Activity>(this.Activities, k => k.ActivityId, CONST.SEQ_DEFAULT_ACTIVITY_ID);
            activity.DisplayName = new LocaleValue(NamingSequencer.NextNaming(this.Activities, k => k.DisplayName[localeId], displayName), localeId);
            activity.NewElementDefault();
            this.Activities.Add(activity);
            return activity;
        }

        /// <summary>
        /// 新建一条从source到target的T类型连接线，取下一个未占用的连线序号，加入流程
        /// </summary>
        public T InsertLine<T>(Activity source, Activity target, LocaleValue displayName = null, RuleExpression condition = null) where T : Line, new()
        {
            if (source == null)
            {
                throw new ArgumentNullException("source");
            }
            if (target == null)
            {
                throw new ArgumentNullException("target");
            }
            T line = new T();
            line.BOSContext = this.BOSContext;
            line.LineId = NamingSequencer.NextSequence<Line>(this.Lines, k => k.LineId, CONST.SEQ_DEFAULT_LINE_ID);
            line.SourceId = source.ActivityId;
            line.TargetId = target.ActivityId;
            line.DisplayName = displayName ?? new LocaleValue();
            line.TransitionCondition = condition;
            this.Lines.Add(line);
            return line;
        }
    }
}
