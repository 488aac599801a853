// Stands in for the CurrencyCodes library (unknown third-party code, not to be had): ISO 4217 currencies
// looked up by their numeric code, giving the alphabetic code and the symbol.
using System.Collections.Generic;

namespace CurrencyCodes
{
    public class Currency
    {
        public int Number { get; private set; }
        public string Code { get; private set; }
        public string Symbol { get; private set; }

        public Currency(int pNumber, string pCode, string pSymbol)
        {
            Number = pNumber;
            Code = pCode;
            Symbol = pSymbol;
        }
    }

    public class CurrencyCodes
    {
        private static readonly Dictionary<int, Currency> mCurrencies = new Dictionary<int, Currency>();

        static CurrencyCodes()
        {
            Add(36, "AUD", "$"); Add(72, "BWP", "P"); Add(124, "CAD", "$"); Add(156, "CNY", "\u00a5");
            Add(208, "DKK", "kr"); Add(356, "INR", "\u20b9"); Add(392, "JPY", "\u00a5"); Add(404, "KES", "KSh");
            Add(426, "LSL", "L"); Add(454, "MWK", "MK"); Add(480, "MUR", "\u20a8"); Add(504, "MAD", "DH");
            Add(516, "NAD", "N$"); Add(554, "NZD", "$"); Add(566, "NGN", "\u20a6"); Add(578, "NOK", "kr");
            Add(646, "RWF", "FRw"); Add(690, "SCR", "\u20a8"); Add(710, "ZAR", "R"); Add(748, "SZL", "E");
            Add(752, "SEK", "kr"); Add(756, "CHF", "CHF"); Add(784, "AED", "AED"); Add(800, "UGX", "USh");
            Add(826, "GBP", "\u00a3"); Add(834, "TZS", "TSh"); Add(840, "USD", "$"); Add(894, "ZMK", "ZK");
            Add(967, "ZMW", "ZK"); Add(932, "ZWL", "$"); Add(943, "MZN", "MT"); Add(973, "AOA", "Kz");
            Add(978, "EUR", "\u20ac");
        }

        private static void Add(int pNumber, string pCode, string pSymbol)
        {
            mCurrencies[pNumber] = new Currency(pNumber, pCode, pSymbol);
        }

        /// <summary>
        /// The currency with this ISO 4217 number; throws KeyNotFoundException for an unknown number.
        /// </summary>
        public Currency Get(int pNumber)
        {
            Currency currency;
            if (!mCurrencies.TryGetValue(pNumber, out currency))
                throw new KeyNotFoundException("Unknown ISO 4217 currency number " + pNumber);
            return currency;
        }

        /// <summary>
        /// The symbol for this ISO 4217 number, or "" when the number is unknown.
        /// </summary>
        public string GetSymbol(int pNumber)
        {
            Currency currency;
            return mCurrencies.TryGetValue(pNumber, out currency) ? currency.Symbol : "";
        }
    }
}
