/*
 * Plain holder of subsystem ID, form ID and primary key strings; not marked serializable.
 */
namespace IxbeNo.Core.SCM.Args
{
    public class DemoLicControlArgs
    {
        public string StrSubSystemId { get; set; }
        public string StrFormId { get; set; }
        /// <summary>
        /// 用于自定义列表主键
        /// </summary>
        public string PrimaryKey { get; set; }
    }
}
