/*
 * Defines the base for workflow actions: an element with an id, a name and a description, whose
 * subclasses supply Execute and may override the pre-execute, after-wakeup, test-copy and logging
 * hooks. ExecuteActionEvent runs Execute and then passes whatever GetExecuteLog returns to
 * WriteActionEventExecuteLog. That method writes the log through the log service, keyed by state
 * instance and action id, only when the log is non-null. Equality and hashing rest only on
 * ActionEventId. Helpers evaluate dynamic-text expressions and expand or strip
 * {EntityFieldJSON:...} tags in message text.
 */
using System;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Util;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Workflow.Engine;
using Kingdee.BOS.Scripting;
using Kingdee.BOS.Workflow.Providers;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Core.Util;
using Newtonsoft.Json;

namespace Kingdee.BOS.Workflow.Elements
{
    [Serializable]
    [DataEntityType]
    public abstract class ActionEvent : WorkflowElementWithParent
    {
        private int _ActionEventId;
        private LocaleValue _DisplayName;
        private LocaleValue _Description;

        /// <summary>
        /// Starts with id -1, which Validate reports as unassigned, and with empty locale values
        /// for the name and the description.
        /// </summary>
        public ActionEvent()
        {
            ActionEventId = -1;
            DisplayName = new LocaleValue();
            Description = new LocaleValue();
        }

        [SimpleProperty(true)]
        public int ActionEventId
        {
            get
            {
                return (_ActionEventId);
            }
            set
            {
                if (value == _ActionEventId) return;
                _ActionEventId = value;
                RaisePropertyChanged("ActionEventId");
            }
        }
        [SimpleProperty]
        public LocaleValue DisplayName
        {
            get
            {
                return _DisplayName;
            }
            set
            {
                // Compares by reference, so assigning a different LocaleValue with the same text
                // still raises a change notification.
                if (ReferenceEquals(value, _DisplayName)) return;
                _DisplayName = value;
                RaisePropertyChanged("DisplayName");
            }
        }

        [SimpleProperty]
        public LocaleValue Description
        {
            get
            {
                return _Description;
            }
            set
            {
                if (ReferenceEquals(value, _Description)) return;
                _Description = value;
                RaisePropertyChanged("Description");
            }
        }

        /// <summary>
        /// Builds a test copy in two steps: the subclass creates a blank instance, then copies its
        /// settings into it. With the base hooks the blank is null and nothing is copied, so the
        /// result is null unless CreateBlankTestElement is overridden.
        /// </summary>
        public ActionEvent CreateTestElement()
        {
            ActionEvent testActionEvent = CreateBlankTestElement();
            CopyPropertyToTestElement(testActionEvent);
            return testActionEvent;
        }

        protected virtual ActionEvent CreateBlankTestElement()
        {
            return null;
        }

        protected virtual void CopyPropertyToTestElement(ActionEvent testActionEvent)
        {
        }

        /// <summary>
        /// Any other ActionEvent of any subclass with the same ActionEventId counts as equal. Two
        /// unassigned actions, both with id -1, are therefore equal too.
        /// </summary>
        public override bool Equals(object obj)
        {
            // 基本类型的比较
            var other = obj as ActionEvent;
            if ((object)other == null)
            {
                return false;
            }
            if (ReferenceEquals(this, other))
            {
                return true;
            }
            // 主键ID关系
            if (this.ActionEventId == other.ActionEventId)
            {
                // ID相同 
                return true;
            }
            return false;
        }

        /// <summary>
        /// Matches Equals: the id itself is the hash, so equal ids give equal hashes.
        /// </summary>
        public override int GetHashCode()
        {
            return ActionEventId;
        }

        public override void InitDefault()
        {
            base.InitDefault();
            InitDisplayName();
        }

