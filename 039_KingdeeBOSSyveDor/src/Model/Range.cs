/*
 * A Range is a sorted set of cell blocks applied across one or more sheets of a workbook. Insert
 * and Delete wrap the range in an InsDelActionEdit, whose run visits each sheet from last to
 * first, applies the block edit, recalculates the workbook's dependencies and reports success as a
 * bool. The static MakeFactor family turns a row of sample values into TrendFactor objects for
 * filling. It splits the samples into runs of like values, then gives each run a least-squares
 * trend, a constant date or serial step, or a plain copy. ToString renders the range as
 * sheet-qualified A1 references.
 */
using System;
using Kingdee.BOS.SyveDor.Util;
using System.Text;
using System.Collections;
namespace Kingdee.BOS.SyveDor.Model
{
    public class Range : SortedCellBlockArray
    {
        #region Changed states for event

        /// <summary>
        /// Each change kind is a distinct bit, so several can be combined with OR and tested with
        /// TouchFlag.
        /// </summary>
        public const long Changed_Style = 0x0001;
        public const long Changed_Content = 0x0002;
        public const long Changed_Insert = 0x0004;
        public const long Changed_Delete = 0x0008;
        public const long Changed_Resize = 0x0010;
        public const long Changed_Merge = 0x0020;

        #endregion

        #region Common utility functions

        /// <summary>
        /// Workbook whose dependency graph run recalculates after an edit.
        /// </summary>
        protected GARTEDORWorkBook _book;
        /// <summary>
        /// Sheets that every block of the range applies to; the sheets constructor keeps the
        /// caller's array reference rather than copying it.
        /// </summary>
        protected SortedSheetArray _sheets;

        /// <summary>
        /// Base for edits run over every sheet of a range. A subclass supplies action for one
        /// sheet; run drives the loop, the optional invalidation and the recalculation.
        /// </summary>
        abstract public class ActionEdit
        {
            /// <summary>
            /// Maps each sheet to its State array; run looks it up into _states before calling
            /// action for that sheet.
            /// </summary>
            private Hashtable _sheetState;
            protected State[] _states;
            private long _changedState;
            private bool _succeed;
            protected Range _range;

            /// <summary>
            /// Returns whether the sheet changed enough to need invalidation. run always passes
            /// obverse true and withUndo false.
            /// </summary>
            protected abstract bool action(KDSheet sheet, bool obverse, bool withUndo);

            protected ActionEdit(Range range, long changedState)
            {
                this._sheetState = new Hashtable();
                this._changedState = changedState;
                this._range = range;
            }

            public bool run()
            {
                // Any exception ends the run with _succeed still false, so the caller sees only a
                // false return. Sheets edited before the exception keep their changes.
                try
                {
                    this._succeed = false;
                    preAction(true);
                    bool invalidate = false;
                    for (int i = this._range._sheets.Size - 1; i >= 0; i--)
                    {
                        KDSheet sheet = this._range._sheets.getSheet(i);
                        this._states = (State[])this._sheetState[sheet];
                        // OR-accumulates, so one changed sheet is enough to trigger invalidation.
                        invalidate |= this.action(sheet, true, false);
                    }
                    if (invalidate)
                    {
                        this.invalidate(this._changedState);
                    }
                    // Recalculation happens once, after every sheet is edited, so formulas see all
                    // of the edits together.
                    this._range._book.Deps.Calc();
                    this._succeed = true;
                }
                catch (Exception)
                {
                }
                return this._succeed;
            }

            public bool isSucceed()
            {
                return this._succeed;
            }

            public void clearState()
            {
                this._states.Initialize();
            }

            /// <summary>
            /// The default returns null; subclasses return the area affected by the block at index.
            /// </summary>
            protected virtual CellBlock getInvalidateBlock(int index)
            {
                return null;
            }

            private void invalidate(long changedState)
            {
            }

            protected void preAction(bool obverse)
            {
            }
        }
        #endregion

        #region Range.InsDelActionEdit class

        internal class InsDelActionEdit : ActionEdit
        {
            private bool _bInsert;
            private bool _yDir;

            /// <summary>
            /// The changed-state bit is Changed_Insert for an insert and Changed_Delete for a
            /// delete.
            /// </summary>
            internal InsDelActionEdit(Range range, bool bInsert, bool yDir) : base(range, bInsert ? Changed_Insert : Changed_Delete)
            {
                this._bInsert = bInsert;
                this._yDir = yDir;
            }

