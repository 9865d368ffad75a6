/*
 * Groups serializable data carriers for looking up and checking accounting accounts. They cover
 * filter criteria, an account's dimension settings, the result of matching a source account to a
 * target account, and dimension check results for bookkeeping accounts. They also cover basic
 * account properties, available account lists and contract rows for initial balances. Every class
 * is marked [Serializable] so instances can go through binary serialization. Apart from automatic
 * properties, only AcctSourceAimObject and AcctDistObject contain logic, and that logic is limited
 * to their constructors.
 */
using System;
using System.Collections.Generic;

namespace IxbeNo.FIN.Core.Object.GL
{
    /// <summary>
    /// 会计科目查询类
    /// </summary>
    [Serializable]
    public class AccountFilterObject
    {
        /// <summary>
        /// 用于过滤科目表的过滤条件
        /// </summary>
        public string FilterString { get; set; }

        /// <summary>
        /// 是否启用所有科目表下全同核算维度只查找一个科目
        /// </summary>
        public bool IsSameUseOrg { get; set; }


    }

    /// <summary>
    /// 会计科目启用核算维度信息
    /// </summary>
    [Serializable]
    public class AccountDistTypeObject
    {

        /// <summary>
        /// 会计科目是否启用核算维度
        /// </summary>
        public bool bEnableDist { get; set; }

        /// <summary>
        ///  启用核算维度类型
        /// </summary>
        public int iDistType { get; set; }

        /// <summary>
        /// 启用核算维度的会计科目表内码
        /// </summary>
        public long lngAcctTableId { get; set; }

        /// <summary>
        /// 启用核算维度的会计科目使用组织的内码
        /// </summary>
        public long lngAcctOrgId { get; set; }
    }

    /// <summary>
    /// The result of matching a source account to a target account; the overloaded constructors set
    /// the flags and the target id in a single call.
    /// </summary>
    [Serializable]
    public class AcctSourceAimObject
    {
        /// <summary>
        /// 是否取到可用科目
        /// </summary>
        public bool IsAvailable { get; set; }
        /// <summary>
        /// 取到的科目内码
        /// </summary>
        public long AimAcctId { get; set; }
        /// <summary>
        /// 两个科目是否有相同核算项目
        /// </summary>
        public bool IsSameFlexItem { get; set; }
        /// <summary>
        /// 是否需要检查NoInput核算项目
        /// </summary>
        public bool bNeedCheckInputType { get; set; }

        /// <summary>
        /// 当前科目的输入类型
        /// Key：核算项目字段，value：是否必录
        /// </summary>
        public Dictionary<string, bool> dctCurAcctFlexInputType { get; set; }

        /// <summary>
        /// Leaves every member at its default value: false flags, an AimAcctId of 0, and a null
        /// dctCurAcctFlexInputType.
        /// </summary>
        public AcctSourceAimObject()
        {
        }

        /// <summary>
        /// Leaves bNeedCheckInputType false and dctCurAcctFlexInputType null; use the four-argument
        /// overload when the input-type check is required.
        /// </summary>
        public AcctSourceAimObject(bool IsAvailable, long AimAcctId, bool IsSameFlexItem)
        {
            this.IsAvailable = IsAvailable;
            this.IsSameFlexItem = IsSameFlexItem;
            this.AimAcctId = AimAcctId;
        }

        /// <summary>
        /// Same as the three-argument form plus the input-type flag; dctCurAcctFlexInputType is
        /// still null, so callers that set the flag must also fill that dictionary before reading
        /// it.
        /// </summary>
        public AcctSourceAimObject(bool IsAvailable, long AimAcctId, bool IsSameFlexItem, bool bNeedCheckInputType)
        {
            this.IsAvailable = IsAvailable;
            this.IsSameFlexItem = IsSameFlexItem;
            this.AimAcctId = AimAcctId;
            this.bNeedCheckInputType = bNeedCheckInputType;
        }
    }

