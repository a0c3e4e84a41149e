/*
 * Maps rows of the ncm table to and from Ncm objects with parameterized SQL on a SqlConnection the
 * caller supplies. Each method creates its own command on that shared connection. The class never
 * opens, closes or disposes the connection, so the caller must keep it open. Lookups and the
 * enumerator share one base SELECT and read its columns by position. Insert and update pass a
 * message to MsgErroException.GeraMsgException before rethrowing.
 */
using POJOS;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Text;
using System.Windows.Forms;

namespace DAO
{
	public class NcmDAO : IDao<Ncm>, IDisposable
	{

		private SqlConnection _connection;
		public NcmDAO(SqlConnection connection)
		{
			_connection = connection;
		}

		/// <summary>
		/// Column order fixes the reader indices used below: 0 is the code, 1 the name, 2 and 3 the
		/// validity dates, and 4 to 7 the audit fields. The text ends at "FROM ncm" with no
		/// trailing space.
		/// </summary>
		private string sSqlPadrao = " SELECT " +
			"  cod_ncm, " +
			"	nome_ncm, " +
			"	vigencia_inicio, " +
			"	vigencia_fim, " +
			" 	data_cadastro , " +
			" 	usuario_cadastro_id, " +
			" 	data_ultima_alteracao, " +
			" 	usuario_alteracao_id " +

			" FROM ncm";

		public Ncm InserirRegistro(Ncm model)
		{
			try
			{
				using (var command = _connection.CreateCommand())
				{
					command.CommandType = CommandType.Text;
					command.CommandText = "INSERT INTO ncm(" +
													"cod_ncm , " +
													"nome_ncm, " +
													"	usuario_cadastro_id, " +
													"	vigencia_inicio, " +
													"	vigencia_fim " +



								" )  VALUES(  " +
									 "@cod_ncm, " +
									 "@nome_ncm , " +
									 "@usuario_cadastro_id, " +
													"@vigencia_inicio, " +
													"@vigencia_fim " +
									")";


					// Boxing an empty DateTime? gives null, so ?? turns a missing date into DBNull
					// and the column receives SQL NULL.
					command.Parameters.Add("@vigencia_inicio", SqlDbType.DateTime).Value = (object)model.vigencia_inicio ?? DBNull.Value;
					command.Parameters.Add("@vigencia_fim", SqlDbType.DateTime).Value = (object)model.vigencia_fim ?? DBNull.Value;

					command.Parameters.Add("@cod_ncm", SqlDbType.NVarChar).Value = (object)model.cod_ncm;
					command.Parameters.Add("@nome_ncm", SqlDbType.NVarChar).Value = (object)model.nome_ncm;

					command.Parameters.Add("@usuario_cadastro_id", SqlDbType.Int).Value = (object)model.usuario_cadastro_id;

					command.ExecuteNonQuery();

				}
			}
			catch (Exception e)
			{
				MsgErroException.GeraMsgException("Metodo : NcmDAO.InsereRegistro\n Erro :" + e.Message);
				throw e;
			}

			// The same instance is returned and nothing is read back from the database.
			return model;

		}

		public void AtualizarRegistro(Ncm model)
		{
			try
			{
				using (var command = _connection.CreateCommand())
				{
					command.CommandType = CommandType.Text;
					// Rows are matched by cod_ncm, which this statement never changes. If no row
					// matches, nothing is updated and no error is raised.
					command.CommandText = " UPDATE ncm" +
								"      SET           " +
								"     nome_ncm=@nome_ncm , " +
								"    vigencia_inicio=@vigencia_inicio,  " +
								"    vigencia_fim=@vigencia_fim,  " +
								"    data_ultima_alteracao=@DataUltimaAlteracao,  " +
								"    usuario_alteracao_id=@UsuarioAlteracaoId  " +
								" WHERE cod_ncm = @cod_ncm";


					command.Parameters.Add("@vigencia_inicio", SqlDbType.DateTime).Value = (object)model.vigencia_inicio ?? DBNull.Value;
					command.Parameters.Add("@vigencia_fim", SqlDbType.DateTime).Value = (object)model.vigencia_fim ?? DBNull.Value;

					command.Parameters.Add("@cod_ncm", SqlDbType.NVarChar).Value = (object)model.cod_ncm;
					command.Parameters.Add("@nome_ncm", SqlDbType.NVarChar).Value = (object)model.nome_ncm;
					command.Parameters.Add("@DataUltimaAlteracao", SqlDbType.DateTime).Value = (object)model.data_ultima_alteracao ?? DBNull.Value;
					command.Parameters.Add("@UsuarioAlteracaoId", SqlDbType.Int).Value = (object)model.usuario_alteracao_id;

					command.ExecuteNonQuery();
				}
			}
			catch (Exception e)
			{
				MsgErroException.GeraMsgException("Metodo : NcmDAO.AtualizarRegistro\n Erro :" + e.Message);
				throw e;
			}
		}

		public void Dispose()
		{
		}

		/// <summary>
		/// Returns true only when at least one row was deleted, so an already empty table returns
		/// false.
		/// </summary>
		public Boolean ExcluirTodosRegistros()
		{
			Boolean lExcluiu = false;

			try
			{
				using (var command = _connection.CreateCommand())
				{
					command.CommandType = System.Data.CommandType.Text;
					command.CommandText = "DELETE FROM ncm ";
					var Contar = command.ExecuteNonQuery();

					if (Contar > 0)
					{
						lExcluiu = true;
					}
				}
			}
			catch (Exception e)
			{
				throw e;
			}
			return lExcluiu;
		}

