/*
 * Settings object naming which expression kinds, which unary and binary operator types, and which
 * function names are allowed or disallowed. The class only stores these choices and checks nothing
 * itself. Every kind flag starts true and every list starts empty, so a fresh instance switches
 * nothing off. For unary types, binary types and function names there is both an allow list and a
 * disallow list.
 */
using System.Collections.Generic;

namespace Kingdee.BOS.SyveDor.Expressions
{
    public class ExpressionValidateParameter
    {
        public bool AllowValueExpression
        {
            get
            {
                return this._allowValueExpression;
            }
            set
            {
                this._allowValueExpression = value;
            }
        }

        public bool AllowReferenceExpression
        {
            get
            {
                return this._allowReferenceExpression;
            }
            set
            {
                this._allowReferenceExpression = value;
            }
        }

        public bool AllowReferenceRangeExpression
        {
            get
            {
                return this._allowReferenceRangeExpression;
            }
            set
            {
                this._allowReferenceRangeExpression = value;
            }
        }

        public bool AllowParameterExpression
        {
            get
            {
                return this._allowParameterExpression;
            }
            set
            {
                this._allowParameterExpression = value;
            }
        }

        public bool AllowUnaryExpression
        {
            get
            {
                return this._allowUnaryExpression;
            }
            set
            {
                this._allowUnaryExpression = value;
            }
        }

        public bool AllowBinaryExpression
        {
            get
            {
                return this._allowBinaryExpression;
            }
            set
            {
                this._allowBinaryExpression = value;
            }
        }

        public bool AllowFunctionExpression
        {
            get
            {
                return this._allowFunctionExpression;
            }
            set
            {
                this._allowFunctionExpression = value;
            }
        }


        /// <summary>
        /// The lists are public fields created per instance, so callers fill them directly and two
        /// instances never share a list.
        /// </summary>
        public List<UnaryExpressionType> AllowUnaryExpressionTypes= new List<UnaryExpressionType>();

        public List<UnaryExpressionType> UnallowUnaryExpressionTypes = new List<UnaryExpressionType>();

        public List<BinaryExpressionType> AllowBinaryExpressionTypes = new List<BinaryExpressionType>();

        public List<BinaryExpressionType> UnallowBinaryExpressionTypes = new List<BinaryExpressionType>();

        /// <summary>
        /// Function names are kept as plain strings; nothing here trims them or fixes their case.
        /// </summary>
        public List<string> AllowFunctionExpressionNames = new List<string>();

        public List<string> UnallowFunctionExpressionNames = new List<string>();

        /// <summary>
        /// Every kind flag starts true; a caller narrows what is accepted by setting the unwanted
        /// kinds to false.
        /// </summary>
        private bool _allowValueExpression = true;

        private bool _allowReferenceExpression = true;

        private bool _allowReferenceRangeExpression = true;

        private bool _allowParameterExpression = true;

        private bool _allowUnaryExpression = true;

        private bool _allowBinaryExpression = true;

        private bool _allowFunctionExpression = true;
    }
}
