/*
 * XML serializer that writes tab-indented ASCII output with one attribute per line, reads without
 * resolving external resources, and creates a new XmlSerializer for each call.
 */
using System.IO;
using System.Text;
using System.Xml;
using System.Xml.Serialization;

namespace BRARIMEX.IO.XML
{
	public sealed class DefaultXmlSerializer : ISerializer
	{
		internal static readonly XmlWriterSettings DefaultWriterSettings;
		internal static readonly XmlReaderSettings DefaultReaderSettings;

		public DefaultXmlSerializer()
		{ }

		static DefaultXmlSerializer()
		{
			DefaultWriterSettings = new XmlWriterSettings
			{
				Indent = true,
				IndentChars = "\t",
				NewLineChars = "\n",
				NewLineOnAttributes = true,
				Encoding = Encoding.ASCII
			};
			DefaultReaderSettings = new XmlReaderSettings();
		}

		public void Serialize(Stream writer, object value)
		{
			Assert.NotNull<object>(value, "value");
			using (XmlWriter xmlWriter = XmlWriter.Create(writer, DefaultWriterSettings))
			{
				// The runtime type of value, not a declared base type, selects the XmlSerializer,
				// so Deserialize needs that same type to read the data back.
				new XmlSerializer(value.GetType()).Serialize(xmlWriter, value);
			}
		}

		public object Deserialize(Stream reader, System.Type objectType)
		{
			Assert.NotNull<Stream>(reader, "reader");
			Assert.NotNull<System.Type>(objectType, "objectType");
			using (XmlTextReader xmlReader = new XmlTextReader(reader))
			{
				// With no resolver, external DTDs or entities referenced by the document are not
				// fetched.
				xmlReader.XmlResolver = null;
				return new XmlSerializer(objectType).Deserialize(xmlReader);
			}
		}
	}
}
