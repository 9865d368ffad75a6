using DevExpress.XtraEditors;

namespace Kingdee.BOS.WinForm
{
    /// <summary>
    /// 客户端窗体基类
    /// </summary>
    public class frmBase : XtraForm
    {
    }
}
