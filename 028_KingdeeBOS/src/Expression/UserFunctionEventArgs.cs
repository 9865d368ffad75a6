using System;
using System.Collections;

namespace Kingdee.BOS.Expression 
{
    /// <summary>
    /// 调用自定义函数时,需要注入的变量信息
    /// </summary>
    [Serializable]
    public class UserFunctionEventArgs:EventArgs
    {
        /// <summary>
        /// 参数列表
        /// </summary>
        public ArrayList ArgsList;

        private Variant returnValue;
        /// <summary>
        /// 返回值的设置器
        /// </summary>
        public Variant Returnvalue
        {
            // Handlers can set the result, but only code in this assembly can read it back.
            internal get{return returnValue;}
            set{returnValue=value;}
        }

        private string funcName;

        /// <summary>
        /// 函数名
        /// </summary>
        public string FuncName
        {
            get{return funcName;}
        }

        /// <summary>
        /// Starts false. A handler sets it to true to signal that it supplied the result.
        /// </summary>
        private bool done;

        /// <summary>
        /// 设置这个值,说明用户已经处理完成请求
        /// </summary>
        public bool Done
        {
            get{return done;}
            set{done=value;}
        }

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="list">参数集合</param>
        /// <param name="name">函数名</param>
        public UserFunctionEventArgs(ArrayList list,string name)
        {
            // Keeps a reference to the caller's list, so changes a handler makes to it are visible
            // to the caller.
            ArgsList=list;
            funcName=name;
            done=false;
        }
    }

    /// <summary>
    ///当出现语法错误时,需要注入的变量信息
    /// </summary>
    [Serializable]
    public class GrammarErrorEventArgs:EventArgs
    {

        private string errorMessage;

        /// <summary>
        /// 错误消息
        /// </summary>
        public string ErrorMessage
        {
            get{return errorMessage;}
        }

        private int errorTokenStart;

        /// <summary>
        /// 错误关键字起始位置
        /// </summary>
        public int ErrorTokenStart
        {
            get{return errorTokenStart;}
        }

        private int errorTokenLength;

        /// <summary>
        /// 错误长度
        /// </summary>
        public int ErrorTokenLength
        {
            get{return errorTokenLength;}
        }

        private int lineNo;

        /// <summary>
        /// 错误行数
        /// </summary>
        public int LineNo
        {
            get{return lineNo;}
        }

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="msg">错误消息</param>
        /// <param name="line">错误行数</param>
        /// <param name="start">错误关键字起始位置</param>
        /// <param name="length">错误长度</param>
        public GrammarErrorEventArgs(string msg,int line,int start,int length)
        {
            // All four values are fixed here; the properties expose no setters.
            errorMessage=msg;
            lineNo=line;
            errorTokenStart=start;
            errorTokenLength=length;
        }
    }
}
