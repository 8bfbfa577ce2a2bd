<%@ Page Language="C#" AutoEventWireup="true" Inherits="SeltaRa_Admin_Logout" %>
