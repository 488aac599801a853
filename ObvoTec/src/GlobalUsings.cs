// The client's text resources are SBase.SdlResources (Base).
global using SdlResources = SBase.SdlResources;
