using DatabaseHandlers;
using Newtonsoft.Json.Linq;
using SBase;

namespace BelraBex
{
    /// <summary>
    /// The value helpers that SdhInvoice, SdhReservation.ReadyForCheckInOut, SdlVenueInfo.SettingUpdates and BookmarkClass call on the values
    /// themselves (mComments.SQLString(true), mVenueID.SQLSetIdStr(), amount.CurrenceyFormat(symbol), token.GetArray()): the same
    /// SQL text as SBase.Utils and DatabaseHandler give, and amounts as SdhCurrencies.GetAltCurr writes them.
    /// </summary>
    public static class ValueExtensions
    {
        public static string SQLString(this string pValue, bool pMayNull = false)
        {
            return Utils.SQLString(pValue, pMayNull);
        }

        public static string SQLSetIdStr(this int pID)
        {
            return Utils.SQLSetIdStr(pID);
        }

        public static object SQLSetIdParm(this int pID)
        {
            return Utils.SQLSetIdParm(pID);
        }

        public static string SQLBoolean(this bool pValue)
        {
            return DatabaseHandler.SQLBoolean(pValue);
        }

        /// <summary>The amount with two decimals and thousands split by a space, after the symbol.</summary>
        public static string CurrenceyFormat(this decimal pAmount, string pSymbol)
        {
            return pAmount.ToString((pSymbol ?? "") + "# ##0.00");
        }

        /// <summary>The token as the JSON array it holds (the accounting packages' "Results" lists).</summary>
        public static JArray GetArray(this JToken pToken)
        {
            return (JArray)pToken;
        }

        /// <summary>
        /// The token's value converted to T (xToken["ID"].GetValue&lt;int&gt;()); a key the object does not hold (no
        /// token) gives T's default, as for a CustomerCategory's "Name" in getWebResponse's error text.
        /// </summary>
        public static T GetValue<T>(this JToken pToken)
        {
            return pToken == null ? default(T) : pToken.ToObject<T>();
        }
    }
}
