/*
 * A number tagged with a data type string, used as an operand in formula arithmetic. Each operator
 * builds a new element, whether it combines two elements or an element and a decimal on either
 * side. When every element operand has DataType "2", the result has type "2" and the computed
 * value; otherwise the result is "UNDEFINED" with Value 1. A bare decimal carries no type, so only
 * the element operands decide the result. Operands are never modified, and an undefined operand
 * carries through any chain of operations.
 */
namespace IxbeNo.Core.MFG.ENG.Formula
{
    public class CalcElement
    {
        /// <summary>
        /// Starts at 1 in both constructors, the same value an operator gives an undefined result.
        /// </summary>
        private decimal _value;

        /// <summary>
        /// Only the exact string "2" lets an operator compute; any other text, including
        /// "UNDEFINED", makes the result undefined.
        /// </summary>
        private string _dataType;

        public CalcElement()
        {
            _value = 1;
            _dataType = "UNDEFINED";
        }

        /// <summary>
        /// The type is stored as given, with no check; for example, new CalcElement("2") with Value
        /// set to 4 takes part in arithmetic, while new CalcElement("1") does not.
        /// </summary>
        public CalcElement(string type)
        {
            _value = 1;
            _dataType = type;
        }
        public string DataType
        {
            get { return _dataType; }
            set { _dataType = value; }
        }
        public decimal Value
        {
            get { return _value; }
            set { _value = value; }
        }
        public static CalcElement operator +(CalcElement info1, CalcElement info2)
        {
            // Example: 3 of type "2" plus 4 of type "2" gives 7 of type "2"; 3 of type "2" plus 4
            // of type "1" gives UNDEFINED with Value 1, neither operand's value.
            CalcElement rtnValue = new CalcElement("2");
            if (info1.DataType == "UNDEFINED") rtnValue.DataType = "UNDEFINED";
            if (info2.DataType == "UNDEFINED") rtnValue.DataType = "UNDEFINED";
            if (info1.DataType != "2") rtnValue.DataType = "UNDEFINED";
            if (info2.DataType != "2") rtnValue.DataType = "UNDEFINED";

            if (rtnValue.DataType != "UNDEFINED")
            {
                rtnValue.Value = info1.Value + info2.Value;
            }
            else
            {
                rtnValue.Value = 1;
            }

            return rtnValue;
        }

        /// <summary>
        /// Only info's type matters here; for example, 2.5 of type "2" plus 1.5 gives 4.0 of type
        /// "2".
        /// </summary>
        public static CalcElement operator +(CalcElement info, decimal d)
        {
            CalcElement rtnValue = new CalcElement("2");
            if (info.DataType == "UNDEFINED") rtnValue.DataType = "UNDEFINED";
            if (info.DataType != "2") rtnValue.DataType = "UNDEFINED";
            if (rtnValue.DataType != "UNDEFINED")
            {
                rtnValue.Value = info.Value + d;
            }
            else
            {
                rtnValue.Value = 1;
            }
            return rtnValue;
        }

        /// <summary>
        /// Mirror of the previous overload with the decimal on the left; the order of addition does
        /// not change the value.
        /// </summary>
        public static CalcElement operator +(decimal d, CalcElement info)
        {
            CalcElement rtnValue = new CalcElement("2");
            if (info.DataType == "UNDEFINED") rtnValue.DataType = "UNDEFINED";
            if (info.DataType != "2") rtnValue.DataType = "UNDEFINED";
            if (rtnValue.DataType != "UNDEFINED")
            {
                rtnValue.Value = d + info.Value;
            }
            else
            {
                rtnValue.Value = 1;
            }

            return rtnValue;
        }

        /// <summary>
        /// Same type rule as addition; for example, 10 minus 4, both of type "2", gives 6, and if
        /// either is UNDEFINED the result is UNDEFINED with Value 1.
        /// </summary>
        public static CalcElement operator -(CalcElement info1, CalcElement info2)
        {
            CalcElement rtnValue = new CalcElement("2");
            if (info1.DataType == "UNDEFINED") rtnValue.DataType = "UNDEFINED";
            if (info2.DataType == "UNDEFINED") rtnValue.DataType = "UNDEFINED";
            if (info1.DataType != "2") rtnValue.DataType = "UNDEFINED";
            if (info2.DataType != "2") rtnValue.DataType = "UNDEFINED";

            if (rtnValue.DataType != "UNDEFINED")
            {
                rtnValue.Value = info1.Value - info2.Value;
            }
            else
            {
                rtnValue.Value = 1;
            }
            return rtnValue;
        }

        public static CalcElement operator -(CalcElement info, decimal d)
        {
            CalcElement rtnValue = new CalcElement("2");
            if (info.DataType == "UNDEFINED") rtnValue.DataType = "UNDEFINED";
            if (info.DataType != "2") rtnValue.DataType = "UNDEFINED";
            if (rtnValue.DataType != "UNDEFINED")
            {
                rtnValue.Value = info.Value - d;
            }
            else
            {
                rtnValue.Value = 1;
            }
            return rtnValue;
        }

