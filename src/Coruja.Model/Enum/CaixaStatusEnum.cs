namespace Coruja.Enum
{
    /// <summary>
    /// Steps of checking a shipment, in the order the screen goes through them.
    /// </summary>
    public enum CaixaStatusEnum
    {
        Inicio = 0,
        ConferirCaixa,
        AbrirCaixa,
        ConferirProduto,
        ReConferirProduto
    }
}
