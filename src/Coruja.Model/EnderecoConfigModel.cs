namespace Coruja.Model
{
    /// <summary>
    /// Storage slot settings. TipoId 1 gives one slot per product code, 2 one per barcode.
    /// QtdeEnd is the number of slots; 0 or less turns slots off.
    /// </summary>
    public class EnderecoConfigModel
    {
        public int TipoId { get; set; }
        public int QtdeEnd { get; set; }
    }
}
