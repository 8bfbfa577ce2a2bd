using System;
using System.Collections;
using System.Data;
using System.Globalization;
using System.Text;
using System.Web;
using System.Web.UI.WebControls;
using System.Xml;
using MelneNex.Common;

namespace MelneNex.Web
{
    /// <summary>
    /// The sellers' freight templates (HLShop_DeliverType; a product's DeliverType is a TypeID).
    /// DeliverAraa holds the ways of sending as XML:
    /// &lt;root&gt;&lt;project&gt;&lt;deliver name="平邮" default="10" defIncrement="5"&gt;&lt;item&gt;&lt;area&gt;北京,天津&lt;/area&gt;
    /// &lt;price&gt;12&lt;/price&gt;&lt;increment&gt;6&lt;/increment&gt;&lt;/item&gt;...&lt;/deliver&gt;...&lt;/project&gt;&lt;/root&gt;
    /// (default: the first item's freight, defIncrement: each further item's; an item sets other
    /// freights for the provinces of its area). A chosen freight travels as "key#value" parts
    /// joined by "$": deliverTypeID, deliverName, area, defaultPrice, deincrementPrice.
    /// </summary>
    public class Shop_DeliverType : BllBase
    {
        /// <summary>The ways of sending, with the form fields of the template editor (Shop_AddDeliver.aspx).</summary>
        private static readonly string[][] Ways =
        {
            new[] { "平邮", "has_ordinary", "ordpost_default", "ordpost_increment", "ord" },
            new[] { "邮政快递", "has_post_fast", "postfast_default", "postfast_increment", "postFast" },
            new[] { "其它快递", "has_corp_fast", "corpfast_default", "corpfast_increment", "corpFast" },
            new[] { "EMS", "has_ems", "ems_default", "ems_default_increment", "ems" }
        };

        private Pagination paging = new Pagination();

        public Shop_DeliverType()
        {
        }

        public Shop_DeliverType(Conn conn) : base(conn)
        {
        }

        #region 模板

        /// <summary>The template's row (IsDisabled as true/false); an empty table when there is none.</summary>
        public DataTable GetDeliverTypeByID(int TypeID)
        {
            return StaticFun.BitsAsBool(Table("select * from HLShop_DeliverType where TypeID=@p0", TypeID), "IsDisabled");
        }

        /// <summary>The seller's templates that are in use.</summary>
        public DataTable GetDeliverTypeByUserID(int UserID)
        {
            return Table("select * from HLShop_DeliverType where UserID=@p0 and IsDisabled=0 order by TypeID", UserID);
        }

        /// <summary>The seller's template with that TypeID (given as text; none when it is no number).</summary>
        public DataTable GetDeliverTypeByUserIDTypeID(int UserID, string TypeID)
        {
            return Table("select * from HLShop_DeliverType where UserID=@p0 and TypeID=@p1", UserID, StaticFun.ToInt32(TypeID));
        }

        /// <summary>The seller's templates: TypeID -1 for all of them; Status 0 those in use, 1 those disabled, -1 both.</summary>
        public DataTable GetDeliverTypeByUserIDTypeIDStatus(int UserID, int TypeID, int Status)
        {
            return Table("select * from HLShop_DeliverType where UserID=@p0" + (TypeID >= 0 ? " and TypeID=" + TypeID : "")
                + (Status >= 0 ? " and IsDisabled=" + Status : "") + " order by TypeID", UserID);
        }

        /// <summary>The seller has fewer templates than the limit.</summary>
        public bool CheckSalerDeliverTypeLimit(int limit, int UserID)
        {
            return Count("select count(*) from HLShop_DeliverType where UserID=@p0", UserID) < limit;
        }

        /// <summary>
        /// Adds a template. With fromForm its ways of sending are read from the posted template
        /// editor (has_ordinary, ordpost_default, ordpost_increment, ord_area[]/ord_price[]/ord_increment[], ...).
        /// </summary>
        public bool InsertDeliverType(bool IsDisabled, string TypeName, decimal DefaultPrice, decimal Increment, string Intro, int UserID, bool fromForm)
        {
            string araa = fromForm ? AraaFromForm() : "";
            return Execute("insert into HLShop_DeliverType(UserID,TypeName,Intro,DeliverAraa,DefaultPrice,Increment,IsDisabled) values(@p0,@p1,@p2,@p3,@p4,@p5,@p6)",
                UserID, TypeName ?? "", Intro ?? "", araa, DefaultPrice, Increment, IsDisabled) > 0;
        }

        /// <summary>Saves the template's name, intro and flag, and its ways of sending as posted by the template editor.</summary>
        public bool UpDateDeliverType(int TypeID, bool IsDisabled, string TypeName, decimal DefaultPrice, decimal Increment, string Intro)
        {
            return Execute("update HLShop_DeliverType set TypeName=@p0,Intro=@p1,DeliverAraa=@p2,DefaultPrice=@p3,Increment=@p4,IsDisabled=@p5 where TypeID=@p6",
                TypeName ?? "", Intro ?? "", AraaFromForm(), DefaultPrice, Increment, IsDisabled, TypeID) > 0;
        }