    /// <summary>
    /// 记账科目核算维度检查返回错误对象
    /// </summary>
    [Serializable]
    public class BookAcctDistObject
    {
        /// <summary>
        /// 是否匹配成功；
        /// </summary>
        public bool IsSuccess { get; set; }

        /// <summary>
        /// 记账科目核算维度检查返回不成功的会计科目及原因列表
        /// </summary>
        public List<AcctDistObject> AccountDistObject { get; set; }

        /// <summary>
        /// 不匹配的原因
        /// </summary>
        public AcctMessageType MessageType { get; set; }
    }

    /// <summary>
    /// 记账科目核算维度检查返回错误对象
    /// </summary>
    [Serializable]
    public class AcctDistObject
    {
        /// <summary>
        /// 会计科目Id；
        /// </summary>
        public long AcctId { get; set; }

        /// <summary>
        /// 会计科目编码
        /// </summary>
        public string AcctNumber { get; set; }

        /// <summary>
        /// 会计科目名称
        /// </summary>
        public string AcctName { get; set; }

        /// <summary>
        /// 不匹配的原因
        /// </summary>
        public AcctMessageType MessageType { get; set; }
        /// <summary>
        /// Leaves AcctId at 0, AcctNumber and AcctName null, and MessageType at its enum default.
        /// </summary>
        public AcctDistObject()
        {
        }

        /// <summary>
        /// Chains to the four-argument constructor with an empty AcctName, so AcctName becomes ""
        /// here instead of null as in the parameterless form.
        /// </summary>
        public AcctDistObject(long AcctId, string AcctNumber, AcctMessageType MessageType)
            : this(AcctId, AcctNumber, "", MessageType)
        {
        }

        /// <summary>
        /// Copies all four values as given, with no validation; a null AcctNumber or AcctName is
        /// stored unchanged.
        /// </summary>
        public AcctDistObject(long AcctId, string AcctNumber, string AcctName,
            AcctMessageType MessageType)
        {
            this.AcctId = AcctId;
            this.AcctNumber = AcctNumber;
            this.AcctName = AcctName;
            this.MessageType = MessageType;

        }
    }

    /// <summary>
    /// No constructor is declared, so numeric members start at 0 and strings at null until they are
    /// assigned.
    /// </summary>
    [Serializable]
    public class AccountPropertyObject
    {
        public long FACCTID { get; set; }

        public int FITEMDETAILID { get; set; }

        public string FNUMBER { get; set; }

        public string FNAME { get; set; }

        public long FMASTERID { get; set; }

        public string strFlexString { get; set; }
    }

    /// <summary>
    /// lstAcctIds is not initialised here, so it stays null until a caller assigns a list.
    /// </summary>
    [Serializable]
    public class AvailableAcctObject
    {
        public bool bEnableDist { get; set; }

        public List<long> lstAcctIds { get; set; }

        public string FilterString { get; set; }
    }

    /// <summary>
    /// 初始化余额表契约对象
    /// </summary>
    [Serializable]
    public class InitBalContractObject
    {
        #region 字段
        /// <summary>
        /// 余额数据的id
        /// </summary>
        public long detailid { get; set; }

        /// <summary>
        /// 契约开始时间
        /// </summary>
        public DateTime dtBasDate { get; set; }

        /// <summary>
        /// 契约号码
        /// </summary>
        public string strBusNo { get; set; }

        /// <summary>
        /// 原币金额
        /// </summary>
        public decimal deFAmountFor { get; set; }

        /// <summary>
        /// 本位币金额
        /// </summary>
        public decimal deFAmount { get; set; }

        /// <summary>
        /// 数量
        /// </summary>
        public decimal deFQty { get; set; }

        /// <summary>
        /// 排序
        /// </summary>
        public int FSEQ { get; set; }

        /// <summary>
        /// 科目内码
        /// </summary>
        public long lngAcctId { get; set; }

        /// <summary>
        /// 计量单位
        /// </summary>
        public int unitId { get; set; }
        #endregion

    }
}
