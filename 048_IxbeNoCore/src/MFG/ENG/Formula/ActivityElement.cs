/*
 * Serializable data holder for one activity, with no logic: sequence, id, number, name, two
 * formula ids, a unit quantity and a unit id.
 */
using System;

namespace IxbeNo.Core.MFG.ENG.Formula
{
    [Serializable]
    public class ActivityElement
    {
        public int Seq { get; set; }
        public long Id { get; set; }
        public string Number { get; set; }
        public string Name { get; set; }
        public long ActivityFormulaId { get; set; }
        public long ActivityRepFormulaId { get; set; }
        public decimal UnitQty { get; set; }
        public long UnitId { get; set; }
    }
}
