/*
 * Holds printer connection settings. Maker, model and connection type are fixed at construction,
 * while Bluetooth name, MAC, IP, port, device ids, DPI and font stay settable.
 */
using System;

namespace Kingdee.BOS.Mobile.Printer.Common
{
    public class PrintConfigArgs
    {
        public string CompanyName { get; private set; }
        public string ProductModel { get; private set; }
        public string ConnectionType { get; private set; }
        public string BluetoothName { get; set; }
        public string MAC { get; set; }
        public string IP { get; set; }
        public int Port { get; set; }
        public long VendorId { get; set; }
        public int ProductId { get; set; }
        public int DPI { get; set; }
        public string FontFamily { get; set; }

        /// <summary>
        /// Fills every settable member with an empty string or zero, except VendorId.
        /// </summary>
        public PrintConfigArgs(string companyName, string productModel, string connectionType)
        {
            CompanyName = companyName;
            ProductModel = productModel;
            ConnectionType = connectionType;
            BluetoothName = string.Empty;
            MAC = string.Empty;
            IP = string.Empty;
            Port = 0;
            // VendorId gets 2655 only when companyName exactly matches this one name, using an
            // ordinal, case-sensitive comparison. Any other name, different casing included,
            // leaves it at 0.
            VendorId = String.Equals(CompanyName, "zebra") ? 2655/*0xA5F*/ : 0;
            ProductId = 0;
            DPI = 0;
            FontFamily = string.Empty;
        }

    }
}
