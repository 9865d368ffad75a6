namespace IxbeNo.Core.MFG.EnumConst
{
    /// <summary>
    /// Key and property names used by BOM bill code. FKEY_ constants are field keys, and Orm_, ORM_
    /// and FKEYORM_ constants are property names.
    /// </summary>
    public static class Consts_ENG_BomBill
    {      
        /// <summary>
        /// FYIELDRATE
        /// </summary>
        public const string Orm_YieldRate = "YIELDRATE";

        /// <summary>
        /// KEY:BOMID
        /// </summary>
        public const string FKEY_ENTER_BOMID = "FBOMID";

        /// <summary>
        /// 创建组织
        /// </summary>
        public const string FKEY_CREATEORGID = "FCreateOrgId";

        /// <summary>
        /// 单据头字段
        /// </summary>
        public const string FIELDKEY_BILLHEAD = "FBillHead";

        /// <summary>
        /// KEY:辅助属性
        /// </summary>
        public const string FKEY_FAUXPROPID = "FAuxPropId";

        /// <summary>
        /// FENTITY.KEY:FOPERID
        /// </summary>
        public const string FKEY_FOPERID = "FOPERID";

        /// <summary>
        /// FENTITY.KEY:FPROCESSID
        /// </summary>
        public const string FKEY_FPROCESSID = "FPROCESSID";
        /// <summary>
        /// FENTITY.KEY:FPOSITIONNO
        /// </summary>
        public const string FKEY_FPOSITIONNO = "FPOSITIONNO";

        /// <summary>
        /// FENTITY.子项单位
        /// </summary>
        public const string FKEY_FCHILDUNITID = "FCHILDUNITID";

        /// <summary>
        /// FENTITY.KEY:FNUMERATOR
        /// </summary>
        public const string FKEY_FNUMERATOR = "FNUMERATOR";

        /// <summary>
        /// FENTITY.KEY:FDENOMINATOR
        /// </summary>
        public const string FKEY_FDENOMINATOR = "FDENOMINATOR";

        /// <summary>
        /// FENTITY.KEY:FFIXSCRAPQTY
        /// </summary>
        public const string FKEY_FFIXSCRAPQTY = "FFIXSCRAPQTY";

        /// <summary>
        /// FENTITY.KEY:FSCRAPRATE
        /// </summary>
        public const string FKEY_FSCRAPRATE = "FSCRAPRATE";

        /// <summary>
        /// FENTITY.KEY:FMATERIALTYPE
        /// </summary>
        public const string FKEY_FMATERIALTYPE = "FMATERIALTYPE";

        /// <summary>
        /// Key:FNUMBER
        /// </summary>
        public const string FKEY_FNUMBER = "FNumber";

        /// <summary>
        /// Key:FNAME
        /// </summary>
        public const string FKEY_FNAME = "FName";

        /// <summary>
        /// FENTITY.KEY:FENTITY
        /// </summary>
        public const string FENTITYKEY_FENTITY = "FTreeEntity";

        /// <summary>
        /// FENTITY.KEY:BOMCHILDLOTBASEDQTY
        /// </summary>
        public const string FENTITYKEY_FLOTBASEDQTY = "FBOMCHILDLOTBASEDQTY";

        /// <summary>
        /// FENTITY
        /// </summary>
        public const string FENTITY_FENTITY = "TreeEntity";

        /// <summary>
        /// FENTITY:BOMCHILDLOTBASEDQTY关键字名称
        /// </summary>
        public const string FENTITY_FLOTBASEDQTY = "BOMCHILDLOTBASEDQTY";

        /// <summary>
        /// FENTITY:EntryBOMCOBY关键字名称
        /// </summary>
        public const string FENTITY_FBOMCOBY = "EntryBOMCOBY";

        /// <summary>
        /// FKEY:EFFECTIVEDATE生效日期
        /// </summary>
        public const string FKEY_EFFECTIVEDATE = "FEffectDate";
        /// <summary>
        /// FKEY:EXPIREDDATE失效日期
        /// </summary>
        public const string FKEY_EXPIREEDATE = "FExpireDate";

        /// <summary>
        /// FKEY:FSTARTQTY
        /// </summary>
        public const string FKEY_STARTQTY = "FSTARTQTY";

        /// <summary>
        /// FKEY:ENDQYT
        /// </summary>
        public const string FKEY_ENDQTY = "FENDQTY";

        /// <summary>
        /// This marks the default BOM.
        /// </summary>
        public const string FKEY_ISDEFAULT = "FISDEFAULT";

        /// <summary>
        /// 禁用开关
        /// </summary>
        public const string FKEY_FORBIDSTATUS = "FForbidStatus";

        /// <summary>
        /// This is the same field key as the document status on the subcontract bill head.
        /// </summary>
        public const string FKEY_DOCUMENTSTATUS = "FDocumentStatus";

        /// <summary>
        /// 父项物料标识
        /// </summary>
        public const string FKEY_PARENTMATERIALID = "FMATERIALID";

        /// <summary>
        /// 父项物料基本单位
        /// </summary>
        public const string FKEY_PARENTUNITID = "FUNITID"; 
       
        /// <summary>
        /// The names call this the parent material base unit, while FKEY_PARENTUNITID is FUNITID.
        /// </summary>
        public const string FKEY_PARENTBASEUNITID = "FBaseUnitId";

        /// <summary>
        /// This is the parent quantity in the parent unit.
        /// </summary>
        public const string FKEY_PARENTQTY = "FQty";

        /// <summary>
        /// This is the parent quantity in the base unit.
        /// </summary>
        public const string FKEY_PARENTBASEQTY = "FBaseQty";

        /// <summary>
        /// BOM用途类型
        /// </summary>
        public const string FKEY_BOMCATEGORY = "FBOMCATEGORY";

        /// <summary>
        /// This is the property name for the BOM category.
        /// </summary>
        public const string ORM_BOMCATEGORY = "BOMCATEGORY";

        /// <summary>
        /// This is the configured BOM reference property.
        /// </summary>
        public const string ORM_CFGBOMID = "CfgBomId";

        /// <summary>
        /// This is the BOM use field key.
        /// </summary>
        public const string FKEY_BOMUSE = "FBOMUSE";

        /// <summary>
        /// Key:FID
        /// </summary>
        public const string FKEY_FID = "FID";

        /// <summary>
        /// Key:FBASENUMERATORLOT
        /// </summary>
        public const string FKEY_FBASENUMERATORLOT = "FBASENUMERATORLOT";

        /// <summary>
        /// Key:FBASEDENOMINATORLOT
        /// </summary>
        public const string FKEY_FBASEDENOMINATORLOT = "FBASEDENOMINATORLOT";

        /// <summary>
        /// Key:FDENOMINATORLOT
        /// </summary>
        public const string FKEY_FDENOMINATORLOT = "FDENOMINATORLOT";
        /// <summary>
        /// FKEY:FUNITIDLLOT
        /// </summary>
        public const string FKEY_FUNITIDLOT = "FUNITIDLOT";
        /// <summary>
        /// FKEY:FBASEUNITIDLOT
        /// </summary>
        public const string FKEY_FBASEUNITIDLOT = "FBASEUNITIDLOT";



        /// <summary>
        /// KEY:MATERIALIDCHILD
        /// </summary>
        public const string FKEY_MATERIALIDCHILD = "FMATERIALIDCHILD";

        /// <summary>
        /// KEY:MATERIALIDLOTBASED(废弃)
        /// </summary>
        public const string FKEY_MATERIALIDLOTBASED = "FMATERIALIDLOTBASED";

        /// <summary>
        /// KEY:KEY:COSTRATELOTBASED
        /// </summary>
        public const string FKEY_COSTRATELOTBASED = "FCOSTRATECOBY";

        /// <summary>
        /// KEY:DISASSMBLECOSTRATE
        /// </summary>
        public const string FKEY_DISASSMBLCOSTRATE = "FDISASSMBLERATE";
        
        /// <summary>
        /// KEY：DOSAGETYPE
        /// </summary>
        public const string FKEY_DOSAGETYPE = "FDOSAGETYPE";

        /// <summary>
        /// KEY：GUID
        /// </summary>
        public const string FKEY_GUID = "FGUID";


        /// <summary>
        /// FKEY:FSOURCETYPE
        /// </summary>
        public const string FKEY_SOURCETYPE = "FSOURCETYPE";

        /// <summary>
        /// FKEY:FSUPPLYORG
        /// </summary>
        public const string FKEY_SUPPLYORG = "FSUPPLYORG";

        /// <summary>
        /// FKEY:FDEFAULTSTOCK
        /// </summary>
        public const string FKEY_DEFAULTSTOCK = "FDEFAULTSTOCK";
       
        ///<summary>
        ///FKEY:FERPCLSID
        ///</summary>
        public const string FKEY_ERPCLSID = "FErpClsID";

        /// <summary>
        /// This is the field key for allowing overage.
        /// </summary>
        public const string FKEY_ALLOWOVER = "FALLOWOVER";

        /// <summary>
        /// This is the issue type field key.
        /// </summary>
        public const string FKEY_ISSUETYPE = "FISSUETYPE";

        /// <summary>
        /// This is the backflush type field key.
        /// </summary>
        public const string FKEY_BACKFLUSHTYPE = "FBACKFLUSHTYPE";

        /// <summary>
        /// This is the upper-case form of FOwnerTypeId.
        /// </summary>
        public const string FKEY_OWNERTYPEID = "FOWNERTYPEID";

        /// <summary>
        /// This is the upper-case form of FOwnerId.
        /// </summary>
        public const string FKEY_OWNERID = "FOWNERID";

        /// <summary>
        /// FENTITY关键字对应的ORM参数名
        /// </summary>
        public const string FKEYORM_ENTITY = "TreeEntity";
        /// <summary>
        /// FKEY:BOMCHILDLOTBASEDQTY的对应的OMR参数名
        /// </summary>
        public const string FKEYORM_BOMCHILDLOTBASEDQTY = "BOMCHILDLOTBASEDQTY";

        /// <summary>
        /// FKEY生效日期对应关键字名称
        /// </summary>
        public const string FKEYORM_EFFECTIVEDATE = "EFFECTDATE";
        /// <summary>
        /// FKEY失效日期对应关键字名称
        /// </summary>
        public const string FKEYORM_EXPIREEDATE = "EXPIREDATE";
        /// <summary>
        /// FKEY起初对应关键字名称
        /// </summary>
        public const string FKEYORM_STARTQTY = "STARTQTY";
        /// <summary>
        /// FKEY终止对应关键字名称
        /// </summary>
        public const string FKEYORM_ENDQTY = "ENDQTY";
        /// <summary>
        /// 行号
        /// </summary>
        public const string ORMKEY_ENTRY_SEQ = "Seq";

        /// <summary>
        /// This is the row id property of the BOM entry.
        /// </summary>
        public const string FKEYORM_ENTRYROWID = "EntryRowId";

        /// <summary>
        /// FKEY:DOSAGETYPE
        /// </summary>
        public const string FKEYORM_DOSAGETYPE = "DOSAGETYPE";

        /// <summary>
        /// 业务主键FID
        /// </summary>
        public const string FFIELD_FID = "FID";
        //禁用--配方用
        public const string TbForbid = "TBFORBID";
    }
}
