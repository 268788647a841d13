/*
 * Exercises PacoteLocal against its real storage. Each package gets a fresh GUID code, so runs
 * don't collide with rows left by earlier ones. The tests show that saving a line for the same
 * package, box and barcode updates it rather than adding one. They also show box flags are set per
 * box, lookup by code or invoice is limited to the owning user, and deleting a package removes its
 * items.
 */
using System;
using System.Linq;
using Coletor.LocalData;
using Xunit;

namespace Coletor.Tests
{
    public class PacoteLocalTests
    {
        readonly PacoteLocal local = new PacoteLocal();

        PacoteLocalModel CriarPacote(string usuario)
        {
            // NFSaida gets an "NF" prefix so it differs from Codigo, letting the tests find the
            // package through each field separately.
            var nota = Guid.NewGuid().ToString("N");
            return local.CriarPacote(new PacoteLocalModel() { Codigo = nota, NFSaida = "NF" + nota, Usuario = usuario }).Result;
        }

        PacoteItemLocalModel Item(int pacoteId, string caixa, string codigoBarra, int validado)
        {
            // Fixed quantity and price let the read-back values be compared.
            return new PacoteItemLocalModel() { PacoteId = pacoteId, Caixa = caixa, Pedido = "P1", CodigoBarra = codigoBarra, Produto = "REF1", Qtde = 6, Preco = 12.5m, QtdeValidado = validado };
        }

        [Fact]
        public void ItensSalvosVoltamComContagemEnderecoEFlagsDaCaixa()
        {
            var pacote = CriarPacote("loja");
            local.SalvarItem(Item(pacote.Id, "CX1", "7891276100012", 0));
            local.SalvarItem(Item(pacote.Id, "CX1", "7891276100029", 0));
            local.SalvarItem(Item(pacote.Id, "CX2", "7891276100012", 0));
            // Same package, box and barcode as the first save, so the list below still has three
            // lines, and that line now holds count 3 and address "002".
            var contado = Item(pacote.Id, "CX1", "7891276100012", 3);
            contado.Endereco = "002";
            contado.Checked = true;
            Assert.False(local.SalvarItem(contado).HasErrors());
            // Flags are set for box CX1 only; the CX2 line keeps Checked false.
            local.SalvarCaixaStatus(new PacoteItemLocalModel() { PacoteId = pacote.Id, Caixa = "CX1", Checked = true, Bipado = true });

            var itens = local.GetPacoteAbertoItens(new PacoteItemLocalModel() { PacoteId = pacote.Id }).Result;
            // PreencherFlags runs on each item before the flags are asserted.
            itens.ForEach(i => i.PreencherFlags());

            Assert.Equal(3, itens.Count);
            // This assumes lines come back in insertion order, with the first saved CX1 line
            // first.
            var lido = itens[0];
            Assert.Equal(new object[] { "CX1", 3, "002", 12.5m }, new object[] { lido.Caixa, lido.QtdeValidado, lido.Endereco, lido.Preco });
            Assert.All(itens.Where(i => i.Caixa == "CX1"), i => Assert.True(i.Checked && i.Bipado && !i.Violado));
            Assert.False(itens.Single(i => i.Caixa == "CX2").Checked);
        }

        [Fact]
        public void PacoteAchadoPorCodigoOuNotaSoDoProprioUsuarioEApagadoComItens()
        {
            var pacote = CriarPacote("loja");
            local.SalvarItem(Item(pacote.Id, "CX1", "7891276100012", 1));

            // The same value goes in Codigo and NFSaida, so either the package code or its invoice
            // number finds it. Another user gets null.
            Assert.Equal(pacote.Id, local.GetPacote(new PacoteLocalModel() { Codigo = pacote.Codigo, NFSaida = pacote.Codigo, Usuario = "loja" }).Result.Id);
            Assert.Equal(pacote.Id, local.GetPacote(new PacoteLocalModel() { Codigo = pacote.NFSaida, NFSaida = pacote.NFSaida, Usuario = "loja" }).Result.Id);
            Assert.Null(local.GetPacote(new PacoteLocalModel() { Codigo = pacote.Codigo, NFSaida = pacote.Codigo, Usuario = "outra" }).Result);

            // Only the Id is given, yet afterwards both the package and its items are gone.
            local.ApagarPacoteAberto(new PacoteLocalModel() { Id = pacote.Id });

            Assert.Null(local.GetPacote(new PacoteLocalModel() { Codigo = pacote.Codigo, NFSaida = pacote.Codigo, Usuario = "loja" }).Result);
            Assert.Empty(local.GetPacoteAbertoItens(new PacoteItemLocalModel() { PacoteId = pacote.Id }).Result);
        }

        [Fact]
        public void ConfiguracaoDeEnderecoSemeada()
        {
            // The address settings are expected to be seeded, with TipoId 1 and a positive
            // QtdeEnd.
            var config = local.GetEnderecoConfig().Result;

            Assert.Equal(1, config.TipoId);
            Assert.True(config.QtdeEnd > 0);
        }
    }
}
