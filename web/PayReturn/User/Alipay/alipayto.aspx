<%@ Page Language="C#" AutoEventWireup="true" Inherits="User_Alipay_alipayto" %>
