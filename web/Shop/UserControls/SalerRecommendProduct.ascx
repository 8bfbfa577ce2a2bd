<%@ Control Language="C#" AutoEventWireup="true" Inherits="Shop_UserControls_SalerRecommendProduct" %>
<div class="saler-recommend"><% ShowSalerRecommendProduct(); %></div>
