/*
 * Manages the links between sale types and payment forms held in tipo_venda_forma_pagamento, and
 * reads each link joined to forma_pagamento so that it carries the payment form's name. The class
 * does not implement IDao. Its delete and its first lookup take a sale-type id rather than the
 * link's own id, so one delete removes all links of a sale type at once, while
 * LocalizarFormaPagamento checks one specific sale-type and payment-form pair. Like the other DAOs
 * it relies on a caller-owned, open SqlConnection, but no method here accepts a transaction.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;

using POJOS;

namespace DAO
{
    public class TipoVendaFormaPagamentoDAO
    {
        private SqlConnection _connection;
        /// <summary>
        /// The inner join drops links whose forma_pagamento row does not exist, so reads return
        /// only links to existing payment forms. Ordinals: 0 link id, 1 sale type, 2 payment form,
        /// 3 payment form name. Both joined tables have forma_pagamento_id, so filters must qualify
        /// it with T or F.
        /// </summary>
        private string sSqlPadrao = " SELECT T.tipo_venda_forma_pagamento_id , T.tipo_venda_id , T.forma_pagamento_id , F.nome_forma_pagamento " +
            " FROM tipo_venda_forma_pagamento T(NOLOCK) " +
            " INNER JOIN forma_pagamento F(NOLOCK) ON(F.forma_pagamento_id = T.forma_pagamento_id)";


        public TipoVendaFormaPagamentoDAO(SqlConnection connection)
        {
            _connection = connection;
        }

        public TipoVendaFormaPagamento InserirRegistro(TipoVendaFormaPagamento model)
        {
            try
            {
                using (SqlCommand cmd = _connection.CreateCommand())
                {
                    cmd.CommandType = CommandType.Text;

                    // The link id is generated by the database and returned through the output @id
                    // in the same batch; after execution it is copied into the model, which is
                    // returned.
                    cmd.CommandText = "INSERT INTO tipo_venda_forma_pagamento(tipo_venda_id, forma_pagamento_id  )  VALUES( @tipo_venda_id , @forma_pagamento_id ) SET @id = SCOPE_IDENTITY()";

                    cmd.Parameters.Add("@tipo_venda_id", SqlDbType.Int).Value = model.tipo_venda_id;
                    cmd.Parameters.Add("@forma_pagamento_id", SqlDbType.Int).Value = model.forma_pagamento_id;
                    
                    cmd.Parameters.AddWithValue("@id", 0).Direction = ParameterDirection.Output;

                    cmd.ExecuteNonQuery();
                    model.tipo_venda_forma_pagamento_id = Convert.ToInt32(cmd.Parameters["@id"].Value);
                }
            }
            catch (Exception ex)
            {
                // Reports the method name and the driver message through
                // MsgErroException.GeraMsgException, then rethrows.
                MsgErroException.GeraMsgException("Metodo : TipoVendaFormaPagamentoDAO.InserirRegistro\n Erro :" + ex.Message);
                throw ex;
            }
            return model;
        }

        public void AtualizarRegistro(TipoVendaFormaPagamento model)
        {
            try
            {
                using (SqlCommand cmd = _connection.CreateCommand())
                {
                    cmd.CommandType = CommandType.Text;
                    // Matches by the link's own id and can move the link to another sale type or
                    // another payment form. No timestamp or user columns are written.
                    cmd.CommandText = @" UPDATE tipo_venda_forma_pagamento
                      SET tipo_venda_id = @tipo_venda_id,
           forma_pagamento_id = @forma_pagamento_id   WHERE tipo_venda_forma_pagamento_id = @tipo_venda_forma_pagamento_id";

                    cmd.Parameters.Add("@tipo_venda_id", SqlDbType.Int).Value = model.tipo_venda_id;
              
                    cmd.Parameters.Add("@forma_pagamento_id", SqlDbType.Int).Value = model.forma_pagamento_id;
                    cmd.Parameters.Add("@tipo_venda_forma_pagamento_id", SqlDbType.Int).Value = model.tipo_venda_forma_pagamento_id;

                    cmd.ExecuteNonQuery();
                }
            }
            catch (Exception ex)
            {
                MsgErroException.GeraMsgException("Metodo : TipoVendaFormaPagamentoDAO.AtualizarRegistro\n Erro :" + ex.Message);
                throw ex;
            }
        }

        /// <summary>
        /// Takes a sale-type id, not a link. For example, a sale type linked to three payment forms
        /// loses all three rows and the method returns true; with no links, 0 rows are affected and
        /// it returns false.
        /// </summary>
        public bool ExcluirRegistro(int IdTipoVenda)
        {
            bool bRetorno = false;
            try
            {
                using (SqlCommand cmd = _connection.CreateCommand())
                {
                    cmd.CommandType = CommandType.Text;
                    cmd.CommandText = "DELETE FROM tipo_venda_forma_pagamento  WHERE tipo_venda_id=@Id";

                    cmd.Parameters.Add("@Id", SqlDbType.Int).Value = IdTipoVenda;

                    if (cmd.ExecuteNonQuery() > 0)
                    {
                        bRetorno = true;
                    }
                }
            }
            catch (Exception ex)
            {

                throw ex;
            }
            return bRetorno;
        }

        /// <summary>
        /// Keys[0] is a sale-type id, so a sale type with several links returns only the first row
        /// the server produces, and no ORDER BY fixes which one. With no links the result is null.
        /// </summary>
        public TipoVendaFormaPagamento LocalizarRegistro(params object[] Keys)
        {
            TipoVendaFormaPagamento Dados = null;
            try
            {
                using (SqlCommand Command = _connection.CreateCommand())
                {
                    Command.CommandType = CommandType.Text;
                    Command.CommandText = sSqlPadrao + " WHERE tipo_venda_id=@Id";
                    Command.Parameters.Add("@Id", SqlDbType.Int).Value = Keys[0];

                    using (SqlDataReader dataReader = Command.ExecuteReader())
                    {
                        if (dataReader.HasRows)
                        {
                            Dados = new TipoVendaFormaPagamento();
                            dataReader.Read();
                            Dados.tipo_venda_forma_pagamento_id = dataReader.GetInt32(0);
                            Dados.tipo_venda_id = dataReader.GetInt32(1);
                            Dados.forma_pagamento_id = dataReader.GetInt32(2);
                            Dados.nome_forma_pagamento = dataReader.GetString(3);
                        }
                    }
                }
            }
            catch (Exception e)
            {
                throw e;
            }

            return Dados;
        }
        
        public TipoVendaFormaPagamento LocalizarFormaPagamento(int IdTipoVenda, int IdFormaPagamento)
        {
            TipoVendaFormaPagamento Dados = null;
            try
            {
                using (SqlCommand Command = _connection.CreateCommand())
                {
                    Command.CommandType = CommandType.Text;
                    // forma_pagamento_id carries the T prefix because both joined tables have that
                    // column. A null result means the pair has no link; if several rows match,
                    // only the first is mapped.
                    Command.CommandText = sSqlPadrao + " WHERE tipo_venda_id=@tipo_venda_id and T.forma_pagamento_id = @forma_pagamento_id ";
                    Command.Parameters.Add("@tipo_venda_id", SqlDbType.Int).Value = IdTipoVenda;
                    Command.Parameters.Add("@forma_pagamento_id", SqlDbType.Int).Value = IdFormaPagamento;
                    using (SqlDataReader dataReader = Command.ExecuteReader())
                    {
                        if (dataReader.HasRows)
                        {
                            Dados = new TipoVendaFormaPagamento();
                            dataReader.Read();
                            Dados.tipo_venda_forma_pagamento_id = dataReader.GetInt32(0);
                            Dados.tipo_venda_id = dataReader.GetInt32(1);
                            Dados.forma_pagamento_id = dataReader.GetInt32(2);
                            Dados.nome_forma_pagamento = dataReader.GetString(3);
                        }
                    }
                }
            }
            catch (Exception e)
            {
                throw e;
            }

            return Dados;
        }
        public IEnumerable<TipoVendaFormaPagamento> TodosRegistros(string cWHERE)
        {
            using (SqlCommand command = _connection.CreateCommand())
            {
                command.CommandType = CommandType.Text;

                // An empty string reads every link; null concatenates to the same unfiltered
                // query.
                if (cWHERE == "")
                {
                    command.CommandText = sSqlPadrao;
                }
                else
                {
                    command.CommandText = sSqlPadrao + cWHERE;
                }

                using (SqlDataReader reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        TipoVendaFormaPagamento Dados =
                new TipoVendaFormaPagamento()
                {
                    tipo_venda_forma_pagamento_id = reader.GetInt32(0),
                    tipo_venda_id = reader.GetInt32(1),
                    forma_pagamento_id = reader.GetInt32(2),
                    nome_forma_pagamento = reader.GetString(3)
                };
                        yield return Dados;
                    }
                }
            }
        }
        
    }
}