            protected override bool action(KDSheet sheet, bool obverse, bool withUndo)
            {
                bool ret = false;
                KDSheet.CellBlockEdit edit = sheet.GetNewBlockEdit();
                if (obverse)
                {
                    // Applies the sheet's block edit to each block in reverse order, reusing one
                    // CellBlockEdit and re-aiming it with SetRowCol.
                    for (int i = this._range.Size - 1; i >= 0; i--)
                    {
                        edit.SetRowCol(this._range.GetBlock(i));
                        if (this._bInsert)
                        {
                            edit.insert(this._yDir);
                        }
                        else
                        {
                            edit.delete(this._yDir);
                        }
                    }
                    // The result is true only in the forward direction, so run invalidates after
                    // every insert or delete.
                    ret = true;
                }
                return ret;
            }
            /// <summary>
            /// An insert or delete shifts everything after the block, so the area reaches the sheet
            /// end. For example, a row edit at B3:C4 yields rows 3 to ROW_MAX in columns B-C. The
            /// returned object is the shared static _invalidRect and is overwritten by the next
            /// call.
            /// </summary>
            protected override CellBlock getInvalidateBlock(int index)
            {
                Range._invalidRect.Copy(this._range.GetBlock(index));
                if (this._yDir)
                {
                    Range._invalidRect.Row2 = KDSheet.ROW_MAX;
                }
                else
                {
                    Range._invalidRect.Col2 = KDSheet.COL_MAX;
                }
                return Range._invalidRect;
            }
        }
        #endregion

        #region Range Constructors
        public Range(GARTEDORWorkBook book, KDSheet sheet, CellBlock block)
            : this(book, sheet)
        {
            // The single-sheet constructors build a new one-sheet SortedSheetArray before the
            // blocks are added.
            insert(block);
        }

        public Range(GARTEDORWorkBook book, KDSheet sheet, SortedCellBlockArray sa)
            : this(book, sheet)
        {
            addAll(sa);
        }

        public Range(GARTEDORWorkBook book, SortedSheetArray sheets, SortedCellBlockArray sa)
            : this(book, sheets)
        {
            addAll(sa);
        }

        /// <summary>
        /// The copy shares the source's sheet array and adds the source's blocks into the new
        /// range.
        /// </summary>
        protected Range(Range rg)
            : this(rg._book, rg._sheets, rg)
        {
        }

        private Range(GARTEDORWorkBook book, SortedSheetArray sheets)
        {
            _book = book;
            _sheets = sheets;
        }

        private Range(GARTEDORWorkBook book, KDSheet sheet)
        {
            _book = book;
            _sheets = new SortedSheetArray();
            _sheets.Insert(sheet);
        }
        #endregion

        #region Common static utils

        /// <summary>
        /// Shared scratch block reused by getInvalidateBlock, so its contents are valid only until
        /// the next call.
        /// </summary>
        protected static CellBlock _invalidRect = CellBlock.GetNewCellBlock(0, 0);

        /// <summary>
        /// Returns whether a Range object touched the specified change.
        /// </summary>
        /// <param name="flags">The computing state of Changed_Style or Changed_Content</param>
        /// <param name="flag">The queried state of Changed_Style or Changed_Content</param>
        /// <returns>Whether the flags contains the flag</returns>
        static public bool TouchFlag(long flags, long flag)
        {
            // Flags 0x0005 (style plus insert) tested for Changed_Insert (0x0004) gives true;
            // tested for Changed_Content (0x0002) it gives false.
            return (flags & flag) != 0;
        }

