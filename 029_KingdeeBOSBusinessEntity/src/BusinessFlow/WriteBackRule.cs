/*
 * Holds one write-back rule: its identity fields, four source-row lists (current, history, delta
 * and snapshot) and the per-operation controllers that compute deltas. MergeHistoryRow builds the
 * rule to compute from the current rule and the one saved earlier, loading the saved SRs into
 * HistorySourceRows and SRs. CheckCanWriteBack and CalcRealAmount look up the controller for an
 * operation type and hand it this rule. CalcRealAmount also stamps HOp with Save or Audit when the
 * resulting deltas do not sum to zero. WRules keys rules by Id.
 */
using Kingdee.BOS.Collections.ObjectModel;
using Kingdee.BOS.Orm.DataEntity;
using System;
using System.Collections.Generic;

namespace Kingdee.BOS.BusinessEntity.BusinessFlow
{
    /// <summary>
    /// 反写规则
    /// </summary>
    /// <typeparam name="T"></typeparam>
    [DataEntityType]
    public class WRule<T> where T : IDbIdentifier<T>
    {
        /// <summary>
        /// 规则执行状态
        /// </summary>
        public enum Enum_RuleStatus
        {
            Normal = 0,
            FirstRun = 1,
        }

        public Enum_RuleStatus RuleStatus { get; set; }

        /// <summary>
        /// 规则ID
        /// </summary>
        [SimpleProperty()]
        public string Id { get; set; }

        /// <summary>
        /// 是否审核状态下执行，如果为false，则Commit只执行一次规则，Audit的时候再执行，如果为true，则Commit和Audit都会执行
        /// </summary>
        public bool RunByAuditStatus { get; set; }

        /// <summary>
        /// 运行规则的源数据行
        /// </summary>
        public Row<T> Row { get; set; }

        /// <summary>
        /// 要执行的行ID
        /// </summary>
        public T SId { get; set; }

        /// <summary>
        /// 源单业务对象标识
        /// </summary>
        public string SForm { get; set; }

        /// <summary>
        /// 源单分录明细字段的业务标识
        /// </summary>
        public string SFld { get; set; }

        /// <summary>
        /// 反写操作类型，累加、累减等等
        /// </summary>
        public string Op { get; set; }

        /// <summary>
        /// 反写类型
        /// </summary>
        public int WT { get; set; }

        /// <summary>
        /// 目标单反写字段的业务类型
        /// </summary>
        public string TFld { get; set; }

        /// <summary>
        /// 是否记录提交数量
        /// </summary>
        public bool HadRecordTakeAmount { get; set; }

        /// <summary>
        /// 条件是否通过
        /// </summary>
        public bool ConditionPass
        {
            get { return _conditionPass; }
            set { _conditionPass = value; }
        }

        /// <summary>
        /// Defaults to true, so a rule passes its condition until something sets it to false.
        /// </summary>
        private bool _conditionPass = true;

        /// <summary>
        /// 能否被反写
        /// </summary>
        public bool CanWriteBack
        {
            get { return _canWriteBack; }
            set { _canWriteBack = value; }
        }

        /// <summary>
        /// Defaults to false. While it stays false, the controller's CalcRealAmount emits no delta
        /// rows and only copies history into SRs.
        /// </summary>
        private bool _canWriteBack;

        /// <summary>
        /// 当前值
        /// </summary>
        public object CVal { get; set; }

        public decimal Val { get; set; }

        public RoundMode RoundMode
        {
            get { return _roundMode; }
            set { _roundMode = value; }
        }

        private RoundMode _roundMode;

        /// <summary>
        /// 保留的小数位数
        /// </summary>
        public int Scale { get; set; }

        /// <summary>
        /// 单据体DynamicObject
        /// </summary>
        public DynamicObject TargetDataEntity { get; set; }

        /// <summary>
        /// Source rows as they are after the edit. An empty list makes the controller treat the
        /// bill as deleted.
        /// </summary>
        public WSRows<T> CurrSourceRows { get; set; }

        /// <summary>
        /// Source rows as saved before the edit, filled by MergeHistoryRow from the saved rule's
        /// SRs. An empty list makes the controller treat the bill as new.
        /// </summary>
        public WSRows<T> HistorySourceRows { get; set; }

        /// <summary>
        /// Delta rows rebuilt on each controller calculation: full amounts for new links,
        /// differences for edited ones and negated amounts for removed ones.
        /// </summary>
        public WSRows<T> RealSourceRows { get; set; }

        /// <summary>
        /// 参与计算的源行ID
        /// </summary>
        [CollectionProperty]
        public WSRows<T> SRs { get; set; }

        /// <summary>
        /// 是否是RescedAmount正常执行到的目标单记录
        /// </summary>
        [SimpleProperty]
        public string HOp { get; set; }

