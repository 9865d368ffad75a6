/*
 * Describes an accounting organization under an accounting system, with a list of rows that each
 * hold a start and current year and period, an accounting policy object, a row number, an
 * activity-cost flag and an operation result. Both the outer object and the nested row type derive
 * from DynamicObjectView. The constructors set IDs and period values only, so the name fields and
 * AcctBookId keep their defaults, null and 0, until assigned.
 */
using System;
using System.Collections.Generic;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Orm.DataEntity;

namespace IxbeNo.FIN.Core.Object
{
    public class HSStartObject : DynamicObjectView
    {
        /// <summary>
        /// AcctSysName, AcctOrgName and AcctBookId are not set here and must be assigned
        /// separately.
        /// </summary>
        public HSStartObject(long acctSysId, long acctOrgId, List<HSStartEntryObject> entryList)
        {
            AcctSysId = acctSysId;
            AcctOrgId = acctOrgId;
            // The caller's list instance is stored by reference, not copied; later changes to that
            // list show through Entry.
            Entry = entryList;
        }
        /// <summary>
        /// 核算体系
        /// </summary>
        public long AcctSysId { get; set; }

        /// <summary>
        /// 核算体系名称
        /// </summary>
        public string AcctSysName { get; set; }

        /// <summary>
        /// 核算组织
        /// </summary>
        public long AcctOrgId { get; set; }

        /// <summary>
        /// 核算组织名称
        /// </summary>
        public string AcctOrgName { get; set; }

        /// <summary>
        /// 账簿
        /// </summary>
        public long AcctBookId { get; set; }

        /// <summary>
        /// 核算组织启用对象单据体对象
        /// </summary>
        public List<HSStartEntryObject> Entry { get; set; }

        /// <summary>
        /// Nested row type. Result is left null by its constructor and is meant to be filled after
        /// an operation runs on the row.
        /// </summary>
        public class HSStartEntryObject : DynamicObjectView
        {
            /// <summary>
            /// Years and periods are stored as given, with no check that the start comes before the
            /// current period.
            /// </summary>
            public HSStartEntryObject(DynamicObject acctPolicy, int startYear, int startPeriod, int curYear, int curPeriod, int rowNumber, bool activityCost)
            {
                StartYear = startYear;
                StartPeriod = startPeriod;
                AcctPolicy = acctPolicy;
                CurYear = curYear;
                CurPeriod = curPeriod;
                RowNumber = rowNumber;
                ActivityCost = activityCost;
            }
            /// <summary>
            /// 启用年度
            /// </summary>
            public int StartYear { get; set; }

            /// <summary>
            /// 启用期间
            /// </summary>
            public int StartPeriod { get; set; }

            /// <summary>
            /// 当前年度
            /// </summary>
            public int CurYear { get; set; }

            /// <summary>
            /// 当前期间
            /// </summary>
            public int CurPeriod { get; set; }

            /// <summary>
            /// 单据体行号
            /// </summary>
            public int RowNumber { get; set; }

            /// <summary>
            /// 是否作业成本
            /// </summary>
            public bool ActivityCost { get; set; }

            /// <summary>
            /// 会计政策
            /// </summary>
            public DynamicObject AcctPolicy{ get; set; }

            /// <summary>
            /// 反结算结果
            /// </summary>
            public IOperationResult Result { get; set; }
        }
    }
}
