/*
 * Evaluates a boolean condition expression against one data row. Each VerifyExpression overload
 * wraps the row in an adapter whose TryGetMember and TrySetMember handle field reads and writes.
 * It builds an expression context around that adapter and passes it to ConvertExpressBool, which
 * runs CalcExprParser.DefaultEvaluator and requires a bool result. Overloads that take a function
 * library also expose ActiveInfo (the business info) and ActiveObject (the row adapter). The row
 * and entity come from a form model, a view, a business info, a row model or a parameter object.
 * PrepareExpression parses a condition once for reuse.
 */
using Kingdee.BOS.Core.Bill;
using Kingdee.BOS.Core.DependencyRules;
using Kingdee.BOS.Core.DependencyRules.RowModel;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.Metadata.Expression;
using Kingdee.BOS.Core.Metadata.Expression.FuncDefine;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Core.Util;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Scripting;
using Kingdee.BOS.Util;
using System;
using System.Collections.Generic;
using ExpandoObject = System.Dynamic.ExpandoObject;
using System.Text;

namespace Kingdee.BOS.Core.Metadata.Util
{
    public static class ConditionParser
    {
        /// <summary>
        /// Returns the variable names CalcExprParser finds in the formula, as a new list the caller
        /// may change.
        /// </summary>
        public static List<string> GetExpFieldKeys(string sFormula)
        {
            string[] ss = CalcExprParser.GetExprVariables(sFormula);
            return new List<string>(ss);
        }

        /// <summary>
        /// Uses a plain context with no function library and no ActiveInfo, reading the data object
        /// at the given row index of currentEntityKey.
        /// </summary>
        public static bool VerifyExpression(IDynamicFormModel model, string currentEntityKey, string condition, int row = 0)
        {
            if (string.IsNullOrWhiteSpace(condition))
            {
                return true;
            }

            var express = new BOSExpression(condition);

            DynamicObject dy = model.GetEntityDataObject(model.BusinessInfo.GetEntity(currentEntityKey), row); ;
            // When there is no data object at that row, the condition counts as passed.
            if(dy == null)
            {
                return true;
            }
            BOSDynamicRow dr = new BOSDynamicRow(dy, currentEntityKey, model);

            ExpressionContext ctx =  new BOSExpressionContext(model.Context)
                    .BindGetField(dr.TryGetMember)
                    .BindSetField(dr.TrySetMember)
                    ;

            return ConvertExpressBool(ctx, express);
        }

        /// <summary>
        /// Passes a null entity key, which the next overload replaces with the first entry's key.
        /// </summary>
        public static bool VerifyExpression(IDynamicFormModel model, DynamicObject activeRow, string condition, FunctionManage funcLib)
        {
            return VerifyExpression(model, activeRow, null, condition, funcLib);
        }

        public static bool VerifyExpression(IDynamicFormModel model, DynamicObject activeRow, string currentEntityKey, string condition, FunctionManage funcLib)
        {
            if (string.IsNullOrWhiteSpace(condition))
            {
                return true;
            }

            // Defaults to the first entry, so BillBusinessInfo must have at least one entry.
            if (string.IsNullOrEmpty(currentEntityKey))
            {
                currentEntityKey = model.BillBusinessInfo.Entrys[0].Key;
            }

            BOSExpression express = new BOSExpression(condition);
            BOSDynamicRow dr = new BOSDynamicRow(activeRow, currentEntityKey, model);

            // The same ExpandoObject goes to the context twice, once as a dynamic object and once
            // through its dictionary view, so both see the same two entries.
            dynamic objActiveInfo = new ExpandoObject();
            IDictionary<string, object> dictionary = objActiveInfo;
            dictionary["ActiveInfo"] = model.BillBusinessInfo;
            dictionary["ActiveObject"] = dr;


            ExpressionContext ctx = new BOSFuncExpressionContext(model.Context, objActiveInfo, dictionary, funcLib)
                    .BindGetField(dr.TryGetMember)
                    .BindSetField(dr.TrySetMember)
                    ;

            return ConvertExpressBool(ctx, express);
        }

