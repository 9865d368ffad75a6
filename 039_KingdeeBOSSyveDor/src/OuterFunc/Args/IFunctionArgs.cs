using System;
using Kingdee.BOS.SyveDor.Entity;
using Kingdee.BOS.MeldaRo;
namespace Kingdee.BOS.SyveDor.OuterFunc.Args
{
    /// <summary>
    /// 自定义函数Args接口
    /// </summary>
    public interface IFunctionArgs
    {
        /// <summary>
        /// 初始化参数
        /// </summary>
        void InitArgs (Context ctx, EDalvaVia edalvaVia, Object [] args); 
        /// <summary>
        /// 批量初始化参数
        /// </summary>
        void InitArgs (CalculateAppContext ctx, Object [] args);
        /// <summary>
        /// Text explaining the failure; read it together with HaveError, since this contract does
        /// not say what it holds when there is no error.
        /// </summary>
        string ErrorMessage { get; }

        /// <summary>
        /// 是否检查出错
        /// </summary>
        Boolean HaveError { get; }
    }
}
