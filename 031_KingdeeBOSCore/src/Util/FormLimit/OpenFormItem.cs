/*
 * Identifies one open form by the page ids on the path from its console to itself, and finds the
 * live view again from that path. Equality compares the paths element by element ignoring case, so
 * a fresh item built from the same path matches a stored one of any subclass, which lets it act as
 * a lookup key.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Util;

namespace Kingdee.BOS.Core.Util.FormLimit
{
    public class OpenFormItem
    {
        public readonly string[] PathArray; // 从mainConsole的PageId开始，依次加上子表单的PageId，直到表单自己的PageId
        /// <summary>
        /// Set to the local time each time the form is moved to the end of its handler's list.
        /// </summary>
        public DateTime LastActiveTime;

        public OpenFormItem(List<string> pathList)
        {
            // A path needs at least two ids, the console and the form, so a form with no parent
            // cannot be tracked.
            if (pathList == null || pathList.Count < 2)
            {
                throw new Exception("not suppport");
            }
            this.PathArray = pathList.ToArray();
        }

        /// <summary>
        /// Overridable; the base item can always be evicted.
        /// </summary>
        public virtual bool CanDelete()
        {
            return true;
        }

        public IDynamicFormView GetView(IDynamicFormView mainConsole)
        {
            if (mainConsole == null || ObjectUtils.IsNullOrEmptyOrWhiteSpace(mainConsole.PageId))
            {
                return null;
            }
            if (!StringUtils.EqualsIgnoreCase(mainConsole.PageId, this.PathArray[0])) // mainConsole代表的已经不是存储的OpenFormItem
            {
                return null;
            }
            IDynamicFormView view = null;
            var parentView = mainConsole;
            // Starting below the console, each id is looked up in the previous view. For path [C,
            // B, S] this asks C for B and then B for S, and a missing step gives null.
            for (int index = 1; index < this.PathArray.Length; index++)
            {
                view = parentView.GetView(this.PathArray[index]);
                if (view == null)
                {
                    return null;
                }
                parentView = view;
            }
            return view;// 返回最后一个表单
        }

        public override int GetHashCode()
        {
            return GetArrayHashCode(this.PathArray);
        }

        public override bool Equals(object obj)
        {
            var item = obj as OpenFormItem;

            return item != null && ArrayEquals(this.PathArray, item.PathArray);
        }
        private static int GetArrayHashCode(string[] strArray)
        {
            var hashcode = 0;
            if (strArray == null)
            {
                return hashcode;
            }
            for (int index = 0; index < strArray.Length; index++)
            {
                if (strArray[index] != null)
                {
                    hashcode ^= strArray[index].GetHashCode();
                }
            }
            return hashcode;
        }
        private static bool ArrayEquals(string[] lhs, string[] rhs)
        {
            if (lhs == null && rhs == null)
            {
                return true;
            }
            if (lhs == null || rhs == null)
            {
                return false;
            }
            if (lhs.Length != rhs.Length)
            {
                return false;
            }
            for (int index = 0; index < lhs.Length; index++)
            {
                if (!StringUtils.EqualsIgnoreCase(lhs[index], rhs[index]))
                {
                    return false;
                }
            }
            return true;
        }
    }
}
