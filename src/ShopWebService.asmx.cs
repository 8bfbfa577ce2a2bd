/*
 * Backs a shop's storefront editor and its forum threads as script-callable web methods over
 * HLMall_StoreModule, HLShop_Shop, HLMall_Thread and HLMall_Threadreply. The set* methods only
 * stage values through SetGetCookies: each adds its module number to a comma-separated "ModuleID"
 * entry and stores its settings under named keys. ConfirmIssue must be called afterwards, because
 * it alone reads that entry and writes every listed module's staged values into the shop's module
 * rows, optionally also setting the shop's CSSID. The thread methods insert, edit, reply to, flag
 * and delete threads, using the user field's signed-in member for ownership checks and author
 * names. Failed statements are mostly logged through StaticFun.WriteErrorLog and reported as a
 * count of 0.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.Services;
using System.Web.Services.Protocols;
using System.Web.Script.Serialization;
using System.Data;
using System.Text;
using MelneNex.Common;
using MelneNex.Web;
using System.Collections.Generic;

/// <summary>
/// The ScriptService attribute lets browser script call these web methods as well as SOAP clients;
/// every public method marked WebMethod is an endpoint, while ExisteModuleID and the private
/// helpers are not.
/// </summary>
[WebService(Namespace = "http://tempuri.org/")]
[WebServiceBinding(ConformsTo = WsiProfiles.BasicProfile1_1)]
[System.Web.Script.Services.ScriptService]
public class ShopWebService : System.Web.Services.WebService
{
    /// <summary>
    /// Shared database access for every method of this service instance; each query and update in
    /// the class goes through this one Conn object.
    /// </summary>
    Conn conn = new Conn();
    /// <summary>
    /// Signed-in member context; its UserID and UserName drive the ownership checks in
    /// IsShopOwnerOfThread and DelThread and the reply author name in ReplyThread.
    /// </summary>
    OnlineUser user = new OnlineUser();
    public ShopWebService()
    {
    }

    /// <summary>
    /// Returns a constant string without touching the database or any staged value.
    /// </summary>
    [WebMethod]
    public string HelloWorld()
    {
        return "Hello World";
    }

    /// <summary>
    /// Reads the shop's slider module (ModuleID 4) and returns a list with at most one ShopSlider;
    /// the list is empty when the shop has no such row or the query returns null.
    /// </summary>
    [WebMethod]
    public List<ShopSlider> GetShopSliderData(int ShopID)
    {
        List<ShopSlider> list = new List<ShopSlider>();
        int i = 0;
        // ShopID is an int, so the concatenation can only add digits to the query text.
        DataTable dtable = conn.GetDataTable("select * from HLMall_StoreModule where ModuleID=4 and ShopID=" + ShopID + "");
        if (dtable != null && dtable.Rows.Count > 0)
        {
            DataRow dr = dtable.Rows[0];
            // A DBNull column gives "" from ToString, so null and empty paths are both skipped by
            // the count. The count does not need the filled slots to be adjacent: paths in slots 1
            // and 3 with 2, 4 and 5 empty give herfNum 2.
            if (dr["SliderPath1"].ToString() != "") { i = i + 1; }
            if (dr["SliderPath2"].ToString() != "") { i = i + 1; }
            if (dr["SliderPath3"].ToString() != "") { i = i + 1; }
            if (dr["SliderPath4"].ToString() != "") { i = i + 1; }
            if (dr["SliderPath5"].ToString() != "") { i = i + 1; }
            // SliderElement goes through Int32.Parse, which throws on an empty or non-numeric
            // column; nothing in this method catches that.
            list.Add(new ShopSlider()
            {
                herfNum = i,
                SliderPath1 = dr["SliderPath1"].ToString(),
                SliderPath2 = dr["SliderPath2"].ToString(),
                SliderPath3 = dr["SliderPath3"].ToString(),
                SliderPath4 = dr["SliderPath4"].ToString(),
                SliderPath5 = dr["SliderPath5"].ToString(),
                Sliderherf1 = dr["Sliderherf1"].ToString(),
                Sliderherf2 = dr["Sliderherf2"].ToString(),
                Sliderherf3 = dr["Sliderherf3"].ToString(),
                Sliderherf4 = dr["Sliderherf4"].ToString(),
                Sliderherf5 = dr["Sliderherf5"].ToString(),
                SliderElement = Int32.Parse(dr["SliderElement"].ToString())
            });
        }
        // The table is disposed whether or not it held a row, but only after the row's values were
        // copied into the ShopSlider.
        if (dtable != null)
        {
            dtable.Dispose();
        }
        return list;
    }

    /// <summary>
    /// Sets or clears one of the Setsgoes, EssenceArea or Locking flags of a thread, or deletes it,
    /// and returns the number of affected rows. The result is 0 when the caller does not own the
    /// thread's shop or the statement fails.
    /// </summary>
    [WebMethod]
    public int intStatus(int ThreadID, string getSetStatus)
    {
        string sqlstr = "";
        int intBack = 0;
        // The ownership check runs before any statement is chosen, so for a non-owner nothing is
        // executed.
        if (!IsShopOwnerOfThread(ThreadID)) return 0;
        // Only the seven listed values choose a statement; any other value leaves sqlstr empty.
        switch (getSetStatus)
        {
            case "setGoes": sqlstr = "update HLMall_Thread set Setsgoes=1 where ThreadID=" + ThreadID + ""; break;
            case "NotsetGoes": sqlstr = "update HLMall_Thread set Setsgoes=0 where ThreadID=" + ThreadID + ""; break;
            case "setEssence": sqlstr = "update HLMall_Thread set EssenceArea=1 where ThreadID=" + ThreadID + ""; break;
            case "NotsetEssence": sqlstr = "update HLMall_Thread set EssenceArea=0 where ThreadID=" + ThreadID + ""; break;
            case "setLock": sqlstr = "update HLMall_Thread set Locking=1 where ThreadID=" + ThreadID + ""; break;
            case "NotsetLock": sqlstr = "update HLMall_Thread set Locking=0 where ThreadID=" + ThreadID + ""; break;
            case "setDel": sqlstr = "delete HLMall_Thread where ThreadID=" + ThreadID + ""; break;
        }
        try
        {
            intBack = conn.Execute(sqlstr);
        }
        catch (Exception e)
        {
            StaticFun.WriteErrorLog(e);
            intBack = 0;
        }
        // Replies are removed only after the thread delete reported at least one row. This second
        // delete is outside the try block, so its exceptions are not caught, and its row count is
        // not part of the return value.
        if (getSetStatus == "setDel" && intBack > 0)
        {
            conn.Execute("delete HLMall_Threadreply where ThreadID=" + ThreadID + "");
        }
        return intBack;
    }

    /// <summary>
    /// Stages the settings of module 6 (post order and post count) for a later ConfirmIssue.
    /// </summary>
    [WebMethod]
    public void setThreadType(int OrderByID, int ShowPostsNum)
    {
        // The "ModuleID" entry is a comma-separated list of module numbers. If it is missing or
        // empty it becomes "6"; otherwise ",6" is appended unless ExisteModuleID finds 6 already
        // there. For example, "1,4" becomes "1,4,6", while "1,6" is kept as it is.
        if (SetGetCookies.Get("ModuleID") != null)
        {
            if (SetGetCookies.Get("ModuleID").Value != "")
            {
                if (!ExisteModuleID(SetGetCookies.Get("ModuleID").Value, "6"))
                {
                    SetGetCookies.Set("ModuleID", SetGetCookies.Get("ModuleID").Value + ",6");
                }
            }
            else
            {
                SetGetCookies.Set("ModuleID", "6");
            }
        }
        else
        {
            SetGetCookies.Set("ModuleID", "6");
        }

        // The two ints are stored as text; ConfirmIssue parses them back and falls back to 1 and
        // 10 if parsing fails.
        SetGetCookies.Set("JlOrderByID", OrderByID.ToString());
        SetGetCookies.Set("JlShowPostsNum", ShowPostsNum.ToString());
    }

    /// <summary>
    /// Stages module 4 (the picture slider). Only one picture and link are staged, and ConfirmIssue
    /// writes them into SliderPath1 and Sliderherf1 alone.
    /// </summary>
    [WebMethod]
    public void setShopSlider(string ModuleTitle, string picAddress, string UrlAddress, int picElement, int picCut)
    {
        // Registers module number 4 in the "ModuleID" list, following the same missing, empty and
        // duplicate rules as the other setters.
        if (SetGetCookies.Get("ModuleID") != null)
        {
            if (SetGetCookies.Get("ModuleID").Value != "")
            {
                if (!ExisteModuleID(SetGetCookies.Get("ModuleID").Value, "4"))
                {
                    SetGetCookies.Set("ModuleID", SetGetCookies.Get("ModuleID").Value + ",4");
                }
            }
            else
            {
                SetGetCookies.Set("ModuleID", "4");
            }
        }
        else
        {
            SetGetCookies.Set("ModuleID", "4");
        }

        // The title and addresses are stored as given; ConfirmIssue reads them back without
        // URL-decoding.
        SetGetCookies.Set("picModuleName", ModuleTitle);
        SetGetCookies.Set("picAddress", picAddress);
        SetGetCookies.Set("picUrlAddress", UrlAddress);
        SetGetCookies.Set("picElement", picElement.ToString());
        SetGetCookies.Set("picCut", picCut.ToString());
    }

    /// <summary>
    /// Stages module 3 (shop keyword).
    /// </summary>
    [WebMethod]
    public void setShopKey(string StrKeys)
    {
        // A null or empty argument leaves any earlier "Keyword" value in place, yet module 3 is
        // still registered below. ConfirmIssue then writes that earlier keyword, or "" if none was
        // ever stored.
        if (StrKeys != null && StrKeys != "")
        {
            SetGetCookies.Set("Keyword", StrKeys);
        }
        if (SetGetCookies.Get("ModuleID") != null)
        {
            if (SetGetCookies.Get("ModuleID").Value != "")
            {
                if (!ExisteModuleID(SetGetCookies.Get("ModuleID").Value, "3"))
                {
                    SetGetCookies.Set("ModuleID", SetGetCookies.Get("ModuleID").Value + ",3");
                }
            }
            else
            {
                SetGetCookies.Set("ModuleID", "3");
            }

        }
        else
        {
            SetGetCookies.Set("ModuleID", "3");
        }
    }

    /// <summary>
    /// Stages module 1 (product ranking): title, class, count, price range and show type.
    /// </summary>
    [WebMethod]
    public void setProductRanking(string ModuleName, int SelectClassID, int ShowProductNum, decimal Pricerange1, decimal Pricerange2, string ShowType)
    {
        if (SetGetCookies.Get("ModuleID") != null)
        {
            if (SetGetCookies.Get("ModuleID").Value != "")
            {
                if (!ExisteModuleID(SetGetCookies.Get("ModuleID").Value, "1"))
                {
                    SetGetCookies.Set("ModuleID", SetGetCookies.Get("ModuleID").Value + ",1");
                }
            }
            else
            {
                SetGetCookies.Set("ModuleID", "1");
            }
        }
        else
        {
            SetGetCookies.Set("ModuleID", "1");
        }

        SetGetCookies.Set("RankModuleName", ModuleName);
        SetGetCookies.Set("RankClassID", SelectClassID.ToString());
        SetGetCookies.Set("RankShowNum", ShowProductNum.ToString());
        // Decimals are stored through ToString and parsed back with Decimal.Parse in ConfirmIssue;
        // a value that fails to parse becomes 0.
        SetGetCookies.Set("RankPrice1", Pricerange1.ToString());
        SetGetCookies.Set("RankPrice2", Pricerange2.ToString());
        SetGetCookies.Set("RankShowType", ShowType);
    }

    /// <summary>
    /// Stages module 5 (picture size, product count and sort order).
    /// </summary>
    [WebMethod]
    public void setEliteProduct(int PicSize, int ProductNum, string StrOrderBy)
    {
        if (SetGetCookies.Get("ModuleID") != null)
        {
            if (SetGetCookies.Get("ModuleID").Value != "")
            {
                if (!ExisteModuleID(SetGetCookies.Get("ModuleID").Value, "5"))
                {
                    SetGetCookies.Set("ModuleID", SetGetCookies.Get("ModuleID").Value + ",5");
                }
            }
            else
            {
                SetGetCookies.Set("ModuleID", "5");
            }
        }
        else
        {
            SetGetCookies.Set("ModuleID", "5");
        }
        SetGetCookies.Set("ElitePicSize", PicSize.ToString());
        SetGetCookies.Set("EliteProNum", ProductNum.ToString());
        SetGetCookies.Set("EliteOrderBy", StrOrderBy);
    }

    /// <summary>
    /// Stages module 7 (product list): title, keyword, class, product type, price range, picture
    /// size, item count and order.
    /// </summary>
    [WebMethod]
    public void setShopProductList(string ModuleName, string PLKeyword, int SelectClassID, int ProductType, decimal RangePrice1, decimal RangePrice2, int picSize, int itemNum, string orderType)
    {
        if (SetGetCookies.Get("ModuleID") != null)
        {
            if (SetGetCookies.Get("ModuleID").Value != "")
            {
                if (!ExisteModuleID(SetGetCookies.Get("ModuleID").Value, "7"))
                {
                    SetGetCookies.Set("ModuleID", SetGetCookies.Get("ModuleID").Value + ",7");
                }
            }
            else
            {
                SetGetCookies.Set("ModuleID", "7");
            }
        }
        else
        {
            SetGetCookies.Set("ModuleID", "7");
        }
        SetGetCookies.Set("PLModuleName", ModuleName);
        SetGetCookies.Set("PLKeyword", PLKeyword);
        SetGetCookies.Set("PLSelectClassID", SelectClassID.ToString());
        SetGetCookies.Set("PLProductType", ProductType.ToString());
        SetGetCookies.Set("PLPrice1", RangePrice1.ToString());
        SetGetCookies.Set("PLPrice2", RangePrice2.ToString());
        SetGetCookies.Set("PLpicSize", picSize.ToString());
        SetGetCookies.Set("PLitemNum", itemNum.ToString());
        SetGetCookies.Set("PLorderType", orderType);
    }

    /// <summary>
    /// Stages one of three custom text blocks. JustID 1 maps to module 8 (Top* keys), 2 to module 9
    /// (Left* keys) and 3 to module 10 (Right* keys); any other JustID stores nothing and leaves
    /// "ModuleID" unchanged.
    /// </summary>
    [WebMethod]
    public void setCustomizeComment(string ModuleName, string CustomizeComment, int JustID)
    {
        if (SetGetCookies.Get("ModuleID") != null)
        {
            // With a non-empty list the module number is appended only when absent, so calling
            // again with the same JustID only overwrites that block's name and comment.
            if (SetGetCookies.Get("ModuleID").Value != "")
            {
                switch (JustID)
                {
                    case 1:
                        if (!ExisteModuleID(SetGetCookies.Get("ModuleID").Value, "8"))
                        {
                            SetGetCookies.Set("ModuleID", SetGetCookies.Get("ModuleID").Value + ",8");
                        }
                        SetGetCookies.Set("TopCusName", ModuleName);
                        SetGetCookies.Set("TopCusComment", CustomizeComment);
                        break;
                    case 2:
                        if (!ExisteModuleID(SetGetCookies.Get("ModuleID").Value, "9"))
                        {
                            SetGetCookies.Set("ModuleID", SetGetCookies.Get("ModuleID").Value + ",9");
                        }
                        SetGetCookies.Set("LeftCusName", ModuleName);
                        SetGetCookies.Set("LeftCusComment", CustomizeComment);
                        break;
                    case 3:
                        if (!ExisteModuleID(SetGetCookies.Get("ModuleID").Value, "10"))
                        {
                            SetGetCookies.Set("ModuleID", SetGetCookies.Get("ModuleID").Value + ",10");
                        }
                        SetGetCookies.Set("RightCusName", ModuleName);
                        SetGetCookies.Set("RightCusComment", CustomizeComment);
                        break;
                }
            }
            else
            {
                // With an empty list, or with the key missing in the branch below, the list is set
                // to just this block's module number.
                switch (JustID)
                {
                    case 1:
                        SetGetCookies.Set("ModuleID", "8");
                        SetGetCookies.Set("TopCusName", ModuleName);
                        SetGetCookies.Set("TopCusComment", CustomizeComment);
                        break;
                    case 2:
                        SetGetCookies.Set("ModuleID", "9");
                        SetGetCookies.Set("LeftCusName", ModuleName);
                        SetGetCookies.Set("LeftCusComment", CustomizeComment);
                        break;
                    case 3:
                        SetGetCookies.Set("ModuleID", "10");
                        SetGetCookies.Set("RightCusName", ModuleName);
                        SetGetCookies.Set("RightCusComment", CustomizeComment);
                        break;
                }
            }


        }
        else
        {
            switch (JustID)
            {
                case 1:
                    SetGetCookies.Set("ModuleID", "8");
                    SetGetCookies.Set("TopCusName", ModuleName);
                    SetGetCookies.Set("TopCusComment", CustomizeComment);
                    break;
                case 2:
                    SetGetCookies.Set("ModuleID", "9");
                    SetGetCookies.Set("LeftCusName", ModuleName);
                    SetGetCookies.Set("LeftCusComment", CustomizeComment);
                    break;
                case 3:
                    SetGetCookies.Set("ModuleID", "10");
                    SetGetCookies.Set("RightCusName", ModuleName);
                    SetGetCookies.Set("RightCusComment", CustomizeComment);
                    break;
            }
        }
    }

    /// <summary>
    /// Writes every staged module listed in "ModuleID" into the shop's HLMall_StoreModule rows,
    /// then sets the shop's CSSID when cssID is positive. The staged values are not cleared here.
    /// </summary>
    [WebMethod]
    public int ConfirmIssue(int ShopID, int cssID)
    {
        // intBack is overwritten by each module's update, so only the last processed module's row
        // count survives into the return value. For example, with "1,4" and cssID 3, where each
        // update touches one row, module 1's count is discarded and the method returns 1 + 1 = 2.
        int intBack = 0;
        int SslBack = 0;
        StringBuilder strSql = new StringBuilder();
        string[] strArray;
        if (SetGetCookies.Get("ModuleID") != null)
        {
            // Splitting an empty value gives one empty entry; no case matches it, so no module is
            // written.
            strArray = SetGetCookies.Get("ModuleID").Value.Split(',');
        }
        else
        {
            strArray = new string[0];
        }
        if (strArray.Length > 0)
        {
            // Entries are handled in stored order. A repeated number would run its update twice,
            // and numbers without a case (such as 2) are skipped.
            for (int i = 0; i < strArray.Length; i++)
            {
                // The builder is emptied at the start of each entry so that the statement built
                // for one module never carries text from the previous one.
                strSql.Remove(0, strSql.Length);
                switch (strArray[i])
                {
                    // Module 1. Each staged value falls back to a default when its key is missing
                    // or fails to parse: class -1, count 10, prices 0 and a fixed default
                    // show-type text.
                    case "1":
                        string RankModuleName = "";
                        if (SetGetCookies.Get("RankModuleName") != null)
                        {
                            // Only the title is URL-decoded; RankShowType is read as stored.
                            RankModuleName = HttpUtility.UrlDecode(SetGetCookies.Get("RankModuleName").Value);
                        }
                        int RankClassID = -1;
                        if (SetGetCookies.Get("RankClassID") != null)
                        {
                            try
                            {
                                RankClassID = Int32.Parse(SetGetCookies.Get("RankClassID").Value);
                            }
                            catch (Exception e)
                            {
                                StaticFun.WriteErrorLog(e);
                                RankClassID = -1;
                            }
                        }
                        int RankShowNum = 10;
                        if (SetGetCookies.Get("RankShowNum") != null)
                        {
                            try
                            {
                                RankShowNum = Int32.Parse(SetGetCookies.Get("RankShowNum").Value);
                            }
                            catch (Exception e)
                            {
                                StaticFun.WriteErrorLog(e);
                                RankShowNum = 10;
                            }

                        }
                        decimal RankPrice1 = 0;
                        decimal RankPrice2 = 0;
                        if (SetGetCookies.Get("RankPrice1") != null)
                        {
                            try
                            {
                                RankPrice1 = Decimal.Parse(SetGetCookies.Get("RankPrice1").Value);
                            }
                            catch (Exception e)
                            {
                                StaticFun.WriteErrorLog(e);
                                RankPrice1 = 0;
                            }
                        }
                        if (SetGetCookies.Get("RankPrice2") != null)
                        {
                            try
                            {
                                RankPrice2 = Decimal.Parse(SetGetCookies.Get("RankPrice2").Value);
                            }
                            catch (Exception e)
                            {
                                StaticFun.WriteErrorLog(e);
                                RankPrice2 = 0;
                            }
                        }
                        string RankShowType = "本月热销排行";
                        if (SetGetCookies.Get("RankShowType") != null)
                        {
                            RankShowType = SetGetCookies.Get("RankShowType").Value;
                        }

                        // Text values pass through SqlText, which doubles single quotes so they
                        // fit inside the quoted literals. Numbers are appended from already-parsed
                        // int and decimal values.
                        strSql.Append("Update HLMall_StoreModule set ModuleName='"
                            + SqlText(RankModuleName) + "',ClassID=" + RankClassID + ",");

                        strSql.Append("ShowProductNum=" + RankShowNum + ",Pricerange1=" + RankPrice1
                            + ",Pricerange2=" + RankPrice2 + ",");
                        // The WHERE clause targets only the module row for this shop, so a shop
                        // without a ModuleID 1 row gives a count of 0 rather than an insert.
                        strSql.Append("ShowType='" + SqlText(RankShowType) + "' where ModuleID=1 and ShopID=" + ShopID);
                        try
                        {
                            intBack = conn.Execute(strSql.ToString());
                        }
                        catch (Exception e)
                        {
                            StaticFun.WriteErrorLog(e);
                            intBack = 0;
                        }
                        break;
                    // Module 3. The keyword is URL-decoded and defaults to "" when absent.
                    case "3":
                        string Keyword = "";
                        if (SetGetCookies.Get("Keyword") != null)
                        {
                            Keyword = HttpUtility.UrlDecode(SetGetCookies.Get("Keyword").Value);
                        }
                        try
                        {
                            intBack = conn.Execute("Update HLMall_StoreModule set Keyword='" + SqlText(Keyword) + "' where ModuleID=3 and ShopID=" + ShopID);
                        }
                        catch (Exception e)
                        {
                            StaticFun.WriteErrorLog(e);
                            intBack = 0;
                        }

                        break;
                    // Module 4. Name, address and link are read without decoding; the picture
                    // element defaults to 120 and the cut type to 1.
                    case "4":
                        string picModuleName = "图片轮廓";
                        if (SetGetCookies.Get("picModuleName") != null)
                        {
                            picModuleName = SetGetCookies.Get("picModuleName").Value;
                        }

                        string picAddress = "";
                        if (SetGetCookies.Get("picAddress") != null)
                        {
                            picAddress = SetGetCookies.Get("picAddress").Value;
                        }

                        string picUrlAddress = "";
                        if (SetGetCookies.Get("picUrlAddress") != null)
                        {
                            picUrlAddress = SetGetCookies.Get("picUrlAddress").Value;
                        }

                        int picElement = 120;
                        if (SetGetCookies.Get("picElement") != null)
                        {
                            try
                            {
                                picElement = Int32.Parse(SetGetCookies.Get("picElement").Value);
                            }
                            catch (Exception e)
                            {
                                StaticFun.WriteErrorLog(e);
                                picElement = 120;
                            }
                        }

                        int picCut = 1;
                        if (SetGetCookies.Get("picCut") != null)
                        {
                            try
                            {
                                picCut = Int32.Parse(SetGetCookies.Get("picCut").Value);
                            }
                            catch (Exception e)
                            {
                                StaticFun.WriteErrorLog(e);
                                picCut = 1;
                            }
                        }

                        // Only slot 1 of the five slider columns is written; SliderPath2–5 and
                        // Sliderherf2–5 keep their stored values.
                        strSql.Append("Update HLMall_StoreModule set ModuleName='"
                            + SqlText(picModuleName) + "',SliderPath1='" + SqlText(picAddress) + "',");

                        strSql.Append("Sliderherf1='" + SqlText(picUrlAddress) + "',SliderElement=" + picElement
                            + ",SliderCutType=" + picCut + " where ModuleID=4 and ShopID=" + ShopID);

                        try
                        {
                            intBack = conn.Execute(strSql.ToString());
                        }
                        catch (Exception e)
                        {
                            StaticFun.WriteErrorLog(e);
                            intBack = 0;
                        }
                        break;

                    // Module 5. Defaults are picture size 120, six products and order "NewOn"; the
                    // order text is quoted through SqlText.
                    case "5":
                        int ElitePicSize = 120;
                        if (SetGetCookies.Get("ElitePicSize") != null)
                        {
                            try
                            {
                                ElitePicSize = Int32.Parse(SetGetCookies.Get("ElitePicSize").Value);
                            }
                            catch (Exception e)
                            {
                                StaticFun.WriteErrorLog(e);
                                ElitePicSize = 120;
                            }
                        }

                        int EliteProNum = 6;
                        if (SetGetCookies.Get("EliteProNum") != null)
                        {
                            try
                            {
                                EliteProNum = Int32.Parse(SetGetCookies.Get("EliteProNum").Value);
                            }
                            catch (Exception e)
                            {
                                StaticFun.WriteErrorLog(e);
                                EliteProNum = 6;
                            }
                        }

                        string strOrderBy = "NewOn";
                        if (SetGetCookies.Get("EliteOrderBy") != null)
                        {
                            strOrderBy = SetGetCookies.Get("EliteOrderBy").Value;
                        }
                        try
                        {
                            intBack = conn.Execute("Update HLMall_StoreModule set Picturesize=" + ElitePicSize + ",ShowProductNum=" + EliteProNum
                             + ",Sortingway='" + SqlText(strOrderBy) + "' where ModuleID=5 and ShopID=" + ShopID);
                        }
                        catch (Exception e)
                        {
                            StaticFun.WriteErrorLog(e);
                            intBack = 0;
                        }
                        break;

                    // Module 6. The staged order id goes into PostsShowType and the count into
                    // ShowPostsNum, with defaults 1 and 10.
                    case "6":
                        int strJlOrderByID = 1;
                        if (SetGetCookies.Get("JlOrderByID") != null)
                        {
                            try
                            {
                                strJlOrderByID = Int32.Parse(SetGetCookies.Get("JlOrderByID").Value);
                            }
                            catch (Exception e)
                            {
                                StaticFun.WriteErrorLog(e);
                                strJlOrderByID = 1;
                            }
                        }
                        int strJlShowPostsNum = 10;
                        if (SetGetCookies.Get("JlShowPostsNum") != null)
                        {
                            try
                            {
                                strJlShowPostsNum = Int32.Parse(SetGetCookies.Get("JlShowPostsNum").Value);
                            }
                            catch (Exception e)
                            {
                                StaticFun.WriteErrorLog(e);
                                strJlShowPostsNum = 10;
                            }
                        }
                        try
                        {
                            intBack = conn.Execute("Update HLMall_StoreModule set PostsShowType=" + strJlOrderByID + ",ShowPostsNum=" + strJlShowPostsNum + " where ModuleID=6 and ShopID=" + ShopID);
                        }
                        catch (Exception e)
                        {
                            StaticFun.WriteErrorLog(e);
                            intBack = 0;
                        }
                        break;

                    // Module 7. Only the title is URL-decoded. Defaults are: fixed title text,
                    // empty keyword, class and type -1, prices 0, picture size 120, ten items and
                    // order "Humanspirit".
                    case "7":
                        string ModuleName = "商品列表";
                        if (SetGetCookies.Get("PLModuleName") != null)
                        {
                            ModuleName = HttpUtility.UrlDecode(SetGetCookies.Get("PLModuleName").Value);
                        }
                        string Keywords = "";
                        if (SetGetCookies.Get("PLKeyword") != null)
                        {
                            Keywords = SetGetCookies.Get("PLKeyword").Value;
                        }
                        int PLSelectClassID = -1;
                        if (SetGetCookies.Get("PLSelectClassID") != null)
                        {
                            try
                            {
                                PLSelectClassID = Int32.Parse(SetGetCookies.Get("PLSelectClassID").Value);
                            }
                            catch (Exception e)
                            {
                                StaticFun.WriteErrorLog(e);
                                PLSelectClassID = -1;
                            }
                        }
                        int PLProductType = -1;
                        if (SetGetCookies.Get("PLProductType") != null)
                        {
                            try
                            {
                                PLProductType = Int32.Parse(SetGetCookies.Get("PLProductType").Value);
                            }
                            catch (Exception e)
                            {
                                StaticFun.WriteErrorLog(e);
                                PLProductType = -1;
                            }
                        }
                        decimal PLPrice1 = 0;
                        decimal PLPrice2 = 0;
                        if (SetGetCookies.Get("PLPrice1") != null)
                        {
                            try
                            {
                                PLPrice1 = Decimal.Parse(SetGetCookies.Get("PLPrice1").Value);
                            }
                            catch (Exception e)
                            {
                                StaticFun.WriteErrorLog(e);
                                PLPrice1 = 0;
                            }
                        }
                        if (SetGetCookies.Get("PLPrice2") != null)
                        {
                            try
                            {
                                PLPrice2 = Decimal.Parse(SetGetCookies.Get("PLPrice2").Value);
                            }
                            catch (Exception e)
                            {
                                StaticFun.WriteErrorLog(e);
                                PLPrice2 = 0;
                            }
                        }
                        int PLpicSize = 120;
                        if (SetGetCookies.Get("PLpicSize") != null)
                        {
                            try
                            {
                                PLpicSize = Int32.Parse(SetGetCookies.Get("PLpicSize").Value);
                            }
                            catch (Exception e)
                            {
                                StaticFun.WriteErrorLog(e);
                                PLpicSize = 120;
                            }
                        }
                        int PLitemNum = 10;
                        if (SetGetCookies.Get("PLitemNum") != null)
                        {
                            try
                            {
                                PLitemNum = Int32.Parse(SetGetCookies.Get("PLitemNum").Value);
                            }
                            catch (Exception e)
                            {
                                StaticFun.WriteErrorLog(e);
                                PLitemNum = 10;
                            }
                        }
                        string PLorderType = "Humanspirit";
                        if (SetGetCookies.Get("PLorderType") != null)
                        {
                            PLorderType = SetGetCookies.Get("PLorderType").Value;
                        }
                        // One statement sets ModuleName, Keyword, ClassID, ProductType, both
                        // prices, Picturesize, ShowProductNum and Sortingway, built in three
                        // Append calls.
                        strSql.Append("Update HLMall_StoreModule set ModuleName='"
                            + SqlText(ModuleName) + "',Keyword='" + SqlText(Keywords) + "',");
                        strSql.Append("ClassID=" + PLSelectClassID + ",ProductType=" + PLProductType + ",Pricerange1="
                            + PLPrice1 + ",");

                        strSql.Append("Pricerange2=" + PLPrice2 + ",Picturesize=" + PLpicSize + ",ShowProductNum="
                            + PLitemNum + ",Sortingway='" + SqlText(PLorderType) + "' where ModuleID=7 and ShopID=" + ShopID);
                        try
                        {
                            intBack = conn.Execute(strSql.ToString());
                        }
                        catch (Exception e)
                        {
                            StaticFun.WriteErrorLog(e);
                            intBack = 0;
                        }
                        break;
                    // Modules 8, 9 and 10 share one shape: URL-decode the staged name and comment,
                    // with "" as default, then write ModuleName and CustomizeComment for that
                    // module number.
                    case "8":
                        string TopCusName = "";
                        if (SetGetCookies.Get("TopCusName") != null)
                        {
                            TopCusName = HttpUtility.UrlDecode(SetGetCookies.Get("TopCusName").Value);
                        }
                        string TopCusComment = "";
                        if (SetGetCookies.Get("TopCusComment") != null)
                        {
                            TopCusComment = HttpUtility.UrlDecode(SetGetCookies.Get("TopCusComment").Value);
                        }
                        try
                        {
                            intBack = conn.Execute("Update HLMall_StoreModule set ModuleName='" + SqlText(TopCusName) + "',CustomizeComment='" + SqlText(TopCusComment) + "' where ModuleID=8 and ShopID=" + ShopID);
                        }
                        catch (Exception e)
                        {
                            StaticFun.WriteErrorLog(e);
                            intBack = 0;
                        }
                        break;
                    case "9":
                        string LeftCusName = "";
                        if (SetGetCookies.Get("LeftCusName") != null)
                        {
                            LeftCusName = HttpUtility.UrlDecode(SetGetCookies.Get("LeftCusName").Value);
                        }
                        string LeftCusComment = "";
                        if (SetGetCookies.Get("LeftCusComment") != null)
                        {
                            LeftCusComment = HttpUtility.UrlDecode(SetGetCookies.Get("LeftCusComment").Value);
                        }
                        try
                        {
                            intBack = conn.Execute("Update HLMall_StoreModule set ModuleName='" + SqlText(LeftCusName) + "',CustomizeComment='" + SqlText(LeftCusComment) + "' where ModuleID=9 and ShopID=" + ShopID);
                        }
                        catch (Exception e)
                        {
                            StaticFun.WriteErrorLog(e);
                            intBack = 0;
                        }
                        break;
                    case "10":
                        string RightCusName = "";
                        if (SetGetCookies.Get("RightCusName") != null)
                        {
                            RightCusName = HttpUtility.UrlDecode(SetGetCookies.Get("RightCusName").Value);
                        }
                        string RightCusComment = "";
                        if (SetGetCookies.Get("RightCusComment") != null)
                        {
                            RightCusComment = HttpUtility.UrlDecode(SetGetCookies.Get("RightCusComment").Value);
                        }
                        try
                        {
                            intBack = conn.Execute("Update HLMall_StoreModule set ModuleName='" + SqlText(RightCusName) + "',CustomizeComment='" + SqlText(RightCusComment) + "' where ModuleID=10 and ShopID=" + ShopID);
                        }
                        catch (Exception e)
                        {
                            StaticFun.WriteErrorLog(e);
                            intBack = 0;
                        }
                        break;
                }
            }
        }
        // A cssID of 0 or less skips the shop update and leaves SslBack at 0.
        if (cssID > 0)
        {
            try
            {
                SslBack = conn.Execute("Update HLShop_Shop set CSSID=" + cssID + " where ShopID=" + ShopID);
            }
            catch (Exception e)
            {
                StaticFun.WriteErrorLog(e);
                SslBack = 0;
            }
        }
        intBack = intBack + SslBack;
        return intBack;
    }

    /// <summary>
    /// Inserts a thread with all three flags 0 and the current time as creation, update and
    /// last-reply time. Returns the new ThreadID, or 0 when the insert did not report exactly one
    /// row.
    /// </summary>
    [WebMethod]
    public int IssueNewThread(int ShopID, int UserID, string UserName, string posttitle, string postcontent)
    {
        // The starting value 1 is always replaced by the insert's result or by 0 from the catch.
        int intBack = 1;
        int intthreadID = 0;
        StringBuilder sbsql = new StringBuilder();
        sbsql.Append("insert into HLMall_Thread(threadTitle,ShopID,WriterID,Writer,CreateTime,Setsgoes,EssenceArea,Locking,UpdateTime,EndReplyDate,threadContent)");
        sbsql.Append(" values('" + SqlText(posttitle) + "'," + ShopID + "," + UserID + ",'" + SqlText(UserName) + "','" + DateTime.Now.ToString() + "',");
        sbsql.Append(" 0,0,0,'" + DateTime.Now.ToString() + "','" + DateTime.Now.ToString() + "','" + SqlText(postcontent) + "')");

        try
        {
            intBack = conn.Execute(sbsql.ToString());
        }
        catch (Exception e)
        {
            StaticFun.WriteErrorLog(e);
            intBack = 0;
        }

        if (intBack == 1)
        {
            // The new id is taken as the highest ThreadID this writer has in this shop. This
            // matches the row just inserted only while no other thread by the same writer and shop
            // is added in between.
            DataTable Dtable = conn.GetDataTable("select Max(ThreadID) as maxID from HLMall_Thread where ShopID=@ShopID and WriterID=@WriterID",
                conn.CreateParameter("@ShopID", DbType.Int32, ShopID), conn.CreateParameter("@WriterID", DbType.Int32, UserID));
            if (Dtable != null && Dtable.Rows.Count > 0)
            {
                intthreadID = Int32.Parse(Dtable.Rows[0]["maxID"].ToString());
            }
            if (Dtable != null)
            {
                Dtable.Dispose();
            }
            // The count is above zero only when UserID owns the shop. The freshly inserted thread
            // guarantees the join has a row, so this amounts to an owner check. For an owner, a
            // reply row with AutoReply -1 and no content is added; its result does not change the
            // return value.
            if (conn.ExecuteCount("select count(*) from HLShop_Shop as a,HLMall_Thread as b where a.ShopID=b.ShopID and a.ShopID=" + ShopID + " and a.ShopOwnerID=" + UserID + "") > 0)
            {
                conn.Execute("insert into HLMall_Threadreply(threadID,replyWriter,AutoReply) values(" + intthreadID + ",'" + SqlText(UserName) + "',-1)");
            }
        }
        return intthreadID;
    }

    /// <summary>
    /// Replaces a thread's content and stamps UpdateTime. Returns the affected row count: 0 for an
    /// unknown thread id or when the update throws.
    /// </summary>
    [WebMethod]
    public int EditThreadContent(int threadID, string ThreadContent)
    {
        int intBack = 0;
        try
        {
            intBack = conn.Execute("Update HLMall_Thread set threadContent='" + SqlText(ThreadContent) + "',UpdateTime='" + DateTime.Now.ToString() + "' where ThreadID=" + threadID + "");
        }
        catch (Exception e)
        {
            StaticFun.WriteErrorLog(e);
            intBack = 0;
        }
        return intBack;
    }

    /// <summary>
    /// Adds a reply and then moves the thread's EndReplyDate. Returns the count from the second
    /// update, or 0 when the insert affected no row or either statement threw.
    /// </summary>
    [WebMethod]
    public int ReplyThread(int threadID, string replyWriter, int IsOwner, string replyContent)
    {
        int intBack = 0;
        string sql = "";
        StringBuilder sbsql = new StringBuilder();
        // The caller's IsOwner value is ignored and recomputed from the signed-in member's
        // ownership of the thread's shop.
        IsOwner = IsShopOwnerOfThread(threadID) ? 1 : 0;
        // A signed-in member's UserName replaces the supplied replyWriter. Only for someone not
        // signed in is the caller's name stored.
        if (user.CheckUserLogin()) replyWriter = user.UserName;
        sbsql.Append("insert into HLMall_Threadreply(threadID,replyWriter,IsOwner,replyContent,CreateTime,AutoReply)");
        sbsql.Append(" values (" + threadID + ",'" + SqlText(replyWriter) + "'," + IsOwner + ",'" + SqlText(replyContent) + "','" + DateTime.Now.ToString() + "',1)");
        sql = "Update HLMall_Thread set EndReplyDate='" + DateTime.Now.ToString() + "' where threadID=" + threadID + "";
        try
        {
            intBack = conn.Execute(sbsql.ToString());
            // The reply date moves only after the reply row exists. If the insert succeeds and the
            // date update throws, the reply stays and the method still returns 0.
            if (intBack > 0)
            {
                intBack = conn.Execute(sql);
            }
        }
        catch (Exception e)
        {
            StaticFun.WriteErrorLog(e);
            intBack = 0;
        }
        return intBack;
    }

    /// <summary>
    /// Deletes threads whose ids arrive as a list with one trailing character, such as "12,15,".
    /// Returns the affected row count.
    /// </summary>
    [WebMethod]
    public int DelThread(string strThreadID)
    {
        int intBack = 0;
        // The last character is dropped without checking what it is. This runs outside the try
        // block, so an empty or null argument throws to the caller.
        strThreadID = strThreadID.Substring(0, strThreadID.Length - 1);
        // Non-numeric parts are removed and the rest are re-formatted, so the text put between the
        // parentheses contains only digits, minus signs and commas.
        strThreadID = SqlIdList(strThreadID);
        try
        {
            // The subquery limits deletion to shops owned by the signed-in member; ids of other
            // shops' threads are left alone. Replies in HLMall_Threadreply are not removed here.
            intBack = conn.Execute("delete HLMall_Thread where ThreadID in (" + strThreadID + ") and ShopID in (select ShopID from HLShop_Shop where ShopOwnerID=" + user.UserID + ")");
        }
        catch (Exception e)
        {
            StaticFun.WriteErrorLog(e);
            intBack = 0;
        }
        return intBack;
    }

    /// <summary>
    /// Tells whether ModuleID appears as a whole entry of the comma-separated list. "1,10" contains
    /// "1", but "10" alone does not, and entries are compared without trimming, so " 1" does not
    /// match "1". An empty list gives false.
    /// </summary>
    public bool ExisteModuleID(string strModuleID, string ModuleID)
    {
        bool wret = false;
        if (strModuleID != "")
        {
            string[] strArray = strModuleID.Split(',');
            for (int i = 0; i < strArray.Length; i++)
            {
                if (strArray[i] == ModuleID)
                {
                    wret = true;
                    break;
                }
            }
        }
        return wret;
    }

    /// <summary>Whether the signed-in member owns the shop of the thread.</summary>
    private bool IsShopOwnerOfThread(int ThreadID)
    {
        // Passes the thread id and owner id as parameters; each joined row is a thread of a shop
        // owned by user.UserID, so any count above zero means ownership.
        return conn.ExecuteCount("select count(*) from HLShop_Shop as a,HLMall_Thread as b where a.ShopID=b.ShopID and b.ThreadID=@ThreadID and a.ShopOwnerID=@OwnerID",
            conn.CreateParameter("@ThreadID", DbType.Int32, ThreadID), conn.CreateParameter("@OwnerID", DbType.Int32, user.UserID)) > 0;
    }

    /// <summary>
    /// Makes text fit inside a single-quoted SQL literal by doubling each apostrophe: "it's"
    /// becomes "it''s". null becomes "".
    /// </summary>
    private static string SqlText(string value)
    {
        return value == null ? "" : value.Replace("'", "''");
    }

    /// <summary>
    /// Keeps only comma-separated parts that parse as Int32 after trimming, re-formatted and joined
    /// again. For example, " 7, x,08" gives "7,8", and input with no valid number gives "".
    /// </summary>
    private static string SqlIdList(string value)
    {
        List<string> ids = new List<string>();
        foreach (string part in value.Split(','))
        {
            int id;
            if (Int32.TryParse(part.Trim(), out id))
            {
                ids.Add(id.ToString());
            }
        }
        return string.Join(",", ids.ToArray());
    }
}
