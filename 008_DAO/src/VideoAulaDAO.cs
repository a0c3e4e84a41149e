/*
 * Looks up video_aula rows over the SqlConnection given to the constructor, either one row by id
 * or many rows through an optional WHERE clause. Both lookups read columns by position from
 * sSqlPadrao and map them onto VideoAula objects, and the connection must already be open.
 */
using System;
using System.Collections.Generic;

using POJOS;
using System.Data;
using System.Data.SqlClient;
using System.Text;



namespace DAO
{
    public class VideoAulaDAO
    {

        private System.Data.SqlClient.SqlConnection _connection;
        /// <summary>
        /// Both readers below read columns by index 0 to 2 in this order. Any appended clause
        /// follows the nolock hint directly.
        /// </summary>
        private string sSqlPadrao = "SELECT video_aula_id, descricao, link FROM video_aula (nolock)";

        public VideoAulaDAO(System.Data.SqlClient.SqlConnection connection)
        {
            _connection = connection;
        }

        public VideoAula InserirRegistro(VideoAula model, System.Data.SqlClient.SqlTransaction Tran)
        {
            return null;

        }



        public void AtualizarRegistro(POJOS.Cor model)
        {

        }

        public bool ExcluirRegistro(VideoAula model)
        {
            return true;
        }

        /// <summary>
        /// Uses only Keys[0], as video_aula_id. Returns null when no row matches and throws
        /// IndexOutOfRangeException for an empty Keys array. descricao and link are read with
        /// GetString, so a NULL in either throws.
        /// </summary>
        public VideoAula LocalizarRegistro(params object[] Keys)
        {
            VideoAula model = null;
            try
            {
                using (SqlCommand command = _connection.CreateCommand())
                {
                    command.CommandType = CommandType.Text;
                    command.CommandText = this.sSqlPadrao + " WHERE video_aula_id=@Id";
                    command.Parameters.Add("@Id", SqlDbType.Int).Value = Keys[0];

                    using (var reader = command.ExecuteReader())
                    {
                        if (reader.HasRows)
                        {
                            model = new VideoAula();

                            reader.Read();
                            model.video_aula_id = reader.GetInt32(0);
                            model.Descricao_VideoAula = reader.GetString(1);
                            model.Link_VideoAula = reader.GetString(2);
                        }
                    }
                }
            }
            catch (Exception err)
            {

                throw err;
            }
            return model;
        }

        /// <summary>
        /// Runs only when enumerated. cWHERE needs its own leading space and WHERE keyword, and
        /// either null or "" returns every row. The reader keeps the connection busy until
        /// enumeration finishes or the enumerator is disposed.
        /// </summary>
        public IEnumerable<VideoAula> TodosRegistros(string cWHERE)
        {
            using (SqlCommand command = _connection.CreateCommand())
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


                using (var reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        yield return new POJOS.VideoAula()
                        {
                            video_aula_id = reader.GetInt32(0),
                            Descricao_VideoAula = reader.GetString(1),
                            Link_VideoAula = reader.GetString(2)
                        };
                    }
                }
            }
        }


    }
}
