using System.Data;

namespace Kingdee.BOS
{
    /// <summary>A named SQL parameter: its platform type (KDDbType), value and direction.</summary>
    public class SqlParam : ISqlParam
    {
        /// <summary>An input parameter whose name, type and value are set afterwards.</summary>
        public SqlParam()
        {
            this.Direction = ParameterDirection.Input;
        }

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

        /// <summary>KDDbType holds the System.Data.DbType values under the same numbers.</summary>
        public SqlParam(string name, DbType dbType, object value, ParameterDirection direction)
            : this(name, (KDDbType)dbType, value, direction)
        {
        }

        public string Name { get; set; }

        public KDDbType KDDbType { get; set; }

        /// <summary>Same as KDDbType.</summary>
        public KDDbType CustemDbType
        {
            get { return this.KDDbType; }
            set { this.KDDbType = value; }
        }

        public object Value { get; set; }

        public ParameterDirection Direction { get; set; }

        public int Size { get; set; }
    }
}
