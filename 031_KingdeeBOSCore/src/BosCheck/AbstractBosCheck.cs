/*
 * Base class for check plug-ins. A runner gives it a task context through SetContext, then calls
 * Check or Repair, which delegate to InvokePlugInMethod with "Check" or "Repair"; here those hooks
 * return null, so derived classes supply the work. Findings go into CheckResults through
 * AddCheckResult, which filters out unnamed entries, and exceptions or text go into ErrorLog. The
 * remaining helpers turn metadata objects into display strings for result messages.
 */
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Core.Metadata.FormElement;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Util;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using static Kingdee.BOS.Core.BosCheck.BosCheckInfo;

namespace Kingdee.BOS.Core.BosCheck
{
    /// <summary>
    /// 检测插件抽象实现类
    /// </summary>
    public class AbstractBosCheck : IBosCheck
    {
        /// <summary>
        /// 检测项
        /// </summary>
        public BosCheckInfo CheckItem { get; set; }

        /// <summary>
        /// 检测上下文
        /// </summary>
        public CheckTaskContext CheckContext { get; private set; }

        /// <summary>
        /// 检测对象
        /// </summary>
        public virtual List<object> CheckedObjects { get; set; }

        /// <summary>
        /// 检测结果
        /// </summary>
        public BosCheckResultList CheckResults { get; protected set; }

        /// <summary>
        /// 需修复检测结果
        /// </summary>
        public List<BosCheckResult> ToBeRepairedCheckResults { get; set; }

        /// <summary>
        /// 错误日志
        /// </summary>
        public StringBuilder ErrorLog { get; set; }

        /// <summary>
        /// 构造函数
        /// </summary>
        public AbstractBosCheck()
        {
            // Both collections start non-null, so AddCheckResult and AddLog can append without any
            // setup.
            CheckResults = new BosCheckResultList();
            ErrorLog = new StringBuilder();
        }

        /// <summary>
        /// 检测插件入口方法
        /// </summary>
        public virtual void Check()
        {
            // A missing context is recorded as a Fatal result, but the method does not return. The
            // Check hook still runs afterwards, so overrides must cope with a null CheckContext.
            if (CheckContext == null)
            {
                this.AddCheckResult(new BosCheckResult
                {
                    CheckSubItemName = ResManager.LoadKDString("上下文是否存在", "00215199000004558", SubSystemType.BOS),
                    CheckResultType = BosCheckResultType.Fatal,
                    CheckResult = ResManager.LoadKDString("检测插件未设置上下文", "00215199000004559", SubSystemType.BOS)
                });
            }
            InvokePlugInMethod("Check");
        }

        /// <summary>
        /// 自动修复
        /// </summary>
        public virtual void Repair()
        {
            InvokePlugInMethod("Repair");
        }

        /// <summary>
        /// Hook for derived classes; the base returns null for every name.
        /// </summary>
        protected virtual object InvokePlugInMethod(string name)
        {
            return null;
        }

        /// <summary>
        /// Overload that also takes an argument, likewise returning null here.
        /// </summary>
        protected virtual object InvokePlugInMethod(string name, object args)
        {
            return null;
        }


        /// <summary>
        /// 设置检测上下文
        /// </summary>
        /// <param name="ctx"></param>
        public void SetContext(CheckTaskContext ctx)
        {
            // Must be called before Check; CheckContext can be read publicly but set only through
            // this method.
            CheckContext = ctx;
        }

        /// <summary>
        /// 取消是否已请求
        /// </summary>
        /// <returns></returns>
        public bool IsCancellationRequested()
        {
            // A missing context counts as cancelled, so loops that poll this stop at once if
            // SetContext was never called.
            if (CheckContext == null || CheckContext.Token.IsCancellationRequested)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// 添加检测结果
        /// </summary>
        public void AddCheckResult(BosCheckResult checkResult)
        {
            if (checkResult == null)
            {
                return;
            }

            // Results whose CheckSubItemName is null, empty or whitespace are dropped without
            // notice, so every stored result carries a sub-item name.
            if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(checkResult.CheckSubItemName))
            {
                return;
            }
            CheckResults.Add(checkResult);
        }

        /// <summary>
        /// 添加检测结果
        /// </summary>
        public void AddCheckResult(List<BosCheckResult> checkResults)
        {
            if (ListUtils.IsEmpty(checkResults))
            {
                return;
            }

            // Applies the same two filters as the single-item overload; a null or empty list adds
            // nothing.
            CheckResults.AddRange(checkResults.Where(o => o != null).Where(p => !ObjectUtils.IsNullOrEmptyOrWhiteSpace(p.CheckSubItemName)));
        }

