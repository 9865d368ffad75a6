namespace Kingdee.BOS.BusinessEntity.MainConsole
{
    /// <summary>
    /// Card ids are long while the layout and group ids are strings; keep these types when mapping
    /// from storage.
    /// </summary>
    public class Html5CardInfo
    {
        //LayoutType	分组类型
        public string LayoutType { get; set; }
        //LayoutNo	浮动分组序号  次序(浮动使用)
        public string LayoutNo { get; set; }
        //Groupid	区域分组ID 
        public string Groupid { get; set; }
        //GroupFormId	分组列表标识(动态区块)
        public string GroupFormId { get; set; }
        //Carid	卡片序号 
        public long Carid { get; set; }
        //Cardtype	独立列表标识
        public string Cardtype { get; set; }
        //StrParameter	传入参数
        public string StrParameter { get; set; }
        //GroupName	区域分组名称
        public string GroupName { get; set; }
        //CardName	卡片名称
        public string CardName { get; set; }
        //SchemaId  界面方案ID
        public string SchemaId { get; set; }
        //UserId  用户ID
        public long UserId { get; set; }
    }
}
