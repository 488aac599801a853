// GarletorCache is the older name of the server-side cache BelraBex.SdlCache (one cache, see CONTRACTS.md):
// the BelraBex code names it both ways, so the old name points at the one class.
global using GarletorCache = BelraBex.SdlCache;

// Some files name the interface as DatabaseInterface.IDatabase with only `using DatabaseHandlers;` in force.
global using DatabaseInterface = DatabaseHandlers.DatabaseInterface;
