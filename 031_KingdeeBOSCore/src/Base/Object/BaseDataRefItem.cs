/*
 * Holds seven settable values named like database columns: object type ID and name, table, field,
 * dev type, inherit path and base object ID.
 */
namespace Kingdee.BOS.Core.Base.Object
{
    public class BaseDataRefItem
    {
        public string FOBJECTTYPEID { get; set; }

        public string FTABLENAME { get; set; }

        public string FFIELDNAME { get; set; }

        public int FDEVTYPE { get; set; }

        public string FINHERITPATH { get; set; }

        public string FBASEOBJECTID { get; set; }

        public string FOBJECTTYPENAME { get; set; }
    }
}
