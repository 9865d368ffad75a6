namespace Kingdee.BOS.Workflow.ServiceHelper
{
    /// <summary>
    /// Process-instance status codes as stored in FSTATUS of T_WF_PROCINST / V_WF_PROCINSTMG
    /// (072 WorkFlowDataSource compares ((int)Cancel).ToString() with it). The codes 0-9 are taken
    /// by 074 ProcessStateType; Cancel (a withdrawn instance) has no evidence in the tree and gets
    /// the next free number.
    /// </summary>
    public enum WfProcInstStatus
    {
        Cancel = 10
    }
}
