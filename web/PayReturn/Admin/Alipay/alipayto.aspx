<%@ Page Language="C#" AutoEventWireup="true" Inherits="MelneNex.Web.Admin.Admin_Alipay_alipayto" %>
