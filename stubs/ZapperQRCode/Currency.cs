// Stands in for Zapper.QRCode.Enums.Currency of Zapper's QR-code library (not to be had). The venue stores the
// currency as the enum's number (SdVenues.ZapperCurrencyID) and SdlImage sends its name as the ISO 4217 code.
namespace Zapper.QRCode.Enums
{
    public enum Currency
    {
        ZAR = 1,
        USD = 2,
        EUR = 3,
        GBP = 4,
        NAD = 5,
        BWP = 6
    }
}