        /// <summary>
        /// Virtual so subclasses can supply their own default name. The localized text is loaded
        /// using BOSContext.
        /// </summary>
        protected virtual void InitDisplayName()
        {
            DisplayName = MultiLangUtil.LoadUseLanguageValue(BOSContext, "动作", "002534000001829", SubSystemType.WF);
        }
        /// <summary>
        /// 抽象动作执行方法
        /// </summary>
        /// <param name="ctx"></param>
        protected abstract void Execute(ActionEventContext ctx);

        /// <summary>
        /// The log is built only after Execute returns, so GetExecuteLog can report what Execute
        /// produced. If Execute throws, no log is written.
        /// </summary>
        public void ExecuteActionEvent(ActionEventContext ctx)
        {
            //执行动作流程
            Execute(ctx);

            //输出动作结果
            WriteActionEventExecuteLog(ctx, GetExecuteLog(ctx));
        }


        /// <summary>
        /// 执行提交后操作
        /// </summary>
        /// <param name="ctx"></param>
        public void ExecuteActionEventAfterWakeup(ActionEventContext ctx)
        {
            ExecuteAfterWakeup(ctx);
        }

        /// <summary>
        /// The public entry points only forward to the protected hooks, whose base versions do
        /// nothing.
        /// </summary>
        public void PreExecuteActionEvent(ActionEventContext ctx)
        {
            PreExecute(ctx);
        }

        /// <summary>
        /// 重写后操作方法
        /// </summary>
        /// <param name="ctx"></param>
        protected virtual void ExecuteAfterWakeup(ActionEventContext ctx)
        {
        }

        protected virtual void PreExecute(ActionEventContext ctx)
        {
        }

        protected virtual JSONObject GetExecuteLog(ActionEventContext ctx)
        {
            return null;
        }

        protected virtual void WriteActionEventExecuteLog(ActionEventContext ctx, JSONObject log)
        {
            // A null log, which is what the base GetExecuteLog returns, means nothing is written.
            if (log == null) return;

            ServiceProvider.LogService.WriteActionEventExecuteLog(
                ctx.BOSContext,
                ctx.ActivityInstance.StateInstanceId,
                ActionEventId,
                log.ToJSONString());
        }

        public override void Validate(ValidationStream stream)
        {
            base.Validate(stream);

            // The -1 from the constructor means no id was ever assigned.
            if (ActionEventId == -1)
            {
                stream.Append(this, ResManager.LoadKDString("动作ID", "002534030023902", SubSystemType.WF), ResManager.LoadKDString("未分配的动作ID", "002534030023903", SubSystemType.WF));
            }
            // An empty name ends validation here, so the comma and semicolon checks never run on
            // it.
            if (TypeHelper.IsEmpty(DisplayName))
            {
                stream.Append(this, ResManager.LoadKDString("名称", "002534030017092", SubSystemType.WF), ResManager.LoadKDString("动作显示名称不能为空", "002534030023904", SubSystemType.WF));
                return;
            }
            // A language value containing a comma is rejected, and a null value is treated as
            // empty text. Each name check returns after appending, so at most one name error is
            // reported.
            if (DisplayName.Any(r => (r.Value ?? "").Contains(",")))
            {
                stream.Append(this, ResManager.LoadKDString("名称", "002534030017092", SubSystemType.WF), ResManager.LoadKDString("名称不能包含英文逗号", "002524030033728", SubSystemType.BOS));
                return;
            }
            if (DisplayName.Any(r => (r.Value ?? "").Contains(";")))
            {
                stream.Append(this, ResManager.LoadKDString("名称", "002534030017092", SubSystemType.WF), ResManager.LoadKDString("名称不能包含英文分号", "002524030033729", SubSystemType.BOS));
                return;
            }
        }

        /// <summary>
        /// consultElement must be an ActionEvent, otherwise source is null and the first read
        /// throws. The LocaleValue references are shared, not copied, so later edits to them show
        /// in both elements.
        /// </summary>
        public override void Assign(WorkflowElement consultElement)
        {
            var source = consultElement as ActionEvent;
            this.ActionEventId = source.ActionEventId;
            this.DisplayName = source.DisplayName;
            this.Description = source.Description;
        }

