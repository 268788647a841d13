using Coruja.Enum;

namespace Coruja.Model
{
    /// <summary>
    /// Checking settings, read from ConferenciaConfig.xml with XmlSerializer.
    /// </summary>
    public class ConferenciaConfigModel
    {
        public TipoEmbalagemEnum TipoEmbalagem { get; set; }
    }
}
