// Stands in for the CurrencyCodes library (unknown third-party code, not to be had): ISO 4217 currencies
// looked up by their numeric code, giving the name, the alphabetic code and the symbol.
using System.Collections.Generic;

namespace CurrencyCodes
{
    /// <summary>
    /// One ISO 4217 currency. CurrencyCodeID is its number (IDs are positive for every known code).
    /// </summary>
    public class CurrencyCode
    {
        public int CurrencyCodeID { get; set; }
        public string Name { get; set; }
        public string Code { get; set; }
        public int Number { get; set; }
        public string Symbol { get; set; }

        public CurrencyCode()
        {
            CurrencyCodeID = -1;
            Name = "";
            Code = "";
            Symbol = "";
        }
    }

    public class CurrencyCodes
    {
        private static readonly List<CurrencyCode> mCurrencies = new List<CurrencyCode>();

        static CurrencyCodes()
        {
            Add(36, "AUD", "$", "Australian Dollar"); Add(72, "BWP", "P", "Botswana Pula"); Add(124, "CAD", "$", "Canadian Dollar");
            Add(156, "CNY", "\u00a5", "Chinese Yuan"); Add(208, "DKK", "kr", "Danish Krone"); Add(356, "INR", "\u20b9", "Indian Rupee");
            Add(392, "JPY", "\u00a5", "Japanese Yen"); Add(404, "KES", "KSh", "Kenyan Shilling"); Add(426, "LSL", "L", "Lesotho Loti");
            Add(454, "MWK", "MK", "Malawian Kwacha"); Add(480, "MUR", "\u20a8", "Mauritian Rupee"); Add(504, "MAD", "DH", "Moroccan Dirham");
            Add(516, "NAD", "N$", "Namibian Dollar"); Add(554, "NZD", "$", "New Zealand Dollar"); Add(566, "NGN", "\u20a6", "Nigerian Naira");
            Add(578, "NOK", "kr", "Norwegian Krone"); Add(646, "RWF", "FRw", "Rwandan Franc"); Add(690, "SCR", "\u20a8", "Seychellois Rupee");
            Add(710, "ZAR", "R", "South African Rand"); Add(748, "SZL", "E", "Swazi Lilangeni"); Add(752, "SEK", "kr", "Swedish Krona");
            Add(756, "CHF", "CHF", "Swiss Franc"); Add(784, "AED", "AED", "UAE Dirham"); Add(800, "UGX", "USh", "Ugandan Shilling");
            Add(826, "GBP", "\u00a3", "Pound Sterling"); Add(834, "TZS", "TSh", "Tanzanian Shilling"); Add(840, "USD", "$", "US Dollar");
            Add(894, "ZMK", "ZK", "Zambian Kwacha (old)"); Add(967, "ZMW", "ZK", "Zambian Kwacha"); Add(932, "ZWL", "$", "Zimbabwe Dollar");
            Add(943, "MZN", "MT", "Mozambican Metical"); Add(973, "AOA", "Kz", "Angolan Kwanza"); Add(978, "EUR", "\u20ac", "Euro");
        }

        private static void Add(int pNumber, string pCode, string pSymbol, string pName)
        {
            mCurrencies.Add(new CurrencyCode { CurrencyCodeID = pNumber, Number = pNumber, Code = pCode, Symbol = pSymbol, Name = pName });
        }

        /// <summary>
        /// Every known currency.
        /// </summary>
        public List<CurrencyCode> CurrCodes
        {
            get { return new List<CurrencyCode>(mCurrencies); }
        }

        /// <summary>
        /// The currency with this ISO 4217 number, or null for an unknown number.
        /// </summary>
        public CurrencyCode Get(int pNumber)
        {
            return mCurrencies.Find(C => C.Number == pNumber);
        }

        public CurrencyCode GetCurrencyCode(int pNumber)
        {
            return Get(pNumber);
        }

        /// <summary>
        /// The alphabetic code for this ISO 4217 number, or "" when the number is unknown.
        /// </summary>
        public string GetCode(int pNumber)
        {
            CurrencyCode lCurrency = Get(pNumber);
            return lCurrency == null ? "" : lCurrency.Code;
        }

        /// <summary>
        /// The symbol for this ISO 4217 number, or "" when the number is unknown.
        /// </summary>
        public string GetSymbol(int pNumber)
        {
            CurrencyCode lCurrency = Get(pNumber);
            return lCurrency == null ? "" : lCurrency.Symbol;
        }
    }
}
