<%@ Application Codebehind="Global.asax.cs" Inherits="ClinicalStudy.Base.Web.MvcApplication" Language="C#" %>
