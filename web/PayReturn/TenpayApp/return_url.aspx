<%@ Page Language="C#" AutoEventWireup="true" Inherits="tenpay.return_url" %>
