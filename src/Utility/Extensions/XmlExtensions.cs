using System;
using System.IO;
using System.Xml.Serialization;

namespace Utility.Extensions
{
    public static class XmlExtensions
    {
        /// <summary>
        /// Reads the file with XmlSerializer, or returns padrao when the file is missing.
        /// </summary>
        public static T AbrirXml<T>(T padrao, string caminho)
        {
            if (!File.Exists(caminho))
            {
                return padrao;
            }
            using (var arquivo = File.OpenRead(caminho))
            {
                return (T)new XmlSerializer(typeof(T)).Deserialize(arquivo);
            }
        }
        public static string GetXmlConferenciaConfig()
        {
            return Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "ConferenciaConfig.xml");
        }
    }
}
