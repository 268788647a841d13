/*
 * Carries one shipment between the screen and the server. PacoteClient posts it as JSON to fetch
 * the shipment, its lines and its scanned lines, and to save it, and gets one back. The screen
 * sets Tipo to 2 when the box option is chosen and to 1 otherwise. Itens holds the lines as
 * ProdutoModel.
 */
using System;
using System.Collections.Generic;

namespace Coruja.Model
{
    /// <summary>
    /// The invoice shipment being checked, with its totals.
    /// </summary>
    public class PedidoModel
    {
        public string Caixa { get; set; }
        public string Cliente { get; set; }
        public string ClienteEntrega { get; set; }
        public string Codigo { get; set; }
        public string Filial { get; set; }
        public string Moeda { get; set; }
        public string NFSaida { get; set; }
        public string TabelaPreco { get; set; }
        public string TabelaPrecoCodigo { get; set; }
        public string Transportadora { get; set; }
        public string Usuario { get; set; }
        public DateTime DataCad { get; set; }
        public int Tipo { get; set; }
        public int IdPacoteAberto { get; set; }
        public int Qtde { get; set; }
        public int QtdeExcesso { get; set; }
        public int QtdeFalta { get; set; }
        public decimal Valor { get; set; }
        public decimal ValorExcesso { get; set; }
        public decimal ValorFalta { get; set; }
        public bool IsFechado { get; set; }
        public List<ProdutoModel> Itens { get; set; }
    }
}