        public static bool VerifyExpression(DynamicObject activeRow, BusinessInfo businessInfo, Context context, string condition, FunctionManage funcLib)
        {
            return VerifyExpression(activeRow, businessInfo, null, context, condition, funcLib);
        }

        public static bool VerifyExpression(DynamicObject activeRow, BusinessInfo businessInfo, string currentEntityKey, Context context, string condition, FunctionManage funcLib)
        {
            // Unlike the model overloads, this one does no blank-condition check; the text is
            // parsed as it is.
            BOSExpression express = ConditionParser.PrepareExpression(condition);
            return VerifyExpression(activeRow, businessInfo, currentEntityKey, context, express, funcLib);
        }

        public static bool VerifyExpression(DynamicObject activeRow, BusinessInfo businessInfo, string currentEntityKey, Context context, BOSExpression expression, FunctionManage funcLib)
        {
            if (string.IsNullOrEmpty(currentEntityKey))
            {
                currentEntityKey = businessInfo.Entrys[0].Key;
            }
            BOSDynamicRow dr = new BOSDynamicRow(activeRow, currentEntityKey, businessInfo);

            dynamic objActiveInfo = new ExpandoObject();
            IDictionary<string, object> dictionary = objActiveInfo;
            dictionary["ActiveInfo"] = businessInfo;
            dictionary["ActiveObject"] = dr;

            ExpressionContext ctx = new BOSFuncExpressionContext(context, objActiveInfo, dictionary, funcLib)
                    .BindGetField(dr.TryGetMember)
                    .BindSetField(dr.TrySetMember)
                    ;

            return ConvertExpressBool(ctx, expression);
        }

        /// <summary>
        /// Parse once here and pass the result to the BOSExpression overloads to evaluate many
        /// rows.
        /// </summary>
        public static BOSExpression PrepareExpression(string condition)
        {
            BOSExpression express = new BOSExpression(condition);
            return express;
        }

        /// <summary>
        /// The row model supplies the accessors, the business info and the context, so no adapter
        /// is built.
        /// </summary>
        public static bool VerifyExpression(BOSExpression expression, DynamicRowModel dynamicRow, FunctionManage funcLib)
        {
            dynamic objActiveInfo = new ExpandoObject();
            IDictionary<string, object> dictionary = objActiveInfo;
            dictionary["ActiveInfo"] = dynamicRow.Model.BillBusinessInfo;
            dictionary["ActiveObject"] = dynamicRow;

            ExpressionContext ctx = new BOSFuncExpressionContext(dynamicRow.Model.Context, objActiveInfo, dictionary, funcLib)
                .BindGetField(dynamicRow.TryGetMember)
                .BindSetField(dynamicRow.TrySetMember)
                ;

            return ConvertExpressBool(ctx, expression);
        }

        public static bool VerifyExpression(BOSExpression expression, IDynamicFormView view, BOSTable activeTable, DynamicObject activeRow, FunctionManage funcLib)
        {
            // A null row fails the condition, unlike a missing row in the first overload, which
            // passes.
            if (activeRow == null)
            {
                return false;
            }

            // Binds the adapter through the BOSTable instead of an entity key.
            BOSDynamicRow dr = new BOSDynamicRow(activeRow, activeTable, view.Model);

            dynamic objActiveInfo = new ExpandoObject();
            IDictionary<string, object> dictionary = objActiveInfo;
            dictionary["ActiveInfo"] = view.BillBusinessInfo;
            dictionary["ActiveObject"] = dr;

            ExpressionContext ctx = new BOSFuncExpressionContext(view.Context, objActiveInfo, dictionary, funcLib)
                    .BindGetField(dr.TryGetMember)
                    .BindSetField(dr.TrySetMember)
                    ;

            return ConvertExpressBool(ctx, expression);
        }