        /// <summary>
        /// Replaces aFactor's Variant entries in place with TrendFactor objects and leaves null
        /// entries as null. When resultType is given, it collects the factor types that were
        /// produced.
        /// </summary>
        static public void MakeFactor(object[] aFactor, FillType ft, FillType resultType)
        {
            int i, n, from = -1, to = -1;
            object type, serialType = FillType.COPY;
            // numberType and dateType are made once per call, so every number in this call maps to
            // the same object and the reference comparison below groups them.
            FillType numberType = new FillType(14);
            FillType dateType = new FillType(242);
            for (i = 0; i < aFactor.Length; i++)
            {
                Variant o = (Variant)aFactor[i];
                if (o == null)
                {
                    // A blank extends the current run's end, so blanks between like values stay
                    // inside one run. A blank before any value is overwritten once a value starts
                    // a run.
                    to = i;
                }
                else
                {
                    if (o.IsNumber())
                    {
                        type = numberType;
                    }
                    else if (o.IsDate())
                    {
                        type = dateType;
                    }
                    else
                    {
                        UDFSerials.UDFSerial serial = UDFSerials.GetSerial(o.ToString());
                        if (serial != null)
                        {
                            type = serial;
                        }
                        else
                        {
                            type = FillType.COPY;
                        }
                    }
                    if (from < 0)
                    {
                        serialType = type;
                        from = i;
                        to = i;
                    }
                    else if (serialType == type)
                    {
                        to = i;
                    }
                    else
                    {
                        MakeFactor(aFactor, ft, from, to, serialType, resultType);
                        serialType = type;
                        from = i;
                        to = i;
                    }
                }
            }
            // Flushes the last run, whose end may include trailing blanks.
            if (from >= 0)
            {
                MakeFactor(aFactor, ft, from, to, serialType, resultType);
            }
            if (resultType != null)
            {
                for (n = 0; n < aFactor.Length; n++)
                {
                    TrendFactor tf = aFactor[n] as TrendFactor;
                    if (tf != null)
                    {
                        resultType.SetFlag(tf.Type, true);
                    }
                }
            }
        }
        /// <summary>
        /// Chooses how one run [from, to] becomes factors from the fill type and the run's value
        /// kind. Any combination not matched below falls through to a plain copy.
        /// </summary>
        static private void MakeFactor(object[] aFactor, FillType ft, int from, int to, Object serialType, FillType resultType)
        {
            try
            {
                if (ft.TouchFlag(FillType.ANYTHING_ANYDIR))
                {
                    if (serialType is UDFSerials.UDFSerial)
                    {
                        MakeSerialFactor(aFactor, from, to, ft, resultType);
                        return;
                    }
                    if (serialType is FillType)
                    {
                        FillType serialFillType = (FillType)serialType;
                        if (serialFillType.TouchFlag(FillType.NUMBER))
                        {
                            MakeTrendFactor(aFactor, from, to, true, ft, resultType);
                            return;
                        }
                        if (serialFillType.TouchFlag(FillType.DATE))
                        {
                            MakeDateFactor(aFactor, from, to, ft, resultType);
                            return;
                        }
                    }
                }
                else if (ft == FillType.GROWTHTREND)
                {
                    if (serialType is FillType && ((FillType)serialType).TouchFlag(FillType.NUMBER))
                    {
                        MakeTrendFactor(aFactor, from, to, true, ft, resultType);
                        return;
                    }
                }
                else if (ft == FillType.LINEARTREND)
                {
                    // For a linear-trend fill, only runs whose type carries the MONEY flag are
                    // fitted; they use the log-based fit, because growthTrend is false.
                    if (serialType is FillType && ((FillType)serialType).TouchFlag(FillType.MONEY))
                    {
                        MakeTrendFactor(aFactor, from, to, false, ft, resultType);
                        return;
                    }

                }
                else
                {
                    if (ft.TouchFlag(208))
                    {
                        MakeDateFactor(aFactor, from, to, ft, resultType);
                        return;
                    }
                    if (ft == FillType.FORMAT)
                    {
                        MakeFormatFactor(aFactor, from, to);
                        return;
                    }
                }
                MakeCopyFactor(aFactor, from, to);
            }
            catch (SyntaxErrorException)
            {
                // A SyntaxErrorException is only written to the console, and MakeFactor carries on
                // with the next run.
                Console.WriteLine("CellBlockEdit.MakeFactor()");
            }
        }
        /// <summary>
        /// Finds each value's index within its serial and requires one constant step between
        /// consecutive values. For example, indices 1, 3, 5 give step 2. Indices 1, 3, 4 turn the
        /// run into a copy.
        /// </summary>
        static private void MakeSerialFactor(object[] aFactor, int from, int to, FillType ft, FillType resultType)
        {
            UDFSerials.UDFSerial serial = UDFSerials.GetSerial(aFactor[from].ToString());
            int step = 0, prevSerialIndex = -1;
            for (int i = from; i <= to; i++)
            {
                Variant v = (Variant)aFactor[i];
                if (v != null)
                {
                    int serialIndex = UDFSerials.GetSerialIndex(serial, v.ToString());
                    if (prevSerialIndex >= 0)
                    {
                        int curStep = serialIndex - prevSerialIndex;
                        // A zero difference leaves step unset, so the next difference fixes it
                        // instead.
                        if (step == 0)
                        {
                            step = curStep;
                        }
                        else if (step != curStep)
                        {
                            FillFactor(aFactor, from, to, null, null, TrendFactor.TYPE_CPOY);
                            return;
                        }
                    }
                    prevSerialIndex = serialIndex;
                }
            }
            // All-equal values, or a single value, step by 1.
            if (step == 0)
            {
                step = 1;
            }
            // The week-date factor type is used only for a weekday fill over a week serial; every
            // other serial uses the general type.
            int newType = (ft == FillType.WEEKDAYS && serial.isWeek()) ? TrendFactor.TYPE_WEEKDATE : TrendFactor.TYPE_GENERAL;
            FillFactor(aFactor, from, to, (Variant)aFactor[from], new Variant(step, Variant.LT_LONG), newType);
            if (resultType != null && serial.isWeek())
            {
                resultType.AddFlag(FillType.Weekdays);
            }
        }
        /// <summary>
        /// Requires a constant difference between consecutive dates and uses it as the step.
        /// Unequal differences make the run a copy. A single date steps by
        /// TrendFactor.DAY_MILLISECOND.
        /// </summary>
        static private void MakeDateFactor(object[] aFactor, int from, int to, FillType ft, FillType resultType)
        {
            Variant initial = null;
            Variant prev = null;
            for (int i = from; i <= to; i++)
            {
                object o = aFactor[i];
                if (o != null)
                {
                    Variant cur = (Variant)o;
                    if (prev != null)
                    {
                        if (initial == null)
                        {
                            initial = new Variant();
                            cur.Subtract(prev, initial);
                        }
                        else
                        {
                            Variant curOffset = new Variant();
                            cur.Subtract(prev, curOffset);
                            if (!initial.Equals(curOffset))
                            {
                                FillFactor(aFactor, from, to, null, null, TrendFactor.TYPE_CPOY);
                                return;
                            }
                        }
                    }
                    prev = cur;
                }
            }
            if (initial == null)
            {
                initial = new Variant(TrendFactor.DAY_MILLISECOND);
            }
            // When several flags are set, the order of the tests decides: Weekdays, then Months,
            // then Years; with none of them, the step is in days.
            int theFactorType = TrendFactor.TYPE_DAYDATE;
            if (ft.TouchFlag(FillType.Weekdays))
            {
                theFactorType = TrendFactor.TYPE_WEEKDATE;
            }
            else if (ft.TouchFlag(FillType.Months))
            {
                theFactorType = TrendFactor.TYPE_MONTHDATE;
            }
            else if (ft.TouchFlag(FillType.Years))
            {
                theFactorType = TrendFactor.TYPE_YEARDATE;
            }
            FillFactor(aFactor, from, to, (Variant)aFactor[from], initial, theFactorType);
            if (resultType != null)
            {
                resultType.AddFlag(FillType.DATE_ANYTHING);
            }
        }
        /// <summary>
        /// With no start value, every non-null slot receives one shared copy-style factor.
        /// Otherwise each non-null slot gets its own factor, built with the run start, the count n
        /// of non-null slots and its ordinal j. For example, values at slots 4 and 6 of a run
        /// starting at 4 get (n 2, j 0) and (n 2, j 1).
        /// </summary>
        static private void FillFactor(object[] aFactor, int from, int to, Variant a, Variant b, int type)
        {
            if (a == null)
            {
                TrendFactor tf = new TrendFactor(type, a, b, from, 0, 0);
                for (int i = from; i <= to; i++)
                {
                    if (aFactor[i] != null)
                    {
                        aFactor[i] = tf;
                    }
                }
            }
            else
            {
                int n = 0;
                for (int i = from; i <= to; i++)
                {
                    if (aFactor[i] != null)
                    {
                        n++;
                    }
                }
                int j = 0;
                for (int i = from; i <= to; i++)
                {
                    if (aFactor[i] != null)
                    {
                        aFactor[i] = new TrendFactor(type, a, b, from, n, j++);
                    }
                }
            }
        }
        static private void MakeCopyFactor(object[] aFactor, int from, int to)
        {
            FillFactor(aFactor, from, to, null, null, TrendFactor.TYPE_CPOY);
        }
        static private void MakeFormatFactor(object[] aFactor, int from, int to)
        {
            FillFactor(aFactor, from, to, null, null, TrendFactor.TYPE_FORMAT);
        }
        static private void MakeTrendFactor(object[] aFactor, int from, int to, bool growthTrend, FillType ft, FillType resultType)
        {
            // n counts slots in the run, including blanks, so n is 1 only for a run of a single
            // slot.
            int n = to - from + 1;
            if (n <= 0)
            {
                return;
            }
            if (n == 1)
            {
                //just one value, do the copy.
                if (ft == FillType.DEFAULT)
                {
                    if (resultType != null)
                    {
                        resultType.AddFlag(FillType.VALUE);
                        resultType.SetStatCount(1);
                    }
                    MakeCopyFactor(aFactor, from, to);
                }
                else
                {
                    // A single value for any non-default fill becomes an exponential-type factor
                    // with step 1.
                    aFactor[from] = new TrendFactor(TrendFactor.TYPE_EXPONENTIAL, (Variant)aFactor[from], new Variant(1), from, 1, 0);
                }
                return;
            }
            //multi values, make a trend factor


            // calculate growth trend value
            decimal dZero = new decimal(0);
            // These accumulate Σx, Σy, Σxy and Σxx for a least-squares fit of y = b + m·x.
            Variant x = new Variant(dZero, Variant.LT_DECIMAL);
            Variant y = new Variant(dZero, Variant.LT_DECIMAL);
            Variant xy = new Variant(dZero, Variant.LT_DECIMAL);
            Variant xx = new Variant(dZero, Variant.LT_DECIMAL);

            bool minus = false;
            int nVal = 0;
            Variant tmp = new Variant();
            Variant tmpx = new Variant();
            Variant tmpxx = new Variant();
            Variant tmpxy = new Variant();
            for (int i = from; i <= to; i++)
            {
                object o = aFactor[i];
                if (o != null)
                {
                    if (growthTrend)
                    {
                        tmp = (Variant)o;
                    }
                    else
                    {
                        double value = ((Variant)o).DoubleValue();
                        // The log fit cannot take values of 0 or less, so the first such value
                        // stops accumulation.
                        if (value <= 0)
                        {
                            minus = true;
                            break;
                        }
                        tmp.SetObject(new decimal(Math.Log(value)), Variant.LT_DECIMAL);
                    }
                    y.Add(tmp);

                    // x is the ordinal of each non-null value (0, 1, 2...), not its slot index, so
                    // blanks do not widen the spacing.
                    tmpx.SetInt(nVal++);
                    x.Add(tmpx);
                    tmpx.Multiply(tmpx, tmpxx);
                    xx.Add(tmpxx);
                    tmp.Multiply(tmpx, tmpxy);
                    xy.Add(tmpxy);
                }
            }
            int n_val = nVal;
            Variant numV = new Variant(n_val);
            // vaDeno becomes n·Σxx − (Σx)². It is zero when there is only one non-null value,
            // because then n·Σxx and (Σx)² are both 0.
            Variant vaDeno = new Variant(xx);
            vaDeno.Multiply(numV);
            Variant vaNumr = new Variant(x);
            vaNumr.Multiply(vaNumr);
            vaDeno.Subtract(vaNumr);

            Variant m;
            Variant b;
            if (minus)
            {
                // After a non-positive value, m is zero and b is the log sum gathered before that
                // value, with no exponentiation.
                b = new Variant(y);
                m = new Variant(new decimal(0), Variant.LT_DECIMAL);
            }
            else
            {
                m = new Variant(xy);
                if (!minus)
                {
                    // m = (n·Σxy − Σx·Σy) / vaDeno. In the log fit, exponentiating turns this
                    // slope into a ratio per step.
                    m.Multiply(numV);
                    Variant vaNum = new Variant(x);
                    vaNum.Multiply(y);
                    m.Subtract(vaNum);
                    if (vaDeno.DoubleValue() == 0)
                    {
                        m = new Variant(new decimal(0), Variant.LT_DECIMAL);
                    }
                    else
                    {
                        m.Divide(vaDeno);
                        if (!growthTrend)
                        {
                            double db = Math.Exp(m.DoubleValue());
                            m.SetObject(new decimal(db), Variant.LT_DECIMAL);
                        }
                    }
                }
                b = new Variant(y);
                if (growthTrend)
                {
                    // Intercept b = Σy/n − m·Σx/n. For example, values 2, 4, 6 give n 3, Σx 3, Σy
                    // 12, Σxy 16 and Σxx 5, so vaDeno is 6, m is 2 and b is 2.
                    b.Divide(numV);
                    x.Divide(numV);
                    x.Multiply(m);
                    b.Subtract(x);
                }
                else
                {
                    if (vaDeno.DoubleValue() == 0)
                    {
                        b.Divide(numV);
                    }
                    else
                    {
                        // Log-fit intercept b = (Σy·Σxx − Σx·Σxy) / vaDeno, then exponentiated.
                        // For example, values 1, 2, 4 give log slope ln 2 and intercept 0, so m
                        // becomes 2 and b becomes 1.
                        b.Multiply(xx);
                        Variant vaNum = new Variant(x);
                        vaNum.Multiply(xy);
                        b.Subtract(vaNum);
                        b.Divide(vaDeno);
                    }
                    if (!growthTrend)
                    {
                        double db = Math.Exp(b.DoubleValue());
                        b.SetObject(new decimal(db), Variant.LT_DECIMAL);
                    }
                }
            }

            // The raw-value fit (growthTrend true) is tagged TYPE_EXPONENTIAL, and the log fit is
            // tagged TYPE_LINEAR.
            FillFactor(aFactor, from, to, b, m, growthTrend ? TrendFactor.TYPE_EXPONENTIAL : TrendFactor.TYPE_LINEAR);
        }

