<%@ WebService Language="C#" Class="LANREVO.GuestAPI" %>
