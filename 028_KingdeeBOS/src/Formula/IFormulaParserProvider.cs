using System;
using System.Collections.Generic;

namespace Kingdee.BOS.Formula
{
    /// <summary>
    /// Formula解析编译执行提供程序接口
    /// </summary>
    public interface IFormulaParserProvider
    {
        /// <summary>
        /// Getter only, so this interface gives no way to replace the parameters object itself.
        /// </summary>
        FormulaCustomParams CustomParams { get; }

        /// <summary>
        /// 关联获取单据字段列表
        /// 字段格式采用FormId.Fieldkey格式
        /// </summary>
        void BindGetItems(Func<List<string>> handler);

        /// <summary>
        /// 关联获取元素的值，用于公式编辑测试用
        /// </summary>
        void BindGetItemsValue(Func<Dictionary<string, object>> handler);

        /// <summary>
        /// 关联获取私有变量列表
        /// 私有变量格式采用@标识符
        /// </summary>
        void BindGetPrivateVars(Func<List<string>> handler);

        /// <summary>
        /// 关联获取私有变量值，用于公式编辑测试用
        /// </summary>
        void BindGetPrivateVarsValue(Func<Dictionary<string, object>> handler);

        /// <summary>
        /// 关联获取函数列表
        /// </summary>
        void BindGetFunctions(Func<IFormulaParserProvider, Dictionary<string, IFormulaFunction>> handler);

        /// <summary>
        /// 关联设置字段值接口，赋值Key为数据库字段
        /// </summary>
        void BindSetField(Action<string, Object> handler);

        /// <summary>
        /// 关联获取字段值接口，Key为数据库字段
        /// </summary>
        /// <param name="handler"></param>
        void BindGetField(Func<string, Object> handler);
  
        /// <summary>
        /// 按照结构化的公式表达式生成公式字符串
        /// </summary>
        /// <param name="formulaStruct"></param>
        /// <returns></returns>
        string GetFormulaText(IList<KDExpressionDataItem> formulaStruct);

        /// <summary>
        /// 检查Script的正确性，仅检查语法错误
        /// </summary>
        /// <param name="script"></param>
        /// <returns></returns>
        string Check(string script);

        /// <summary>
        /// 获取行业方案中，配置在查询列表的字段Key，给数据库取值反取左边的等号
        /// </summary>
        /// <param name="script"></param>
        /// <returns></returns>
        List<string> GetDependenceItems(string script);

        /// <summary>
        /// Functions the script depends on, each with its own parameter list, keyed by string; the
        /// function-side counterpart of GetDependenceItems.
        /// </summary>
        Dictionary<string, List<IFormulaFunctionParameter>> GetDependenceFunctions(string script);

        /// <summary>
        /// 运行脚本
        /// </summary>
        /// <param name="script"></param>
        /// <returns></returns>
        Dictionary<string, object> Excute(string script);
    }

    /// <summary>
    /// A registered function object can act as a prototype from which fresh instances are made.
    /// </summary>
    public interface ISelfCreatable
    {
        /// <summary>
        /// Each call should hand back a new IFormulaFunction, not the same one.
        /// </summary>
        IFormulaFunction CreateNewInstance();
    }
}
