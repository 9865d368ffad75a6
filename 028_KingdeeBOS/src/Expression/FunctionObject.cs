/*
 * Implements the calculator's built-in functions as FunctionObject subclasses whose Execute reads
 * arguments straight from the Calc passed in. Single arguments come one at a time through
 * Expression(); for two-argument functions the current token must be a comma, and Lex() steps past
 * it before the second Expression(). SetWorkdays instead takes a whole list through
 * GetArguments(). Types are checked only after every argument has been parsed, and results come
 * back as new Variants, with numeric ones tagged ValueType.Num. The work-day functions share state
 * inside calc: SetWorkdays and SetExceptionDaywork pass settings to it, and Workdays asks it about
 * each day through IsDayWork.
 */
using System;
using System.Collections;

namespace Kingdee.BOS.Expression 
{
    [Serializable]
    class FunctionObject
    {
        /// <summary>
        /// The base version reads no arguments and returns null; every function below overrides it.
        /// </summary>
        public virtual Variant Execute(Calc calc)
        {
            return null;
        }
    }

    [Serializable]
    class FuncRound:FunctionObject
    {
        public override Variant Execute(Calc calc)
        {
            Variant v1 = calc.Expression();
            if(v1.vt!=ValueType.Num)
            {
                throw (new Exception("Round function has a error argument type"));
            }
            Variant v = new Variant();
            v.vt=ValueType.Num;
            // Adding 0.5 and then flooring rounds halves upward rather than away from zero: 2.5
            // gives 3 and -2.5 gives -2.
            v.Num=Math.Floor(v1.Num+0.5m);
            return v;
        }
    }

    [Serializable]
    class FuncFix:FunctionObject
    {
        public override Variant Execute(Calc calc)
        {
            Variant v1 = calc.Expression();
            if(v1.vt!=ValueType.Num)
            {
                throw (new Exception("Fix function has a error argument type"));
            }
            Variant v = new Variant();
            v.vt=ValueType.Num;
            // This floors rather than truncates, so negative values move down: 1.7 gives 1 and
            // -1.7 gives -2.
            v.Num=Math.Floor(v1.Num);
            return v;
        }
    }

    [Serializable]
    class FuncRoundx:FunctionObject
    {
        public override Variant Execute(Calc calc)
        {
            Variant v1 = calc.Expression();
            //this function need 2 arguments
            if(calc.CurrentToken!=Tokens.Comma)
            {
                throw (new Exception("Roundx function has only 1 argument"));
            }
            calc.Lex();
            Variant v2 = calc.Expression();

            if(v1.vt!=ValueType.Num || v2.vt!=ValueType.Num)
            {
                throw (new Exception("Roundx function has error argument type"));
            }
            Variant v = new Variant();
            v.vt=ValueType.Num;
            // The scale factor is 10 raised to the second argument, computed in double and
            // converted to decimal; a negative count gives 0.1, 0.01 and so on, which rounds to
            // tens or hundreds.
            decimal i=System.Convert.ToDecimal(Math.Pow(10,(double)v2.Num));
            v1.Num*=i;
            // Worked example: 3.14159 with 2 scales to 314.159, plus 0.5 floors to 314, and
            // dividing by 100 gives 3.14.
            v.Num=Math.Floor(v1.Num+0.5m);
            v.Num/=i;
            return v;
        }
    }

    [Serializable]
    class FuncFixx:FunctionObject
    {
        public override Variant Execute(Calc calc)
        {
            Variant v1 = calc.Expression();
            //this function need 2 arguments
            if(calc.CurrentToken!=Tokens.Comma)
            {
                throw (new Exception("Fixx function has only 1 argument"));
            }
            calc.Lex();
            Variant v2 = calc.Expression();

            if(v1.vt!=ValueType.Num || v2.vt!=ValueType.Num)
            {
                throw (new Exception("Fixx function has error argument type"));
            }
            Variant v = new Variant();
            v.vt=ValueType.Num;
            decimal i=System.Convert.ToDecimal(Math.Pow(10,(double)v2.Num));
            v1.Num*=i;
            // This uses the same scaling as Roundx but floors instead: 3.149 with 2 gives 3.14,
            // while -3.141 with 2 scales to -314.1, floors to -315 and gives -3.15.
            v.Num=Math.Floor(v1.Num);
            v.Num/=i;
            return v;
        }
    }

    //返回相距天数
    [Serializable]
    class FuncDays:FunctionObject
    {
        public override Variant Execute(Calc calc)
        {
            Variant v1 = calc.Expression();
            if(calc.CurrentToken!=Tokens.Comma)
            {
                throw (new Exception("Days function has only 1 argument"));
            }
            calc.Lex();
            Variant v2 = calc.Expression();

            if(v1.vt!=ValueType.Date || v2.vt!=ValueType.Date)
            {
                throw (new Exception("Days function has error argument type"));
            }
            // The span runs from the first date to the second, so a later first date gives a
            // negative count and any time-of-day difference leaves a fraction; the same day gives
            // 1 and two consecutive days give 2.
            TimeSpan span=v2.Datetime-v1.Datetime;
            Variant v = new Variant();
            v.vt=ValueType.Num;
            //这里+1是为了使能包含
            v.Num=(decimal)span.TotalDays+1;
            return v;
        }
    }

