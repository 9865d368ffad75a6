/*
 * Implements the binary operators for a left operand holding a string, first trying to read both
 * sides as numbers. When left.isNumeric and right.isNumeric both succeed, the operation is redone
 * on the Variants passed to them, so numeric text acts as its number. Otherwise add joins the
 * texts and subtract deletes text, while every other operator reports ExprErr.BadValue.
 */
using System;
using Kingdee.BOS.Resource;

namespace Kingdee.BOS.NotePrinting.Ctrl.ExtCommon.Variant
{
    public class VarString : VarBase
    {
        public override void @add(Variant left, Variant right, Variant result)
        {
            // The && means right is tested only when left passed, so rightNumber stays as
            // constructed whenever left is not numeric.
            Variant leftNumber = new Variant();
            Variant rightNumber = new Variant();
            if (left.isNumeric(leftNumber) && right.isNumeric(rightNumber))
            {
                // setVariant takes the Variant that the numeric add returns, so the result's type
                // follows the numeric type isNumeric produced rather than code 11.
                result.setVariant(leftNumber.@add(rightNumber));
            }
            else
            {
                // The join uses right's raw value when right has code 11, which is cast to string,
                // and its toString() form otherwise. For example, "10" joined with the non-numeric
                // "x" gives "10x".
                if (right.getVt() == 11)
                    result.setObject((object)((string)left.getValue() + (string)right.getValue()), 11);
                else
                    result.setObject((object)((string)left.getValue() + right.toString()), 11);
            }
        }

        public override void @and(Variant left, Variant right, Variant result)
        {
            // And works only on numeric text: "3" and "5" use the numeric and of the Variants
            // passed to isNumeric, while "3" and "x" report BadValue. Or, xor, divide, mod and
            // multiply follow the same pattern.
            Variant leftNumber = new Variant();
            Variant rightNumber = new Variant();
            if (left.isNumeric(leftNumber) && right.isNumeric(rightNumber))
                result.setVariant(leftNumber.@and(rightNumber));
            else
                ExprErr.goError(ExprErr.BadValue, ResManager.LoadKDString("不支持该数据类型运算", "002024030006277", SubSystemType.BOS, new object[0]));
        }

        public override void divide(Variant left, Variant right, Variant result)
        {
            Variant leftNumber = new Variant();
            Variant rightNumber = new Variant();
            // Divide does no zero test of its own; it relies on the numeric divide of the
            // converted Variants.
            if (left.isNumeric(leftNumber) && right.isNumeric(rightNumber))
                result.setVariant(leftNumber.divide(rightNumber));
            else
                ExprErr.goError(ExprErr.BadValue, ResManager.LoadKDString("不支持该数据类型运算", "002024030006277", SubSystemType.BOS, new object[0]));
        }

        public override void mod(Variant left, Variant right, Variant result)
        {
            Variant leftNumber = new Variant();
            Variant rightNumber = new Variant();
            if (left.isNumeric(leftNumber) && right.isNumeric(rightNumber))
                result.setVariant(leftNumber.mod(rightNumber));
            else
                ExprErr.goError(ExprErr.BadValue, ResManager.LoadKDString("不支持该数据类型运算", "002024030006277", SubSystemType.BOS, new object[0]));
        }

        public override void multiply(Variant left, Variant right, Variant result)
        {
            Variant leftNumber = new Variant();
            Variant rightNumber = new Variant();
            if (left.isNumeric(leftNumber) && right.isNumeric(rightNumber))
                result.setVariant(leftNumber.multiply(rightNumber));
            else
                ExprErr.goError(ExprErr.BadValue, ResManager.LoadKDString("不支持该数据类型运算", "002024030006277", SubSystemType.BOS, new object[0]));
        }

        public override void @or(Variant left, Variant right, Variant result)
        {
            Variant leftNumber = new Variant();
            Variant rightNumber = new Variant();
            if (left.isNumeric(leftNumber) && right.isNumeric(rightNumber))
                result.setVariant(leftNumber.@or(rightNumber));
            else
                ExprErr.goError(ExprErr.BadValue, ResManager.LoadKDString("不支持该数据类型运算", "002024030006277", SubSystemType.BOS, new object[0]));
        }

        public override void subtract(Variant left, Variant right, Variant result)
        {
            Variant leftNumber = new Variant();
            Variant rightNumber = new Variant();
            if (left.isNumeric(leftNumber) && right.isNumeric(rightNumber))
            {
                result.setVariant(leftNumber.subtract(rightNumber));
            }
            else
            {
                // Subtract removes every occurrence of right's text from left, so "a-b-a" minus
                // "a" gives "-b-". An empty right string makes String.Replace throw
                // ArgumentException.
                if (right.getVt() == 11)
                    result.setObject((object)((string)left.getValue()).Replace((string)right.getValue(), ""), 11);
                else
                    result.setObject((object)((string)left.getValue()).Replace(right.toString(), ""), 11);
            }
        }

        public override void xor(Variant left, Variant right, Variant result)
        {
            Variant leftNumber = new Variant();
            Variant rightNumber = new Variant();
            if (left.isNumeric(leftNumber) && right.isNumeric(rightNumber))
                result.setVariant(leftNumber.xor(rightNumber));
            else
                ExprErr.goError(ExprErr.BadValue, ResManager.LoadKDString("不支持该数据类型运算", "002024030006277", SubSystemType.BOS, new object[0]));
        }
    }
}
