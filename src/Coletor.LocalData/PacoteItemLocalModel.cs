namespace Coletor.LocalData
{
    /// <summary>
    /// One line of a local shipment record. Checked, Bipado and Violado are stored together in the
    /// Status column, as the bits 1, 2 and 4.
    /// </summary>
    public class PacoteItemLocalModel
    {
        public int PacoteId { get; set; }
        public int Qtde { get; set; }
        public int QtdeEmbalagem { get; set; }
        public int QtdeValidado { get; set; }
        public int Tamanho { get; set; }
        public decimal Preco { get; set; }
        public string Caixa { get; set; }
        public string Cor { get; set; }
        public string CorDesc { get; set; }
        public string CodigoBarra { get; set; }
        public string Endereco { get; set; }
        public string ItemImpressao { get; set; }
        public string NF_Saida { get; set; }
        public string Pedido { get; set; }
        public string Produto { get; set; }
        public string ProdutoDesc { get; set; }
        public string TamanhoDesc { get; set; }
        public int Status { get; set; }
        public bool Checked { get; set; }
        public bool Bipado { get; set; }
        public bool Violado { get; set; }

        /// <summary>
        /// Sets the three flags from the stored Status.
        /// </summary>
        public void PreencherFlags()
        {
            this.Checked = (this.Status & 1) != 0;
            this.Bipado = (this.Status & 2) != 0;
            this.Violado = (this.Status & 4) != 0;
        }
    }
}
