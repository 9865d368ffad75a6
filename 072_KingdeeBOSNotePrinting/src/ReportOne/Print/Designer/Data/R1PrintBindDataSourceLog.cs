/*
 * Bind data source that keeps the control id given at construction and passes SetDs straight to
 * the base.
 */
namespace Kingdee.BOS.NotePrinting.ReportOne.Print.Designer.Data
{
    public class R1PrintBindDataSourceLog : R1PrintBindDataSource
    {
        private string dataGridID;

        //构造函数中传入控件ID
        public R1PrintBindDataSourceLog(string controlId)
        {
            dataGridID = controlId;
        }

        public override void SetDs(string ds)
        {
            base.SetDs(ds);
        }
    }
}
