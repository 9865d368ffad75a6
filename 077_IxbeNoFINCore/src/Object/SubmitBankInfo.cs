/*
 * Carries one bill entry submitted to a bank: the bill id, entry id, bill type and pay amount. The
 * properties read and write their backing fields with no checks or conversion.
 */
using System;

namespace IxbeNo.FIN.Core.Object
{
    public sealed class SubmitBankInfo
    {
        /// <summary>
        /// Plain backing fields that start at zero or null; the class is sealed, so no subclass can
        /// change how they are stored.
        /// </summary>
        private long _fBillID;
        private long _fBillEnrtyID;
        private string _fBillType;
        private decimal _fPayAmount;

        public long FBillID
        {
            get
            {
                return this._fBillID;
            }
            set
            {
                this._fBillID = value;
            }
        }

        public long FBillEnrtyID
        {
            get
            {
                return this._fBillEnrtyID;
            }
            set
            {
                this._fBillEnrtyID = value;
            }
        }

        public string FBillType
        {
            get
            {
                return this._fBillType;
            }
            set
            {
                this._fBillType = value;
            }
        }

        /// <summary>
        /// Amount is a decimal with no sign or range check, so zero or negative values pass through
        /// unchanged.
        /// </summary>
        public decimal FPayAmount
        {
            get
            {
                return this._fPayAmount;
            }
            set
            {
                this._fPayAmount = value;
            }
        }
    }
}
