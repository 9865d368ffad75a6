namespace Kingdee.BOS.Log
{
    /// <summary>
    /// Invoking ids of the OS logs (the int given to OSLogServiceHelper.IsOpen and to a UserBehaviorLog). The tree
    /// passes the other ids as plain numbers (0, 17, 139, 142, 144 note print, 155, 196).
    /// </summary>
    public enum KDLoggerInvokeLogId
    {
        /// <summary>Note printing with masked (desensitized) data. 197 is CHOSEN without evidence: the next number after the highest id in use (196).</summary>
        NotePrint_MK = 197,
    }
}