        public string GetFieldDisplayName(IEnumerable<Field> fields)
        {
            if (fields == null)
            {
                return "";
            }
            // Joins the names with the full-width comma "，". A null element becomes an empty
            // string, which leaves two separators side by side.
            return string.Join("，", fields.Select((f) => GetFieldDisplayName(f)));
        }

        /// <summary>
        /// 获得字段展示名称，“实体.字段名(字段Key)”
        /// </summary>
        public string GetFieldDisplayName(Field field)
        {
            if (field == null)
            {
                return "";
            }
            // Builds "Entity.Name(Key)". For example, entity "Head", field name "Qty" and key
            // "FQty" give "Head.Qty(FQty)", and a field with no entity gives
            // "UnknownEntity.Qty(FQty)".
            return $"{(field.Entity == null ? "UnknownEntity" : (string)field.Entity.Name)}.{field.Name}({field.Key})";
        }

        /// <summary>
        /// 获得实体展示名称，“实体(实体Key)”
        /// </summary>
        public string GetEntityDisplayName(IEnumerable<Entity> entitys)
        {
            if (entitys == null)
            {
                return "";
            }

            return string.Join("，", entitys.Select((s) => { return GetEntityDisplayName(s); }));
        }

        /// <summary>
        /// 获得实体展示名称，“实体(实体Key)”
        /// </summary>
        public string GetEntityDisplayName(Entity entity)
        {
            if (entity == null)
            {
                return "";
            }
            // Gives "Name(Key)", or an empty string for a null entity.
            return string.Format("{0}({1})", entity.Name, entity.Key);
        }

        /// <summary>
        /// 获得单据操作展示名称，“操作名称(操作Key)”
        /// </summary>
        public string GetFormOperationDisplayName(FormOperation formOperation)
        {
            if (formOperation == null)
            {
                return "";
            }
            // Shows the operation's name followed by its Operation value in parentheses.
            return $"{formOperation.OperationName}({formOperation.Operation})";
        }

        /// <summary>
        /// 获得服务操作展示名称，“操作名称(ActionId)”
        /// </summary>
        public string GetFormBusinessServiceDisplayName(FormBusinessService formBusinessService)
        {
            if (formBusinessService == null)
            {
                return "";
            }
            // Service actions show Description followed by ActionId in parentheses.
            return $"{formBusinessService.Description}({formBusinessService.ActionId})";
        }

        /// <summary>
        /// 获得外观展示名称，“名称(标识)”
        /// </summary>
        public string GetAppearanceDisplayName(IEnumerable<Appearance> appearances)
        {
            if (appearances == null)
            {
                return "";
            }

            return string.Join("，", appearances.Select((s) => { return GetAppearanceDisplayName(s); }));
        }

        /// <summary>
        /// 获得外观展示名称，“名称(标识)”
        /// </summary>
        public string GetAppearanceDisplayName(Appearance appearance)
        {
            if (appearance == null)
            {
                return "";
            }
            // Uses Caption, not a name, before the key.
            return $"{appearance.Caption}({appearance.Key})";
        }

        public string GetDisplayName(string[] keys)
        {
            // A null or empty array gives an empty string; otherwise the keys are joined with the
            // same full-width comma.
            if (ListUtils.IsEmpty(keys))
            {
                return string.Empty;
            }
            return string.Join("，", keys);
        }

        /// <summary>
        /// 添加异常日志
        /// </summary>
        /// <param name="ex"></param>
        public void AddLog(Exception ex)
        {
            // ErrorLog has a public setter, so it is rebuilt here if a caller has set it to null.
            if (ErrorLog == null)
            {
                ErrorLog = new StringBuilder();
            }
            // Json.NET serializes the whole exception object, and each entry ends with a newline.
            ErrorLog.Append(JsonConvert.SerializeObject(ex)).Append(Environment.NewLine);
        }

        /// <summary>
        /// 添加日志
        /// </summary>
        /// <param name="log"></param>
        public void AddLog(string log)
        {
            if (ErrorLog == null)
            {
                ErrorLog = new StringBuilder();
            }
            ErrorLog.Append(log).Append(Environment.NewLine);
        }
    }
}