        public static bool VerifyExpression(BOSExpression expression, BusinessInfo businessInfo, string currentEntityKey, Context context, DynamicObject activeRow, FunctionManage funcLib)
        {
            // No default is applied to currentEntityKey here; it goes to BOSDynamicRow as given.
            BOSDynamicRow dr = new BOSDynamicRow(activeRow, currentEntityKey, businessInfo);

            dynamic objActiveInfo = new ExpandoObject();
            IDictionary<string, object> dictionary = objActiveInfo;
            dictionary["ActiveInfo"] = businessInfo;
            dictionary["ActiveObject"] = dr;

            ExpressionContext ctx = new BOSFuncExpressionContext(context, objActiveInfo, dictionary, funcLib)
                    .BindGetField(dr.TryGetMember)
                    .BindSetField(dr.TrySetMember)
                    ;

            return ConvertExpressBool(ctx, expression);
        }

        public static bool VerifyExpression(VerifyExpressionParameter parameter)
        {
            // Only null means no condition here; the condition is already a parsed BOSExpression.
            if (parameter.Condition == null)
            {
                return true;
            }

            IBOSDynamicRow dr = null;
            // A supplied row model takes priority and is pointed at ActiveRow first, so one model
            // can serve many rows. Otherwise the adapter is built from BusinessInfo when there is
            // no Model, or from the Model.
            if (parameter.RowModel != null)
            {
                parameter.RowModel.SetRowContext(parameter.ActiveRow);
                dr = parameter.RowModel;
            }
            else if (parameter.Model == null)
            {
                dr = new BOSDynamicRow(parameter.ActiveRow, parameter.ActiveEntityKey, parameter.BusinessInfo);
            }
            else
            {
                dr = new BOSDynamicRow(parameter.ActiveRow, parameter.ActiveEntityKey, parameter.Model);
            }

            dynamic objActiveInfo = new ExpandoObject();
            IDictionary<string, object> dictionary = objActiveInfo;
            // ActiveInfo is always parameter.BusinessInfo, even when the row comes from Model.
            dictionary["ActiveInfo"] = parameter.BusinessInfo;
            dictionary["ActiveObject"] = dr;


            ExpressionContext ctx = new BOSFuncExpressionContext(parameter.Context, objActiveInfo, dictionary, parameter.FuncLib)
                    .BindGetField(dr.TryGetMember)
                    .BindSetField(dr.TrySetMember)
                    ;
            // The tip is set after the context is built so that ConvertExpressBool can quote it as
            // the error source.
            ctx.ErrorTip = parameter.ErrorTip;

            return ConvertExpressBool(ctx, parameter.Condition);
        }

        private static bool ConvertExpressBool(ExpressionContext ctx, BOSExpression express)
        {
            // The caller's tip is saved and the context's tip is cleared before the run; the saved
            // value is used only in the failure message.
            string oldErrorTip = ctx.ErrorTip;
            try
            {
                ctx.ErrorTip = "";
                var ret = CalcExprParser.DefaultEvaluator.Run(express, ctx);

                // A null or non-bool result makes this cast throw, and the catch turns that into a
                // conversion failure.
                return (bool)ret;
            }
            catch (Exception e)
            {
                // The message lines are the original error, then the localized line with the
                // expression text, then the source tip if one was set; the original exception
                // stays as the inner one.
                StringBuilder sb = new StringBuilder();
                sb.AppendLine(e.Message);
                string errMsg = string.Format(ResManager.LoadKDString("条件表达式结果转换失败：{0}", "002022030034639", SubSystemType.BOS), express.ExpressionText);
                sb.AppendLine(errMsg);
                if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(oldErrorTip))
                {
                    string errInfo = string.Format(ResManager.LoadKDString("错误来源：{0}", "002022000007561", SubSystemType.BOS), oldErrorTip);
                    sb.AppendLine(errInfo);
                }
                throw new KDException("????", sb.ToString(), e);
            }
        }
    }
}
