using System;
using Kingdee.BOS.NotePrinting.ReportOne.Common.Data;

namespace Kingdee.BOS.NotePrinting.ReportOne.Common.Element.Grid.CellValue
{
    /// <summary>
    /// A statistic in a grid cell: the field summed (or averaged, max, min, counted: type 1..5 as
    /// CellValueType), over which range (16 cumulation, 17 area, 18 group, as the template file
    /// stores them), with an optional filter and flags.
    /// </summary>
    [Serializable]
    public class StatField : ICellValue
    {
        /// <summary>Statistic ranges as the template stores them: cumulation, area (zone), group.</summary>
        public static class Range
        {
            public const int SUM = 16;
            public const int ZONE = 17;
            public const int GROUP = 18;
        }

        /// <summary>Statistic kinds as the template stores them.</summary>
        public static class Stat_Type
        {
            public const int SUM = CellValueType.SUM;
            public const int AVERAGE = CellValueType.AVG;
            public const int MAX = CellValueType.MAX;
            public const int MIN = CellValueType.MIN;
            public const int COUNT = CellValueType.COUNT;
        }

        private Field _field;
        private int _type = CellValueType.SUM;
        private int _range = Range.GROUP;
        private bool _isCustomField;
        private bool _showGroupStatLast;

        public string StatFilter { get; set; } = string.Empty;

        /// <summary>Counted once per record however often it repeats.</summary>
        public bool IsStatOnceField { get; set; }

        /// <summary>A field the print makes itself (not one of the data source).</summary>
        public bool IsOtherSourceField { get; set; }

        public Field getField() { return this._field; }

        public void setField(Field field) { this._field = field; }

        public int getType() { return this._type; }

        public void setType(int type) { this._type = type; }

        public int getRange() { return this._range; }

        public void setRange(int range) { this._range = range; }

        public bool getIsCustomField() { return this._isCustomField; }

        public void setIsCustomField(bool isCustomField) { this._isCustomField = isCustomField; }

        public void setShowGroupStatLast(bool showGroupStatLast) { this._showGroupStatLast = showGroupStatLast; }

        public int getCellType() { return CellValueType.STAT_FIELD; }

        public bool isInvalid() { return this._field == null; }

        public string getDrawString()
        {
            string name = this._field == null ? string.Empty : (string.IsNullOrEmpty(this._field.Alias) ? this._field.Name : this._field.Alias);
            string kind;
            switch (this._type)
            {
                case CellValueType.AVG: kind = "avg"; break;
                case CellValueType.MAX: kind = "max"; break;
                case CellValueType.MIN: kind = "min"; break;
                case CellValueType.COUNT: kind = "count"; break;
                default: kind = "sum"; break;
            }
            return kind + "([" + name + "])";
        }
    }
}
