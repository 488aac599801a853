// The client means JalvaVel.SdlCache wherever it writes SdlCache (BelraBex, also imported, has the server's SdlCache).
global using SdlCache = JalvaVel.SdlCache;
