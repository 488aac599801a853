// Names the forms use unqualified that live in other parts under one meaning throughout WelroVex:
// the client's string table is SBase.SdlResources (Base); a note is the server's GarletorNote (018, as JalvaVel aliases it).
global using SdlResources = SBase.SdlResources;
global using SdlNote = BelraBex.GarletorNote;
// the user's application rights (SdUsers.AuthApps) under the name the employee-group and security forms use
global using SdlApp = BelraBex.Enums.ShAppTypes;
// the invoice-format combos of the venue settings (index + 1 = the venue's format value)
global using TFormat = BelraBex.Enums.InvoiceFormat;
// a product's measurement kind (SdlProducts.MeasurementTypeID: units, litres, kg) as the stock-issue control names it
global using ProductMeasurement = BelraBex.Enums.MeasurementTypes;
// the venue's accounting system ids (SdlVenueInfo.AccountingSystem) as the GL-code form names them
global using AccountingSystemType = BelraBex.Enums.AccountingSystemTypes;
// an ISO currency (SdlCache.CurrencyCodes / GetCurrencyCode)
global using CurrencyCode = CurrencyCodes.CurrencyCode;
