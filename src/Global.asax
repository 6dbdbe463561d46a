<%@ Application Codebehind="Global.asax.cs" Inherits="TelerikAggregate.MvcApplication" Language="C#" %>