		/// <summary>
		/// Deletes by cod_ncm, and false means no row had that code.
		/// </summary>
		public Boolean ExcluirRegistro(Ncm model)
		{
			Boolean lExcluiu = false;

			try
			{
				using (var command = _connection.CreateCommand())
				{
					command.CommandType = System.Data.CommandType.Text;
					command.CommandText = "DELETE FROM ncm " +
													  " WHERE cod_ncm=@cod_ncm";
					command.Parameters.Add("@cod_ncm", SqlDbType.NVarChar).Value = (object)model.cod_ncm;
					var Contar = command.ExecuteNonQuery();

					if (Contar > 0)
					{
						lExcluiu = true;
					}
				}
			}
			catch (Exception e)
			{
				throw e;
			}
			return lExcluiu;
		}

		public List<Ncm> ListaTodosRegistros(Ncm model)
		{
			throw new NotSupportedException();
		}

		/// <summary>
		/// Only Keys[0] is used, so an empty array throws IndexOutOfRangeException. A null result
		/// means no match. Otherwise only the first row is read, and only the code, name and
		/// validity dates are filled.
		/// </summary>
		public Ncm LocalizarRegistro(params object[] Keys)
		{
			Ncm model = null;

			try
			{
				using (var command = _connection.CreateCommand())
				{
					command.CommandType = CommandType.Text;
					command.CommandText = this.sSqlPadrao + " WHERE cod_ncm=@cod_ncm";
					command.Parameters.Add("@cod_ncm", SqlDbType.NVarChar).Value = Keys[0];

					using (SqlDataReader reader = command.ExecuteReader())
					{

						if (reader.HasRows)
						{
							model = new Ncm();
							reader.Read();

							model.cod_ncm = reader.GetString(0);
							model.nome_ncm = reader.GetString(1);
							model.vigencia_inicio = reader.IsDBNull(2) ? (DateTime?)null : reader.GetDateTime(2);
							model.vigencia_fim = reader.IsDBNull(3) ? (DateTime?)null : reader.GetDateTime(3);
						}
					}
				}
			}
			catch (Exception e)
			{
				throw e;
			}
			return model;
		}

		/// <summary>
		/// Runs the same query and mapping as the params overload, with the code passed as a
		/// string.
		/// </summary>
		public Ncm LocalizarRegistro(string Ncm)
		{
			Ncm model = null;

			try
			{
				using (var command = _connection.CreateCommand())
				{
					command.CommandType = CommandType.Text;

					command.CommandText = this.sSqlPadrao + " WHERE cod_ncm=@cod_ncm";
					command.Parameters.Add("@cod_ncm", SqlDbType.NVarChar).Value = Ncm;

					using (SqlDataReader reader = command.ExecuteReader())
					{

						if (reader.HasRows)
						{
							model = new Ncm();
							reader.Read();

							model.cod_ncm = reader.GetString(0);
							model.nome_ncm = reader.GetString(1);
							model.vigencia_inicio = reader.IsDBNull(2) ? (DateTime?)null : reader.GetDateTime(2);
							model.vigencia_fim = reader.IsDBNull(3) ? (DateTime?)null : reader.GetDateTime(3);
						}
					}
				}
			}
			catch (Exception e)
			{
				throw e;
			}
			return model;
		}

		public DataTable getDataTable(string sqlConsulta)
		{
			using (var command = _connection.CreateCommand())
			{
				command.CommandType = CommandType.Text;
				command.CommandText = sqlConsulta;

				try
				{
					SqlDataAdapter sqlDataAdapter = new SqlDataAdapter(command);
					DataTable dataTable = new DataTable();
					sqlDataAdapter.Fill(dataTable);
					return dataTable;
				}
				catch (Exception e)
				{
					throw e;
				}
			}
		}





		/// <summary>
		/// Iterator: the query runs when enumeration starts, and its reader holds the connection
		/// until enumeration ends or is disposed. cWHERE is appended right after "FROM ncm", so it
		/// needs a leading space, e.g. " WHERE cod_ncm = '1234'". A null cWHERE concatenates as
		/// empty and gives the same query as "".
		/// </summary>
		public IEnumerable<Ncm> TodosRegistros(string cWHERE)
		{
			using (var command = _connection.CreateCommand())
			{
				command.CommandType = CommandType.Text;
				if (cWHERE == "")
				{
					command.CommandText = this.sSqlPadrao;
				}
				else
				{
					command.CommandText = this.sSqlPadrao + cWHERE;
				}


				using (SqlDataReader reader = command.ExecuteReader())
				{
					while (reader.Read())
					{
						// NULL dates stay null and NULL user ids become 0, but a NULL code or name
						// makes GetString throw.
						var model = new Ncm()
						{
							cod_ncm = reader.GetString(0),
							nome_ncm = reader.GetString(1),

							vigencia_inicio = reader.IsDBNull(2) ? (DateTime?)null : reader.GetDateTime(2),
							vigencia_fim = reader.IsDBNull(3) ? (DateTime?)null : reader.GetDateTime(3),

							data_cadastro = reader.IsDBNull(4) ? (DateTime?)null : reader.GetDateTime(4),
							usuario_cadastro_id = reader.IsDBNull(5) ? 0 : reader.GetInt32(5),
							data_ultima_alteracao = reader.IsDBNull(6) ? (DateTime?)null : reader.GetDateTime(6),
							usuario_alteracao_id = reader.IsDBNull(7) ? 0 : reader.GetInt32(7),

						};


						yield return model;
					}
				}
			}
		}

	}
}
