using System;

namespace Kingdee.BOS.NotePrinting.ReportOne.Print.Engine.Function
{
	/// <summary>
	/// 函数接口
	/// </summary>
	internal interface IFunction
	{
        /// <summary>
        /// 函数计算接口
        /// </summary>
        /// <param name="args">参数列表</param>
        /// <returns>若参数不合法则返回空字符串</returns>
        System.Object Execute(System.String args);
    }
}
