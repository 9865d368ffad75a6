/*
 * Filters bill ids down to those that passed validation: each error that is not a warning
 * contributes the id or ids in its BillPKID, and the input ids not among them are returned in
 * their original order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Kingdee.BOS.Core.Validation;

namespace Kingdee.BOS.Core.Util
{
    /// <summary>
    /// 用于单据操作的工具类
    /// </summary>
    public class OperationUtil
    {
        /// <summary>
        /// 从ids集合中将存在错误的数据剔除
        /// 使用场景：先对单据数据进行校验，然后将通过校验的单据 使用该方法将通过的单据进行操作
        /// </summary>
        public static string[] GetPassValidateIds(string[] Ids, List<ValidationErrorInfo> errInfo)
        {
            string[] passIds;
            // With no errors at all, the same array instance is returned as it was passed in.
            if (errInfo.Count() > 0)
            {
                List<string> errIds = new List<string>();
                foreach (ValidationErrorInfo err in errInfo)
                {
                    //warning不用记录
                    if (err.Level != ErrorLevel.Warning)
                    {
                        // A BillPKID such as "101,102" yields two ids. One with no comma, or whose
                        // first comma is at position 0, is added whole.
                        if (err.BillPKID.IndexOf(',') > 0)
                        {
                            string[] subStr = err.BillPKID.Split(new char[] { ',' });
                            errIds.AddRange(subStr);
                        }
                        else
                        {
                            errIds.Add(err.BillPKID);
                        }
                    }
                }
                // Matching uses exact string equality against the split parts as they stand.
                passIds = Ids.Where(p => !errIds.Contains(p)).ToArray();
            }
            else
            {
                passIds = Ids;
            }
            return passIds;
        }
    }
}
