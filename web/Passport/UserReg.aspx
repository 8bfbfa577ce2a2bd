<%@ Page Language="C#" AutoEventWireup="true" Inherits="Passport_UserReg" %>
<%@ Register TagPrefix="uc" TagName="Top" Src="~/UserControls/cmpy_Top.ascx" %>
<%@ Register TagPrefix="uc" TagName="Foot" Src="~/UserControls/CMYP_Foot.ascx" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <meta charset="utf-8" />
    <title>会员注册</title>
</head>
<body>
    <form id="form1" runat="server">
    <uc:Top ID="Top1" runat="server" />
    <div class="reg">
        <h3>会员注册</h3>
        <asp:HiddenField ID="H_ComeUrl" runat="server" />
        <p>用户名：<input type="text" name="H_UserName" /></p>
        <p>密码：<input type="password" name="H_UserPassword" /></p>
        <asp:PlaceHolder ID="ShowPasswordCheck" runat="server"><p>密码由6-16个英文字母、数字或符号组成，不能全是字母或全是数字。</p></asp:PlaceHolder>
        <p>确认密码：<asp:TextBox ID="RePassword" runat="server" TextMode="Password" /></p>
        <p>电子邮件：<input type="text" name="H_UserEmail" /></p>
        <p>密码提示问题：<asp:DropDownList ID="H_UserQuestion" runat="server" /></p>
        <p>提示答案：<input type="text" name="H_UserAnswer" /></p>
        <p>性别：<label><input type="radio" name="H_UserSex" value="1" checked="checked" />男</label>
            <label><input type="radio" name="H_UserSex" value="0" />女</label></p>
        <asp:PlaceHolder ID="tabMember" runat="server">
            <p>会员类型：<asp:RadioButtonList ID="RadioMemberList" runat="server" RepeatLayout="Flow" RepeatDirection="Horizontal" /></p>
        </asp:PlaceHolder>
        <asp:PlaceHolder ID="RegProtected" runat="server"><p>注册问题：<asp:Label ID="RegCheckQuestion" runat="server" /></p></asp:PlaceHolder>
        <asp:PlaceHolder ID="EnableRegCheckCode" runat="server">
            <p>验证码：<input type="text" name="CheckCode" /> <img src="/SeltaRa/ValidateCode.aspx" alt="验证码" /></p>
        </asp:PlaceHolder>
        <fieldset><legend>选填资料</legend>
            真实姓名 <input type="text" name="TrueName" /> 手机 <input type="text" name="MobilePhone" /> 住宅电话 <input type="text" name="HomePhone" />
            传真 <input type="text" name="Fax" /> 出生日期 <input type="text" name="Birthday" /> 民族 <input type="text" name="Nation" /><br />
            国家 <input type="text" name="Country" /> 城市 <input type="text" name="City" /> 地址 <input type="text" name="Address" />
            邮编 <input type="text" name="ZipCode" /> 来自 <input type="text" name="ComeFrom" /><br />
            身份证号 <input type="text" name="IDCard" /> 身份证照片 <input type="text" name="IDCardPhoto" /> 学历 <input type="text" name="Eductation" />
            毕业学校 <input type="text" name="GraduteSchool" /><br />
            ICQ <input type="text" name="ICQ" /> QQ <input type="text" name="OICQ" /> MSN <input type="text" name="MSN" />
            旺旺 <input type="text" name="Taobaowangwang" /> 主页 <input type="text" name="HomePage" />
        </fieldset>
        <p><input type="submit" name="RegButton" value="同意条款并注册" /> 已有帐号？<a href="/Passport/Login.aspx">登录</a></p>
    </div>
    <uc:Foot ID="Foot1" runat="server" />
    </form>
</body>
</html>
