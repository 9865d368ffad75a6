/*
 * Enumerates the fifteen comparison operators a search filter can use, as a class-based enum. Each
 * static instance carries its name, an InnerEnum value, a zero-based ordinal and the operator
 * symbol returned by Cp. The static constructor fills valueList after all instances exist, and
 * values(), ordinal() and valueOf(name) read that shared state.
 */
using System;
using System.Collections.Generic;
using Kingdee.BOS.Util;

namespace Kingdee.BOS.FullTextSearch.Model
{
    /// <summary>
    /// 搜索条件的比较符
    /// </summary>
    public sealed class FilterCP
    {
        /// <summary>
        /// Field initializers create the instances in declaration order, so ordinals run from 0
        /// (Equal) to 14 (Between) and match both the valueList order and the InnerEnum order.
        /// </summary>
        public static readonly FilterCP Equal = new FilterCP("Equal", InnerEnum.Equal, "=");

        public static readonly FilterCP NotEqual = new FilterCP("NotEqual", InnerEnum.NotEqual, "!=");

        public static readonly FilterCP Greater = new FilterCP("Greater", InnerEnum.Greater, ">");

        public static readonly FilterCP Less = new FilterCP("Less", InnerEnum.Less, "<");

        public static readonly FilterCP GreaterOrEqual = new FilterCP("GreaterOrEqual", InnerEnum.GreaterOrEqual, ">=");

        public static readonly FilterCP lessOrEqual = new FilterCP("lessOrEqual", InnerEnum.lessOrEqual, "<=");

        public static readonly FilterCP NotLike = new FilterCP("NotLike", InnerEnum.NotLike, "not like");

        public static readonly FilterCP Like = new FilterCP("Like", InnerEnum.Like, "like");

        public static readonly FilterCP LeftLike = new FilterCP("LeftLike", InnerEnum.LeftLike, "leftlike");

        public static readonly FilterCP RightLike = new FilterCP("RightLike", InnerEnum.RightLike, "rightlike");

        public static readonly FilterCP IsNull = new FilterCP("IsNull", InnerEnum.IsNull, "is null");

        public static readonly FilterCP IsNotNull = new FilterCP("IsNotNull", InnerEnum.IsNotNull, "is not null");

        public static readonly FilterCP In = new FilterCP("In", InnerEnum.In, "in");


        public static readonly FilterCP NotIn = new FilterCP("NotIn", InnerEnum.NotIn, "not in");


        public static readonly FilterCP Between = new FilterCP("Between", InnerEnum.Between, "between");

        /// <summary>
        /// Initialized before the static constructor runs, so the Add calls below always find a
        /// list.
        /// </summary>
        private static readonly IList<FilterCP> valueList = new List<FilterCP>();

        /// <summary>
        /// Adds instances in declaration order; reordering these calls would make
        /// values()[i].ordinal() differ from i.
        /// </summary>
        static FilterCP()
        {
            valueList.Add(Equal);
            valueList.Add(NotEqual);
            valueList.Add(Greater);
            valueList.Add(Less);
            valueList.Add(GreaterOrEqual);
            valueList.Add(lessOrEqual);
            valueList.Add(NotLike);
            valueList.Add(Like);
            valueList.Add(LeftLike);
            valueList.Add(RightLike);
            valueList.Add(IsNull);
            valueList.Add(IsNotNull);
            valueList.Add(In);
            valueList.Add(NotIn);
            valueList.Add(Between);
        }

        public readonly InnerEnum innerEnumValue;
        private readonly string nameValue;
        private readonly int ordinalValue;
        /// <summary>
        /// Still at its default 0 when the first instance is built; each constructor call takes the
        /// current value and then increments it.
        /// </summary>
        private static int nextOrdinal = 0;


        /**
         * 比较符号
         */
        private string cp;

        private FilterCP(string name, InnerEnum innerEnum, string cp)
        {
            this.cp = cp;
            nameValue = name;
            ordinalValue = nextOrdinal++;
            innerEnumValue = innerEnum;
        }

        public string Cp
        {
            get
            {
                return cp;
            }
        }

        /// <summary>
        /// Returns the shared list itself, not a copy.
        /// </summary>
        public static IList<FilterCP> values()
        {
            return valueList;
        }

        public enum InnerEnum
        {
            Equal,
            NotEqual,
            Greater,
            Less,
            GreaterOrEqual,
            lessOrEqual,
            NotLike,
            Like,
            LeftLike,
            RightLike,
            IsNull,
            IsNotNull,
            In,
            NotIn,
            Between
        }

        public int ordinal()
        {
            return ordinalValue;
        }

        /// <summary>
        /// Returns the name, not the symbol: Like.ToString() is "Like" while Like.Cp is "like".
        /// </summary>
        public override string ToString()
        {
            return nameValue;
        }

        /// <summary>
        /// Compares names exactly and case-sensitively: valueOf("lessOrEqual") returns lessOrEqual,
        /// while valueOf("LessOrEqual") throws ArgumentException with the name as its message.
        /// </summary>
        public static FilterCP valueOf(string name)
        {
            foreach (FilterCP enumInstance in FilterCP.valueList)
            {
                if (enumInstance.nameValue == name)
                {
                    return enumInstance;
                }
            }
            throw new System.ArgumentException(name);
        }
    }
}
