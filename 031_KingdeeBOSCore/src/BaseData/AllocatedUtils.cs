/*
 * Gathers stateless helpers for allocation: parsing text and key types into enums, turning enum
 * values into the short codes written to logs, merging allocation results and validation error
 * sets, and joining a few strings for log text. The extension methods fold the second argument
 * into the first in place, so the first argument is the one that accumulates.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.Metadata.FormElement;
using Kingdee.BOS.Core.BaseData.NetworkCtrl;
using Kingdee.BOS.Core.Validation;
using Kingdee.BOS.Util;


namespace Kingdee.BOS.Core.BaseData
{
    public static class AllocatedUtils
    {
        /// <summary>
        /// 把object类型的集合转成string类型
        /// </summary>
        /// <param name="dyList"></param>
        /// <returns></returns>
        public static List<string> ConvertToStringList(List<object> dyList)
        {
            List<string> strList = new List<string>();
            // Each item is converted to string at run time through dynamic dispatch; an item that
            // is not a string makes the Add call fail at run time rather than at compile time.
            foreach (dynamic item in dyList)
            {
                strList.Add(item);
            }
            return strList;
        }

        public static CtrlLockType ConvertCtrlLockType(string strCtrlLockType)
        {
            CtrlLockType ctrlLockType = CtrlLockType.None;
            // Enum.TryParse is case-sensitive here and also accepts numeric text; null or unknown
            // names give CtrlLockType.None.
            if (Enum.TryParse(strCtrlLockType, out ctrlLockType))
            {
                return ctrlLockType;
            }
            return CtrlLockType.None;
        }

        public static TableSourceFieldType ConvertTableMasterFieldType(EnumPkFieldType enumPkFieldType)
        {
            TableSourceFieldType tableSourceFieldType = TableSourceFieldType.Int32Type;

            // STRING, INT and LONG map to their table types; any other key type keeps the
            // Int32Type default.
            switch (enumPkFieldType)
            {
                case EnumPkFieldType.STRING:
                    tableSourceFieldType = TableSourceFieldType.StringType;
                    break;
                case EnumPkFieldType.INT:
                    tableSourceFieldType = TableSourceFieldType.Int32Type;
                    break;
                case EnumPkFieldType.LONG:
                    tableSourceFieldType = TableSourceFieldType.Int64Type;
                    break;
                default:
                    break;
            }
            return tableSourceFieldType;
        }

        /// <summary>
        /// 执行类型为字符串格式
        /// </summary>
        /// <param name="allocationLogExcuteType"></param>
        /// <returns></returns>
        public static string ConvertExcuteTypeString(this AllocationLogExcuteType allocationLogExcuteType)
        {
            // The code is the enum's numeric value as text, so a member with value 2 is written as
            // "2".
            return ((int)allocationLogExcuteType).ToString();
        }


        /// <summary>
        /// 运行方为字符串格式
        /// </summary>
        /// <param name="allocationRunWay"></param>
        /// <returns></returns>
        public static string ConvertRunWayString(this AllocationRunWay allocationRunWay)
        {
            string strRunWay = string.Empty;
            // Apply becomes P, Auto A, NotAuto M; UnKnow and any value not listed give an empty
            // string.
            switch (allocationRunWay)
            {
                case AllocationRunWay.Apply:
                    strRunWay = "P";
                    break;
                case AllocationRunWay.Auto:
                    strRunWay = "A";
                    break;
                case AllocationRunWay.NotAuto:
                    strRunWay = "M";
                    break;
                case AllocationRunWay.UnKnow:
                    strRunWay = "";
                    break;
                default:
                    break;
            }
            return strRunWay;
        }

        public static string ConvertRunStatusString(this AllocationLogRunStatus allocationLogRunStatus)
        {
            string strRunStatus = string.Empty;
            // Successed becomes S, Failed F, SuccessedPart P, Syncing I; any other status gives an
            // empty string.
            switch (allocationLogRunStatus)
            {

                case AllocationLogRunStatus.Successed:
                    strRunStatus = "S";
                    break;
                case AllocationLogRunStatus.Failed:
                    strRunStatus = "F";
                    break;
                case AllocationLogRunStatus.SuccessedPart:
                    strRunStatus = "P";
                    break;
                case AllocationLogRunStatus.Syncing:
                    strRunStatus = "I";
                    break;
                default:
                    break;
            }
            return strRunStatus;
        }

        /// <summary>
        /// 合并返回结果
        /// </summary>
        /// <param name="alocationResult1"></param>
        /// <param name="alocationResult2"></param>
        public static void MergeResult(this AllocationResult alocationResult1, AllocationResult alocationResult2)
        {
            DynamicForm.OperationResult result = alocationResult1.OperationResult;
            // One failed part makes the merged result unsuccessful; IsSuccessed is only ever
            // cleared here, never set back to true.
            if (!alocationResult2.IsSuccessed)
            {
                alocationResult1.IsSuccessed = false;
            }
            // When the second result carries an operation result, it is merged into the first
            // result's OperationResult and also passed to the first result's MergeResult overload
            // that takes an OperationResult.
            if (alocationResult2.OperationResult != null)
            {
                result.MergeResult(alocationResult2.OperationResult);
                alocationResult1.MergeResult(alocationResult2.OperationResult);
            }

            // Counts add only when the second result processed rows, and the failed count is
            // recomputed from the totals: 5 rows with 5 successes plus 3 rows with 1 success give
            // Count 8, SuccessedCount 6, FaildedCount 2.
            if (alocationResult2.Count > 0)
            {
                alocationResult1.Count += alocationResult2.Count;
                alocationResult1.SuccessedCount += alocationResult2.SuccessedCount;
                alocationResult1.FaildedCount = alocationResult1.Count - alocationResult1.SuccessedCount;
            }

            // In that example 6 of 8 succeeded, so IsPartSuccessed becomes true; this method sets
            // the flag but never clears it.
            if (alocationResult1.SuccessedCount > 0 
                && alocationResult1.Count != alocationResult1.SuccessedCount)
            {
                alocationResult1.IsPartSuccessed =true;
            }
        }

        /// <summary>
        /// 合并验证错误信息
        /// </summary>
        /// <param name="validationErrorInfoCollection1"></param>
        /// <param name="validationErrorInfoCollection2"></param>
        public static void MergeValidationErrors(this ValidationErrorInfoCollection validationErrorInfoCollection1, ValidationErrorInfoCollection validationErrorInfoCollection2)
        {
            // Nothing is merged when either collection is null or the second one is empty.
            if(validationErrorInfoCollection1==null || validationErrorInfoCollection2 == null)
            {
                return;
            }
            if(validationErrorInfoCollection2.IsEmpty())
            {
                return;
            }
            // The second collection nests errors by source id, then creating organization, then
            // using organization; each error is re-added to the first through AddItem under the
            // same three keys, and the first keeps its existing entries.
            foreach (var kv in validationErrorInfoCollection2)
            {
                var sourceId = kv.Key;
                var sourceIdEntityItems = kv.Value;
                foreach (var kv2 in sourceIdEntityItems)
                {
                    var createOrgId = kv2.Key;
                    var createOrgItems = kv2.Value;
                    foreach (var kv3 in createOrgItems)
                    {
                        AllocationUseOrgCollection<ValidationErrorInfo> useOrgErrInfoColle = kv3.Value;
                        var useOrgId = kv3.Key;
                        foreach (ValidationErrorInfo validationErrorInfo in useOrgErrInfoColle)
                        {
                            validationErrorInfoCollection1.AddItem(sourceId, createOrgId, useOrgId, validationErrorInfo);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 简单的构成字符串显示，主要是日志中用
        /// </summary>
        /// <param name="strList"></param>
        /// <param name="topCount"></param>
        /// <returns></returns>
        public static string JoinStringTop(IEnumerable<string> strList, int topCount = 3)
        {
            // An empty sequence gives an empty string.
            if (strList.IsEmpty())
            {
                return string.Empty;
            }
            // top 处理
            int index = 1;
            List<string> strTopList = new List<string>();
            // The counter starts at 1 and the loop stops once it passes topCount, so a, b, c, d
            // with topCount 3 give "a,b,c"; a topCount of 0 or less still keeps the first item.
            foreach (var item in strList)
            {
                strTopList.Add(item);
                index++;
                if (index > topCount)
                {
                    break;
                }
            }
            // Reached only when the sequence yields no item during enumeration.
            if(strTopList.Count < 1)
            {
                return string.Empty;
            }

            var joinStr = string.Join(",", strTopList);
            return joinStr;
        }
    }
}
