/*
 * Defines key strings for two bills, the work calendar and its rule template. Each class keeps an
 * ORM group and a form-field group whose values mostly match once an F is added, for example
 * "DayId" and "FDayId". The row collection is the exception: it has a different ORM key in each
 * class, but "FEntity" is the form key in both. The template class also fixes the number of days
 * in a week.
 */
namespace IxbeNo.Core.MFG.EnumConst
{
    /// <summary>
    ///  工作日历常量
    /// </summary>
    public static class Consts_ENG_WorkCal
    {
        #region 序列化常量
        public const string ORMENTITYKEY_NUMBER = "Number";
        public const string ORMENTITYKEY_RULEDATA = "WorkCalData";
        public const string ORMENTITYKEY_SEQ = "Seq";
        public const string ORMENTITYKEY_DAYID = "DayId";
        public const string ORMENTITYKEY_ISWORKTIME = "IsWorkTime";
        public const string ORMENTITYKEY_SHIFTID = "ShiftId";
        public const string ORMENTITYKEY_DOCUMENTSTATUS = "DocumentStatus";
        #endregion

        #region 反序列化FIELD
        /// <summary>
        /// This is the only key in the calendar class with the _Id suffix, and it has no form-field
        /// counterpart.
        /// </summary>
        public const string ORMKEY_USEORGID_ID = "UseOrgId_Id";
        #endregion
        #region 表单标识
        public const string FIELDKEY_NUMBER = "FNumber";
        public const string FIELDKEY_RULEDATA = "FEntity";
        public const string FIELDKEY_SEQ = "FSeq";
        public const string FIELDKEY_DAYID = "FDayId";
        public const string FIELDKEY_ISWORKTIME = "FIsWorkTime";
        public const string FIELDKEY_SHIFTID = "FShiftId";
        public const string FIELDKEY_DOCUMENTSTATUS = "FDocumentStatus";
        #endregion
    }

    /// <summary>
    ///  工作日历规则模板常量
    /// </summary>
    public static class Consts_ENG_WorkCalTpl
    {
        /// <summary>
        /// 日数（固定7为一周的天数）
        /// </summary>
        public const int DAYCOUNT_WEEK = 7;

        #region 序列化常量 
        public const string ORMENTITYKEY_NUMBER = "Number";
        /// <summary>
        /// This differs from the calendar's "WorkCalData", so the two classes' row-collection ORM
        /// keys are not interchangeable, even though their form keys are equal.
        /// </summary>
        public const string ORMENTITYKEY_RULEDATA = "WorkCalRuleData";
        public const string ORMENTITYKEY_SEQ = "Seq";
        public const string ORMENTITYKEY_RULETYPE = "RuleType";
        public const string ORMENTITYKEY_PRIORITYID = "PriorityId";
        public const string ORMENTITYKEY_WEEKID = "WeekId";
        public const string ORMENTITYKEY_DAYID = "DayId";
        /// <summary>
        /// IsWorkTime has an ORM key here but no FIELDKEY_ISWORKTIME in this class, unlike in the
        /// calendar class.
        /// </summary>
        public const string ORMENTITYKEY_ISWORKTIME = "IsWorkTime";
        public const string ORMENTITYKEY_MONTHID = "MonthId";
        public const string ORMENTITYKEY_FIXDATE = "FixDate";
        public const string ORMENTITYKEY_TEAMTIMEID = "TeamTimeID";
        public const string ORMENTITYKEY_DOCUMENTSTATUS = "DocumentStatus";
        public const string ORMENTITYKEY_EFFECTDATE = "EffectDate";
        public const string ORMENTITYKEY_DATESTYLE = "DateStyle";
        /// <summary>
        /// This is the only ORM key here written in capitals, and its form key "FCALTYPE" is too. A
        /// case-sensitive lookup needs this exact spelling.
        /// </summary>
        public const string ORMENTITYKEY_CALTYPE = "CALTYPE";
        #endregion

        #region 表单标识 
        public const string FIELDKEY_NUMBER = "FNumber";
        public const string FIELDKEY_RULEDATA = "FEntity";
        public const string FIELDKEY_SEQ = "FSeq";
        public const string FIELDKEY_RULETYPE = "FRuleType";
        public const string FIELDKEY_PRIORITYID = "FPriorityId";
        public const string FIELDKEY_WEEKID = "FWeekId";
        public const string FIELDKEY_DAYID = "FDayId";
        public const string FIELDKEY_MONTHID = "FMonthId";
        public const string FIELDKEY_FIXDATE = "FFixDate";
        public const string FIELDKEY_TEAMTIMEID = "FTeamTimeID";
        public const string FIELDKEY_DOCUMENTSTATUS = "FDocumentStatus";
        public const string FIELDKEY_EFFECTDATE = "FEffectDate";
        public const string FIELDKEY_DATESTYLE = "FDateStyle";
        public const string FIELDKEY_CALTYPE = "FCALTYPE";
        #endregion

    }
}
