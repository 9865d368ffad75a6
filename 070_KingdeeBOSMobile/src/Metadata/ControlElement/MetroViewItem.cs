/*
 * Plain item record for a function menu, with lower-case properties id, text, icon, formid and
 * issys; it holds no logic and is what MetroView.SetItems accepts.
 */
namespace Kingdee.BOS.Mobile.Metadata.ControlElement
{
    /// <summary>
    /// 功能菜单项
    /// </summary>
    public class MetroViewItem
    {
        public string id
        {
            get;
            set;
        }
        public string text
        {
            get;
            set;
        }
        public string icon
        {
            get;
            set;
        }
        public string formid
        {
            get;
            set;
        }
        public bool issys
        {
            get;
            set;
        }
    }
}
