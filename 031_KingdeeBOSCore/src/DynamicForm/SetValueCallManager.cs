/*
 * Tracks nested SetValue calls so that a field assignment which leads back to itself can be
 * detected. SetValueCallInfo identifies one call by the exact row object and field object.
 * SetValueCallManager keeps these entries on a concurrent stack. Push refuses a call that is
 * already on the stack and throws once the stack grows past the configured depth. Each successful
 * Push needs a matching Pop; otherwise the entry stays, and later calls equal to it are refused.
 */
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Log;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text;

namespace Kingdee.BOS.Core.DynamicForm
{
    /// <summary>
    /// SetValue调用信息
    /// </summary>
    struct SetValueCallInfo
    {
        /// <summary>
        /// 行
        /// </summary>
        public DynamicObject Row;

        /// <summary>
        /// 列
        /// </summary>
        public Field Field;

        /// <summary>
        /// Cached hash code; HasValue decides whether GetHashCode computes it again.
        /// </summary>
        private int? _hashCode;

        /// <summary>
        /// 创建SetValue调用信息
        /// </summary>
        /// <param name="row">行</param>
        /// <param name="field">列</param>
        public SetValueCallInfo(DynamicObject row, Field field)
        {
            this.Row = row;
            this.Field = field;
            _hashCode = 0;
        }

        /// <summary>
        /// 判断是否与另外一个对象相等
        /// </summary>
        /// <param name="obj">另一个对象</param>
        /// <returns></returns>
        public override bool Equals(object obj)
        {
            // Equality here is identity, not value: two distinct row objects holding the same data
            // count as different calls.
            if (obj is SetValueCallInfo)
            {
                SetValueCallInfo other = (SetValueCallInfo)obj;
                return (ReferenceEquals(this.Row, other.Row)) &&
                    (ReferenceEquals(this.Field, other.Field));
            }

            return false;
        }

        /// <summary>
        /// 获取对象的哈希码
        /// </summary>
        /// <returns></returns>
        public override int GetHashCode()
        {
            // When no hash code is cached, it is computed once by CreateHashCode and stored in
            // this copy of the struct.
            if (!_hashCode.HasValue)
            {
                _hashCode = CreateHashCode();
            }
            return _hashCode.Value;
        }

        /// <summary>
        /// 创建哈希码
        /// </summary>
        /// <returns></returns>
        private int CreateHashCode()
        {
            if ((this.Row == null) || (this.Field == null))
            {
                return RuntimeHelpers.GetHashCode(this);
            }

            // Combines the identity hashes of Row and Field with XOR, which agrees with the
            // reference equality that Equals uses.
            return RuntimeHelpers.GetHashCode(Row) ^ RuntimeHelpers.GetHashCode(Field);
        }

        /// <summary>
        /// 转换为字符串表达式
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            if (this.Row == null || this.Field == null)
            {
                return string.Empty;
            }

            object rowId = this.Row.GetPrimaryKeyValue(false);
            string rowKey;
            // A row with no primary key, or with the key text "0", is shown by its identity hash,
            // so such rows can still be told apart in the log. Example: key 1001 and field key
            // FQty give Row:1001,Field:FQty.
            if (rowId == null)
            {
                rowKey = RuntimeHelpers.GetHashCode(Row).ToString();
            }
            else
            {
                rowKey = rowId.ToString();
                if (rowKey == "0")
                {
                    rowKey = RuntimeHelpers.GetHashCode(Row).ToString();
                }
            }
            return string.Format("Row:{0},Field:{1}", rowKey, Field.Key);
        }

    }

    /// <summary>
    /// SetValue调用管理器
    /// </summary>
    /// <typeparam name="T">记录的值类型</typeparam>
    internal sealed class SetValueCallManager<T> : IEnumerable<T>
    {
        /// <summary>
        /// 线程安全的调用栈
        /// </summary>
        private ConcurrentStack<T> _callStack;

        /// <summary>
        /// 栈层级的最大深度
        /// </summary>
        private int _checkSetValueStackLevel;

        /// <summary>
        /// 构造SetValue调用管理器
        /// </summary>
        public SetValueCallManager()
        {
            _callStack = new ConcurrentStack<T>();
            // The depth limit is read once for each instance from configuration, so later
            // configuration changes do not reach a manager that already exists.
            _checkSetValueStackLevel = KDConfiguration.Current.CheckSetValueStackLevel;
        }

        /// <summary>
        /// 移除最后一个调用信息
        /// </summary>
        public void Pop()
        {
            T callInfo;
            // The result of TryPop is ignored, so Pop on an empty stack returns quietly.
            _callStack.TryPop(out callInfo);
        }

        /// <summary>
        /// 添加SetValue调用信息
        /// </summary>
        /// <param name="callInfo">SetValue调用信息</param>
        /// <returns>true表示成功加入调用栈，false表示调用栈已存在该调用信息</returns>
        public bool Push(T callInfo)
        {
            // Example with a limit of 50: pushes succeed while the count is 50 or less, so the
            // stack can reach 51 entries. The next Push finds 51 > 50, logs every entry from the
            // newest down, empties the stack and throws.
            if ((_callStack.Count > 0 && Contains(callInfo)) ||
                _callStack.Count > _checkSetValueStackLevel)
            {
                if (_callStack.Count > _checkSetValueStackLevel) //超界
                {
                    KDException exception =
                        new KDException("???",
                            ResManager.LoadKDString("SetValue赋值可能存在死循环，请排查相关插件是否存在不合理的设置！具体堆栈请查看日志",
                                "002024000008310", SubSystemType.BOS));
                    StringBuilder message = new StringBuilder(exception.Message + ":" + '\r' + '\n');
                    foreach (var item in _callStack)
                    {
                        message.AppendLine(item.ToString());
                    }
                    Kingdee.BOS.Log.Logger.Error("BOS", message.ToString(), exception);

                    //直接清掉堆栈，否则会导致后续的操作一直无法处理
                    _callStack.Clear();
                    throw exception;
                }
                else if (Contains(callInfo)) //入栈时存在相同调用
                {
                    // Returns false without pushing. Contains relies on the Equals of T, which for
                    // SetValueCallInfo means the same row object and the same field object.
                    return false;
                }
            }

            _callStack.Push(callInfo);

            return true;
        }

        /// <summary>
        /// 判断是否包含SetValue调用信息
        /// </summary>
        /// <param name="callInfo">SetValue调用信息</param>
        /// <returns></returns>
        public bool Contains(T callInfo)
        {
            // Scans the whole stack one entry at a time, using the default equality of T.
            return _callStack.Contains(callInfo);
        }

        #region IEnumerable<SetValueCallInfo> 成员

        /// <summary>
        /// 获取调用栈的枚举
        /// </summary>
        /// <returns>调用栈的枚举</returns>
        public IEnumerator<T> GetEnumerator()
        {
            // Enumerates a moment-in-time snapshot of the stack, from the most recent push
            // downward.
            return _callStack.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return this.GetEnumerator();
        }

        #endregion

        public override string ToString()
        {
            // Example: pushing A and then B gives "B >> A", with the newest entry first.
            return String.Join(" >> ", this.Select(p => p.ToString()).ToArray());
        }
    }

}
