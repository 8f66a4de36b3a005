<%@ WebHandler Language="C#" Class="FenveLin.Web.Grid" %>
