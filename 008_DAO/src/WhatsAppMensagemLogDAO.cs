/*
 * Records one row per handled WhatsApp message in dbo.whatsapp_mensagem_log, including the
 * selected query, its parameters, the reply, a success flag, error text and elapsed time, and
 * counts a phone's rows in the last hour. CriarTabelaSeNaoExistir is static and needs only a
 * connection; the instance methods depend on the table it creates. The instance methods use the
 * connection passed to the constructor, which must already be open because ExecuteNonQuery and
 * ExecuteScalar do not open it.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using POJOS;

namespace DAO
{
    public class WhatsAppMensagemLogDAO
    {
        /// <summary>
        /// Safe to repeat: the OBJECT_ID check skips CREATE when the table already exists, and an
        /// existing table is left unchanged even if its columns differ. data_hora defaults to the
        /// server's GETDATE(), and InserirRegistro relies on this by not sending it.
        /// </summary>
        public static void CriarTabelaSeNaoExistir(SqlConnection connection)
        {
            using (SqlCommand cmd = connection.CreateCommand())
            {
                cmd.CommandType = CommandType.Text;
                cmd.CommandText = @" IF OBJECT_ID('dbo.whatsapp_mensagem_log') IS NULL  CREATE TABLE [dbo].[whatsapp_mensagem_log](    [whatsapp_mensagem_log_id] [int] IDENTITY(1,1) NOT NULL,    [empresa_id] [int] NOT NULL,    [telefone] [varchar](20) NOT NULL,    [mensagem_recebida] [varchar](1000) NOT NULL,    [consulta_selecionada] [varchar](50) NULL,    [parametros_json] [varchar](500) NULL,    [resposta_enviada] [varchar](4000) NULL,    [sucesso] [bit] NOT NULL DEFAULT(0),    [erro_mensagem] [varchar](500) NULL,    [tempo_total_ms] [int] NULL,    [data_hora] [datetime] NOT NULL DEFAULT(GETDATE()),    CONSTRAINT [PK_whatsapp_mensagem_log] PRIMARY KEY CLUSTERED ([whatsapp_mensagem_log_id] ASC)  ) ";
                cmd.ExecuteNonQuery();
            }
        }

        private SqlConnection _connection;

        public WhatsAppMensagemLogDAO(SqlConnection connection)
        {
            _connection = connection;
        }

        /// <summary>
        /// Each text is cut to its column width by Truncar so that long content does not fail the
        /// insert. The optional columns receive DBNull when the model value is null. data_hora is
        /// not sent and is filled by the column default.
        /// </summary>
        public void InserirRegistro(WhatsAppMensagemLog model)
        {
            using (SqlCommand cmd = _connection.CreateCommand())
            {
                cmd.CommandType = CommandType.Text;
                cmd.CommandText = @" INSERT INTO whatsapp_mensagem_log  (empresa_id, telefone, mensagem_recebida, consulta_selecionada, parametros_json,   resposta_enviada, sucesso, erro_mensagem, tempo_total_ms)  VALUES  (@empresa_id, @telefone, @mensagem_recebida, @consulta_selecionada, @parametros_json,   @resposta_enviada, @sucesso, @erro_mensagem, @tempo_total_ms) ";

                cmd.Parameters.Add("@empresa_id", SqlDbType.Int).Value = model.empresa_id;
                cmd.Parameters.Add("@telefone", SqlDbType.VarChar).Value = Truncar(model.telefone, 20);
                cmd.Parameters.Add("@mensagem_recebida", SqlDbType.VarChar).Value = Truncar(model.mensagem_recebida, 1000);
                cmd.Parameters.Add("@consulta_selecionada", SqlDbType.VarChar).Value = (object)Truncar(model.consulta_selecionada, 50) ?? DBNull.Value;
                cmd.Parameters.Add("@parametros_json", SqlDbType.VarChar).Value = (object)Truncar(model.parametros_json, 500) ?? DBNull.Value;
                cmd.Parameters.Add("@resposta_enviada", SqlDbType.VarChar).Value = (object)Truncar(model.resposta_enviada, 4000) ?? DBNull.Value;
                cmd.Parameters.Add("@sucesso", SqlDbType.Bit).Value = model.sucesso;
                cmd.Parameters.Add("@erro_mensagem", SqlDbType.VarChar).Value = (object)Truncar(model.erro_mensagem, 500) ?? DBNull.Value;
                cmd.Parameters.Add("@tempo_total_ms", SqlDbType.Int).Value = model.tempo_total_ms;

                cmd.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// Counts rows for this exact telefone that are newer than one hour ago on the database
        /// clock, across all companies. Both sides of the comparison use the server clock because
        /// data_hora is set by GETDATE(). NOLOCK lets the count include rows from uncommitted
        /// inserts.
        /// </summary>
        public int ContarMensagensUltimaHora(string telefone)
        {
            using (SqlCommand cmd = _connection.CreateCommand())
            {
                cmd.CommandType = CommandType.Text;
                cmd.CommandText = @" SELECT COUNT(*) FROM whatsapp_mensagem_log (NOLOCK)  WHERE telefone = @telefone    AND data_hora > DATEADD(HOUR, -1, GETDATE()) ";
                cmd.Parameters.Add("@telefone", SqlDbType.VarChar).Value = telefone;

                return Convert.ToInt32(cmd.ExecuteScalar());
            }
        }

        /// <summary>
        /// Returns null for null, otherwise keeps the first tamanho characters; for example,
        /// ("abcdef", 4) gives "abcd", and shorter strings come back unchanged.
        /// </summary>
        private static string Truncar(string valor, int tamanho)
        {
            if (valor == null)
                return null;

            return valor.Length <= tamanho ? valor : valor.Substring(0, tamanho);
        }
    }
}
