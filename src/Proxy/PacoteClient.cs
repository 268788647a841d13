/*
 * Routes every public call through Enviar with its route name and parameter object. Enviar
 * serializes the parameter with Json.NET and posts it through one shared HttpClient. It blocks for
 * the reply and deserializes the body as a MessageResponse of the wanted type. Any exception on
 * the way becomes a MessageResponse holding only the message.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Net.Http;
using System.Text;
using Coruja.Model;
using Newtonsoft.Json;
using Utility.Comunication;

namespace Proxy
{
    /// <summary>
    /// Client of the company server. Each call posts its parameter as JSON to api/Pacote/{call}
    /// under the appSetting UrlServidor and reads a MessageResponse back. A call that fails comes
    /// back with the error in Exceptions, never as a throw.
    /// </summary>
    public class PacoteClient
    {
        /// <summary>
        /// Shared by every call and every PacoteClient, since HttpClient is meant to be reused
        /// rather than created per request.
        /// </summary>
        static readonly HttpClient http = new HttpClient();

        public MessageResponse<PedidoModel> GetPedidoRomaneio(PedidoModel pedido)
        {
            return Enviar<PedidoModel>("GetPedidoRomaneio", pedido);
        }
        public MessageResponse<List<ProdutoModel>> GetItensPedidoRomaneio(PedidoModel pedido)
        {
            return Enviar<List<ProdutoModel>>("GetItensPedidoRomaneio", pedido);
        }
        public MessageResponse<List<ProdutoModel>> GetItensPedidoRomaneioBipados(PedidoModel pedido)
        {
            return Enviar<List<ProdutoModel>>("GetItensPedidoRomaneioBipados", pedido);
        }
        public MessageResponse<List<ProdutoModel>> GetCodigodeBarra(List<string> codigos)
        {
            return Enviar<List<ProdutoModel>>("GetCodigodeBarra", codigos);
        }
        public MessageResponse<PedidoModel> SalvarVendasProd(PedidoModel pedido)
        {
            return Enviar<PedidoModel>("SalvarVendasProd", pedido);
        }

        static MessageResponse<T> Enviar<T>(string metodo, object param)
        {
            try
            {
                // Resolved by Uri rules: when UrlServidor ends in a slash the route is appended,
                // otherwise its last path segment is replaced. A missing setting makes the Uri
                // constructor throw, which the catch records.
                var url = new Uri(new Uri(ConfigurationManager.AppSettings["UrlServidor"]), "api/Pacote/" + metodo);
                var conteudo = new StringContent(JsonConvert.SerializeObject(param), Encoding.UTF8, "application/json");
                // GetResult blocks the calling thread until the reply arrives.
                var resposta = http.PostAsync(url, conteudo).GetAwaiter().GetResult();
                // A non-success status throws here, so the body of an error reply is never read.
                resposta.EnsureSuccessStatusCode();
                return JsonConvert.DeserializeObject<MessageResponse<T>>(resposta.Content.ReadAsStringAsync().GetAwaiter().GetResult());
            }
            catch (Exception ex)
            {
                var response = new MessageResponse<T>();
                response.Exceptions.Add(new MessageResponseException(ex.Message));
                // Result stays at its default, null for these types, so callers check HasErrors
                // before using it.
                return response;
            }
        }
    }
}
