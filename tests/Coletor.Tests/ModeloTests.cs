/*
 * Checks the model rules the collector leans on. These are the excess and shortfall of a counted
 * line, barcode checks by EAN-13 digit and prefix, the conference settings read from XML with a
 * fallback, and the history a box keeps across rechecks.
 */
using System.Linq;
using Coruja.Enum;
using Coruja.Model;
using Utility.Extensions;
using Xunit;

namespace Coletor.Tests
{
    public class ModeloTests
    {
        /// <summary>
        /// With 10 expected, counting 12 gives excess 2 and no shortfall, while counting 7 gives
        /// shortfall 3 and no excess, so neither value goes negative.
        /// </summary>
        [Theory]
        [InlineData(10, 12, 2, 0)]
        [InlineData(10, 7, 0, 3)]
        [InlineData(10, 10, 0, 0)]
        public void ExcessoEFaltaNuncaAbaixoDeZero(int qtde, int validado, int excesso, int falta)
        {
            var produto = new ProdutoModel() { Qtde = qtde, QtdeValidado = validado };

            Assert.Equal(excesso, produto.Excesso);
            Assert.Equal(falta, produto.Falta);
        }

        /// <summary>
        /// For 7891276000015 the first twelve digits weighted 1,3,1,3… sum to 75, so the check
        /// digit is (10 - 5) % 10 = 5. The ...16 code fails on that digit, 4006381333931 has a
        /// right digit but a foreign prefix, and the last two fail the 13-digit test.
        /// </summary>
        [Theory]
        [InlineData("7891276000015", true)]
        [InlineData("7891276000016", false)]
        [InlineData("4006381333931", false)]
        [InlineData("789127600001", false)]
        [InlineData("789127600001A", false)]
        public void CodigoDeBarraValidadoPorDigitoEPrefixo(string codigo, bool valido)
        {
            Assert.Equal(valido, TextExtension.ValidacaoCompleta(codigo));
        }

        /// <summary>
        /// The first assert reads ConferenciaConfig.xml from the test's base directory. The second
        /// shows that a missing path returns the very default object, not a new one.
        /// </summary>
        [Fact]
        public void ConfiguracaoDaConferenciaLidaDoXmlAoLadoDoPrograma()
        {
            var padrao = new ConferenciaConfigModel();

            Assert.Equal(TipoEmbalagemEnum.BipaUm, XmlExtensions.AbrirXml(padrao, XmlExtensions.GetXmlConferenciaConfig()).TipoEmbalagem);
            Assert.Same(padrao, XmlExtensions.AbrirXml(padrao, "inexistente.xml"));
        }

        /// <summary>
        /// The first history entry still reads 4 after the list is cleared and refilled with 5, so
        /// each entry keeps its own items and attempt number.
        /// </summary>
        [Fact]
        public void HistoricoGuardaCadaPassagemDaReconferencia()
        {
            var caixa = new CaixaModel() { QtdeTentativas = 1 };
            caixa.ListRecoferencia.Add(new ProdutoModel() { CodigoBarra = "7891276000015", QtdeValidado = 4 });
            caixa.AddHistorico();
            caixa.CleanListReconferencia();
            caixa.QtdeTentativas = 2;
            caixa.ListRecoferencia.Add(new ProdutoModel() { CodigoBarra = "7891276000015", QtdeValidado = 5 });
            caixa.AddHistorico();

            Assert.Single(caixa.ListRecoferencia);
            Assert.Equal(new[] { 1, 2 }, caixa.Historico.Select(h => h.Tentativa));
            Assert.Equal(new[] { 4, 5 }, caixa.Historico.Select(h => h.Itens.Single().QtdeValidado));
        }
    }
}
