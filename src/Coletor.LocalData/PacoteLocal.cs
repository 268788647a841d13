/*
 * Stores shipment headers and their lines in a local SQLite file. Every public call goes through
 * Executar, which opens a new connection, runs the schema script, runs the call's work and wraps
 * the result, or the caught error message, in a MessageResponse. Comando binds each public
 * property of the parameter object as @Name, so the SQL picks values by property name. Ler maps
 * result columns back onto properties by name. Calls share nothing but the file.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Globalization;
using System.Linq;
using Coruja.Model;
using Microsoft.Data.Sqlite;
using Utility.Comunication;

namespace Coletor.LocalData
{
    /// <summary>
    /// Keeps the progress of open shipments in the SQLite file named by the appSetting BancoLocal,
    /// so a shipment resumes where it stopped. The schema is created on first use.
    /// </summary>
    public class PacoteLocal
    {
        /// <summary>
        /// Runs on every connection. Each CREATE is IF NOT EXISTS, and the INSERT adds the default
        /// EnderecoConfig row (TipoId 1, QtdeEnd 100) only while the table is empty, so repeating
        /// the script changes nothing. The item key is what SalvarItem's ON CONFLICT matches.
        /// </summary>
        const string ESQUEMA = @"
CREATE TABLE IF NOT EXISTS PacoteAberto (Id INTEGER PRIMARY KEY AUTOINCREMENT, Caixa TEXT, Cliente TEXT,
    Codigo TEXT, Filial TEXT, Moeda TEXT, NFSaida TEXT, TabelaPreco TEXT, TabelaPrecoDesc TEXT,
    Transportadora TEXT, Usuario TEXT);
CREATE TABLE IF NOT EXISTS PacoteAbertoItem (PacoteId INTEGER NOT NULL, Caixa TEXT, Pedido TEXT, CodigoBarra TEXT,
    Cor TEXT, CorDesc TEXT, Endereco TEXT, ItemImpressao TEXT, NF_Saida TEXT, Produto TEXT, ProdutoDesc TEXT,
    Qtde INTEGER, QtdeEmbalagem INTEGER, QtdeValidado INTEGER, Tamanho INTEGER, TamanhoDesc TEXT, Preco TEXT,
    Status INTEGER NOT NULL DEFAULT 0, PRIMARY KEY (PacoteId, Caixa, Pedido, CodigoBarra));
CREATE TABLE IF NOT EXISTS EnderecoConfig (TipoId INTEGER, QtdeEnd INTEGER);
INSERT INTO EnderecoConfig (TipoId, QtdeEnd) SELECT 1, 100 WHERE NOT EXISTS (SELECT 1 FROM EnderecoConfig);";

        /// <summary>
        /// The open record of that user whose code or invoice number matches; null when none.
        /// </summary>
        public MessageResponse<PacoteLocalModel> GetPacote(PacoteLocalModel param)
        {
            // The query uses only Usuario, Codigo and NFSaida. A null Codigo is bound as NULL,
            // which never compares equal, so only NFSaida can match then. ORDER BY Id DESC picks
            // the newest of several matches.
            return Executar(con => Ler<PacoteLocalModel>(con,
                "SELECT * FROM PacoteAberto WHERE Usuario = @Usuario AND (Codigo = @Codigo OR NFSaida = @NFSaida) ORDER BY Id DESC LIMIT 1",
                param).FirstOrDefault());
        }
        /// <summary>
        /// Inserts the header and returns the same param object with Id set to the new row id; Id
        /// is bound but not used by the INSERT.
        /// </summary>
        public MessageResponse<PacoteLocalModel> CriarPacote(PacoteLocalModel param)
        {
            return Executar(con =>
            {
                using (var cmd = Comando(con, @"INSERT INTO PacoteAberto (Caixa, Cliente, Codigo, Filial, Moeda, NFSaida,
                    TabelaPreco, TabelaPrecoDesc, Transportadora, Usuario) VALUES (@Caixa, @Cliente, @Codigo, @Filial,
                    @Moeda, @NFSaida, @TabelaPreco, @TabelaPrecoDesc, @Transportadora, @Usuario);
                    SELECT last_insert_rowid();", param))
                {
                    // The INSERT yields no rows, so ExecuteScalar returns the SELECT's value, the
                    // new id, which SQLite returns as a 64-bit integer.
                    param.Id = Convert.ToInt32(cmd.ExecuteScalar());
                }
                return param;
            });
        }
        public MessageResponse<List<PacoteItemLocalModel>> GetPacoteAbertoItens(PacoteItemLocalModel param)
        {
            // Lines come back in insertion order, and an upsert that hits an existing key keeps
            // that line's rowid and place. Checked, Bipado and Violado are not columns, so they
            // stay false until PreencherFlags is called on each line.
            return Executar(con => Ler<PacoteItemLocalModel>(con, "SELECT * FROM PacoteAbertoItem WHERE PacoteId = @PacoteId ORDER BY rowid", param));
        }
        /// <summary>
        /// Inserts the line, or updates the line with the same PacoteId, Caixa, Pedido and CodigoBarra.
        /// </summary>
        public MessageResponse<bool> SalvarItem(PacoteItemLocalModel param)
        {
            // Bools are bound as 0 or 1, so Status is their bit sum: Checked and Violado set with
            // Bipado clear gives 1 + 0 + 4 = 5. On a key clash every non-key column, Status
            // included, takes the new values.
            return Gravar(@"INSERT INTO PacoteAbertoItem (PacoteId, Caixa, Pedido, CodigoBarra, Cor, CorDesc, Endereco,
                ItemImpressao, NF_Saida, Produto, ProdutoDesc, Qtde, QtdeEmbalagem, QtdeValidado, Tamanho, TamanhoDesc,
                Preco, Status) VALUES (@PacoteId, @Caixa, @Pedido, @CodigoBarra, @Cor, @CorDesc, @Endereco,
                @ItemImpressao, @NF_Saida, @Produto, @ProdutoDesc, @Qtde, @QtdeEmbalagem, @QtdeValidado, @Tamanho,
                @TamanhoDesc, @Preco, @Checked + 2 * @Bipado + 4 * @Violado)
                ON CONFLICT (PacoteId, Caixa, Pedido, CodigoBarra) DO UPDATE SET Cor = excluded.Cor,
                CorDesc = excluded.CorDesc, Endereco = excluded.Endereco, ItemImpressao = excluded.ItemImpressao,
                NF_Saida = excluded.NF_Saida, Produto = excluded.Produto, ProdutoDesc = excluded.ProdutoDesc,
                Qtde = excluded.Qtde, QtdeEmbalagem = excluded.QtdeEmbalagem, QtdeValidado = excluded.QtdeValidado,
                Tamanho = excluded.Tamanho, TamanhoDesc = excluded.TamanhoDesc, Preco = excluded.Preco,
                Status = excluded.Status", param);
        }
        /// <summary>
        /// Writes the three flags on every line of that box.
        /// </summary>
        public MessageResponse<bool> SalvarCaixaStatus(PacoteItemLocalModel param)
        {
            // Replaces the whole Status of each line in the box with param's flags, so differing
            // flags within that box are lost.
            return Gravar("UPDATE PacoteAbertoItem SET Status = @Checked + 2 * @Bipado + 4 * @Violado WHERE PacoteId = @PacoteId AND Caixa = @Caixa", param);
        }
        public MessageResponse<bool> ApagarPacoteAberto(PacoteLocalModel param)
        {
            return Gravar("DELETE FROM PacoteAbertoItem WHERE PacoteId = @Id; DELETE FROM PacoteAberto WHERE Id = @Id", param);
        }
        public MessageResponse<EnderecoConfigModel> GetEnderecoConfig()
        {
            // ESQUEMA has just run, so the table holds a row and Result is non-null unless an
            // exception was caught.
            return Executar(con => Ler<EnderecoConfigModel>(con, "SELECT TipoId, QtdeEnd FROM EnderecoConfig LIMIT 1", null).FirstOrDefault());
        }

        /// <summary>
        /// Result is true only when the statement ran without throwing; on failure Executar leaves
        /// the default false and records the message.
        /// </summary>
        static MessageResponse<bool> Gravar(string sql, object param)
        {
            return Executar(con =>
            {
                using (var cmd = Comando(con, sql, param))
                {
                    cmd.ExecuteNonQuery();
                }
                return true;
            });
        }
        static MessageResponse<T> Executar<T>(Func<SqliteConnection, T> acao)
        {
            var response = new MessageResponse<T>();
            try
            {
                // The path comes from the BancoLocal appSetting. Each call opens and disposes its
                // own connection.
                using (var con = new SqliteConnection("Data Source=" + ConfigurationManager.AppSettings["BancoLocal"]))
                {
                    con.Open();
                    using (var cmd = Comando(con, ESQUEMA, null))
                    {
                        cmd.ExecuteNonQuery();
                    }
                    // The work runs after the schema on the same open connection. Its exceptions
                    // also land in Exceptions, with Result left at its default.
                    response.Result = acao(con);
                }
            }
            catch (Exception ex)
            {
                response.Exceptions.Add(new MessageResponseException(ex.Message));
            }
            return response;
        }
        /// <summary>
        /// A command whose parameters are the properties of param, each named @Property.
        /// </summary>
        static SqliteCommand Comando(SqliteConnection con, string sql, object param)
        {
            var cmd = con.CreateCommand();
            cmd.CommandText = sql;
            if (param != null)
            {
                foreach (var prop in param.GetType().GetProperties())
                {
                    // A null property value becomes DBNull so it binds as SQL NULL.
                    cmd.Parameters.AddWithValue("@" + prop.Name, prop.GetValue(param) ?? DBNull.Value);
                }
            }
            return cmd;
        }
        /// <summary>
        /// Reads each row into a T, each column into the property of the same name.
        /// </summary>
        static List<T> Ler<T>(SqliteConnection con, string sql, object param) where T : new()
        {
            var lista = new List<T>();
            using (var cmd = Comando(con, sql, param))
            using (var leitor = cmd.ExecuteReader())
            {
                while (leitor.Read())
                {
                    var item = new T();
                    for (int i = 0; i < leitor.FieldCount; i++)
                    {
                        // NULL columns are skipped, so the property keeps its default (null, 0 or
                        // false).
                        if (!leitor.IsDBNull(i))
                        {
                            var prop = typeof(T).GetProperty(leitor.GetName(i));
                            // SQLite yields Int64 for integers and string for text. ChangeType
                            // converts them to the property type, for example the TEXT Preco to
                            // decimal and Status to int. Invariant culture reads the decimal point
                            // the same on any locale.
                            prop.SetValue(item, Convert.ChangeType(leitor.GetValue(i), prop.PropertyType, CultureInfo.InvariantCulture));
                        }
                    }
                    lista.Add(item);
                }
            }
            return lista;
        }
    }
}
