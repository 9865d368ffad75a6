/*
 * Concrete data source whose parameters, sort items and used fields are supplied from outside. It
 * can also carry an optional special type and processor class name, and the special type changes
 * its log string.
 */
using System.Collections;
using System.Text;

using Kingdee.BOS.NotePrinting.Ctrl.Common.Util;


namespace Kingdee.BOS.NotePrinting.ReportOne.Print.Data
{
    /// <summary>
    /// 系统数据源对象
    /// </summary>
    public class SystemR1PrintDataSource : R1PrintDataSource
    {
        //数据源可能是一个比较特殊的类型，这里指示此类型名称。
        private string _specialType = null;
        private string _processClassName = null;

        public string ProcessClassName
        {
            get { return _processClassName; }
            set { _processClassName = value; }
        }

        /// <summary>
        /// 特殊类型是指如果此数据源提供的数据不是DataTable，而是特殊的一个对象。
        /// </summary>
        public string SpecialType
        {
            get { return _specialType; }
            set { _specialType = value; }
        }

        /// <summary>
        /// 添加一个参数项
        /// </summary>
        public void AddParam(SystemR1PrintDataParameter p)
        {
            _params.Add(p);
        }

        /// <summary>
        /// 删除一个参数项
        /// </summary>
        public SystemR1PrintDataParameter RemoveParam(string id)
        {
            // Removes only the first parameter with that id and returns it, or returns null when
            // none matches.
            SystemR1PrintDataParameter param = (SystemR1PrintDataParameter)GetParameter(id);
            if (param != null)
            {
                _params.Remove(param);
                return param;
            }
            return null;
        }

        public void setSortFields(IList sorts)
        {
            // Stores the caller's list itself, not a copy, and it must be an ArrayList for
            // GetSortFields to work.
            this._sorts=sorts;
        }

        public void SetUsedFields(IList fields)
        {
            // Stored by reference, so the base Fields getter appends GroupBy names into the
            // caller's own list.
            this._fields=fields;
        }

        /// <summary>
        /// 取得一个用于日志显示的信息字符串
        /// </summary>
        public override string GetLogString()
        {
            // A special data source is logged by type, for example "DS is special: T, MetaDataPK:
            // ref1", and Reference is appended even when it is empty.
            if (StringUtil.IsEmpty(_specialType))
            {
                return base.GetLogString();
            }

            StringBuilder buffer = new StringBuilder("DS is special: ");
            buffer.Append(_specialType);
            buffer.Append(", MetaDataPK: ");
            buffer.Append(Reference);
            return buffer.ToString();
        }
    }
}