        #endregion

        #region Public

        public override string ToString()
        {
            StringBuilder sbPrefix = new StringBuilder();
            // Needs at least one sheet. The prefix is the first sheet's name, plus ":" and the
            // last sheet's name when there are several sheets, then "!".
            sbPrefix.Append(this._sheets.getSheet(0).SyntaxName);
            if (this._sheets.Size > 1)
            {
                sbPrefix.Append(':');
                sbPrefix.Append(this._sheets.getSheet(this._sheets.Size - 1).SyntaxName);
            }
            sbPrefix.Append('!');
            string strPrefix = sbPrefix.ToString();
            sbPrefix.Remove(0, sbPrefix.Length);
            // The prefix is repeated before every block, and blocks are separated by commas; for
            // sheets a and b with two blocks this gives "a:b!<block 0>,a:b!<block 1>".
            for (int i = 0, n = Size; i < n; i++)
            {
                sbPrefix.Append(strPrefix);
                sbPrefix.Append(KDSheet.GetCellA1Name(GetBlock(i), true));
                if (i != n - 1)
                {
                    sbPrefix.Append(',');
                }
            }
            return sbPrefix.ToString();
        }

        public Hashtable GetSelectionProtectState()
        {
            Hashtable hash = null;
            bool done = false;
            for (int i = this._sheets.Size - 1; i >= 0; i--)
            {
                if (done)
                {
                    break;
                }
                KDSheet sheet = this._sheets.getSheet(i);
                for (int j = Size - 1; j >= 0; j--)
                {
                }
            }
            return hash;
        }

        public Variant GetFormula()
        {
            Variant ret = null;
            if (this._sheets.Size > 1)
            {
                this._book.GetActiveSheet();
            }
            else
            {
                this._sheets.getSheet(0);
            }
            return ret;
        }

        public bool Delete()
        {
            // The parameterless Delete and Insert act on columns, because they pass yDir false.
            return this.Delete(false);
        }

        public bool Delete(bool yDir)
        {
            // Returns run's success flag, which is false when any exception ended the edit.
            return new Range.InsDelActionEdit(this, false, yDir).run();
        }

        public bool Insert()
        {
            return this.Insert(false);
        }

        public bool Insert(bool yDir)
        {
            return new Range.InsDelActionEdit(this, true, yDir).run();
        }
        #endregion
    }
}