        /// <summary>
        /// Built lazily from DctOperationControllers on first read, converting each enum key to its
        /// name string. Once built, it does not reflect later changes to DctOperationControllers.
        /// </summary>
        [Obsolete("本属性已经废弃，用DctOperationControllers代替")]
        public Dictionary<string, WriteBackOperationController<T>> OperationControllers
        {
            get
            {
                if (_operationController == null)
                {
                    _operationController = new Dictionary<string, WriteBackOperationController<T>>();
                    foreach (var item in DctOperationControllers)
                    {
                        _operationController.Add($"{item.Key}", item.Value);
                    }
                }
                return _operationController;
            }
            set
            {
                _operationController = value;
            }
        }

        private Dictionary<string, WriteBackOperationController<T>> _operationController;

        /// <summary>
        /// Must contain an entry for every operation type passed to CheckCanWriteBack,
        /// CalcRealAmount or TryCalcRealAmount, because the dictionary indexer throws
        /// KeyNotFoundException for a missing key.
        /// </summary>
        public Dictionary<WriteBackOpType, WriteBackOperationController<T>> DctOperationControllers { get; set; }

        /// <summary>
        /// 反写打平截取长取值方案，为0 大于0 小于0
        /// </summary>
        public int WBFallbackValue { get; set; }

        public LocaleValue WriteBackRuleName { get; set; }

        /// <summary>
        /// BuildRealRow reads this together with LeftWriteTimes and CIdIsWrited. With WriteTimes
        /// above 1, CIdIsWrited set and LeftWriteTimes 0, a row is emitted even when its amount is
        /// unchanged.
        /// </summary>
        public int WriteTimes { get; set; }

        public int LeftWriteTimes { get; set; }

        public bool CIdIsWrited { get; set; }

        /// <summary>
        /// 取消精度下达后反写
        /// </summary>
        public bool IsCancelPrecision { get; set; }

        /// <summary>
        /// 克隆值
        /// </summary>
        public WRule<T> Clone()
        {
            // Copies the scalar settings and the Row and SId references. The new rule starts with
            // the four empty lists from the constructor. It gets no controllers, TFld, round mode,
            // scale, target entity, rule name, RunByAuditStatus, HadRecordTakeAmount or
            // IsCancelPrecision.
            return new WRule<T>()
            {
                Val = Val,
                CVal = CVal,
                Op = Op,
                SFld = SFld,
                SForm = SForm,
                SId = SId,
                Id = Id,
                WT = WT,

                HOp = HOp,
                RuleStatus = RuleStatus,
                ConditionPass = ConditionPass,
                CanWriteBack = CanWriteBack,
                Row = Row,
                WBFallbackValue = WBFallbackValue,
                WriteTimes = WriteTimes,
                LeftWriteTimes = LeftWriteTimes,
                CIdIsWrited = CIdIsWrited
            };
        }

        /// <summary>
        /// Every list is created here with this rule as parent, so the lists are never null on a
        /// new rule.
        /// </summary>
        public WRule()
        {
            CurrSourceRows = new WSRows<T>(this);
            HistorySourceRows = new WSRows<T>(this);
            RealSourceRows = new WSRows<T>(this);
            SRs = new WSRows<T>(this);
        }

        /// <summary>
        /// 合并当前和历史反写计算规则
        /// </summary>
        /// <param name="currRow">当前的反写规则</param>
        /// <param name="historyRow">历史反写的反写规则</param>
        /// <returns>合并后的反写计算规则</returns>
        public static WRule<T> MergeHistoryRow(WRule<T> currRow, WRule<T> historyRow)
        {
            // Returns null only when both inputs are null.
            WRule<T> mergedRow = null;
            if (currRow == null && historyRow == null)
            {
                return mergedRow;
            }
            if (currRow == null)
            {
                // History only: the saved rule is cloned, cleared of values and rows, then
                // refilled from its saved SRs. CurrSourceRows stays empty, so the controller takes
                // the delete path.
                mergedRow = historyRow.Clone();
                mergedRow.Val = 0;
                mergedRow.CVal = null;
                mergedRow.CurrSourceRows.Clear();
                mergedRow.HistorySourceRows.Clear();
                mergedRow.RealSourceRows.Clear();
                mergedRow.SRs.Clear();
                CopyHistoryRow(mergedRow, historyRow);
            }
            else if (historyRow == null)
            {
                // Current only: the current rule object itself is returned, not a copy, with its
                // history cleared, so the controller takes the new-bill path.
                mergedRow = currRow;
                mergedRow.HistorySourceRows.Clear();
            }
            else
            {
                // Both present: the current rule object is reused and changed in place. It keeps
                // its current rows while taking the saved HOp and the saved SRs as its history.
                mergedRow = currRow;
                mergedRow.HOp = historyRow.HOp;
                mergedRow.HistorySourceRows.Clear();
                CopyHistoryRow(mergedRow, historyRow);
            }

            return mergedRow;
        }

