/*
 * Abstract base for inventory closing-account validation plugins. The caller first fills in the
 * context, close date, organization ids to check, temporary table name and row count, and the list
 * of organizations that failed validation. It then calls the virtual methods. The base methods
 * return null and false, so a subclass must override them to produce any errors.
 * AccountValidFailOrgIds is shared state: the validation pass adds and removes ids, and the close
 * or reopen pass reads errors from it.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using Kingdee.BOS;

namespace IxbeNo.Core.SCM.STK
{
    /// <summary>
    /// Description from System.ComponentModel attaches display text to the class that descriptors
    /// and designers can read.
    /// </summary>
    [Description("关账校验服务抽象类")]
    public abstract class AbstractInvAccountValidatorPlugIn
    {
        /// <summary>
        /// 上下文对象
        /// </summary>
        public Context Context
        {
            get;
            set;
        }

        /// <summary>
        /// 关账日期
        /// </summary>
        public DateTime CloseDate
        {
            get;
            set;
        }

        /// <summary>
        /// 待进行完整关账校验的库存组织集合
        /// </summary>
        public List<Int64> AccountOrgIds
        {
            // Without an initializer this list starts as null, so the caller must assign it before
            // a subclass iterates it.
            get;
            set;
        }

        /// <summary>
        /// 数据临时存储的表名称
        /// </summary>
        public string TmpTableName
        {
            get;
            set;
        }

        /// <summary>
        /// 将数据存储到临时表中的数据记录条数
        /// </summary>
        public int TmpDataCount
        {
            // Nothing links this count to TmpTableName, so the caller keeps the two consistent.
            get;
            set;
        }

        /// <summary>
        /// 进行财务检查未通过的库存组织集合
        /// 执行财务检查，如果库存组织未通过财务检查，将其组织ID存储在此列表中（注意并不添加错误信息）；反之，即从列表中删除对应的组织ID。
        /// 执行关账/反关账时，从此列表中提取错误信息，不添加新的错误信息
        /// </summary>
        public List<Int64> AccountValidFailOrgIds
        {
            get;
            set;
        }

        /// <summary>
        /// 获取库存关账校验错误信息
        /// </summary>
        /// <param name="isCallByOwner">是否根据需求压测生成错误信息</param>
        /// <param name="isCheckIgnoErrInfo">是否进行跳过错误检查</param>
        /// <returns>错误信息集合</returns>
        public virtual List<InvAccountValidatorResult> InvAccountOffValidatorErrInfo(
                 bool isCallByOwner, bool isCheckIgnoErrInfo)
        {
            // Returns null rather than an empty list, so a caller that relies on the base
            // behaviour must check for null.
            return null;
        }

        /// <summary>
        /// 构建因关账发生的库存组织业务操作错误信息
        /// </summary>
        /// <param name="isCallByOwner">是否根据需求压测生成错误信息</param>
        /// <param name="errInfo">库存组织业务操作错误信息集合</param>
        /// <returns>构建结果</returns>
        public virtual bool InvAccountOffModifyErrInfo(
            bool isCallByOwner, List<StockOrgOperateResult> errInfo)
        {
            // False signals that no error information was built when a subclass does not override
            // this method.
            return false;
        }
    }
}
