/*
 * Three classes that XmlSerializer maps to the SERVER_INFO, WEBSERVER_INFO and ACCOUNT_INFO root
 * elements, with each property bound to a named child element.
 */
using System.Xml;
using System.Xml.Serialization;


[XmlRoot("SERVER_INFO")]
public class XML_ServerInfo
{

    [XmlElement("IP")]
    public string _ip { get; set; }

    [XmlElement("NAME")]
    public string _name { get; set; }
    
    [XmlElement("CDN_IP")]
    public string _cdn_ip { get; set; }
}

[XmlRoot("WEBSERVER_INFO")]
public class XML_WebserverInfo
{

    [XmlElement("IP")]
    public string _ip { get; set; }

    /// <summary>
    /// PORT is parsed as an int, so non-numeric text makes deserialization fail.
    /// </summary>
    [XmlElement("PORT")]
    public int _port { get; set; }
}

[XmlRoot("ACCOUNT_INFO")]
public class XML_AccountInfo
{

    [XmlElement("ID")]
    public string _id { get; set; }
}
