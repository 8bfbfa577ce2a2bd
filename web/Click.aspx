<%@ Page Language="C#" AutoEventWireup="true" Inherits="MelneNex.Web.Click" %>
