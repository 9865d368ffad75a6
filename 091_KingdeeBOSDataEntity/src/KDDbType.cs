namespace Kingdee.BOS
{
    /// <summary>
    /// The platform's parameter types: the System.Data.DbType values under the same names and numbers, then the
    /// table-valued types that carry a list of ids or strings as one parameter.
    /// </summary>
    public enum KDDbType
    {
        AnsiString = 0,
        Binary = 1,
        Byte = 2,
        Boolean = 3,
        Currency = 4,
        Date = 5,
        DateTime = 6,
        Decimal = 7,
        Double = 8,
        Guid = 9,
        Int16 = 10,
        Int32 = 11,
        Int64 = 12,
        Object = 13,
        SByte = 14,
        Single = 15,
        String = 16,
        Time = 17,
        UInt16 = 18,
        UInt32 = 19,
        UInt64 = 20,
        VarNumeric = 21,
        AnsiStringFixedLength = 22,
        StringFixedLength = 23,
        Xml = 25,
        DateTime2 = 26,
        DateTimeOffset = 27,
        udt_inttable = 161,
        udt_varchartable = 162,
        udt_nvarchartable = 163,
        Int64Array = 164,
        Int32Array = 165,
        StringArray = 166,
        Udt = 167,
        /// <summary>A list (as fn_StrSplit reads it), bound as an array of its items' kind. 168 is the next free number, chosen without evidence.</summary>
        ParameterCommon = 168,
        /// <summary>An integer key (bound as Int64, so long ids fit).</summary>
        Integer = Int64,
        /// <summary>Text (same as AnsiString).</summary>
        Char = AnsiString,
        /// <summary>A list of long ids (bound as a bigint array).</summary>
        BTIdList = Int64Array,
        /// <summary>A table of ids (same as udt_inttable: bound as a bigint array).</summary>
        udt_fid_table = udt_inttable,
        /// <summary>A table of long ids (same as udt_inttable; 081 InvAgeAnalyze.OpeningData.cs reads it as @FID_udt1).</summary>
        udt1 = udt_inttable,
        /// <summary>A table of long ids (same as udt_inttable; 081 InvAgeSummary.cs).</summary>
        udt_id = udt_inttable,
        /// <summary>Same as udt_inttable.</summary>
        Udt_inttable = udt_inttable,
        /// <summary>A list of texts (same as udt_varchartable: bound as a varchar array).</summary>
        udt_textlist = udt_varchartable,
        /// <summary>A list of long ids (same as Int64Array).</summary>
        Int64_Array = Int64Array,
        /// <summary>A list of long ids (same as Int64Array).</summary>
        INT64_1 = Int64Array,
        /// <summary>A list of long ids (same as Int64Array).</summary>
        Int64Collection = Int64Array,
        /// <summary>A list of long ids (same as Int64Array).</summary>
        Int64_3 = Int64Array,
        /// <summary>A list (same as ParameterCommon: an array of its items' kind).</summary>
        udt_inttable3 = ParameterCommon,
        /// <summary>A list (same as ParameterCommon: an array of its items' kind).</summary>
        enum_sqlparam_table = ParameterCommon,
        /// <summary>Text (same as AnsiString).</summary>
        AsciiString = AnsiString,
        /// <summary>A table-valued parameter (same as Udt).</summary>
        Structured = Udt,
        /// <summary>A list of long ids (same as Int64Array; 078's id lists).</summary>
        Int64AndId = Int64Array,
        /// <summary>A list of long ids (same as Int64Array).</summary>
        Int64Stream = Int64Array,
        /// <summary>A list of long ids (same as Int64Array).</summary>
        Int64TVPType = Int64Array,
        /// <summary>A list of long ids (same as Int64Array).</summary>
        Int64TalbeType = Int64Array,
        /// <summary>A list of texts (same as StringArray; 078's fn_StrSplit lists).</summary>
        String_2 = StringArray,
        /// <summary>A list of texts (same as StringArray).</summary>
        String_3 = StringArray,
    }
}
