<%@ WebService Language="C#" Class="LANREVO.PMS2WEB" %>
