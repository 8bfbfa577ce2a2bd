/*
 * Handles form posts against an XML file of reviews under App_Data. Method=list binds one page of
 * the reviews for a given Id to the repeater. Method=add puts a new review at the front of the
 * file and saves it. Requests without a Method do nothing. A missing file is first created with an
 * empty Review root. Loading, reading and saving happen inside one static lock, so requests in
 * this application take turns on the document.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using MelneNex.Common;

public partial class AjaxPage_Reviews : System.Web.UI.Page
{
    protected System.Web.UI.WebControls.Literal txtStatus;
    protected System.Web.UI.WebControls.Repeater rpView;

    protected int Count = 0, Filter = 1, pageIndex = 0;

    /// <summary>
    /// Static, so every request in the application domain shares this one lock object.
    /// </summary>
    private static readonly object reviewFileLock = new object();

    /// <summary>
    /// 存储
    /// </summary>
    private class Review
    {
        private string ip, date, content;

        /// <summary>
        /// IP信息
        /// </summary>
        public string IP
        {
            get { return this.ip; }
            set { this.ip = value; }
        }

        /// <summary>
        /// 评论时间
        /// </summary>
        public string Date
        {
            get { return this.date; }
            set { this.date = value; }
        }

        /// <summary>
        /// 评论内容
        /// </summary>
        public string Content
        {
            get { return this.content; }
            set { this.content = value; }
        }

        /// <summary>
        /// 默认构造器
        /// </summary>
        public Review()
        {
            this.ip = this.date = this.content = string.Empty;
        }
    }

    protected void Page_Load(object sender, EventArgs e)
    {
        string method = Request.Form["Method"];

        if (method == null || method.Length < 1) return;

        //读取评论文件
        string filePath = Server.MapPath("~") + "/App_Data/ReviewForVedio.xml";

        if (!System.IO.File.Exists(filePath))
        {
            System.IO.File.WriteAllText(filePath, "<?xml version=\"1.0\" encoding=\"utf-8\" ?><Review></Review>");
        }

        lock (reviewFileLock)
        {
        XmlDocument document = new XmlDocument();
        document.Load(filePath);

        if (method.Equals("list"))
        {
            //页数索引
            pageIndex = Convert.ToInt32(Request.Form["PageIndex"]);

            //每页显示数量
            int pageSize = 10;

            // Single quotes are stripped from Id so it cannot end the quoted XPath literal; a
            // missing Id becomes an empty string.
            XmlNodeList items = document.SelectNodes("Review/review[@id='" + (Request.Form["Id"] ?? "").Replace("'", "") + "']");

            Count = items.Count;

            int endPos = Count;

            // endPos is the exclusive end of this page. With Count 25 and size 10, page 1 ends at
            // 20; page 2 ends at 25, since 30 > 24 falls back to Count.
            if (!(pageSize * (pageIndex + 1) > Count - 1)) endPos = pageSize * (pageIndex + 1);

            // Page count, rounded up below: 25 reviews give 2, then 2*10 < 25 raises it to 3.
            Filter = Count / pageSize;

            //如果有余数，则页数要加1
            if ((Filter) * pageSize < Count) Filter++;

            List<Review> list = new List<Review>();

            for (int i = pageIndex * pageSize; i < endPos; i++)
            {
                Review review = new Review();

                XmlAttributeCollection attrs = items[i].Attributes;

                // Attributes are read by position. Index 0 is id, and 1 to 3 are ip, date and
                // content, in the order the add branch appends them.
                review.IP = attrs[1].Value;
                review.Date = attrs[2].Value;
                review.Content = attrs[3].Value;

                list.Add(review);
            }

            this.rpView.DataSource = list;
            this.rpView.DataBind();

            list.Clear();
        }
        else if (method.Equals("add"))
        {
            string id;

            id = Request.Form["Id"];

            if (id.Length > 0)
            {
                XmlElement item = document.CreateElement("review");

                XmlAttribute attr = document.CreateAttribute("id");
                attr.Value = id;
                item.Attributes.Append(attr);

                attr = document.CreateAttribute("ip");
                attr.Value = Request.UserHostAddress;
                item.Attributes.Append(attr);

                attr = document.CreateAttribute("date");
                attr.Value = DateTime.Now.ToString("yyyy/M/dd HH:mm:ss");
                item.Attributes.Append(attr);

                attr = document.CreateAttribute("content");
                attr.Value = Request.Form["Content"];
                item.Attributes.Append(attr);


                // New reviews go before the first child, so the file stays newest first and page 0
                // shows the latest reviews.
                if (document.DocumentElement.ChildNodes.Count == 0)
                    document.DocumentElement.AppendChild(item);
                else
                    document.DocumentElement.InsertBefore(item, document.DocumentElement.FirstChild);


                document.Save(filePath);

                txtStatus.Text = "success";
            }
            else
            {
                txtStatus.Text = "不存在此视频";
            }
        }

        document = null;
        }
    }
}
