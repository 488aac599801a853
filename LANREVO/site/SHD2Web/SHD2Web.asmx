<%@ WebService Language="C#" Class="LanteLio.SHD2WEB" %>
