using POJOS;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;

namespace DAO
{
    public partial class NfSaidaDAO
    {
        /// <summary>
        /// Notas da consulta dada (colunas numero_nota, nf_saida_id), usada para reenviar os itens
        /// das notas que ficaram sem itens no servidor.
        /// </summary>
        public IEnumerable<NfSaida> EnviarItens(string Sql, SqlTransaction Tran)
        {
            using (SqlCommand command = _connection.CreateCommand())
            {
                command.CommandType = CommandType.Text;
                command.CommandTimeout = ConfiguracaoSistema.timeout_consulta;
                command.CommandText = Sql;
                if (Tran != null) command.Transaction = Tran;
                using (SqlDataReader reader = command.ExecuteReader())
                    while (reader.Read())
                        yield return new NfSaida { numero_nota = reader.GetInt32(0), nf_saida_id = reader.GetInt32(1) };
            }
        }
    }
}
