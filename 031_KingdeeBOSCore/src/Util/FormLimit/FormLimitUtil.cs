/*
 * Tracks the child forms of one kind open under a console and closes the oldest when a cap is
 * passed. Each public method first builds the page-id path from the console down to the view
 * through GetFormPaths. It then fetches the console's FormLimitHandler from the console's
 * ConcurrentSession under a key of form id and level, and adds, deletes, moves or edits the item
 * there. Subclasses choose which views count through Check and what item type is stored through
 * CreateOpenFormItem.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Util;

namespace Kingdee.BOS.Core.Util.FormLimit
{
    // 非线程安全，使用过程中应进行线程锁定或者通过Session的方式进行处理
    public class FormLimitUtil
    {
        /// <summary>
        /// Depth cap for the walk up the parent chain when no maxLevel is given.
        /// </summary>
        private const int MaxLevel_Default = 7;
        protected readonly string FormId;
        /// <summary>
        /// Required path length, counting the console; -1 accepts any length.
        /// </summary>
        private readonly int Level;
        /// <summary>
        /// Cap handed to each new FormLimitHandler.
        /// </summary>
        private readonly int MaxCount;
        private readonly int MaxLevel;

        internal FormLimitUtil(string formId, int level, int maxCount, int maxLevel = MaxLevel_Default)
        {
            this.FormId = formId;
            this.Level = level;
            this.MaxCount = maxCount;
            this.MaxLevel = maxLevel;
        }

        internal virtual OpenFormItem CreateOpenFormItem(List<string> pathList, IDynamicFormView view)
        {
            return new OpenFormItem(pathList);
        }

        protected virtual bool Check(IDynamicFormView view)
        {
            return view != null;
        }

        public bool RegistForm(Context ctx, IDynamicFormView view)
        {
            IDynamicFormView mainConsole;
            List<string> pathList;
            if (!this.GetFormPaths(view, out pathList, out mainConsole))
            {
                return false;
            }
            // The item is built through the virtual factory, so a subclass instance is stored. The
            // other methods use a plain OpenFormItem only as a lookup probe, which matches because
            // equality compares paths alone.
            var item = this.CreateOpenFormItem(pathList, view);
            var curHandler = this.GetCurHandler(ctx, item, mainConsole);
            if (curHandler == null)
            {
                return false;
            }

            List<OpenFormItem> deleteItems;
            curHandler.Add(item, out deleteItems);
            if (deleteItems != null)
            {
                // Each evicted item is resolved back to its live view from the console. Views
                // already gone give null and are skipped; the rest are closed, and the close
                // action is sent through the registering view.
                foreach (var deleteItem in deleteItems)
                {
                    var deleteView = deleteItem.GetView(mainConsole);
                    if (deleteView != null)
                    {
                        deleteView.Close();
                        view.SendDynamicFormAction(deleteView);
                    }
                }
            }
            return true;
        }

        public bool UnregistForm(Context ctx, IDynamicFormView view)
        {
            IDynamicFormView mainConsole;
            List<string> pathList;
            if (!this.GetFormPaths(view, out pathList, out mainConsole))
            {
                return false;
            }
            var item = new OpenFormItem(pathList);
            var curHandler = this.GetCurHandler(ctx, item, mainConsole);
            if (curHandler == null)
            {
                return false;
            }

            // Removal only updates the list; the view itself is not closed here.
            curHandler.Delete(item);
            return true;
        }

        public bool RefreshForm(Context ctx, IDynamicFormView view, Action<OpenFormItem> prepareItemAct = null)
        {
            IDynamicFormView mainConsole;
            List<string> pathList;
            if (!this.GetFormPaths(view, out pathList, out mainConsole))
            {
                return false;
            }
            var item = new OpenFormItem(pathList);
            var curHandler = this.GetCurHandler(ctx, item, mainConsole);
            if (curHandler == null)
            {
                return false;
            }

            // Marks the form as most recently used, moving it away from the eviction end; a form
            // that was never registered still returns true.
            curHandler.MoveToEnd(item, prepareItemAct);
            return true;
        }

        public bool UpdateOpenFormItem(Context ctx, IDynamicFormView view, Action<OpenFormItem> prepareItemAct)
        {
            // A null callback returns false before any lookup, and a form not registered in the
            // handler also returns false.
            if (prepareItemAct == null)
            {
                return false;
            }
            IDynamicFormView mainConsole;
            List<string> pathList;
            if (!this.GetFormPaths(view, out pathList, out mainConsole))
            {
                return false;
            }
            var item = new OpenFormItem(pathList);
            var curHandler = this.GetCurHandler(ctx, item, mainConsole);
            if (curHandler == null)
            {
                return false;
            }

            var realItem = curHandler.Get(item);
            if (realItem == null)
            {
                return false;
            }
            prepareItemAct(realItem);
            return true;
        }

        private string GetCacheArea(Context ctx)
        {
            return ctx.GetDBCacheKey();
        }

        private string GetCacheRegion()
        {
            return $"{this.GetType().FullName}_{this.FormId}_{this.Level}";
        }

        private string GetCacheKey(Context ctx, OpenFormItem openFormItem)
        {
            return $"{ctx.UserId}_{openFormItem.PathArray[0]}";
        }

        /// <summary>
        /// Cache-backed handler lookup: one handler per database cache key, in a region built from
        /// type name, form id and level, under a key of user id plus console page id. A
        /// double-checked lock makes one FormLimitUtil instance store only one handler per key.
        /// </summary>
        private FormLimitHandler GetCurHandler(Context ctx, OpenFormItem openFormItem)
        {
            var cacheArea = this.GetCacheArea(ctx);
            var region = this.GetCacheRegion();
            var key = this.GetCacheKey(ctx, openFormItem);
            var handler = CacheUtil.GetCache(cacheArea, region, key) as FormLimitHandler;
            if (handler == null)
            {
                lock (this)
                {
                    handler = CacheUtil.GetCache(cacheArea, region, key) as FormLimitHandler;
                    if (handler == null)
                    {
                        handler = new FormLimitHandler(this.MaxCount);
                        CacheUtil.SetCache(cacheArea, region, key, handler);
                    }
                }
            }
            return handler;
        }

        private string GetKey()
        {
            return $"FormLimitHandler_{this.FormId}_{this.Level}";
        }
        /// <summary>
        /// The handler lives in the console's session under FormLimitHandler_{FormId}_{Level}, so
        /// each console gets its own list, and GetOrAdd creates it on first use.
        /// </summary>
        private FormLimitHandler GetCurHandler(Context ctx, OpenFormItem openFormItem, IDynamicFormView mainConsole)
        {
            var key = this.GetKey();
            var ob = mainConsole.ConcurrentSession.GetOrAdd(key, (k) =>
            {
                return new FormLimitHandler(this.MaxCount);
            });
            var handler = ob as FormLimitHandler;
            return handler;
        }

        private bool GetFormPaths(IDynamicFormView view, out List<string> formPaths, out IDynamicFormView mainConsole)
        {
            formPaths = null;
            mainConsole = null;
            if (!this.Check(view))
            {
                return false;
            }

            var tempPathList = new List<string>();
            var currView = view;
            // Walks from the view up through ParentFormView, collecting PageIds, for at most
            // MaxLevel steps. For console C, bill B and child S, starting at S collects [S, B, C],
            // which is reversed to [C, B, S] with C as the console.
            for (int level = 0; level < this.MaxLevel; level++)
            {
                if (currView == null)
                {
                    break;
                }
                tempPathList.Add(currView.PageId);
                if (currView.ParentFormView == null)
                {
                    break;
                }
                currView = currView.ParentFormView;
            }
            // The view where the walk stopped is taken as the console.
            mainConsole = tempPathList.Any() ? currView : null;
            tempPathList.Reverse();
            formPaths = tempPathList;

            if (mainConsole == null || formPaths == null)
            {
                return false;
            }

            // Rejects a path whose depth differs from Level. For example, with Level 2, only a form
            // directly under its console, giving 2 ids, is tracked.
            if (this.Level != -1 && formPaths.Count != this.Level)
            {
                // 超出最大的层级
                return false;
            }
            return true;
        }
    }
}
