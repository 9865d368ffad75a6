/*
 * Defines serializable result objects. The base carries a success flag, a message and progress
 * fields; a generic subclass adds a typed result; a query subclass adds task state, fault details
 * and a list of ProgressInfo steps. QueryInfo is a separate type, not a ResultInfo, that names a
 * task by id with a cancel flag. Two enums classify programs by kind and publishing scope.
 */
using System;
using System.Collections.Generic;
using Kingdee.BOS.ServiceFacade.PelvaRa;

namespace Kingdee.BOS.ServiceFacade.BrariRia
{
    [Serializable]
    public class QueryInfo
    {
        public string TaskId { get; set; }

        public bool Cancelled { get; set; }
    }

    [Serializable]
    public class ResultInfo
    {
        /// <summary>
        /// Leaves Successful false and Message null until they are set.
        /// </summary>
        public ResultInfo()
        {
        }

        /// <summary>
        /// Success defaults to true, so only failures need to pass the flag; for example, new
        /// ResultInfo("done") yields Successful = true.
        /// </summary>
        public ResultInfo(string message, bool success = true)
        {
            this.Message = message;
            this.Successful = success;
        }

        public bool Successful { get; set; }

        public string Message { get; set; }

        public int Progress { get; set; }

        public string ProgressDesc { get; set; }
    }

    [Serializable]
    public class ResultInfo<T> : ResultInfo
    {
        public ResultInfo()
        {
        }

        /// <summary>
        /// Passes message and success to the base constructor, then stores the typed result.
        /// </summary>
        public ResultInfo(string message, T ret, bool success = true)
            : base(message, success)
        {
            this.Result = ret;
        }

        public T Result { get; set; }
    }

    [Serializable]
    public class QueryResultInfo : ResultInfo
    {
        public QueryResultInfo()
        { }

        public string TaskId { get; set; }

        public int Status { get; set; }

        /// <summary>
        /// Untyped here, unlike ResultInfo&lt;T&gt;.Result, so readers must cast it to the expected
        /// type.
        /// </summary>
        public object Result { get; set; }

        public bool Cancelled { get; set; }

        public bool IsFaulted { get; set; }

        public ServiceException FaultedException { get; set; }

        /// <summary>
        /// The constructor does not create this list, so it stays null until assigned.
        /// </summary>
        public List<ProgressInfo> ProgressInfos { get; set; }
    }

    [Serializable]
    public enum ClickOnceType
    {
        /// <summary>
        /// BOS框架中的运行时依赖GID目录, 和IDE不可能有交集
        /// </summary>
        CloudClient,
        /// <summary>
        /// BOS IDE程序
        /// </summary>
        BOSIDE,
        /// <summary>
        /// 报表设计器程序
        /// </summary>
        ReportIDE,
        /// <summary>
        /// KDS类操作
        /// </summary>
        SoldeRel
    }

    [Serializable]
    public enum PublishType
    {
        /// <summary>
        /// 公共程序, 如组件程序
        /// </summary>
        Public,
        /// <summary>
        /// 私有程序, 如技术方案升级包
        /// </summary>
        Private
    }
}
