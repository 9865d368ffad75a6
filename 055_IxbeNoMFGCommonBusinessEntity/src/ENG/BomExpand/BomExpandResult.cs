/*
 * Builds the ORM metadata for one BOM expansion result row by registering the row's fields on the
 * shared BomExpandResultType descriptor. Each field is tied to a database column through the Alias
 * of its SimplePropertyAttribute. Fields that point at another entity are registered as a pair.
 * One is a complex property bound to that entity's type and excluded from the database by
 * DbIgnoreAttribute. The other is a simple `_Id` property that holds the key column. The
 * registrations run once, in the static constructor, and each resulting property object is kept in
 * a static field for reuse.
 */
namespace IxbeNo.MFG.Common.BusinessEntity.ENG.BomExpand
{
    using System;
    using Kingdee.BOS.Core.Util;
    using Kingdee.BOS.Orm.DataEntity;
    using Kingdee.BOS.Orm.Metadata.DataEntity;

    public partial class BomExpandView : IdView
    {
        public partial class BomExpandResult : IdView
        {
            /// <summary>
            /// The runtime runs a static constructor once, before the first use of BomExpandResult,
            /// so these registrations happen once per application domain. Each call reads
            /// BomExpandResultType, and the complex registrations also read entity types such as
            /// UNITType and OrganizationType, so those must already be assigned when this body
            /// runs. Every property object returned is stored in its matching static field.
            /// </summary>
            static BomExpandResult()
            {
                // Each simple registration passes the same arguments in order: the property name,
                // the CLR type, null as the default value, false, and an attribute whose Alias is
                // the column name. For example, "AccuDenominator" is stored as decimal in column
                // FACCUDENOMINATOR. Ratios are held as separate numerator and denominator columns
                // rather than one quotient. AccuNumerator pairs with AccuDenominator here,
                // BaseNumerator with BaseDenominator, and Numerator with Denominator, so changing
                // one half of a pair means checking the other.
                AccuDenominatorProperty = BomExpandResultType.RegisterSimpleProperty("AccuDenominator", typeof(decimal), null, false, new SimplePropertyAttribute { Alias = "FACCUDENOMINATOR" });
                AccuDisassmbleRateProperty = BomExpandResultType.RegisterSimpleProperty("AccuDisassmbleRate", typeof(decimal), null, false, new SimplePropertyAttribute { Alias = "FACCUDISASSMBLERATE" });
                AccuNumeratorProperty = BomExpandResultType.RegisterSimpleProperty("AccuNumerator", typeof(decimal), null, false, new SimplePropertyAttribute { Alias = "FACCUNUMERATOR" });
                ActualQtyProperty = BomExpandResultType.RegisterSimpleProperty("ActualQty", typeof(decimal), null, false, new SimplePropertyAttribute { Alias = "FACTUALQTY" });
                // Every bool field in this constructor sets DbType to StringFixedLength. This maps
                // the flag to a fixed-length string column instead of a numeric or bit column, and
                // the mapping layer converts between the two. TableGroup "A" places the column in
                // group A, while fields without a TableGroup keep the default placement. Among the
                // bool fields, IsExpanded and IsMrpRun are the only ones with no group.
                AllowOverProperty = BomExpandResultType.RegisterSimpleProperty("AllowOver", typeof(bool), null, false, new SimplePropertyAttribute { Alias = "FALLOWOVER", DbType = System.Data.DbType.StringFixedLength, TableGroup = "A" } );
                // This is the first reference pair. AuxPropId is bound to BD_FLEXSITEMDETAILVType
                // and carries DbIgnoreAttribute, so it has no column of its own. The value that
                // reaches the database is the long key in AuxPropId_Id, column FAUXPROPID. The
                // same complex-plus-`_Id` layout repeats for BaseUnitId, BomId, DemandOrgId,
                // MaterialId, OWNERID, ProcessId, STOCKID and the other paired fields below.
                AuxPropIdProperty = BomExpandResultType.RegisterComplexProperty("AuxPropId", BD_FLEXSITEMDETAILVType, false, new DbIgnoreAttribute());
                AuxPropId_IdProperty = BomExpandResultType.RegisterSimpleProperty("AuxPropId_Id", typeof(long), null, false, new SimplePropertyAttribute { Alias = "FAUXPROPID", TableGroup = "A" } );
                BackFlushTypeProperty = BomExpandResultType.RegisterSimpleProperty("BackFlushType", typeof(string), null, false, new SimplePropertyAttribute { Alias = "FBACKFLUSHTYPE", TableGroup = "A" } );
                BaseActDenominatorProperty = BomExpandResultType.RegisterSimpleProperty("BaseActDenominator", typeof(decimal), null, false, new SimplePropertyAttribute { Alias = "FBASEACTDENOMINATOR" });
                BaseActualQtyProperty = BomExpandResultType.RegisterSimpleProperty("BaseActualQty", typeof(decimal), null, false, new SimplePropertyAttribute { Alias = "FBASEACTUALQTY" });
                BaseDenominatorProperty = BomExpandResultType.RegisterSimpleProperty("BaseDenominator", typeof(decimal), null, false, new SimplePropertyAttribute { Alias = "FBASEDENOMINATOR" });
                // The property name BaseExtQtyR does not follow the name-to-column rule used
                // elsewhere, because its column is FBASEEXTQTY without the trailing R. Code that
                // queries by column and code that reads by property name must each use its own
                // spelling. This is also the only field placed in TableGroup "E".
                BaseExtQtyRProperty = BomExpandResultType.RegisterSimpleProperty("BaseExtQtyR", typeof(decimal), null, false, new SimplePropertyAttribute { Alias = "FBASEEXTQTY", TableGroup = "E" } );
                BaseFixScrapQtyProperty = BomExpandResultType.RegisterSimpleProperty("BaseFixScrapQty", typeof(decimal), null, false, new SimplePropertyAttribute { Alias = "FBASEFIXSCRAPQTY" });
                BaseNumeratorProperty = BomExpandResultType.RegisterSimpleProperty("BaseNumerator", typeof(decimal), null, false, new SimplePropertyAttribute { Alias = "FBASENUMERATOR" });
                BaseQtyProperty = BomExpandResultType.RegisterSimpleProperty("BaseQty", typeof(decimal), null, false, new SimplePropertyAttribute { Alias = "FBASEQTY" });
                // BaseUnitId is bound to UNITType, which ParentUnitId and UnitId also use, so a
                // row can carry three separate unit references. BaseUnitId_Id has no TableGroup,
                // while ParentUnitId_Id is in group A.
                BaseUnitIdProperty = BomExpandResultType.RegisterComplexProperty("BaseUnitId", UNITType, false, new DbIgnoreAttribute());
                BaseUnitId_IdProperty = BomExpandResultType.RegisterSimpleProperty("BaseUnitId_Id", typeof(long), null, false, new SimplePropertyAttribute { Alias = "FBASEUNITID" } );
                BatchQtyProperty = BomExpandResultType.RegisterSimpleProperty("BatchQty", typeof(decimal), null, false, new SimplePropertyAttribute { Alias = "FBATCHQTY" });
                BillAccuDenominatorProperty = BomExpandResultType.RegisterSimpleProperty("BillAccuDenominator", typeof(decimal), null, false, new SimplePropertyAttribute { Alias = "FBILLACCUDENOMINATOR" });
                BillAccuNumeratorProperty = BomExpandResultType.RegisterSimpleProperty("BillAccuNumerator", typeof(decimal), null, false, new SimplePropertyAttribute { Alias = "FBILLACCUNUMERATOR" });
                BillAccuYieldRateProperty = BomExpandResultType.RegisterSimpleProperty("BillAccuYieldRate", typeof(decimal), null, false, new SimplePropertyAttribute { Alias = "FBILLACCUYIELDRATE", TableGroup = "A" } );
                // Three fields identify the BOM entry behind this row. BomEntryControl and
                // BomEntryId are long values with default placement. BomEntryGuid is a string and
                // sits in group A. They are independent columns, and nothing here keeps them
                // consistent with each other.
                BomEntryControlProperty = BomExpandResultType.RegisterSimpleProperty("BomEntryControl", typeof(long), null, false, new SimplePropertyAttribute { Alias = "FBOMENTRYCONTROL" } );
                BomEntryGuidProperty = BomExpandResultType.RegisterSimpleProperty("BomEntryGuid", typeof(string), null, false, new SimplePropertyAttribute { Alias = "FBOMENTRYGUID", TableGroup = "A" } );
                BomEntryIdProperty = BomExpandResultType.RegisterSimpleProperty("BomEntryId", typeof(long), null, false, new SimplePropertyAttribute { Alias = "FBOMENTRYID" } );
                // BomId is bound to ENG_BOMType, and its key BomId_Id (column FBOMID) uses the
                // default placement. BomLevel, registered as long, holds this row's level within
                // the expansion.
                BomIdProperty = BomExpandResultType.RegisterComplexProperty("BomId", ENG_BOMType, false, new DbIgnoreAttribute());
                BomId_IdProperty = BomExpandResultType.RegisterSimpleProperty("BomId_Id", typeof(long), null, false, new SimplePropertyAttribute { Alias = "FBOMID" } );
                BomLevelProperty = BomExpandResultType.RegisterSimpleProperty("BomLevel", typeof(long), null, false, new SimplePropertyAttribute { Alias = "FBOMLEVEL" } );
                DayIdProperty = BomExpandResultType.RegisterSimpleProperty("DayId", typeof(long), null, false, new SimplePropertyAttribute { Alias = "FDAYID" } );
                // Four organization references share OrganizationType: DemandOrgId, InstockOrgId,
                // PickOrgId and SupplyOrgId. Their `_Id` keys all sit in TableGroup "A", and each
                // maps to its own column.
                DemandOrgIdProperty = BomExpandResultType.RegisterComplexProperty("DemandOrgId", OrganizationType, false, new DbIgnoreAttribute());
                DemandOrgId_IdProperty = BomExpandResultType.RegisterSimpleProperty("DemandOrgId_Id", typeof(long), null, false, new SimplePropertyAttribute { Alias = "FDEMANDORGID", TableGroup = "A" } );
                DenominatorProperty = BomExpandResultType.RegisterSimpleProperty("Denominator", typeof(decimal), null, false, new SimplePropertyAttribute { Alias = "FDENOMINATOR" });
                // DISASSMBLERATE is an upper-case property name, and lookups by name must match
                // that spelling exactly. It sits in group A, whereas AccuDisassmbleRate above
                // keeps the default placement.
                DISASSMBLERATEProperty = BomExpandResultType.RegisterSimpleProperty("DISASSMBLERATE", typeof(decimal), null, false, new SimplePropertyAttribute { Alias = "FDISASSMBLERATE", TableGroup = "A" } );
                DosageTypeProperty = BomExpandResultType.RegisterSimpleProperty("DosageType", typeof(string), null, false, new SimplePropertyAttribute { Alias = "FDOSAGETYPE" });
                // Date fields such as EffectDate, ExpireDate, NeedDate, StartDate and SupplyDate
                // are registered as DateTime?. An absent date is therefore null rather than a
                // DateTime sentinel. Only EffectDate and ExpireDate carry TableGroup "A".
                EffectDateProperty = BomExpandResultType.RegisterSimpleProperty("EffectDate", typeof(DateTime?), null, false, new SimplePropertyAttribute { Alias = "FEFFECTDATE", TableGroup = "A" } );
                ErpClsIdProperty = BomExpandResultType.RegisterSimpleProperty("ErpClsId", typeof(string), null, false, new SimplePropertyAttribute { Alias = "FERPCLSID" });
                ExceptionCodeProperty = BomExpandResultType.RegisterSimpleProperty("ExceptionCode", typeof(string), null, false, new SimplePropertyAttribute { Alias = "FEXCEPTIONCODE" });
                ExpireDateProperty = BomExpandResultType.RegisterSimpleProperty("ExpireDate", typeof(DateTime?), null, false, new SimplePropertyAttribute { Alias = "FEXPIREDATE", TableGroup = "A" } );
                // FISGETSCRAP keeps the column-style name as its property name, so the property
                // and its alias are the same string.
                FISGETSCRAPProperty = BomExpandResultType.RegisterSimpleProperty("FISGETSCRAP", typeof(bool), null, false, new SimplePropertyAttribute { Alias = "FISGETSCRAP", DbType = System.Data.DbType.StringFixedLength, TableGroup = "A" } );
                FixScrapQtyProperty = BomExpandResultType.RegisterSimpleProperty("FixScrapQty", typeof(decimal), null, false, new SimplePropertyAttribute { Alias = "FFIXSCRAPQTY" });
                InstockOrgIdProperty = BomExpandResultType.RegisterComplexProperty("InstockOrgId", OrganizationType, false, new DbIgnoreAttribute());
                InstockOrgId_IdProperty = BomExpandResultType.RegisterSimpleProperty("InstockOrgId_Id", typeof(long), null, false, new SimplePropertyAttribute { Alias = "FINSTOCKORGID", TableGroup = "A" } );
                IsExpandedProperty = BomExpandResultType.RegisterSimpleProperty("IsExpanded", typeof(bool), null, false, new SimplePropertyAttribute { Alias = "FISEXPANDED", DbType = System.Data.DbType.StringFixedLength } );
                IsKeyItemProperty = BomExpandResultType.RegisterSimpleProperty("IsKeyItem", typeof(bool), null, false, new SimplePropertyAttribute { Alias = "FISKEYITEM", DbType = System.Data.DbType.StringFixedLength, TableGroup = "A" } );
                ISMinIssueQtyProperty = BomExpandResultType.RegisterSimpleProperty("ISMinIssueQty", typeof(bool), null, false, new SimplePropertyAttribute { Alias = "FISMINISSUEQTY", DbType = System.Data.DbType.StringFixedLength, TableGroup = "A" } );
                IsMrpRunProperty = BomExpandResultType.RegisterSimpleProperty("IsMrpRun", typeof(bool), null, false, new SimplePropertyAttribute { Alias = "FISMRPRUN", DbType = System.Data.DbType.StringFixedLength } );
                ISSkipProperty = BomExpandResultType.RegisterSimpleProperty("ISSkip", typeof(bool), null, false, new SimplePropertyAttribute { Alias = "FISSKIP", DbType = System.Data.DbType.StringFixedLength, TableGroup = "A" } );
                IsSubsKeyItemProperty = BomExpandResultType.RegisterSimpleProperty("IsSubsKeyItem", typeof(bool), null, false, new SimplePropertyAttribute { Alias = "FISSUBSKEYITEM", DbType = System.Data.DbType.StringFixedLength, TableGroup = "A" } );
                ISSUETYPEProperty = BomExpandResultType.RegisterSimpleProperty("ISSUETYPE", typeof(string), null, false, new SimplePropertyAttribute { Alias = "FISSUETYPE", TableGroup = "A" } );
                // MaterialId is bound to MATERIALType. Its key MaterialId_Id maps to FMATERIALID
                // with default placement, and the free-text MaterialType is stored alongside it as
                // a string.
                MaterialIdProperty = BomExpandResultType.RegisterComplexProperty("MaterialId", MATERIALType, false, new DbIgnoreAttribute());
                MaterialId_IdProperty = BomExpandResultType.RegisterSimpleProperty("MaterialId_Id", typeof(long), null, false, new SimplePropertyAttribute { Alias = "FMATERIALID" } );
                MaterialTypeProperty = BomExpandResultType.RegisterSimpleProperty("MaterialType", typeof(string), null, false, new SimplePropertyAttribute { Alias = "FMATERIALTYPE" });
                MemoProperty = BomExpandResultType.RegisterSimpleProperty("Memo", typeof(string), null, false, new SimplePropertyAttribute { Alias = "FMEMO", TableGroup = "A" } );
                MtoNoProperty = BomExpandResultType.RegisterSimpleProperty("MtoNo", typeof(string), null, false, new SimplePropertyAttribute { Alias = "FMTONO", TableGroup = "A" } );
                NeedDateProperty = BomExpandResultType.RegisterSimpleProperty("NeedDate", typeof(DateTime?), null, false, new SimplePropertyAttribute { Alias = "FNEEDDATE" } );
                NeedQtyProperty = BomExpandResultType.RegisterSimpleProperty("NeedQty", typeof(decimal), null, false, new SimplePropertyAttribute { Alias = "FNEEDQTY" });
                NumeratorProperty = BomExpandResultType.RegisterSimpleProperty("Numerator", typeof(decimal), null, false, new SimplePropertyAttribute { Alias = "FNUMERATOR" });
                OffsetTimeProperty = BomExpandResultType.RegisterSimpleProperty("OffsetTime", typeof(decimal), null, false, new SimplePropertyAttribute { Alias = "FOFFSETTIME" });
                OperIdProperty = BomExpandResultType.RegisterSimpleProperty("OperId", typeof(long), null, false, new SimplePropertyAttribute { Alias = "FOPERID", TableGroup = "A" } );
                OPTQUEUEProperty = BomExpandResultType.RegisterSimpleProperty("OPTQUEUE", typeof(string), null, false, new SimplePropertyAttribute { Alias = "FOPTQUEUE", TableGroup = "A" } );
                OverControlModeProperty = BomExpandResultType.RegisterSimpleProperty("OverControlMode", typeof(string), null, false, new SimplePropertyAttribute { Alias = "FOVERCONTROLMODE", TableGroup = "A" } );
                OverRateProperty = BomExpandResultType.RegisterSimpleProperty("OverRate", typeof(decimal), null, false, new SimplePropertyAttribute { Alias = "FOVERRATE", TableGroup = "A" } );
                // OWNERID is bound to ItemType rather than to a specific entity type. OWNERTYPEID,
                // a string in the same group, is stored next to its key OWNERID_Id.
                OWNERIDProperty = BomExpandResultType.RegisterComplexProperty("OWNERID", ItemType, false, new DbIgnoreAttribute());
                OWNERID_IdProperty = BomExpandResultType.RegisterSimpleProperty("OWNERID_Id", typeof(long), null, false, new SimplePropertyAttribute { Alias = "FOWNERID", TableGroup = "A" } );
                OWNERTYPEIDProperty = BomExpandResultType.RegisterSimpleProperty("OWNERTYPEID", typeof(string), null, false, new SimplePropertyAttribute { Alias = "FOWNERTYPEID", TableGroup = "A" } );
                // ParentEntryId, PathEntryId and TopEntryId are registered as strings, while
                // BomEntryId and SrcEntryId are long. Comparing these identifiers across fields
                // therefore needs an explicit conversion.
                ParentEntryIdProperty = BomExpandResultType.RegisterSimpleProperty("ParentEntryId", typeof(string), null, false, new SimplePropertyAttribute { Alias = "FPARENTENTRYID" });
                ParentUnitIdProperty = BomExpandResultType.RegisterComplexProperty("ParentUnitId", UNITType, false, new DbIgnoreAttribute());
                ParentUnitId_IdProperty = BomExpandResultType.RegisterSimpleProperty("ParentUnitId_Id", typeof(long), null, false, new SimplePropertyAttribute { Alias = "FPARENTUNITID", TableGroup = "A" } );
                PathEntryIdProperty = BomExpandResultType.RegisterSimpleProperty("PathEntryId", typeof(string), null, false, new SimplePropertyAttribute { Alias = "FPATHENTRYID" });
                PickOrgIdProperty = BomExpandResultType.RegisterComplexProperty("PickOrgId", OrganizationType, false, new DbIgnoreAttribute());
                PickOrgId_IdProperty = BomExpandResultType.RegisterSimpleProperty("PickOrgId_Id", typeof(long), null, false, new SimplePropertyAttribute { Alias = "FPICKORGID", TableGroup = "A" } );
                PositionNoProperty = BomExpandResultType.RegisterSimpleProperty("PositionNo", typeof(string), null, false, new SimplePropertyAttribute { Alias = "FPOSITIONNO", TableGroup = "A" } );
                // ProcessId is bound to ENG_PROCESSType, and its key sits in group A next to
                // OperId, OPTQUEUE and PositionNo.
                ProcessIdProperty = BomExpandResultType.RegisterComplexProperty("ProcessId", ENG_PROCESSType, false, new DbIgnoreAttribute());
                ProcessId_IdProperty = BomExpandResultType.RegisterSimpleProperty("ProcessId_Id", typeof(long), null, false, new SimplePropertyAttribute { Alias = "FPROCESSID", TableGroup = "A" } );
                QtyProperty = BomExpandResultType.RegisterSimpleProperty("Qty", typeof(decimal), null, false, new SimplePropertyAttribute { Alias = "FQTY" });
                // The replacement fields ReplaceGroup, ReplacePolicy, ReplacePriority and
                // ReplaceType all sit in group A. ReplaceGroup and ReplacePriority are long, and
                // ReplacePolicy and ReplaceType are strings.
                ReplaceGroupProperty = BomExpandResultType.RegisterSimpleProperty("ReplaceGroup", typeof(long), null, false, new SimplePropertyAttribute { Alias = "FREPLACEGROUP", TableGroup = "A" } );
                ReplacePolicyProperty = BomExpandResultType.RegisterSimpleProperty("ReplacePolicy", typeof(string), null, false, new SimplePropertyAttribute { Alias = "FREPLACEPOLICY", TableGroup = "A" } );
                ReplacePriorityProperty = BomExpandResultType.RegisterSimpleProperty("ReplacePriority", typeof(long), null, false, new SimplePropertyAttribute { Alias = "FREPLACEPRIORITY", TableGroup = "A" } );
                ReplaceTypeProperty = BomExpandResultType.RegisterSimpleProperty("ReplaceType", typeof(string), null, false, new SimplePropertyAttribute { Alias = "FREPLACETYPE", TableGroup = "A" } );
                // RowId is a string column with default placement. It is distinct from the entry
                // identifiers registered elsewhere in this constructor.
                RowIdProperty = BomExpandResultType.RegisterSimpleProperty("RowId", typeof(string), null, false, new SimplePropertyAttribute { Alias = "FROWID" });
                ScrapRateProperty = BomExpandResultType.RegisterSimpleProperty("ScrapRate", typeof(decimal), null, false, new SimplePropertyAttribute { Alias = "FSCRAPRATE" });
                SrcBillNoProperty = BomExpandResultType.RegisterSimpleProperty("SrcBillNo", typeof(string), null, false, new SimplePropertyAttribute { Alias = "FSRCBILLNO" });
                SrcEntryIdProperty = BomExpandResultType.RegisterSimpleProperty("SrcEntryId", typeof(long), null, false, new SimplePropertyAttribute { Alias = "FSRCENTRYID" } );
                // SrcFormId is bound to NeedTypeBillType. Its key SrcFormId_Id is registered as
                // string, the only `_Id` key in this constructor that is not long, so code reading
                // it must not cast it to a number.
                SrcFormIdProperty = BomExpandResultType.RegisterComplexProperty("SrcFormId", NeedTypeBillType, false, new DbIgnoreAttribute());
                SrcFormId_IdProperty = BomExpandResultType.RegisterSimpleProperty("SrcFormId_Id", typeof(string), null, false, new SimplePropertyAttribute { Alias = "FSRCFORMID" });
                // SrcInterId, SrcSeqNo and SrcEntryId are long, while SrcBillNo is a string. All
                // of them use default placement.
                SrcInterIdProperty = BomExpandResultType.RegisterSimpleProperty("SrcInterId", typeof(long), null, false, new SimplePropertyAttribute { Alias = "FSRCINTERID" } );
                SrcSeqNoProperty = BomExpandResultType.RegisterSimpleProperty("SrcSeqNo", typeof(long), null, false, new SimplePropertyAttribute { Alias = "FSRCSEQNO" } );
                StartDateProperty = BomExpandResultType.RegisterSimpleProperty("StartDate", typeof(DateTime?), null, false, new SimplePropertyAttribute { Alias = "FSTARTDATE" } );
                // STOCKID is bound to BD_StockType, and STOCKLOCID to BD_FLEXVALUESDETAILType.
                // Both keys sit in group A and map to FSTOCKID and FSTOCKLOCID respectively.
                STOCKIDProperty = BomExpandResultType.RegisterComplexProperty("STOCKID", BD_StockType, false, new DbIgnoreAttribute());
                STOCKID_IdProperty = BomExpandResultType.RegisterSimpleProperty("STOCKID_Id", typeof(long), null, false, new SimplePropertyAttribute { Alias = "FSTOCKID", TableGroup = "A" } );
                STOCKLOCIDProperty = BomExpandResultType.RegisterComplexProperty("STOCKLOCID", BD_FLEXVALUESDETAILType, false, new DbIgnoreAttribute());
                STOCKLOCID_IdProperty = BomExpandResultType.RegisterSimpleProperty("STOCKLOCID_Id", typeof(long), null, false, new SimplePropertyAttribute { Alias = "FSTOCKLOCID", TableGroup = "A" } );
                SupplyDateProperty = BomExpandResultType.RegisterSimpleProperty("SupplyDate", typeof(DateTime?), null, false, new SimplePropertyAttribute { Alias = "FSUPPLYDATE" } );
                SupplyGroupProperty = BomExpandResultType.RegisterSimpleProperty("SupplyGroup", typeof(long), null, false, new SimplePropertyAttribute { Alias = "FSUPPLYGROUP", TableGroup = "A" } );
                SupplyManagerEntryIdProperty = BomExpandResultType.RegisterSimpleProperty("SupplyManagerEntryId", typeof(long), null, false, new SimplePropertyAttribute { Alias = "FSUPPLYMANAGERENTRYID", TableGroup = "A" } );
                // SupplyManagerId is bound to SUPPLYMANAGEType. SupplyManagerEntryId, registered
                // just above as long, is a separate column and is not part of this pair.
                SupplyManagerIdProperty = BomExpandResultType.RegisterComplexProperty("SupplyManagerId", SUPPLYMANAGEType, false, new DbIgnoreAttribute());
                SupplyManagerId_IdProperty = BomExpandResultType.RegisterSimpleProperty("SupplyManagerId_Id", typeof(long), null, false, new SimplePropertyAttribute { Alias = "FSUPPLYMANAGERID", TableGroup = "A" } );
                SUPPLYMODEProperty = BomExpandResultType.RegisterSimpleProperty("SUPPLYMODE", typeof(string), null, false, new SimplePropertyAttribute { Alias = "FSUPPLYMODE", TableGroup = "A" } );
                SupplyOrgIdProperty = BomExpandResultType.RegisterComplexProperty("SupplyOrgId", OrganizationType, false, new DbIgnoreAttribute());
                SupplyOrgId_IdProperty = BomExpandResultType.RegisterSimpleProperty("SupplyOrgId_Id", typeof(long), null, false, new SimplePropertyAttribute { Alias = "FSUPPLYORGID", TableGroup = "A" } );
                // SupRate, TimeUnit and TopEntryId use default placement, while TotalGroup below
                // sits in group A. SupRate is decimal, and the other three are strings.
                SupRateProperty = BomExpandResultType.RegisterSimpleProperty("SupRate", typeof(decimal), null, false, new SimplePropertyAttribute { Alias = "FSUPRATE" });
                TimeUnitProperty = BomExpandResultType.RegisterSimpleProperty("TimeUnit", typeof(string), null, false, new SimplePropertyAttribute { Alias = "FTIMEUNIT" });
                TopEntryIdProperty = BomExpandResultType.RegisterSimpleProperty("TopEntryId", typeof(string), null, false, new SimplePropertyAttribute { Alias = "FTOPENTRYID" });
                TotalGroupProperty = BomExpandResultType.RegisterSimpleProperty("TotalGroup", typeof(string), null, false, new SimplePropertyAttribute { Alias = "FTOTALGROUP", TableGroup = "A" } );
                // UnitId is bound to UNITType, and its key UnitId_Id maps to FUNITID with default
                // placement, the same as BaseUnitId_Id.
                UnitIdProperty = BomExpandResultType.RegisterComplexProperty("UnitId", UNITType, false, new DbIgnoreAttribute());
                UnitId_IdProperty = BomExpandResultType.RegisterSimpleProperty("UnitId_Id", typeof(long), null, false, new SimplePropertyAttribute { Alias = "FUNITID" } );
                // The last pair binds WorkCalId to WorkCalType, with its long key in FWORKCALID
                // under default placement. Once this line completes, every static property field
                // assigned in this constructor holds its registered property object.
                WorkCalIdProperty = BomExpandResultType.RegisterComplexProperty("WorkCalId", WorkCalType, false, new DbIgnoreAttribute());
                WorkCalId_IdProperty = BomExpandResultType.RegisterSimpleProperty("WorkCalId_Id", typeof(long), null, false, new SimplePropertyAttribute { Alias = "FWORKCALID" } );
                }
        }
    }
}
