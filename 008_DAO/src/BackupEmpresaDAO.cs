using POJOS;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;

namespace DAO
{
    public class BackupEmpresaDAO : IDao<BackupEmpresa>
    {
        /// <summary>
        /// Shared by every command this class creates. Dispose is empty, so the caller owns the
        /// connection and decides when it closes.
        /// </summary>
        SqlConnection _connection;

        /// <summary>
        /// Only stores the reference. Nothing is opened or checked here, so a closed or null
        /// connection fails only later, at the first command.
        /// </summary>
        public BackupEmpresaDAO(SqlConnection connection)
        {
            _connection = connection;
        }

        /// <summary>
        /// Returns the same instance it received. No generated key is read back, so
        /// backup_empresa_id keeps whatever value the caller had set.
        /// </summary>
        public BackupEmpresa InserirRegistro(BackupEmpresa model)
        {

            try
            {
                using (var cmd = _connection.CreateCommand())
                {
                    cmd.CommandType = CommandType.Text;
                    cmd.CommandText = @"
INSERT INTO backup_empresa
(
    empresa_id,
    cnpj,
    nome_banco,
    servidor,
    usuario,
    senha,
    pasta_local,
    pasta_rede,
    compactar_zip,
    dias_retencao,
    intervalo_retry_ms, 
    Intervalo_Minutos, 
    tentativas_upload_azure,
    ativo
)
VALUES
(
    @empresa_id,
    @cnpj,
    @nome_banco,
    @servidor,
    @usuario,
    @senha,
    @pasta_local,
    @pasta_rede,
    @compactar_zip,
    @dias_retencao,
@intervalo_retry_ms, 
@Intervalo_Minutos, 
@tentativas_upload_azure,
    @ativo
)";

                    // SqlClient binds parameters by name, not by position, so this Add order does
                    // not need to match the column list in the SQL text.
                    cmd.Parameters.Add("@cnpj", SqlDbType.VarChar).Value = model.Cnpj;
                    cmd.Parameters.Add("@nome_banco", SqlDbType.VarChar).Value = model.NomeBanco;
                    cmd.Parameters.Add("@servidor", SqlDbType.VarChar).Value = model.Servidor;
                    cmd.Parameters.Add("@usuario", SqlDbType.VarChar).Value = model.Usuario;
                    cmd.Parameters.Add("@senha", SqlDbType.VarChar).Value = model.Senha;
                    // The cast to object lets ?? choose between a string and DBNull. A null path
                    // is stored as SQL NULL rather than failing to bind.
                    cmd.Parameters.Add("@pasta_local", SqlDbType.VarChar).Value = (object)model.PastaLocal ?? DBNull.Value;
                    cmd.Parameters.Add("@pasta_rede", SqlDbType.VarChar).Value = (object)model.PastaRede ?? DBNull.Value;
                    cmd.Parameters.Add("@compactar_zip", SqlDbType.Bit).Value = model.CompactarZip;
                    cmd.Parameters.Add("@dias_retencao", SqlDbType.Int).Value = model.DiasRetencao;
                    cmd.Parameters.Add("@empresa_id", SqlDbType.Int).Value = model.EmpresaId;
                    cmd.Parameters.Add("@ativo", SqlDbType.Bit).Value = model.Ativo;

                    cmd.Parameters.Add("@intervalo_retry_ms", SqlDbType.Int).Value = model.intervalo_retry_ms;
                    cmd.Parameters.Add("@Intervalo_Minutos", SqlDbType.Int).Value = model.IntervaloMinutos;
                    cmd.Parameters.Add("@tentativas_upload_azure", SqlDbType.Int).Value = model.tentativa_updload;
                    cmd.ExecuteNonQuery();
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }

            return model;
        }

        /// <summary>
        /// Matches the row by backup_empresa_id and rewrites every column except empresa_id. If no
        /// row matches, nothing changes and no error is raised.
        /// </summary>
        public void AtualizarRegistro(BackupEmpresa model)
        {
            try
            {
                using (var cmd = _connection.CreateCommand())
                {
                    cmd.CommandType = CommandType.Text;
                    cmd.CommandText = @"
UPDATE backup_empresa
   SET cnpj = @cnpj,
       servidor = @servidor,
       nome_banco = @nome_banco,
       usuario = @usuario,
       senha = @senha,
       pasta_local = @pasta_local,
       pasta_rede = @pasta_rede,
       compactar_zip = @compactar_zip,
       dias_retencao = @dias_retencao,
       intervalo_retry_ms = @intervalo_retry_ms,
       intervalo_minutos = @intervalo_minutos,
       tentativas_upload_azure = @tentativas_upload_azure,
       ativo = @ativo
 WHERE  backup_empresa_id = @backup_empresa_id";

                    cmd.Parameters.Add("@backup_empresa_id", SqlDbType.Int).Value = model.backup_empresa_id;
                    cmd.Parameters.Add("@cnpj", SqlDbType.VarChar).Value = model.Cnpj;
                    cmd.Parameters.Add("@nome_banco", SqlDbType.VarChar).Value = model.NomeBanco;
                    cmd.Parameters.Add("@servidor", SqlDbType.VarChar).Value = model.Servidor;
                    cmd.Parameters.Add("@usuario", SqlDbType.VarChar).Value = model.Usuario;
                    cmd.Parameters.Add("@senha", SqlDbType.VarChar).Value = model.Senha;
                    cmd.Parameters.Add("@pasta_local", SqlDbType.VarChar).Value = (object)model.PastaLocal ?? DBNull.Value;
                    cmd.Parameters.Add("@pasta_rede", SqlDbType.VarChar).Value = (object)model.PastaRede ?? DBNull.Value;
                    cmd.Parameters.Add("@compactar_zip", SqlDbType.Bit).Value = model.CompactarZip;
                    cmd.Parameters.Add("@dias_retencao", SqlDbType.Int).Value = model.DiasRetencao;
                    cmd.Parameters.Add("@intervalo_retry_ms", SqlDbType.Int).Value = model.intervalo_retry_ms;
                    cmd.Parameters.Add("@intervalo_minutos", SqlDbType.Int).Value = model.IntervaloMinutos;
                    cmd.Parameters.Add("@tentativas_upload_azure", SqlDbType.Int).Value = model.tentativa_updload;
                    cmd.Parameters.Add("@ativo", SqlDbType.Bit).Value = model.Ativo;

                    cmd.ExecuteNonQuery();
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Uses only backup_empresa_id from the model. It returns true when at least one row was
        /// removed and false when the key matched nothing.
        /// </summary>
        public bool ExcluirRegistro(BackupEmpresa model)
        {
            bool excluir = false;

            try
            {
                using (var cmd = _connection.CreateCommand())
                {

                    cmd.CommandType = CommandType.Text;
                    cmd.CommandText = @"
                                        DELETE FROM backup_empresa
                                         WHERE backup_empresa_id = @backup_empresa_id";

                    cmd.Parameters.Add("@backup_empresa_id", SqlDbType.Int).Value = model.backup_empresa_id;

                    if (cmd.ExecuteNonQuery() > 0)
                        excluir = true;

                }

            }
            catch (Exception ex)
            {
                throw ex;
            }

            return excluir;
        }

        /// <summary>
        /// Uses only Keys[0] as the backup_empresa_id. Calling it with no keys throws
        /// IndexOutOfRangeException before any query runs. Returns null when no row matches.
        /// </summary>
        public BackupEmpresa LocalizarRegistro(params object[] Keys)
        {
            BackupEmpresa registro = null;

            try
            {
                using (var cmd = _connection.CreateCommand())
                {
                    cmd.CommandType = CommandType.Text;
                    cmd.CommandText = @"
SELECT *
  FROM backup_empresa
 WHERE backup_empresa_id = @backup_empresa_id";

                    cmd.Parameters.Add("@backup_empresa_id", SqlDbType.Int).Value = Keys[0];

                    // Only the first row is read. backup_empresa_id is the single WHERE condition,
                    // so at most one row is expected.
                    using (var leitor = cmd.ExecuteReader())
                    {

                        if (leitor.Read())
                        {
                            registro = new BackupEmpresa();
                            // Fields are read by ordinal, so the table's physical column order
                            // must match these indexes. Ordinal 11 is not read.
                            registro.backup_empresa_id = leitor.GetInt32(0);
                            registro.Cnpj = leitor.GetString(1);
                            registro.NomeBanco = leitor.GetString(2);
                            registro.Servidor = leitor.GetString(3);
                            registro.Usuario = leitor.GetString(4);
                            registro.Senha = leitor.GetString(5);
                            // A NULL path comes back as an empty string. A record inserted with
                            // PastaLocal = null therefore reads back with PastaLocal = "".
                            registro.PastaLocal = leitor.IsDBNull(6) ? "" : leitor.GetString(6);
                            registro.PastaRede = leitor.IsDBNull(7) ? "" : leitor.GetString(7);
                            registro.CompactarZip = leitor.GetBoolean(8);
                            registro.DiasRetencao = leitor.GetInt32(9);
                            registro.Ativo = leitor.GetBoolean(10);
                            // These three columns are allowed to be NULL and become 0. A row whose
                            // retry interval is NULL yields intervalo_retry_ms = 0.
                            registro.intervalo_retry_ms = leitor.IsDBNull(12) ? 0 : leitor.GetInt32(12);
                            registro.IntervaloMinutos = leitor.IsDBNull(13) ? 0 : leitor.GetInt32(13);
                            registro.tentativa_updload = leitor.IsDBNull(14) ? 0 : leitor.GetInt32(14);
                        }
                    }

                }
            }
            catch (Exception ex)
            {
                throw ex;
            }


            return registro;
        }

        /// <summary>
        /// This is an iterator, so nothing runs at the call. The command and reader are created on
        /// the first MoveNext and stay open until enumeration ends or the enumerator is disposed.
        /// The connection must stay open, and free for a new reader, for that whole time.
        /// </summary>
        public IEnumerable<BackupEmpresa> TodosRegistros(string cWHERE)
        {
            using (var cmd = _connection.CreateCommand())
            {
                cmd.CommandType = CommandType.Text;

                // A null, empty or whitespace filter returns the whole table.
                if (string.IsNullOrWhiteSpace(cWHERE))
                    cmd.CommandText = @"SELECT * FROM backup_empresa";
                else
                    cmd.CommandText = @"SELECT * FROM backup_empresa " + cWHERE;

                using (var reader = cmd.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        // Uses the same ordinal mapping and NULL defaults as LocalizarRegistro. A
                        // column change has to be made in both places.
                        yield return new BackupEmpresa
                        {
                            backup_empresa_id = reader.GetInt32(0),
                            Cnpj = reader.GetString(1),
                            NomeBanco = reader.GetString(2),
                            Servidor = reader.GetString(3),
                            Usuario = reader.GetString(4),
                            Senha = reader.GetString(5),
                            PastaLocal = reader.IsDBNull(6) ? "" : reader.GetString(6),
                            PastaRede = reader.IsDBNull(7) ? "" : reader.GetString(7),
                            CompactarZip = reader.GetBoolean(8),
                            DiasRetencao = reader.GetInt32(9),
                            Ativo = reader.GetBoolean(10),
                            intervalo_retry_ms = reader.IsDBNull(12) ? 0 : reader.GetInt32(12),
                            IntervaloMinutos = reader.IsDBNull(13) ? 0 : reader.GetInt32(13),
                            tentativa_updload = reader.IsDBNull(14) ? 0 : reader.GetInt32(14)
                        };
                    }
                }
            }
        }

        public List<BackupEmpresa> ListaTodosRegistros(BackupEmpresa model)
        {
            return new List<BackupEmpresa>(TodosRegistros(""));
        }

        /// <summary>
        /// Deliberately holds no cleanup. The shared connection is not disposed here.
        /// </summary>
        public void Dispose()
        {
        }
    }

}
