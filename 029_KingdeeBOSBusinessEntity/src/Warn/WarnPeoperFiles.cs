/*
 * Lower-case data shapes for a template definition: a header, labels, a template key and a main
 * colour, plus a list of Variableitems. Each item has an id, a selection flag, a colour, a field
 * type, a header and a position index.
 */
using System.Collections.Generic;

namespace Kingdee.BOS.BusinessEntity.Warn
{
    public class WarnPeoperFiles
    {
        public string header { get; set; }
        public string veriablelable { get; set; }
        public string previewlable { get; set; }
        public string templatekey { get; set; }
        public string maincolor { get; set; }
        public List<Variableitems> variableitems { get; set; }
    }

    public class Variableitems
    {
        public string id { get; set; }
        public bool isselected { get; set; }
        public string forecolor { get; set; }
        public int fieldtype { get; set; }
        public bool isBaseDataField { get; set; }
        public string header { get; set; }
        public int index { get; set; }
        public string variabletype { get; set; }
    }
}
