<%@ Page Language="C#" AutoEventWireup="true" Inherits="User_Alipay_notify_url" %>
