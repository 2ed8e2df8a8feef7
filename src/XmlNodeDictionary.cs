using System.Collections.Generic;
using System.Xml;

namespace DormeMex.ClientLibrary
{
    /// <summary>
    /// XML nodes keyed by their name attribute.
    /// </summary>
    public class XmlNodeDictionary : Dictionary<string, XmlNode>
    {
    }
}
