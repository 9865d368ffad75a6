using Kingdee.BOS.Orm.DataEntity;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace Kingdee.BOS.BusinessEntity.BusinessFlow
{
    /// <summary>
    /// Sheets
    /// </summary>
    /// <typeparam name="T"></typeparam>
    public class Sheets<T> : Collection<Sheet<T>> where T : IDbIdentifier<T>
    {
        #region: Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="Sheets{T}"/> class.
        /// </summary>
        /// <param name="dbList">The dbList.</param>
        public Sheets(IList dbList)
        {
            // Stored only; nothing in this class reads it.
            this.DbList = dbList;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Sheets{T}"/> class.
        /// </summary>
        public Sheets()
        {
        }

        #endregion

        #region: Methods

        /// <summary>
        /// Gets or sets the db list.
        /// </summary>
        /// <value>
        /// The db list.
        /// </value>
        public IList DbList { get; set; }

        /// <summary>
        /// 删除没有源行的回写规则
        /// </summary>
        public void DeleteEmptyRows()
        {
            //没有源行的WRule需要从Row.WRules里剔除
            foreach (Sheet<T> sheet in this)
            {
                // Rules are removed by Id while iterating backwards so the indexes still ahead
                // stay valid.
                foreach (Row<T> row in sheet.Rows)
                {
                    for (int k = row.WRules.Count; k > 0; k--)
                    {
                        WRule<T> workConfigRow = row.WRules[k - 1];
                        // A first-run rule that cannot write back is dropped when it has no SRs,
                        // whatever its other source row sets hold.
                        if (workConfigRow.RuleStatus == WRule<T>.Enum_RuleStatus.FirstRun && !workConfigRow.CanWriteBack)
                        {
                            if (workConfigRow.SRs.Count == 0)
                            {
                                row.WRules.Remove(workConfigRow.Id);
                            }
                        }
                        else
                        {
                            // Every other rule is dropped only when all four source row sets are
                            // empty.
                            if (workConfigRow.CurrSourceRows.Count == 0 &&
                                workConfigRow.HistorySourceRows.Count == 0 &&
                                workConfigRow.RealSourceRows.Count == 0 &&
                                workConfigRow.SRs.Count == 0)
                            {
                                row.WRules.Remove(workConfigRow.Id);
                            }
                        }
                    }
                }
            }
        }

        #endregion
    }
}
