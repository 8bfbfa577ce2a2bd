<%@ Page Language="C#" AutoEventWireup="true" Inherits="notify_url_OrderPay" %>
