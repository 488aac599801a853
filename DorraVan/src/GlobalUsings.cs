// The client's data types are the server's (BelraBex); where a name is in both JalvaVel and BelraBex the client means JalvaVel's.
global using BelraBex;
global using SdlCache = JalvaVel.SdlCache;
global using SdlEmailMessage = JalvaVel.SdlEmailMessage;
global using SdlMapiEmail = JalvaVel.SdlMapiEmail;
global using PayBayInterface = JalvaVel.PayBayInterface;
global using SdlResources = SBase.SdlResources;
