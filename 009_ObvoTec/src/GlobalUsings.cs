// The client's text resources are SBase.SdlResources (001).
global using SdlResources = SBase.SdlResources;