        public virtual void ImportValidate(Context ctx, ValidationStream stream)
        { }

        /// <summary>
        /// Wraps the expression in braces to form a DynamicText template and parses it against the
        /// given context, or against a new participant context built from ctx. For example, express
        /// "X" becomes the template "{X}". Null or empty input, and any parse failure caught below,
        /// yield an empty string.
        /// </summary>
        protected string GetDynamicText(ActionEventContext ctx, string express, ExpressionContext context = null)
        {
            var message = string.Empty;
            if (!string.IsNullOrEmpty(express))
            {
                if (context == null)
                {
                    context = new WorkflowParticipantContext(ctx);
                }
                try
                {
                    DynamicText dynamicText = new DynamicText(string.Format("{{{0}}}", express));
                    message = dynamicText.Parse(context);
                }
                catch { }
            }
            return message;
        }

        /// <summary>
        /// Expands each line carrying {EntityFieldJSON:payload} tags into several lines. Each
        /// payload is Base64-decoded as UTF-8 JSON holding a string array, and output row i
        /// replaces every tag with its i-th value. The row count is the shortest array's length.
        /// For example, a line "A {tag} B" whose payload decodes to ["1","2"] becomes "A 1 B" and
        /// "A 2 B". An empty array drops the line, and lines without tags are kept as they are.
        /// </summary>
        protected string ExpandEntityFieldJSON(string messageContent)
        {
            if (!messageContent.Contains("{EntityFieldJSON"))
                return messageContent;

            // Splitting on '\n' leaves any '\r' on its line, so rejoining with '\n' keeps CRLF
            // text intact.
            var rows = messageContent.Split('\n');

            var expanded = rows.SelectMany(line =>
            {
                // The lazy [^}]+? captures the payload up to the first closing brace. Group 0 is
                // the whole tag and group 1 is the payload.
                var matches = new Regex(@"\{EntityFieldJSON\:([^\}]+?)\}").Matches(line).Cast<Match>().ToArray();

                var tagValues = matches.ToList().Select(match =>
                {
                    var tag = match.Groups[0].Value;
                    // Invalid Base64 or JSON throws here, and this method does not catch it.
                    var base64String = Encoding.UTF8.GetString(Convert.FromBase64String(match.Groups[1].Value));
                    var values = JsonConvert.DeserializeObject<string[]>(base64String);
                    return new { tag, values };
                }).ToArray();

                if (!tagValues.Any())
                {
                    return new[] { line };
                }

                // Values past the shortest array's length are discarded. For example, arrays of
                // length 3 and 2 give 2 rows.
                var rowCount = tagValues.Select(tagValue => tagValue.values.Length).Min();
                return Enumerable.Range(0, rowCount).Select(rowIndex =>
                {
                    var row = line;
                    tagValues.ToList().ForEach(tagValue =>
                    {
                        // Replace swaps every occurrence of the same tag text, so a repeated tag
                        // gets the same value within a row.
                        row = row.Replace(tagValue.tag, tagValue.values[rowIndex]);
                    });
                    return row;
                }).ToArray();
            }).ToArray();

            return string.Join("\n", expanded);
        }

        /// <summary>
        /// Removes every {EntityFieldJSON:...} tag from the title without decoding it, leaving only
        /// the surrounding text.
        /// </summary>
        protected string ClearEntityFieldJSON(string messageTitle)
        {
            if (!messageTitle.Contains("{EntityFieldJSON"))
                return messageTitle;

            var matches = new Regex(@"\{EntityFieldJSON\:([^\}]+?)\}").Matches(messageTitle).Cast<Match>().ToArray();
            matches.ToList().ForEach(match =>
            {
                messageTitle = messageTitle.Replace(match.Groups[0].Value, string.Empty);
            });
            return messageTitle;
        }
    }
}
