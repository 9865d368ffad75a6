/*
 * String codes for the three plugin layers: app, message and control.
 */
namespace Kingdee.BOS.BusinessEntity.Warn.WarnObject
{
    public class WarnObjConst
    {
        public static string AppPlugin = "0";
        public static string MsgPlugin = "1";
        public static string ControlPlugin = "2";
    }
}
