/*
 * Creates the shared XML serializer and registers its type under the factory's Xml key when the
 * class is first touched.
 */
using BRARIMEX.IO;
using BRARIMEX.IO.XML;

namespace BRARIMEX.IO.XML
{
	[EntryPoint]
	public static class XmlTool
	{
		static XmlTool()
		{
			Serializer = new DefaultXmlSerializer();
			SerializerFactory.Register<DefaultXmlSerializer>(SerializerFactory.Xml, false);
		}

		public static ISerializer Serializer { get; private set; }
	}
}
