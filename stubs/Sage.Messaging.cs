// Stand-in for the host framework's messaging library (Sage.Messaging): names a message type as XML.
using System.Xml.Linq;

namespace Sage.Messaging
{
    public class MessageTypeDescriptor
    {
        public MessageTypeDescriptor(string name)
        {
            Xml = new XElement("MessageType", new XAttribute("Name", name ?? string.Empty)).ToString(SaveOptions.DisableFormatting);
        }

        /// <summary>An XML text naming the message type; message boards match on it.</summary>
        public string Xml { get; private set; }
    }
}
