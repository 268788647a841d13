// Stand-in for the company server, which can't be had here. It answers the five calls of
// Proxy.PacoteClient from the invoices and the product catalogue in dados.json beside it, and keeps
// the saves in memory. Start: dotnet run --project stubs/Servidor -- --urls http://127.0.0.1:5080
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using System.Threading;
using Coruja.Model;
using Microsoft.AspNetCore.Builder;
using Utility.Comunication;

namespace Servidor
{
    public class Program
    {
        public class Dados
        {
            public List<PedidoModel> Notas { get; set; }
            public List<ProdutoModel> Catalogo { get; set; }
        }

        public static void Main(string[] args)
        {
            Criar(args).Run();
        }

        public static WebApplication Criar(string[] args)
        {
            var dados = JsonSerializer.Deserialize<Dados>(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "dados.json")));
            var salvos = new ConcurrentDictionary<string, PedidoModel>();
            var numero = 0;
            Func<string, PedidoModel> nota = codigo => dados.Notas.FirstOrDefault(n => n.Codigo == codigo || n.NFSaida == codigo);
            var app = WebApplication.CreateBuilder(args).Build();

            // Tipo 2: the code typed is a box, and the invoice is the one holding it.
            app.MapPost("/api/Pacote/GetPedidoRomaneio", (PedidoModel pedido) =>
            {
                var encontrada = pedido.Tipo == 2 ? dados.Notas.FirstOrDefault(n => n.Itens.Any(i => i.Caixa == pedido.Codigo)) : nota(pedido.Codigo);
                if (encontrada == null)
                {
                    return Erro<PedidoModel>("Nota fiscal " + pedido.Codigo + " não existe.");
                }
                if (!string.IsNullOrEmpty(pedido.Usuario) && pedido.Usuario != encontrada.Cliente)
                {
                    return Erro<PedidoModel>("Nota fiscal " + pedido.Codigo + " é de outro cliente.");
                }
                return new MessageResponse<PedidoModel>() { Result = encontrada };
            });
            app.MapPost("/api/Pacote/GetItensPedidoRomaneio", (PedidoModel pedido) =>
            {
                var encontrada = nota(pedido.Codigo);
                if (encontrada == null)
                {
                    return Erro<List<ProdutoModel>>("Nota fiscal " + pedido.Codigo + " não existe.");
                }
                return new MessageResponse<List<ProdutoModel>>() { Result = encontrada.Itens.Where(i => pedido.Tipo != 2 || i.Caixa == pedido.Caixa).ToList() };
            });
            app.MapPost("/api/Pacote/GetCodigodeBarra", (List<string> codigos) =>
                new MessageResponse<List<ProdutoModel>>() { Result = dados.Catalogo.Where(p => codigos.Contains(p.CodigoBarra)).ToList() });
            // A save is kept only when its invoice exists and every line is in one of its boxes.
            app.MapPost("/api/Pacote/SalvarVendasProd", (PedidoModel pedido) =>
            {
                var encontrada = nota(pedido.Codigo);
                if (encontrada == null)
                {
                    return Erro<PedidoModel>("Nota fiscal " + pedido.Codigo + " não existe.");
                }
                var fora = (pedido.Itens ?? new List<ProdutoModel>()).FirstOrDefault(i => !encontrada.Itens.Any(n => n.Caixa == i.Caixa));
                if (fora != null)
                {
                    return Erro<PedidoModel>("Caixa " + fora.Caixa + " não pertence à nota fiscal " + encontrada.Codigo + ".");
                }
                salvos[encontrada.Codigo] = pedido;
                return new MessageResponse<PedidoModel>()
                {
                    Result = new PedidoModel() { Codigo = encontrada.Codigo, Caixa = Interlocked.Increment(ref numero).ToString("D6"), DataCad = DateTime.Now }
                };
            });
            // The counted lines of the last save of that invoice.
            app.MapPost("/api/Pacote/GetItensPedidoRomaneioBipados", (PedidoModel pedido) =>
            {
                PedidoModel salvo;
                if (!salvos.TryGetValue(pedido.Codigo ?? "", out salvo))
                {
                    return Erro<List<ProdutoModel>>("Nota fiscal " + pedido.Codigo + " ainda não foi salva.");
                }
                return new MessageResponse<List<ProdutoModel>>() { Result = salvo.Itens };
            });
            return app;
        }

        static MessageResponse<T> Erro<T>(string descricao)
        {
            var response = new MessageResponse<T>();
            response.Exceptions.Add(new MessageResponseException(descricao));
            return response;
        }
    }
}
