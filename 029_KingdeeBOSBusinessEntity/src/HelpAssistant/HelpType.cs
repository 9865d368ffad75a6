namespace Kingdee.BOS.BusinessEntity.HelpAssistant
{
    /// <summary>
    /// 帮助类型
    /// </summary>
    public enum HelpType
    {
        SubSys = 0,

        Obejct = 1,

        ObejctBOS = 2,

        FormType = 3,

        Custom = 4,

        ObjWebAPI = 5,

        /// <summary>
        /// Other is 10, leaving a gap after ObjWebAPI = 5.
        /// </summary>
        Other = 10,

        /// <summary>简易向导. 11 is the next free number, chosen without evidence.</summary>
        SimpleGuide = 11,

        /// <summary>业务文档. 12 is the next free number, chosen without evidence.</summary>
        BusinessDoc = 12
    }
}
