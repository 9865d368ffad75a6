namespace Kingdee.BOS.Workflow.PlugIns.MessageSet
{
    public class MsgRecSelectConst
    {
        /// <summary>
        /// 流程设计界面标识FORMID
        /// </summary>
        public const string PARTICIPANTDESIGNFORMSG = "WF_D_ParticipantOnlyForMSG";

        /// <summary>
        /// 参与者类型标识FORMID
        /// </summary>
        public const string PARTICIPANTTYPEFORMSG = "WF_D_ParticipantTypeForMSG";

        /// <summary>
        /// 基础资料参与者FormId
        /// </summary>
        public const string BDPARTICIPANTTYPE = "BAS_BDParticipantType";

        /// <summary>
        /// 变量参与者FormId
        /// </summary>
        public const string VARPARTICIPANTTYPE = "BAS_VarParticipantType";

        /// <summary>
        /// 手机号参与者FormId
        /// </summary>
        public const string MOBILEPARTICIPANTTYPE = "BAS_MobileParticipantType";

        /// <summary>
        /// 邮箱参与者FormId
        /// </summary>
        public const string EMAILPARTICIPANTTYPE = "BAS_EmailParticipantType";

        /// <summary>
        /// 操作员参与者FormId
        /// </summary>
        public const string OPERAPARTICIPANTTYPE = "BAS_OperaParticipantType";

        /// <summary>
        /// 事件中心参与者FormId
        /// </summary>
        public const string WARNPARTICIPANTTYPE = "BAS_WarnParticipantType";

        /// <summary>
        /// 自定义变量分录标识
        /// </summary>
        public const string ENTITY_FVARIABLES = "FVariables";
        /// <summary>
        /// 自定义变量名标识
        /// </summary>
        public const string KEY_FVARNAME = "FVarName";
        /// <summary>
        /// 变量显示名称标识
        /// </summary>
        public const string KEY_FVARDISPLAYNAME = "FVarDisplayName";
        /// <summary>
        /// 变量类型标识
        /// </summary>
        public const string KEY_FVARTYPE = "FVarType";
        /// <summary>
        /// 变量默认值标识
        /// </summary>
        public const string KEY_FVARDEFAULT = "FVarDefault";
        /// <summary>
        /// 变量描述标识
        /// </summary>
        public const string KEY_FDESC = "FDesc";
        /// <summary>
        /// 是否自定义变量
        /// </summary>
        public const string KEY_FCONTROLLEVEL = "FControlLevel";

        /// <summary>
        /// 基础资料参与者面板标识
        /// </summary>
        public const string FPanelParticipant = "FPanelParticipant";

        /// <summary>
        /// 变量参与者面板标识
        /// </summary>
        public const string FPanelParticipantVariable = "FPanelParticipantVariable";

        /// <summary>
        /// 手机号参与者面板标识
        /// </summary>
        public const string FPanelParticipantMobile = "FPanelParticipantMobile";

        /// <summary>
        /// 邮箱参与者面板标识
        /// </summary>
        public const string FPanelParticipantEmail = "FPanelParticipantEmail";

        /// <summary>
        /// 操作员参与者面板标识
        /// </summary>
        public const string FPanelParticipantOperator = "FPanelParticipantOperator";

        /// <summary>
        /// 基础资料参与者设计界面FormId
        /// </summary>
        public const string BDParticipantDesign_FormId = "BAS_BDParticipantDesign";

        /// <summary>
        /// 变量参与者设计界面FormId
        /// </summary>
        public const string VarParticipantDesign_FormId = "BAS_VarParticipantDesign";

        /// <summary>
        /// 手机号参与者设计界面FormId
        /// </summary>
        public const string MobileParticipantDesign_FormId = "BAS_MobileParticipantDesign";

        /// <summary>
        /// 邮箱参与者设计界面FormId
        /// </summary>
        public const string EmailParticipantDesign_FormId = "BAS_EmailParticipantDesign";

        /// <summary>
        /// 操作员参与者设计界面FormId
        /// </summary>
        public const string OperaParticipantDesign_FormId = "BAS_OperaParticipantDesign";

        /// <summary>
        /// 事件中心参与者设计界面FormId
        /// </summary>
        public const string WarnParticipantDesign_FormId = "BAS_WarnParticipantDesign";

        /// <summary>
        /// 基础资料参与者界面当前Session名称
        /// </summary>
        public const string BDMembersSessionName = "BD_Members";

        /// <summary>
        /// 变量参与者界面当前Session名称
        /// </summary>
        public const string VarMembersSessionName = "Var_Members";


        /// <summary>
        /// 手机号参与者界面当前Session名称
        /// </summary>
        public const string MobileMembersSessionName = "Mobile_Members";

        /// <summary>
        /// 邮箱参与者界面当前Session名称
        /// </summary>
        public const string EmailMembersSessionName = "Email_Members";

        /// <summary>
        /// 操作员参与者界面当前Session名称
        /// </summary>
        public const string OperatorMembersSessionName = "Operator_Members";
    }
}
