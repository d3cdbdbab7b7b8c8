using System.Collections.Generic;
using System.Xml.Serialization;

namespace VALNEVIK.Huxley.Core.API
{
    /// <summary>
    /// The links of a sync folder, as kept in its link file.
    /// </summary>
    [XmlRoot("OnlineFileLinks")]
    public class OnlineFileLinks : List<OnlineFileLink>
    {
    }
}
