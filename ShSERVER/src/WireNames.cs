// The service contract (JalvaVel/src/LordaliaWCF/ILordaliaServer.cs) names some types by their client-side
// (wire) name; on the server these are BelraBex classes of another name. These aliases let
// the same contract file compile here over the server's types. Names that BelraBex itself defines are not aliased.
global using SdlAccount = BelraBex.GarletorAccount;
global using SdlAccountType = BelraBex.GarletorAccountType;
global using SdlGLCode = BelraBex.GarletorGLCode;
global using SdlInterfaces = BelraBex.GarletorInterfaces;
global using SdlNote = BelraBex.GarletorNote;
global using SdlPastelExport = BelraBex.GarletorPastelExport;
global using StockCloseStockCloseListItem = BelraBex.StockClose.StockCloseListItem;
global using StockCloseOnHandDetailsStockCloseProduct = BelraBex.StockCloseOnHandDetails.StockCloseProduct;
global using CancelChannelRes = LANREVO.CancelChannelRes;
global using AirbnbCancelReason = LANREVO.AirbnbCancelReason;