        /// <summary>
        /// Here the decimal is the minuend: 10 minus an element of value 4 gives 6, whereas the
        /// element-minus-decimal overload gives -6 for the same numbers.
        /// </summary>
        public static CalcElement operator -(decimal d, CalcElement info)
        {
            CalcElement rtnValue = new CalcElement("2");

            if (info.DataType == "UNDEFINED") rtnValue.DataType = "UNDEFINED";
            if (info.DataType != "2") rtnValue.DataType = "UNDEFINED";
            if (rtnValue.DataType != "UNDEFINED")
            {
                rtnValue.Value = d - info.Value;
            }
            else
            {
                rtnValue.Value = 1;
            }

            return rtnValue;
        }

        /// <summary>
        /// Example: 3 times 4, both of type "2", gives 12 of type "2"; decimal multiplication
        /// throws OverflowException when the product exceeds the decimal range.
        /// </summary>
        public static CalcElement operator *(CalcElement info1, CalcElement info2)
        {
            CalcElement rtnValue = new CalcElement("2");
            if (info1.DataType == "UNDEFINED") rtnValue.DataType = "UNDEFINED";
            if (info2.DataType == "UNDEFINED") rtnValue.DataType = "UNDEFINED";
            if (info1.DataType != "2") rtnValue.DataType = "UNDEFINED";
            if (info2.DataType != "2") rtnValue.DataType = "UNDEFINED";

            if (rtnValue.DataType != "UNDEFINED")
            {
                rtnValue.Value = info1.Value * info2.Value;
            }
            else
            {
                rtnValue.Value = 1;
            }
            return rtnValue;
        }

        public static CalcElement operator *(CalcElement info, decimal d)
        {
            CalcElement rtnValue = new CalcElement("2");
            if (info.DataType == "UNDEFINED") rtnValue.DataType = "UNDEFINED";
            if (info.DataType != "2") rtnValue.DataType = "UNDEFINED";
            if (rtnValue.DataType != "UNDEFINED")
            {
                rtnValue.Value = info.Value * d;
            }
            else
            {
                rtnValue.Value = 1;
            }
            return rtnValue;
        }

        public static CalcElement operator *(decimal d, CalcElement info)
        {
            CalcElement rtnValue = new CalcElement("2");
            if (info.DataType == "UNDEFINED") rtnValue.DataType = "UNDEFINED";
            if (info.DataType != "2") rtnValue.DataType = "UNDEFINED";
            if (rtnValue.DataType != "UNDEFINED")
            {
                rtnValue.Value = d * info.Value;
            }
            else
            {
                rtnValue.Value = 1;
            }
            return rtnValue;
        }

        /// <summary>
        /// Decimal division throws DivideByZeroException when the divisor's Value is 0, but only
        /// when both types are "2"; an undefined operand skips the division and yields Value 1.
        /// </summary>
        public static CalcElement operator /(CalcElement info1, CalcElement info2)
        {
            CalcElement rtnValue = new CalcElement("2");
            if (info1.DataType == "UNDEFINED") rtnValue.DataType = "UNDEFINED";
            if (info2.DataType == "UNDEFINED") rtnValue.DataType = "UNDEFINED";
            if (info1.DataType != "2") rtnValue.DataType = "UNDEFINED";
            if (info2.DataType != "2") rtnValue.DataType = "UNDEFINED";

            if (rtnValue.DataType != "UNDEFINED")
            {
                rtnValue.Value = info1.Value / info2.Value;
            }
            else
            {
                rtnValue.Value = 1;
            }
            return rtnValue;
        }

        public static CalcElement operator /(CalcElement info, decimal d)
        {
            CalcElement rtnValue = new CalcElement("2");
            if (info.DataType == "UNDEFINED") rtnValue.DataType = "UNDEFINED";
            if (info.DataType != "2") rtnValue.DataType = "UNDEFINED";
            if (rtnValue.DataType != "UNDEFINED")
            {
                rtnValue.Value = info.Value / d;
            }
            else
            {
                rtnValue.Value = 1;
            }

            return rtnValue;
        }

        /// <summary>
        /// Here the element is the divisor: 1 divided by an element of value 4 gives 0.25, and an
        /// element Value of 0 throws DivideByZeroException.
        /// </summary>
        public static CalcElement operator /(decimal d, CalcElement info)
        {
            CalcElement rtnValue = new CalcElement("2");
            if (info.DataType == "UNDEFINED") rtnValue.DataType = "UNDEFINED";
            if (info.DataType != "2") rtnValue.DataType = "UNDEFINED";
            if (rtnValue.DataType != "UNDEFINED")
            {
                rtnValue.Value = d / info.Value;
            }
            else
            {
                rtnValue.Value = 1;
            }

            return rtnValue;
        }
    }
}
