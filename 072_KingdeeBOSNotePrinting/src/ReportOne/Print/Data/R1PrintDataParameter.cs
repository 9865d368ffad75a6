/*
 * Describes one data-extraction parameter, identified by Id. Its value comes either from a field
 * of another data source or directly from Value.
 */
namespace Kingdee.BOS.NotePrinting.ReportOne.Print.Data
{
    /// <summary>
    /// 数据提取参数对象
    /// </summary>
    public abstract class R1PrintDataParameter
    {
        protected string _id;         //-------参数ID
        protected string _associatedSourceId;   //-------数据源(实例ID)
        protected string _associatedFieldId;    //-------数据源的字段作为参数值
        protected object _value;      //-------如果不是关联的数据源，设置参数值

        //参数标识ID
        public string Id
        {
            get { return _id; }
            set { _id = value; }
        }

        //关联数据源
        public string AssociatedSourceId
        {
            get { return _associatedSourceId; }
            set { _associatedSourceId = value; }
        }

        /// <summary>
        /// R1PrintDataSource.GetAssociateParameter decides whether a parameter is linked by its
        /// AssociatedSourceId alone, not by this field.
        /// </summary>
        public string AssociatedFieldId
        {
            get { return _associatedFieldId; }
            set { _associatedFieldId = value; }
        }

        //值
        public object Value
        {
            get { return _value; }
            set { _value = value; }
        }
    }
}
