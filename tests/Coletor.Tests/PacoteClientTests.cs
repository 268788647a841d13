using System;
using System.Collections.Generic;
using System.Configuration;
using System.Linq;
using Coruja.Model;
using Microsoft.AspNetCore.Builder;
using Proxy;
using Xunit;

namespace Coletor.Tests
{
    /// <summary>
    /// Starts the server stand-in at the UrlServidor of the test config.
    /// </summary>
    public class ServidorFixture : IDisposable
    {
        /// <summary>
        /// The app is built here and started in the constructor. xUnit's IClassFixture creates one
        /// fixture for the class and disposes it after the class's tests, which stops the server.
        /// </summary>
        readonly WebApplication app = Servidor.Program.Criar(new[] { "--urls", ConfigurationManager.AppSettings["UrlServidor"] });

        public ServidorFixture()
        {
            app.StartAsync().GetAwaiter().GetResult();
        }

        public void Dispose()
        {
            app.StopAsync().GetAwaiter().GetResult();
        }
    }

    public class PacoteClientTests : IClassFixture<ServidorFixture>
    {
        readonly PacoteClient client = new PacoteClient();

        [Fact]
        public void NotaCarregadaPorCodigoComTodasAsCaixas()
        {
            // "1001" matches the invoice's NFSaida rather than its Codigo, so the result's Codigo
            // is "100001". The Usuario must equal that invoice's client.
            var nota = client.GetPedidoRomaneio(new PedidoModel() { Codigo = "1001", Tipo = 1, Usuario = "12345678000190" });
            var itens = client.GetItensPedidoRomaneio(nota.Result);

            Assert.Equal("100001", nota.Result.Codigo);
            Assert.Equal(new[] { "CX100001", "CX100002" }, itens.Result.Select(i => i.Caixa).Distinct());
        }

        [Fact]
        public void NotaCarregadaPorCaixaTrazSoAsLinhasDaCaixa()
        {
            // With Tipo 2 the code is read as a box. Caixa and Tipo are then set on the returned
            // invoice because the item call filters lines by box only when Tipo is 2.
            var nota = client.GetPedidoRomaneio(new PedidoModel() { Codigo = "CX100002", Tipo = 2 }).Result;
            nota.Caixa = "CX100002";
            nota.Tipo = 2;
            var itens = client.GetItensPedidoRomaneio(nota).Result;

            Assert.Equal("100001", nota.Codigo);
            Assert.Equal(2, itens.Count);
            Assert.All(itens, i => Assert.Equal("CX100002", i.Caixa));
        }

        [Fact]
        public void NotaDesconhecidaOuDeOutroClienteVemComErro()
        {
            // The first call fails on an unknown code. The second fails because its Usuario is not
            // the invoice's client. An empty Usuario skips that check.
            Assert.True(client.GetPedidoRomaneio(new PedidoModel() { Codigo = "999" }).HasErrors());
            Assert.True(client.GetPedidoRomaneio(new PedidoModel() { Codigo = "2001", Usuario = "12345678000190" }).HasErrors());
        }

        [Fact]
        public void CodigosDeBarraProcuradosNoCatalogo()
        {
            // Only one of the two barcodes is in the catalogue, which Single asserts.
            var produtos = client.GetCodigodeBarra(new List<string>() { "7891276999999", "7891276000015" }).Result;

            Assert.Equal(3, produtos.Single().QtdeEmbalagem);
        }

        [Fact]
        public void ConferenciaSalvaVoltaComoLinhasContadasPeloServidor()
        {
            // No Usuario is given, so the client check is skipped.
            var nota = client.GetPedidoRomaneio(new PedidoModel() { Codigo = "200001" }).Result;
            nota.Itens = client.GetItensPedidoRomaneio(nota).Result;
            nota.Itens[0].QtdeValidado = 7;

            var salvo = client.SalvarVendasProd(nota);
            var contados = client.GetItensPedidoRomaneioBipados(nota).Result;

            Assert.False(string.IsNullOrEmpty(salvo.Result.Caixa));
            Assert.NotEqual(default(DateTime), salvo.Result.DataCad);
            Assert.Equal(7, contados.Sum(i => i.QtdeValidado));
            // CX100001 belongs to another invoice, so the save is refused.
            nota.Itens[0].Caixa = "CX100001";
            Assert.True(client.SalvarVendasProd(nota).HasErrors());
        }

        [Fact]
        public void ServidorForaDoArVoltaComErroSemExcecao()
        {
            var url = ConfigurationManager.AppSettings["UrlServidor"];
            // Port 1 on the loopback address stands for a server that is not listening.
            ConfigurationManager.AppSettings["UrlServidor"] = "http://127.0.0.1:1/";
            try
            {
                Assert.True(client.GetPedidoRomaneio(new PedidoModel() { Codigo = "1001" }).HasErrors());
            }
            finally
            {
                // Restored in finally because AppSettings is shared by the whole process, and the
                // other tests use the same setting.
                ConfigurationManager.AppSettings["UrlServidor"] = url;
            }
        }
    }
}
