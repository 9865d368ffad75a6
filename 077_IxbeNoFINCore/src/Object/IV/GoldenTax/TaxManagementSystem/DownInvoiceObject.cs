/*
 * Defines the XML shape of purchase and sale invoice tax data for use with XmlSerializer. RootData
 * carries the organisation and tax identity as attributes on a TaxData root. PurchaseData and
 * SaleData extend it with a BillData element whose invoices list holds invoice records, each with
 * repeated item lines. Every value is a string, so the serializer copies text without parsing
 * numbers or dates, and callers must convert amounts and dates themselves. The two range parameter
 * classes and the linked bill info carry no XML attributes; they describe what to query rather
 * than what is exchanged.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace IxbeNo.FIN.Core.Object.IV.GoldenTax.TaxManagementSystem
{
    /// <summary>
    /// Every property here is written as an attribute of the root element, not as a child element.
    /// The attribute, not the property name, fixes the XML name, so renaming a property alone
    /// leaves the XML unchanged.
    /// </summary>
    [XmlRoot("TaxData")]
    public class RootData
    {
        [XmlAttribute("TaxType")]
        public string TaxType { get; set; }

        [XmlAttribute("ObjectType")]
        public string ObjectType { get; set; }

        [XmlAttribute("OrgId")]
        public string OrgId { get; set; }

        [XmlAttribute("OrganizationCode")]
        public string OrganizationCode { get; set; }

        [XmlAttribute("OrganizationName")]
        public string OrganizationName { get; set; }

        [XmlAttribute("TaxNumber")]
        public string TaxNumber { get; set; }

        [XmlAttribute("OrgKey")]
        public string OrgKey { get; set; }

        /// <summary>
        /// The XML attribute name is lowercase orguuid, unlike the other attribute names on the
        /// root.
        /// </summary>
        [XmlAttribute("orguuid")]
        public string orguuid { get; set; }

    }

    /// <summary>
    /// Declares the same TaxData root as SaleData, so the element name alone does not tell a
    /// purchase document from a sale one; the caller picks the type to deserialize into.
    /// </summary>
    [XmlRoot("TaxData")]
    public class PurchaseData : RootData
    {


        /// <summary>
        /// BillData is a single child element under the root, holding the invoices wrapper.
        /// </summary>
        [XmlElement("BillData")]
        public PurchaseBillData BillData { get; set; }
    }
    public class PurchaseBillData
    {
        /// <summary>
        /// XmlArray together with XmlArrayItem produce a wrapper: one invoices element containing
        /// one invoice element per entry.
        /// </summary>
        [XmlArrayItem("invoice")]
        [XmlArray("invoices")]
        public List<PurchaseDataInvoice> invoices { get; set; }
    }
    /// <summary>
    /// Purchase-side invoice record. Besides the header fields it shares with SaleDataInvoice, it
    /// carries check, authentication, selection and filing status and date fields.
    /// </summary>
    public class PurchaseDataInvoice
    {
        [XmlElement("serialNo")]
        public string serialNo { get; set; }

        [XmlElement("type")]
        public string type { get; set; }

        [XmlElement("checkStatus")]
        public string checkStatus { get; set; }

        [XmlElement("invoiceCode")]
        public string invoiceCode { get; set; }
        [XmlElement("invoiceNo")]
        public string invoiceNo { get; set; }
        /// <summary>
        /// Dates such as invoiceDate keep whatever text format the source sends.
        /// </summary>
        [XmlElement("invoiceDate")]
        public string invoiceDate { get; set; }
        [XmlElement("checkCode")]
        public string checkCode { get; set; }
        [XmlElement("salerName")]
        public string salerName { get; set; }

        [XmlElement("salerTaxNo")]
        public string salerTaxNo { get; set; }

        [XmlElement("salerAddressPhone")]
        public string salerAddressPhone { get; set; }

        [XmlElement("salerAccount")]
        public string salerAccount { get; set; }

        [XmlElement("buyerName")]
        public string buyerName { get; set; }

        [XmlElement("buyerTaxNo")]
        public string buyerTaxNo { get; set; }

        [XmlElement("buyerAccount")]
        public string buyerAccount { get; set; }

        [XmlElement("buyerAddressPhone")]
        public string buyerAddressPhone { get; set; }

        /// <summary>
        /// Amounts are strings here, and invoiceAmount, taxAmount and totalAmount are not checked
        /// against each other.
        /// </summary>
        [XmlElement("invoiceAmount")]
        public string invoiceAmount { get; set; }
        [XmlElement("taxAmount")]
        public string taxAmount { get; set; }
        [XmlElement("totalAmount")]
        public string totalAmount { get; set; }
        [XmlElement("remark")]
        public string remark { get; set; }
        [XmlElement("proxyMark")]
        public string proxyMark { get; set; }
        [XmlElement("invoiceStatus")]
        public string invoiceStatus { get; set; }
        [XmlElement("inputInvoiceStatus")]
        public string inputInvoiceStatus { get; set; }
        [XmlElement("processingStatus")]
        public string processingStatus { get; set; }
        [XmlElement("receiveDate")]
        public string receiveDate { get; set; }
        [XmlElement("approveDate")]
        public string approveDate { get; set; }
        [XmlElement("collectionDate")]
        public string collectionDate { get; set; }
        [XmlElement("selectTime")]
        public string selectTime { get; set; }
        [XmlElement("authenticateFlag")]
        public string authenticateFlag { get; set; }
        [XmlElement("selectAuthenticateTime")]
        public string selectAuthenticateTime { get; set; }
        [XmlElement("scanAuthenticateTime")]
        public string scanAuthenticateTime { get; set; }
        [XmlElement("checkOutDate")]
        public string checkOutDate { get; set; }
        [XmlElement("fileDate")]
        public string fileDate { get; set; }
        [XmlElement("submitName")]
        public string submitName { get; set; }
        [XmlElement("submitDept")]
        public string submitDept { get; set; }
        [XmlElement("taxPeriod")]
        public string taxPeriod { get; set; }
        /// <summary>
        /// XmlElement on a list writes one item element per line directly inside the invoice, with
        /// no wrapping element, unlike invoices above.
        /// </summary>
        [XmlElement("item")]
        public List<PurchaseDataInvoiceItem> item { get; set; }
    }
    /// <summary>
    /// Uses the same element names and order as SaleDataInvoiceItem, but it is a separate type, so
    /// a change to one does not reach the other.
    /// </summary>
    public class PurchaseDataInvoiceItem
    {
        [XmlElement("goodsName")]
        public string goodsName { get; set; }

        [XmlElement("unitPrice")]
        public string unitPrice { get; set; }

        [XmlElement("num")]
        public string num { get; set; }

        [XmlElement("taxRate")]
        public string taxRate { get; set; }

        [XmlElement("unit")]
        public string unit { get; set; }
        [XmlElement("detailAmount")]
        public string detailAmount { get; set; }
        [XmlElement("specModel")]
        public string specModel { get; set; }
        [XmlElement("taxAmount")]
        public string taxAmount { get; set; }
        [XmlElement("goodsCode")]
        public string goodsCode { get; set; }
        [XmlElement("discountType")]
        public string discountType { get; set; }
        [XmlElement("zeroTaxRateFlag")]
        public string zeroTaxRateFlag { get; set; }
        [XmlElement("preferentialPolicy")]
        public string preferentialPolicy { get; set; }
    }
    /// <summary>
    /// Carries no XML attributes. Year and month are strings, so nothing here checks that they are
    /// numeric or in range.
    /// </summary>
    public class PurchaseDataRangePara
    {
        /// <summary>
        /// qbtc-全部推荐 peType-匹配类型
        /// </summary>
        public string queryRangeType { get; set; }

        /// <summary>
        /// 0 单据 1会计期间
        /// </summary>
        public string dataRangeType { get; set; }

        /// <summary>
        /// 单据-年
        /// </summary>
        public string year { get; set; }

        /// <summary>
        /// 单据-月
        /// </summary>
        public string month { get; set; }
    }


    /// <summary>
    /// Mirrors PurchaseData, with its BillData holding sale invoice records.
    /// </summary>
    [XmlRoot("TaxData")]
    public class SaleData : RootData
    {

        [XmlElement("BillData")]
        public SaleBillData BillData { get; set; }
    }
    public class SaleBillData
    {
        /// <summary>
        /// Uses the same invoices and invoice wrapper as PurchaseBillData.
        /// </summary>
        [XmlArrayItem("invoice")]
        [XmlArray("invoices")]
        public List<SaleDataInvoice> invoices { get; set; }
    }
    /// <summary>
    /// Sale-side invoice record. It drops the purchase check and authentication fields and adds
    /// issuer roles, a status, the original invoice code and number, a PDF link, an invoice type
    /// and the short-named fields used as they stand.
    /// </summary>
    public class SaleDataInvoice
    {
        [XmlElement("serialNo")]
        public string serialNo { get; set; }

        [XmlElement("type")]
        public string type { get; set; }

        [XmlElement("invoiceCode")]
        public string invoiceCode { get; set; }
        [XmlElement("invoiceNo")]
        public string invoiceNo { get; set; }
        [XmlElement("invoiceDate")]
        public string invoiceDate { get; set; }
        [XmlElement("checkCode")]
        public string checkCode { get; set; }
        [XmlElement("salerName")]
        public string salerName { get; set; }

        [XmlElement("salerTaxNo")]
        public string salerTaxNo { get; set; }

        [XmlElement("salerAddressPhone")]
        public string salerAddressPhone { get; set; }

        [XmlElement("salerAccount")]
        public string salerAccount { get; set; }

        [XmlElement("buyerName")]
        public string buyerName { get; set; }

        [XmlElement("buyerTaxNo")]
        public string buyerTaxNo { get; set; }

        [XmlElement("buyerAccount")]
        public string buyerAccount { get; set; }

        [XmlElement("buyerAddressPhone")]
        public string buyerAddressPhone { get; set; }

        [XmlElement("invoiceAmount")]
        public string invoiceAmount { get; set; }

        [XmlElement("taxAmount")]
        public string taxAmount { get; set; }

        [XmlElement("totalAmount")]
        public string totalAmount { get; set; }

        [XmlElement("remark")]
        public string remark { get; set; }

        [XmlElement("drawer")]
        public string drawer { get; set; }
        [XmlElement("reviewer")]
        public string reviewer { get; set; }
        [XmlElement("payee")]
        public string payee { get; set; }
        [XmlElement("status")]
        public string status { get; set; }

        [XmlElement("originalCode")]
        public string originalCode { get; set; }
        [XmlElement("originalNum")]
        public string originalNum { get; set; }
        /// <summary>
        /// The link is kept as text; nothing here fetches or checks it.
        /// </summary>
        [XmlElement("pdfUrl")]
        public string pdfUrl { get; set; }

        [XmlElement("invoiceType")]
        public string invoiceType { get; set; }

        [XmlElement("qdbz")]
        public string qdbz { get; set; }
        [XmlElement("qdxmmc")]
        public string qdxmmc { get; set; }
        [XmlElement("sgfp")]
        public string sgfp { get; set; }
        [XmlElement("invalidDate")]
        public string invalidDate { get; set; }
        [XmlElement("bizDate")]
        public string bizDate { get; set; }

        /// <summary>
        /// Repeated item elements sit directly under the invoice, as in PurchaseDataInvoice.
        /// </summary>
        [XmlElement("item")]
        public List<SaleDataInvoiceItem> item { get; set; }
    }
    public class SaleDataInvoiceItem
    {
        [XmlElement("goodsName")]
        public string goodsName { get; set; }

        [XmlElement("unitPrice")]
        public string unitPrice { get; set; }

        [XmlElement("num")]
        public string num { get; set; }

        [XmlElement("taxRate")]
        public string taxRate { get; set; }

        [XmlElement("unit")]
        public string unit { get; set; }
        [XmlElement("detailAmount")]
        public string detailAmount { get; set; }
        [XmlElement("specModel")]
        public string specModel { get; set; }
        [XmlElement("taxAmount")]
        public string taxAmount { get; set; }
        [XmlElement("goodsCode")]
        public string goodsCode { get; set; }
        [XmlElement("discountType")]
        public string discountType { get; set; }
        [XmlElement("zeroTaxRateFlag")]
        public string zeroTaxRateFlag { get; set; }
        [XmlElement("preferentialPolicy")]
        public string preferentialPolicy { get; set; }
    }
    /// <summary>
    /// Has the same query fields as PurchaseDataRangePara, plus a list of linked bills that stays
    /// null until a caller assigns it.
    /// </summary>
    public class SaleDataRangePara
    {
        /// <summary>
        /// qbtc-全部推荐 peType-匹配类型
        /// </summary>
        public string queryRangeType { get; set; }

        /// <summary>
        /// 0 单据 1会计期间
        /// </summary>
        public string dataRangeType { get; set; }

        /// <summary>
        /// 单据-年
        /// </summary>
        public string year { get; set; }

        /// <summary>
        /// 单据-月
        /// </summary>
        public string month { get; set; }
        
        public List<SaleDataRangeLinkedBillInfo> linkedBillInfoList { get; set; }
    }

    /// <summary>
    /// Names one linked bill by its key, together with the key of its business date field. There is
    /// no parameterless constructor, so each instance must be built with both keys, and a
    /// serializer that needs such a constructor cannot create it.
    /// </summary>
    public class SaleDataRangeLinkedBillInfo
    {
        /// <summary>
        /// Assigns both keys as given, with no null or empty check.
        /// </summary>
        public SaleDataRangeLinkedBillInfo(string billKey, string businessDateFieldKey)
        {
            this.billKey = billKey;
            this.businessDateFieldKey = businessDateFieldKey;
        }
        
        public string billKey { get; set; }
        /// <summary>
        /// 单据业务日期字段
        /// </summary>
        public string businessDateFieldKey { get; set; }
        
    }
}