    //返回工作日
    [Serializable]
    class FuncWorkdays:FunctionObject
    {
        public override Variant Execute(Calc calc)
        {
            Variant v1 = calc.Expression();
            if(calc.CurrentToken!=Tokens.Comma)
            {
                throw (new Exception("Workdays function has only 1 argument"));
            }
            calc.Lex();
            Variant v2 = calc.Expression();

            if(v1.vt!=ValueType.Date || v2.vt!=ValueType.Date)
            {
                throw (new Exception("Workdays function has error argument type"));
            }
            // The loop steps one day at a time from the first date while it is not past the
            // second, so both ends count and a reversed range gives 0. The first date's time of
            // day is carried through every step.
            TimeSpan step=new TimeSpan(1,0,0,0);
            Variant v = new Variant();
            v.vt=ValueType.Num;
            int res=0;
            DateTime t=v1.Datetime;
            while(t<=v2.Datetime)
            {
                // Whether a day counts is decided entirely by calc.IsDayWork.
                if(calc.IsDayWork(t))
                    res++;
                t+=step;
            }
            v.Num=res;
            return v;
        }
    }

    //返回年份
    [Serializable]
    class FuncGetYear:FunctionObject
    {
        public override Variant Execute(Calc calc)
        {
            Variant v1 = calc.Expression();
            if(v1.vt!=ValueType.Date)
            {
                throw (new Exception("GetYear function has error argument type"));
            }

            Variant v = new Variant();
            v.vt=ValueType.Num;
            // Year, month and day are read directly from the DateTime; a non-date argument throws
            // instead of being converted.
            v.Num=v1.Datetime.Year;
            return v;
        }
    }

    //返回月份
    [Serializable]
    class FuncGetMonth:FunctionObject
    {
        public override Variant Execute(Calc calc)
        {
            Variant v1 = calc.Expression();
            if(v1.vt!=ValueType.Date)
            {
                throw (new Exception("GetMonth Function has error argument type"));
            }

            Variant v = new Variant();
            v.vt=ValueType.Num;
            v.Num=v1.Datetime.Month;
            return v;
        }
    }

    //返回日期
    [Serializable]
    class FuncGetDay:FunctionObject
    {
        public override Variant Execute(Calc calc)
        {
            Variant v1 = calc.Expression();
            if(v1.vt!=ValueType.Date)
            {
                throw (new Exception("GetDay Function has error argument type"));
            }

            Variant v = new Variant();
            v.vt=ValueType.Num;
            v.Num=v1.Datetime.Day;
            return v;
        }
    }

    //设置工作日
    [Serializable]
    class FuncSetWorkdays:FunctionObject
    {
        public override Variant Execute(Calc calc)
        {
            // Unlike the other functions, this one gathers its whole argument list at once; zero
            // to seven numeric day indexes are accepted.
            ArrayList al=calc.GetArguments();
            if(al.Count>7)
                throw new Exception("SetWorkdays function has more than 7 arguments");
            // Every day starts as non-working, so only the listed indexes become working days, and
            // a call with no arguments marks the whole week non-working.
            bool[] p=new bool[7];
            for(int i=0;i<7;i++)
            {
                p[i]=false;
            }
            for(int i=0;i<al.Count;i++)
            {
                Variant v=(Variant)al[i];
                if(v.vt!=ValueType.Num)
                    throw new Exception("SetWorkdays function has a error argument type");
                if(v.Num<0||v.Num>=7)
                    throw new Exception("SetWorkdays function has a error argument value");
                // The range check lets fractions such as 6.5 through, and the cast truncates them,
                // so 6.5 marks index 6; a repeated index just sets the same flag again.
                p[(int)v.Num]=true;
            }
            calc.SetWorkdays(p);
            // The call is made for its effect on calc, so it returns an empty Variant.
            return new Variant();
        }
    }

    //设置例外情况
    [Serializable]
    class FuncSetExceptionDaywork:FunctionObject
    {
        public override Variant Execute(Calc calc)
        {
            Variant v1 = calc.Expression();
            if(calc.CurrentToken!=Tokens.Comma)
            {
                throw (new Exception("SetExceptionDaywork function has only 1 argument"));
            }
            calc.Lex();
            Variant v2 = calc.Expression();
            //这个bool值允许是NUM类型，即true和false
            bool d=v2.ToBool();
            // The first argument's Datetime is handed to calc together with the flag, recording an
            // exception for that single date.
            calc.SetExceptionDaywork(v1.Datetime,d);
            return new Variant();
        }
    }

    [Serializable]
    class FuncIsNothing:FunctionObject
    {
        public override Variant Execute(Calc calc)
        {
            Variant v=calc.Expression();
            // A value counts as nothing when it has no type, is numeric zero, is the minimum date,
            // or is a null string; any other value, including types not tested here, yields 1.
            bool d=false;
            if(v.vt==ValueType.None)
            {
                d=true;
            }
            if(v.vt==ValueType.Num && v.Num==0)
            {
                d=true;
            }
            // This test applies only to date values.
            if(v.vt==ValueType.Date && v.Datetime==DateTime.MinValue)
            {
                d=true;
            }
            if(v.vt==ValueType.Str && v.Str==null)
            {
                d=true;
            }
            // Nothing is reported as 0 and something as 1, so callers test for zero to detect an
            // empty value.
            if(d)
                return new Variant(){vt=ValueType.Num,Num=0};
            return new Variant(){vt=ValueType.Num,Num=1};
        }
    }

    //IsNothing对应的非函数
    [Serializable]
    class FuncNotIsNothing:FuncIsNothing
    {
        public override Variant Execute(Calc calc)
        {
            // This reuses the base test and flips its 0/1 result, so an empty value gives 1 here
            // and anything else gives 0.
            Variant v=base.Execute(calc);
            if(v.Num==0)
            {
                v.Num=1;
            }
            else
            {
                v.Num=0;
            }
            return v;
        }
    }
}
