// The tests mean the client core's cache (JalvaVel.SdlCache) where they write SdlCache.
global using SdlCache = JalvaVel.SdlCache;