        /// <summary>
        /// Copies each saved snapshot row into both HistorySourceRows and SRs as separate clones.
        /// The controller's CalcRealAmount clears SRs again before rebuilding it.
        /// </summary>
        private static void CopyHistoryRow(WRule<T> currRow, WRule<T> historyRow)
        {
            //单单据单行列，单独提交会是这种情况
            if (historyRow.SRs.Count == 1)
            {
                var historyWSRow = historyRow.SRs[0];
                currRow.HistorySourceRows.Add(historyWSRow.Clone());
                currRow.SRs.Add(historyWSRow.Clone());
                return;
            }
            foreach (var row in historyRow.SRs)
            {
                currRow.HistorySourceRows.Add(row.Clone());
                currRow.SRs.Add(row.Clone());
            }
        }

        /// <summary>
        /// 检查是否可以反写
        /// </summary>
        /// <param name="operationType">操作类型，包括：保存、记录提交等</param>
        public void CheckCanWriteBack(WriteBackOpType operationType)
        {
            var operationController = DctOperationControllers[operationType];
            operationController.CheckCanWriteBack(this);
        }

        /// <summary>
        /// 计算实际数量
        /// </summary>
        /// <param name="operationType">操作类型，包括：保存、记录提交等</param>
        public void CalcRealAmount(WriteBackOpType operationType)
        {
            // After the controller fills RealSourceRows, the deltas are summed. For example, rows
            // +3 and -3 sum to 0 and leave HOp unchanged, while +3 alone sets HOp to Save during a
            // save.
            var operationController = DctOperationControllers[operationType];
            operationController.CalcRealAmount(this);
            decimal monitor = 0;
            foreach (var row in RealSourceRows)
            {
                monitor += row.Val;
            }
            // Only the Save and Audit operation types stamp HOp; any other type leaves it as it
            // was.
            if (monitor != 0)
            {
                if (operationType == WriteBackOpType.Save)
                {
                    HOp = "Save";
                    return;
                }

                if (operationType == WriteBackOpType.Audit)
                {
                    HOp = "Audit";
                    return;
                }
            }
        }

        /// <summary>
        /// 按操作类型，尝试计算实际数量
        /// </summary>
        /// <param name="operationType"></param>
        public void TryCalcRealAmount(WriteBackOpType operationType)
        {
            // Runs the same controller calculation without summing the deltas or touching HOp.
            var operationController = DctOperationControllers[operationType];
            operationController.CalcRealAmount(this);
        }

        /// <summary>
        /// 当前规则的行是否相等
        /// </summary>
        /// <typeparam name="K"></typeparam>
        /// <param name="x"></param>
        /// <param name="y"></param>
        /// <returns></returns>
        public static bool EqualsWithOutAmount<K>(WRule<K> x, WRule<K> y) where K : IDbIdentifier<K>
        {
            // Compares Id, SForm, SFld and Op case-insensitively, plus WT, ignoring amounts, rows
            // and status. Two nulls are equal and a single null is not.
            bool result;
            if (NullEquals(x, y, out result))
            {
                return result;
            }
            if (!string.Equals(x.Id, y.Id, StringComparison.OrdinalIgnoreCase))
            {
                return false;
            }
            if (!string.Equals(x.SForm, y.SForm, StringComparison.OrdinalIgnoreCase))
            {
                return false;
            }
            if (!string.Equals(x.SFld, y.SFld, StringComparison.OrdinalIgnoreCase))
            {
                return false;
            }
            if (!string.Equals(x.Op, y.Op, StringComparison.OrdinalIgnoreCase))
            {
                return false;
            }
            if (x.WT != y.WT)
            {
                return false;
            }
            return true;
        }

        private static bool NullEquals(object x, object y, out bool result)
        {
            if (x == null && y == null)
            {
                result = true;
                return true;
            }
            if (x == null || y == null)
            {
                result = false;
                return true;
            }
            result = false;
            return false;
        }
    }

    /// <summary>
    /// 反写规则集合
    /// </summary>
    /// <typeparam name="T">数据库表标识的泛型类型</typeparam>
    public class WRules<T> : LazyKeyedCollection<string, WRule<T>> where T : IDbIdentifier<T>
    {
        public WRules(object parent) : base(null, new List<WRule<T>>(), parent)
        {
        }

        protected override string GetKeyForItem(WRule<T> item)
        {
            return item.Id;
        }
    }
}
