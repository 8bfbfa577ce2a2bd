using System.Data;
using System.Xml;

namespace MelneNex.Common
{
    /// <summary>
    /// One XML document, loaded from a file (Load) or made (CreateXml), read by XPath. A path that
    /// finds nothing reads as "".
    /// </summary>
    public class XmlHelper
    {
        private XmlDocument xml = NewDocument();

        public XmlHelper()
        {
        }

        private static XmlDocument NewDocument()
        {
            XmlDocument doc = new XmlDocument();
            doc.XmlResolver = null;
            return doc;
        }

        /// <summary>Loads the file (a path on disk or a site path; '\' counts as '/').</summary>
        public void Load(string path)
        {
            xml = NewDocument();
            xml.Load(Fetch.GetTruePath(path));
        }

        /// <summary>Starts a new document: the declaration and an empty root element.</summary>
        public void CreateXml(string version, string encoding, string standalone, string rootName)
        {
            xml = NewDocument();
            xml.AppendChild(xml.CreateXmlDeclaration(version, encoding, standalone));
            xml.AppendChild(xml.CreateElement(rootName));
        }

        /// <summary>Puts this XML inside the root element, in place of what it held.</summary>
        public void SetRootXml(string innerXml)
        {
            xml.DocumentElement.InnerXml = innerXml ?? "";
        }

        public XmlDocument GetXml()
        {
            return xml;
        }

        public string GetNodeText(string xpath)
        {
            XmlNode node = xml.SelectSingleNode(xpath);
            return node == null ? "" : node.InnerText;
        }

        /// <summary>The attribute of the node at that path.</summary>
        public string GetNodeKey(string xpath, string attribute)
        {
            XmlNode node = xml.SelectSingleNode(xpath);
            XmlAttribute value = node == null || node.Attributes == null ? null : node.Attributes[attribute];
            return value == null ? "" : value.Value;
        }

        public XmlNodeList GetNodesList(string xpath)
        {
            return xml.SelectNodes(xpath);
        }

        /// <summary>The document read into a DataSet: an element with child elements is a table of its own, its simple children its columns.</summary>
        public DataSet GetDataSet()
        {
            DataSet ds = new DataSet();
            ds.ReadXml(new XmlNodeReader(xml));
            return ds;
        }
    }
}
