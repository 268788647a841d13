namespace Coruja.Enum
{
    /// <summary>
    /// How a product scan is counted: one unit per scan, or (BipaUm) the whole package quantity.
    /// </summary>
    public enum TipoEmbalagemEnum
    {
        BipaUnidade = 0,
        BipaUm
    }
}
