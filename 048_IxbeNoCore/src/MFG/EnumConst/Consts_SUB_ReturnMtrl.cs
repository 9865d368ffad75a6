namespace IxbeNo.Core.MFG.EnumConst
{
    /// <summary>常量字段类【委外退料单】</summary>
    public static class Consts_SUB_ReturnMtrl
    {
        /// <summary>单据单头字段-单据头</summary>
        public const string FIELDKEY_BILLHEAD = "FBillHead";
        /// <summary>单据单头字段-单据类型</summary>
        public const string FIELDKEY_BILLTYPE = "FBillType";
        /// <summary>单据单头字段-库存组织</summary>
        public const string FIELDKEY_STOCKORGID = "FStockOrgId";
        /// <summary>成本核算组织</summary>
        public const string FIELDKEY_SUBORGID = "FSubOrgId";
        /// <summary>单据单头字段-货主类型</summary>
        public const string FIELDKEY_OWNERTYPE = "FOwnerTypeId0";
        /// <summary>单据单头字段-货主</summary>
        public const string FIELDKEY_OWNERID = "FOwnerId0";
        /// <summary>单据单头字段-发料仓库</summary>
        public const string FIELDKEY_STOCKID = "FStockId0";
        /// <summary>单据单头字段-委外供应商</summary>
        public const string FIELDKEY_SUBSUPPLIERID = "FSubSupplierId";
        /// <summary>单据单头字段-单据编号</summary>
        public const string FIELDKEY_BILLNO = "FBillNo";
        /// <summary>单据单头字段-日期</summary>
        public const string FIELDKEY_BILLDATE = "FDate";
        /// <summary>单据单头字段-审核状态</summary>
        public const string FIELDKEY_DOCUMENTSTATUS = "FDocumentStatus";
        /// <summary>单据单头字段-作废状态</summary>
        public const string FIELDKEY_CANCELSTATUS = "FCancelStatus";
        /// <summary>单据单头字段-内码</summary>
        public const string FIELDKEY_ID = "FID";
        /// <summary>单据单头字段-单据币别</summary>
        public const string FIELDKEY_CURRID = "FCurrId";
        /// <summary>项目号</summary>
        public const string FIELDKEY_ENTRY_PROJECTNO = "FProjectNo";
        #region 单据体
        /// <summary>单据体-分录体</summary>
        public const string FIELDKEY_ENTRY_ENTITY = "FEntity";
        /// <summary>单据体字段-委外订单单号</summary>
        public const string FIELDKEY_ENTRY_SUBREQBILLNO = "FSUBReqBillNo";
        /// <summary>单据体字段-委外订单行号</summary>
        public const string FIELDKEY_ENTRY_SUBREQENTRYSEQ = "FSubReqEntrySeq";
        /// <summary>单据体字段-申请数量</summary>
        public const string FIELDKEY_ENTRY_APPQTY = "FAPPQty";
        /// <summary>单据体字段-实收数量</summary>
        public const string FIELDKEY_ENTRY_QTY = "FQty";
        /// <summary>单据体字段-序号</summary>
        public const string FIELDKEY_ENTRY_SEQ = "FSeq";
        /// <summary>明细ID</summary>
        public const string FIELDKEY_ENTRY_ENTRYID = "FEntryId";
        /// <summary>单据体字段-委外订单明细ID</summary>
        public const string FIELDKEY_ENTRY_SUBREQENTRYID = "FSubReqEntryId";
        /// <summary>单据体字段-有效期</summary>
        public const string FIELDKEY_ENTRY_EXPIRYDATE = "FExpiryDate";
        /// <summary>单据体字段-保管者类型</summary>
        public const string FIELDKEY_ENTRY_KEEPERTYPE = "FKeeperTypeId";
        /// <summary>单据体字段-物料编码条件</summary>
        public const string FIELDKEY_ENTRY_MATERIALID = "FMaterialId";
        /// <summary>单据体字段-物料名称</summary>
        public const string FIELDKEY_ENTRY_MATERIALNAME = "FMaterialName";
        /// <summary>单据体字段-单位</summary>
        public const string FIELDKEY_ENTRY_UNITID = "FUnitID";
        /// <summary>单据体字段-发料仓库</summary>
        public const string FIELDKEY_ENTRY_STOCKID = "FStockId";
        /// <summary>单据体字段-委外供应商</summary>
        public const string FIELDKEY_ENTRY_SUBSUPPLIERID = "FSubSupplierId";
        /// <summary>单据体字段-BOM版本</summary>
        public const string FIELDKEY_ENTRY_BOMID = "FBomId";
        /// <summary>单据体字段-批号</summary>
        public const string FIELDKEY_ENTRY_LOT = "FLot";
        /// <summary>单据体字段-批号文本</summary>
        public const string FIELDKEY_ENTRY_LOT_TEXT = "FLot_Text";
        /// <summary>单据体字段-代管理批号</summary>
        public const string FIELDKEY_ENTRY_PROXYLOT = "FProxyLotNo";
        /// <summary>单据体字段-保管者类型</summary>
        public const string FIELDKEY_ENTRY_PARENTOWNERTYPEID = "FParentOwnerTypeId";
        /// <summary>单据体字段-保管者</summary>
        public const string FIELDKEY_ENTRY_PARENTOWNERID = "FParentOwnerId";
        /// <summary>字段名-货主类型</summary>
        public const string FIELDKEY_ENTRY_OWNERTYPE = "FOwnerTypeId";
        /// <summary>字段名-货主</summary>
        public const string FIELDKEY_ENTRY_OWNERID = "FOwnerId";
        /// <summary>单据体字段-辅助属性</summary>
        public const string FIELDKEY_ENTRY_AUXPROPID = "FAuxPropId";
        /// <summary>单据体字段-委外用料清单单号</summary>
        public const string FIELDKEY_ENTRY_PPBOMBILLNO = "FPPBomBillNo";
        /// <summary>单据体字段-ppbom子项行id</summary>
        public const string FIELDKEY_ENTRY_PPBOMENTRYID = "FPPBOMEntryId";
        /// <summary>单据体字段-库存数量</summary>
        public const string FIELDKEY_ENTRY_STOCKQTY = "FStockQty";
        /// <summary>单据体字段-辅库存数量</summary>
        public const string FIELDKEY_ENTRY_SECSTOCKQTY = "FSecStockQty";
        /// <summary>单据体字段-退料类型</summary>
        public const string FIELDKEY_ENTRY_RETURNTYPE = "FReturnType";
        /// <summary>单据体字段-工序</summary>
        public const string FIELDKEY_ENTRY_OPERID = "FOperId";
        /// <summary>单据体字段-基本单位</summary>
        public const string FIELDKEY_ENTRY_BASEUNITID = "FBaseUnitId";
        /// <summary>单据体字段-基本单位申请数量</summary>
        public const string FIELDKEY_ENTRY_BASEAPPQTY = "FBaseAppQty";
        /// <summary>单据体字段-基本单位实收数量</summary>
        public const string FIELDKEY_ENTRY_BASEQTY = "FBaseQty";
        /// <summary>单据体字段-来源单据内码</summary>
        public const string FIELDKEY_ENTRY_SRCBILLID = "FSrcBillId";
        /// <summary>单据体字段-来源单据类型</summary>
        public const string FIELDKEY_ENTRY_SRCBILLTYPE = "FSrcBillType";
        /// <summary>单据体字段-来源单据单号</summary>
        public const string FIELDKEY_ENTRY_SRCBILLNO = "FSrcBillNo";
        /// <summary>单据体字段-来源单据行内码</summary>
        public const string FIELDKEY_ENTRY_SRCENTERYID = "FSrcEntryId";
        /// <summary>单据体字段-已退数量</summary>
        public const string FIELDKEY_ENTRY_SELREPICKEDQTY = "FSelRePickedQty";
        /// <summary>单据体字段-业务流程</summary>
        public const string FIELDKEY_ENTRY_FBFLOWID = "FBFLowId";
        /// <summary>单据体字段-库存状态</summary>
        public const string FIELDKEY_ENTRY_STOCKSTATUSID = "FStockStatusId";
        /// <summary>单据体字段-VMI业务</summary>
        public const string FIELDKEY_ENTRY_ENTRYVMIBUSINESS = "FEntryVmiBusiness";
        /// <summary>单据体字段-委外需求单内码</summary>
        public const string FIELDKEY_ENTRY_SUBREQID = "FSubReqId";
        /// <summary>单据体字段-来料物料</summary>
        public const string FIELDKEY_ENTRY_PARENTMATERIALID = "FParentMaterialId";
        #endregion
        #region 单头ORM键
        /// <summary>单据体orm键-日期</summary>
        public const string ORMKEY_BILLDATE = "Date";
        /// <summary>单据体orm键-OWNERTYPE</summary>
        public const string ORMKEY_OWNERTYPE = "OwnerTypeId";
        /// <summary>单据体orm键-OWNERID</summary>
        public const string ORMKEY_OWNERID = "OwnerId";
        /// <summary>单据体orm键-OWNERTYPE</summary>
        public const string ORMKEY_PARENTOWNERTYPEID = "ParentOwnerTypeId";
        /// <summary>单据体orm键-OWNERID</summary>
        public const string ORMKEY_PARENTOWNERID_ID = "ParentOwnerId_Id";
        /// <summary>单据体orm键-OWNERID</summary>
        public const string ORMKEY_PARENTOWNERID = "ParentOwnerId";
        /// <summary>单据体orm键-STOCKORGID</summary>
        public const string ORMKEY_STOCKORGID = "StockOrgId";
        /// <summary>单据体orm键-STOCKORGID</summary>
        public const string ORMKEY_STOCKORGID_ID = "StockOrgId_Id";
        /// <summary>单据体orm键-内码</summary>
        public const string ORMKEY_ID = "Id";
        #endregion
        #region 分录字段ORM键
        /// <summary>单据体orm键-业务流程</summary>
        public const string ORMKEY_ENTRY_FBFLOWID_Id = "BFLowId_Id";
        /// <summary>单据体orm键-内码</summary>
        public const string ORMKEY_ENTRY_ID = "Id";
        /// <summary>单据体orm键-分录体</summary>
        public const string ORMKEY_ENTRY_ENTITY = "Entity";
        /// <summary>单据体orm键-行号</summary>
        public const string ORMKEY_ENTRY_SEQ = "Seq";
        /// <summary>单据体orm键-单据编号</summary>
        public const string ORMKEY_BILLNO = "BillNo";
        /// <summary>单据体orm键-辅助属性</summary>
        public const string ORMKEY_ENTRY_AUXPROPID = "AuxPropId";
        /// <summary>单据体orm键-ppbom子项行内码</summary>
        public const string ORMKEY_ENTRY_PPBOMENTRYID = "PPBOMEntryId";
        /// <summary>单据体orm键-委外用料清单单号</summary>
        public const string ORMKEY_ENTRY_PPBOMBILLNO = "PPBomBillNo";
        /// <summary>单据体orm键-物料编码(条件)</summary>
        public const string ORMKEY_ENTRY_MATERIALID = "MaterialId";
        /// <summary>单据体orm键-物料编码(条件)</summary>
        public const string ORMKEY_ENTRY_MATERIALID_ID = "MaterialId_Id";
        /// <summary>单据体orm键-子单据体集合</summary>
        public const string ORMKEY_ENTRY_ENTITYDATA = "Entity";
        /// <summary>委外需求单行内码</summary>
        public const string ORMKEY_ENTRY_SUBREQENTRYID = "SubReqEntryId";
        /// <summary>委外需求单内码</summary>
        public const string ORM_SUBReqId = "SUBReqId";
        /// <summary>关联单据体行ID</summary>
        public const string ORMKEY_FENTITY_LINK = "FEntity_Link";
        /// <summary>单据体orm键-库存状态</summary>
        public const string ORMKEY_ENTRY_STOCKSTATUSID = "StockStatusId";
        /// <summary>单据体orm键-库存状态</summary>
        public const string ORMKEY_ENTRY_STOCKSTATUSID_ID = "StockStatusId_Id";
        /// <summary>单据体orm键-基本单位申请数量</summary>
        public const string ORMKEY_ENTRY_BASEAPPQTY = "BaseAppQty";
        /// <summary>单据体orm键-基本单位实收数量</summary>
        public const string ORMKEY_ENTRY_BASEQTY = "BaseQty";
        /// <summary>单据体orm键-生产日期</summary>
        public const string ORMKEY_ENTRY_PRODDATE = "ProduceDate";
        /// <summary>单据体orm键-有效期至</summary>
        public const string ORMKEY_ENTRY_EXPIRYDATE = "ExpiryDate";
        /// <summary>单据体字段名-发料仓库</summary>
        public const string ORMKEY_ENTRY_STOCKID = "StockId2";
        /// <summary>单据体字段名-日期</summary>
        public const string ORMKEY_ENTRY_BILLDATE = "Date";
        /// <summary>单据体字段名-收料组织</summary>
        public const string ORMKEY_ENTRY_RECVORGID = "StockOrgId";
        /// <summary>单据体字段名-货主类型</summary>
        public const string ORMKEY_ENTRY_OWNERTYPE = "OwnerTypeId";
        /// <summary>单据体字段名-货主</summary>
        public const string ORMKEY_ENTRY_OWNERID = "OwnerId";
        /// <summary>单据体orm键-货主</summary>
        public const string ORMKEY_OWNERID_ID = "OwnerId_Id";
        /// <summary>单据体orm键-单据状态</summary>
        public const string ORMKEY_DOCUMENTSTATUS = "DocumentStatus";
        /// <summary>单据体orm键-作废状态</summary>
        public const string ORMKEY_CANCELSTATUS = "CancelStatus";
        /// <summary>单据体orm键-来源单据内码</summary>
        public const string ORMKEY_ENTRY_SRCBILLID = "SrcBillId";
        /// <summary>单据体orm键-来源单据类型</summary>
        public const string ORMKEY_ENTRY_SRCBILLTYPE = "SrcBillType";
        /// <summary>单据体orm键-来源单据行内码</summary>
        public const string ORMKEY_ENTRY_ENTRYSRCENTERYID = "SrcEntryId";
        /// <summary>单据体orm键-已退数量</summary>
        public const string ORMKEY_ENTRY_SELREPICKEDQTY = "SelRePickedQty";
        /// <summary>单据体orm键-退料类型</summary>
        public const string ORMKEY_ENTRY_RETURNTYPE = "RETURNTYPE";
        /// <summary>单据体orm键-申请数量</summary>
        public const string ORMKEY_ENTRY_AppQTY = "APPQty";
        /// <summary>单据体orm键-实收数量</summary>
        public const string ORMKEY_ENTRY_QTY = "Qty";
        /// <summary>单据体orm键-VMI业务</summary>
        public const string ORMKEY_ENTRY_ENTRYVMIBUSINESS = "EntryVmiBusiness";
        #endregion
        #region 映射字段
        /// <summary>代理字段-已退数量</summary>
        public const string PROXY_ENTRY_ProxySelRePickedQty = "FProxySelRePickedQty";
        /// <summary>代理字段-来源单据单号</summary>
        public const string PROXY_ENTRY_ProxySrcBillNo = "FProxySrcBillNo";
        /// <summary>代理字段-来源单据行号</summary>
        public const string PROXY_ENTRY_ProxySrcEntrySeq = "FProxySrcEntrySeq";
        /// <summary>代理字段-委外订单单号</summary>
        public const string PROXY_ENTRY_ProxySubReqBillNo = "FProxySubReqBillNo";
        #endregion
    }
}
