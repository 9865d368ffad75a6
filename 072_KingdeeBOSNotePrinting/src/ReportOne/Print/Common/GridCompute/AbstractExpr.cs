/*
 * Base for group computation expressions. Each keeps a cached Variant result, where null means not
 * yet known. Computing is called once per row; confirmReturnValue and clearStat are called with a
 * grouping level. AbstractHExpr leaves confirmation empty.
 */
using System;
using System.Text;
using Kingdee.BOS.NotePrinting.Ctrl.ExtCommon.Variant;
using Kingdee.BOS.NotePrinting.ReportOne.Print.Engine;

namespace Kingdee.BOS.NotePrinting.ReportOne.Print.Common.GridCompute
{
    /// <summary>
    /// 分组计算基础类型
    /// </summary>
    public abstract class AbstractExpr
    {
        protected Variant _returnValue=null;
        public abstract String getExprString();

        public Variant getReturnValue() 
        {
            return _returnValue;
        }

        public bool isReturnValueUnsure() 
        {
            return null == _returnValue;
        }

        /// <summary>
        /// Resets the cache so isReturnValueUnsure reports true until a subclass stores a value.
        /// </summary>
        public void makeReturnValueUnsure()
        {
            _returnValue = null;
        }

        /// <summary>
        /// A null value appends nothing, so the text then ends in " = ".
        /// </summary>
        public String toString()
        {
            StringBuilder sb = new StringBuilder();
            sb.Append(getExprString());
            sb.Append(" = ");
            sb.Append((object)getReturnValue());
            return sb.ToString();
        }

        public abstract AbstractExpr runtimeClone();
      
        //进行当前行的计算,每行调用一次  计算完需要更新_returnValue;
        public abstract void computing( IWidgetExecuteHelper helper,string ds );
        //如果到了该行级别 令值确定
        public abstract void confirmReturnValue(int level);
        //清零
        public abstract void clearStat(int level);
        //用于闭包判断
        public abstract bool Equals(Object obj);
    }

    public abstract class AbstractHExpr : AbstractExpr
    {
        public override void confirmReturnValue(int level)
        {
            //h类表达式（例如方差 合计等） 需要遍历所有数据才能确认 无法在行计算中确认
        }
    }
}