        // The DeliverAraa XML of the posted template editor.
        private static string AraaFromForm()
        {
            HttpRequest form = HttpContext.Current.Request;
            XmlDocument doc = new XmlDocument();
            XmlElement project = (XmlElement)doc.AppendChild(doc.CreateElement("root")).AppendChild(doc.CreateElement("project"));
            foreach (string[] way in Ways)
            {
                if (form.Form[way[1]] != "true") continue;
                XmlElement deliver = (XmlElement)project.AppendChild(doc.CreateElement("deliver"));
                deliver.SetAttribute("name", way[0]);
                deliver.SetAttribute("default", Money(form.Form[way[2]]));
                deliver.SetAttribute("defIncrement", Money(form.Form[way[3]]));
                string[] areas = form.Form.GetValues(way[4] + "_area") ?? new string[0];
                string[] prices = form.Form.GetValues(way[4] + "_price") ?? new string[0];
                string[] increments = form.Form.GetValues(way[4] + "_increment") ?? new string[0];
                for (int i = 0; i < areas.Length && i < prices.Length; i++)
                {
                    XmlElement item = (XmlElement)deliver.AppendChild(doc.CreateElement("item"));
                    item.AppendChild(doc.CreateElement("area")).InnerText = areas[i];
                    item.AppendChild(doc.CreateElement("price")).InnerText = Money(prices[i]);
                    item.AppendChild(doc.CreateElement("increment")).InnerText = Money(i < increments.Length ? increments[i] : "0");
                }
            }
            return doc.OuterXml;
        }

        private static string Money(string value)
        {
            return StaticFun.ToDecimal2(value).ToString(CultureInfo.InvariantCulture);
        }

        /// <summary>Turns the template on (false) or off (true).</summary>
        public bool SetDisenabled(bool IsDisabled, int TypeID)
        {
            return Execute("update HLShop_DeliverType set IsDisabled=@p0 where TypeID=@p1", IsDisabled, TypeID) > 0;
        }

        public bool DeleteDeliver(int TypeID)
        {
            return Execute("delete from HLShop_DeliverType where TypeID=@p0", TypeID) > 0;
        }

        /// <summary>
        /// A page (1-based) of every seller's templates with the seller's name (UserName), newest
        /// first; where is "" or starts with "where", on the columns of HLShop_DeliverType.
        /// GetPagePanel gives its page links.
        /// </summary>
        public DataTable GetAllDeliverType(int page, int pageSize, string where, string order, params IDbDataParameter[] ps)
        {
            paging = new Pagination { SQL_CloseTablePre = false, P_Object = "个配送方式",
                SQL_Fields = "*,(select UserName from HL_User where HL_User.UserID=HLShop_DeliverType.UserID) as UserName" };
            return StaticFun.BitsAsBool(Use(c => paging.GetDataTable("HLShop_DeliverType", page, pageSize, "TypeID", where, order, c, ps)), "IsDisabled");
        }

        /// <summary>The page links of the last GetAllDeliverType (linkHead: the filters, each "&amp;Name=value").</summary>
        public string GetPagePanel(string linkHead)
        {
            paging.P_LinkHead = linkHead;
            return paging.ShowPagePanel();
        }

        #endregion

        #region 运费

        // The template's <deliver> elements (none when it has none).
        private XmlNodeList Delivers(int TypeID)
        {
            DataTable dt = GetDeliverTypeByID(TypeID);
            XmlDocument doc = new XmlDocument();
            doc.XmlResolver = null;
            string araa = dt.Rows.Count > 0 ? StaticFun.IsNull(dt.Rows[0]["DeliverAraa"]) : "";
            try { doc.LoadXml(araa == "" ? "<root/>" : araa); }
            catch (XmlException) { doc.LoadXml("<root/>"); }
            return doc.SelectNodes("root/project/deliver");
        }

        /// <summary>The template's ways of sending, each "TypeID|name" (the text shown is the part after "|").</summary>
        public ArrayList GetDeliverFashionName(int TypeID)
        {
            ArrayList list = new ArrayList();
            foreach (XmlNode deliver in Delivers(TypeID))
                list.Add(TypeID + "|" + Attr(deliver, "name"));
            return list;
        }

        /// <summary>
        /// Fills the list with the freights of one way of sending ("TypeID|name"): first the
        /// freight for anywhere, then one for each area the template names; the first is chosen.
        /// Each value is the freight as "key#value" parts joined by "$".
        /// </summary>
        public void GetDeliverTypeInfoByFashionName(string fashion, RadioButtonList list)
        {
            list.Items.Clear();
            string[] parts = (fashion ?? "").Split('|');
            if (parts.Length < 2) return;
            int typeID = StaticFun.ToInt32(parts[0]);
            foreach (XmlNode deliver in Delivers(typeID))
            {
                string name = Attr(deliver, "name");
                if (name != parts[1]) continue;
                Add(list, typeID, name, "", Attr(deliver, "default"), Attr(deliver, "defIncrement"));
                foreach (XmlNode item in deliver.SelectNodes("item"))
                    Add(list, typeID, name, Inner(item, "area"), Inner(item, "price"), Inner(item, "increment"));
            }
            if (list.Items.Count > 0) list.Items[0].Selected = true;
        }

