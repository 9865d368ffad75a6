using System.Data;

namespace Kingdee.BOS
{
    /// <summary>A named SQL parameter: its platform type (KDDbType), value and direction.</summary>
    public class SqlParam : ISqlParam
    {
        public SqlParam(string name, KDDbType dbType, object value)
            : this(name, dbType, value, ParameterDirection.Input)
        {
        }

        public SqlParam(string name, KDDbType dbType, object value, ParameterDirection direction)
        {
            this.Name = name;
            this.KDDbType = dbType;
            this.Value = value;
            this.Direction = direction;
        }

        public SqlParam(string name, DbType dbType, object value)
            : this(name, (KDDbType)dbType, value)
        {
        }

        public string Name { get; set; }

        public KDDbType KDDbType { get; set; }

        public object Value { get; set; }

        public ParameterDirection Direction { get; set; }

        public int Size { get; set; }
    }
}