        private void Add(RadioButtonList list, int typeID, string name, string area, string price, string increment)
        {
            decimal first = StaticFun.ToDecimal2(price), more = StaticFun.ToDecimal2(increment);
            string text = name + (area == "" ? "" : "（" + area + "）") + "：" + first + "元，每多一件加" + more + "元";
            list.Items.Add(new ListItem(HttpUtility.HtmlEncode(text), SetDeliverChargeContentDetail(typeID, name, area, first, more)));
        }

        /// <summary>
        /// Chooses in the list the freight whose area names the province, else the freight for
        /// anywhere. Nothing when the seller pays the freight (deliverPayType "0").
        /// </summary>
        public void SelectDeliverItemByProvince(string deliverPayType, string province, RadioButtonList list)
        {
            if (deliverPayType == "0" || list.Items.Count == 0) return;
            ListItem chosen = null;
            foreach (ListItem item in list.Items)
            {
                string area = StaticFun.GetContentByName("area", item.Value.Split('$'));
                if (chosen == null && area == "") chosen = item;
                if (!string.IsNullOrEmpty(province) && area != "" && Array.IndexOf(area.Split(',', '，'), province) >= 0) { chosen = item; break; }
            }
            list.ClearSelection();
            (chosen ?? list.Items[0]).Selected = true;
        }

        /// <summary>The freight as "key#value" parts joined by "$".</summary>
        public string SetDeliverChargeContentDetail(int TypeID, string name, string area, decimal defaultPrice, decimal increment)
        {
            return "deliverTypeID#" + TypeID + "$deliverName#" + name + "$area#" + area + "$defaultPrice#" + defaultPrice.ToString(CultureInfo.InvariantCulture)
                + "$deincrementPrice#" + increment.ToString(CultureInfo.InvariantCulture);
        }

        /// <summary>One part of a freight split at "$" ("" when it is not there).</summary>
        public static string GetDeliverChargeContentDetailByName(string name, string[] contents)
        {
            return StaticFun.GetContentByName(name, contents);
        }

        /// <summary>The template's freights one row a way and area: TypeName, name, default, defIncrement, area ("" for anywhere).</summary>
        public DataTable GetTableType(int TypeID)
        {
            DataTable result = new DataTable();
            foreach (string column in new[] { "TypeName", "name", "default", "defIncrement", "area" }) result.Columns.Add(column);
            DataTable dt = GetDeliverTypeByID(TypeID);
            string typeName = dt.Rows.Count > 0 ? StaticFun.IsNull(dt.Rows[0]["TypeName"]) : "";
            foreach (XmlNode deliver in Delivers(TypeID))
            {
                result.Rows.Add(typeName, Attr(deliver, "name"), Attr(deliver, "default"), Attr(deliver, "defIncrement"), "");
                foreach (XmlNode item in deliver.SelectNodes("item"))
                    result.Rows.Add(typeName, Attr(deliver, "name"), Inner(item, "price"), Inner(item, "increment"), Inner(item, "area"));
            }
            return result;
        }

        /// <summary>
        /// The seller's freights for the product page, as a script that fills the array
        /// deliver_area with [way, area ("" for anywhere), freight, each further item].
        /// </summary>
        public string GetAuctionDeliverByUserIDTypeID(int UserID, int TypeID)
        {
            StringBuilder sb = new StringBuilder("<script type='text/javascript'>var deliver_area=new Array();");
            if (GetDeliverTypeByUserIDTypeID(UserID, TypeID.ToString()).Rows.Count > 0)
                foreach (DataRow row in GetTableType(TypeID).Rows)
                    sb.Append("deliver_area.push([" + Js(row["name"]) + "," + Js(row["area"]) + "," + StaticFun.ToDecimal2(row["default"]).ToString(CultureInfo.InvariantCulture)
                        + "," + StaticFun.ToDecimal2(row["defIncrement"]).ToString(CultureInfo.InvariantCulture) + "]);");
            return sb.Append("</script>").ToString();
        }

        private static string Js(object value)
        {
            return "'" + HttpUtility.JavaScriptStringEncode(StaticFun.IsNull(value)) + "'";
        }

        private static string Attr(XmlNode node, string name)
        {
            return node.Attributes[name] == null ? "" : node.Attributes[name].Value;
        }

        private static string Inner(XmlNode node, string name)
        {
            XmlNode child = node.SelectSingleNode(name);
            return child == null ? "" : child.InnerText;
        }

        #endregion
    }
}
