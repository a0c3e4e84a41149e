/*
 * Stores and reads people as one pessoa row plus five detail rows (address, documents, contact,
 * extra information, sales), all keyed by pessoa_id, through a SqlConnection that the caller
 * creates and keeps open. InserirRegistro writes the pessoa row first, takes its id, and then
 * writes each detail row with that id. AtualizarRegistro rewrites the same six tables by pessoa_id
 * in the same order. The full lookups share one 93-column inner-join query and map its columns by
 * position, so a person is found only when every joined row exists. Smaller methods create blank
 * detail rows, test whether rows exist, set flags in bulk, and stream report rows through
 * iterators.
 */
using System;
using System.Collections;
using System.Data;
using System.Data.SqlClient;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using MySql.Data.MySqlClient;
using POJOS;
using DB;
using System.IO;

namespace DAO
{
    /// <summary>
    /// Holds no state besides the shared connection and the base query. Each method builds its own
    /// SqlCommand in a using block, so commands are disposed per call while the connection stays
    /// with the caller. Methods that take a SqlTransaction enlist their commands only when one is
    /// passed. The other methods never set Transaction, so under ADO.NET rules they cannot run on
    /// this connection while a local transaction is pending on it.
    /// </summary>
    public class PessoaDAO
    {
        /// <summary>
        /// Connection used by every command. It is never opened, closed or disposed in this class,
        /// so its lifetime and open state belong to whoever constructed the DAO.
        /// </summary>
        private SqlConnection _connection;

        /// <summary>
        /// Base query for full-record lookups, ending after the last join with no WHERE so each
        /// caller appends its own clause. Column order is a contract, because every reader indexes
        /// by position: 0 is pessoa_id, 18 the city name, 67 the address codibge, 68 and 69 the
        /// photo bytes and path, 70 the state, 89 and 90 the country code and name, and 92
        /// dia_pagamento. Adding or removing a column shifts every later index in all readers.
        /// NOLOCK lets these reads see rows that other transactions have not committed.
        /// </summary>
        private string sSqlPadraoPessoa = "SELECT P.pessoa_id, P.nome_pessoa, P.razao_social, P.empresa_id, P.tipo_cliente, P.tipo_funcionario," +
                             " P.tipo_fornecedor, P.tipo_fabricante , P.data_cadastro, " +
                             "   P.data_ultima_alteracao,    P.usuario_cadastro_id, " +
                             "   P.usuario_alteracao_id , PE.logradouro, PE.numero, PE.complemento, " +
                             "  PE.referencia, PE.bairro, PE.cep, C.nome_cidade AS cidade, PD.ie, PD.im, PD.rg, PD.orgao_emissor_rg, " +
                                    "PD.data_emissao_rg, PD.pis, PD.cnh, PD.ctps, PD.titulo_eleitor, PD.titulo_zona, " +
                                    "PD.titulo_secao, PD.cpfcnpj, PC.nome_contato, PC.telefone_celular, " +
                                  "  PC.telefone_residencial, PC.telefone_comercial, PC.facebook, PC.whatsapp," +
                                    "PC.email, PC.site, PC.linkedin, PC.skype,  PI.observacao,  PI.data_ultimavenda, " +
                                    "PI.data_ultimacompra, PI.data_nascimento, PI.nome_pai, PI.nome_mae, PI.local_trabalho, " +
                                "PI.renda_mensal, PI.cargo_id, PI.data_admissao, PI.data_demissao, PI.tipo_sanguineo, " +
                                    "PI.naturalidade, PI.escolaridade, PI.nome_conjuge, PI.quantidade_filhos,  PV.rota_id, " +
                                    "PV.vendedor_id, PV.planoconta_id,PV.tipo_venda_id, PV.departamento_id, PV.descontomaximo, PV.limitecredito," +
                                    "PV.saldo_credor, PV.saldo_devedor,pv.Vendedor , pe.codibge  , PI.foto ,  PI.foto_caminho ,  C.estado , p.tipo_transportador   , p.tipo_emitente , " +
                                      "  PV.bloqueio , PV.motivo_bloqueio , PV.tipo_bloqueio , P.ramo_atividade_id ,  " +
                                      "  P.inativo , P.tipo_vendedor , p.tipo_tecnico, p.codigo_migracao , p.tipo_entregador , " +
                                      "  PV.comissao_venda , PV.forma_pagamento_id  , PV.login_palm  ,  PV.senha_palm , " +
                                      "  PV.condicao_pagamento_id , P.convenio_id,   PV.senha_farmacia_popular, PE.codigo_pais, PAI.nome_pais, PV.permitir_venda_limite_ultrapassado, PV.dia_pagamento  " +
                                   "FROM pessoa P   (NOLOCk) " +
                                   "INNER JOIN pessoa_endereco PE (NOLOCk) ON (PE.pessoa_id = P.pessoa_id) " +
                                   "INNER JOIN pessoa_documento PD (NOLOCk) ON (PD.pessoa_id = P.pessoa_id) " +
                                   "INNER JOIN pessoa_contato PC (NOLOCk) ON (PC.pessoa_id = P.pessoa_id) " +
                                    "INNER JOIN pessoa_informacao PI (NOLOCk) ON (PI.pessoa_id = P.pessoa_id) " +
                                "INNER JOIN pessoa_venda PV (NOLOCk) ON (PV.pessoa_id = P.pessoa_id) " +
                                "INNER JOIN pais PAI (NOLOCk) ON (PE.codigo_pais = PAI.pais_id) " +
                                 "INNER JOIN cidade C (NOLOCk) ON (C.cod_cidade = PE.codibge)  ";

        public string _NomeForm = "";

        /// <summary>
        /// Stores the connection without opening it, so every later call assumes it is already
        /// open.
        /// </summary>
        public PessoaDAO(SqlConnection connection)
        {
            _connection = connection;
        }

        /// <summary>
        /// Writes a new person as six INSERTs in a fixed order. The pessoa row goes first because
        /// its id becomes the pessoa_id of the address, document, contact, information and sales
        /// rows that follow. Returns the same model with pessoa_id and each detail object's
        /// pessoa_id filled in. The six inserts are all-or-nothing only if the caller passes Tran
        /// and rolls it back when the rethrown exception reaches it. With Tran null, a failure
        /// partway through leaves the rows already written.
        /// </summary>
        public Pessoa InserirRegistro(Pessoa model, SqlTransaction Tran)
        {
            // These two statements wrap the insert when an explicit id is supplied, so the
            // database accepts a value for the identity column and then goes back to generating
            // ids.
            String SqlPessoaPMAtivado = "SET IDENTITY_INSERT[dbo].[pessoa] ON ";
            String SqlPessoaPMDesativado = "SET IDENTITY_INSERT[dbo].[pessoa] OFF ";
            // Sql and Param stay empty unless an explicit id is inserted. In that case they put
            // the pessoa_id column and its @id placeholder at the front of the column and value
            // lists.
            String Sql = "";
            String Param = "";
            try
            {

                using (SqlCommand command = _connection.CreateCommand())
                {
                    command.CommandType = System.Data.CommandType.Text;

                    // The id column is added when configuration turns auto-increment off or when
                    // the connection mode is "2". In both cases the id comes from model.pessoa_id,
                    // not from the database.
                    if (DB.ConexaoSql.DesativarAutoIncrementoPM == true || DB.ConexaoSql.SetarConexao == "2")
                    {
                        Sql = "pessoa_id , ";
                        Param = "@id , ";
                    }

                    String SqlPessoa = "INSERT INTO pessoa(" + Sql + " nome_pessoa, razao_social , tipo_cliente , tipo_funcionario , " +
                        " tipo_fornecedor , tipo_fabricante,  usuario_cadastro_id , empresa_id ,  tipo_transportador , tipo_emitente , codigo_migracao , ramo_atividade_id , " +
                        "  tipo_vendedor , tipo_tecnico, carga_pdv , tipo_entregador , convenio_id , inativo)" +
                        "  VALUES(" + Param + "  @nome_pessoa, @razao_social , @tipo_cliente , @tipo_funcionario , @tipo_fornecedor , " +
                        "            @tipo_fabricante, @usuario_cadastro_id , @empresa_id , @tipo_transportador , @tipo_emitente , @codigo_migracao , " +
                        "            @ramo_atividade_id , @tipo_vendedor , @tipo_tecnico, @carga_pdv , @tipo_entregador , @convenio_id, @inativo)";

                    // There are four outcomes. Mode "1" with auto-increment off wraps the insert
                    // in IDENTITY_INSERT ON/OFF. Mode "1" otherwise lets the database assign the
                    // id and copies SCOPE_IDENTITY() into @id. Any other mode with auto-increment
                    // off also wraps the insert. Any other mode without it sends the insert alone.
                    if (DB.ConexaoSql.SetarConexao == "1") // SQLSERVER
                    {
                        if (DB.ConexaoSql.DesativarAutoIncrementoPM == true)
                        {
                            // ON, the insert and OFF travel as one text batch on the same
                            // connection, so the setting is switched back off right after this
                            // row. Sql and Param have already added pessoa_id because
                            // auto-increment is off.
                            command.CommandText = SqlPessoaPMAtivado + SqlPessoa + SqlPessoaPMDesativado;
                        }
                        else
                        {
                            // SCOPE_IDENTITY() returns the identity generated in this batch's
                            // scope, so a trigger inserting into another table does not change it.
                            // The value leaves through the output parameter bound below. Example:
                            // the table hands out 57, so @id becomes 57.
                            command.CommandText = SqlPessoa + " SET @id = SCOPE_IDENTITY()";
                        }
                    }
                    else if (DB.ConexaoSql.DesativarAutoIncrementoPM == true) // LOCALDB
                    {
                        command.CommandText = SqlPessoaPMAtivado + SqlPessoa + SqlPessoaPMDesativado;
                    }
                    else
                    {
                        // Plain insert. In mode "2" the column list still includes pessoa_id from
                        // above. In other modes no id is named, and model.pessoa_id keeps whatever
                        // the caller put there.
                        command.CommandText = SqlPessoa;
                    }

                    // Only an exact empty string falls back to nome_pessoa. For example, nome
                    // "Ana" with razao_social "" stores "Ana" in both columns. A null razao_social
                    // is passed through unchanged.
                    if (model.razao_social == "")
                    {
                        command.Parameters.Add("@razao_social", System.Data.SqlDbType.NVarChar).Value = model.nome_pessoa;
                    }
                    else
                    {
                        command.Parameters.Add("@razao_social", System.Data.SqlDbType.NVarChar).Value = model.razao_social;
                    }

                    command.Parameters.Add("@convenio_id ", System.Data.SqlDbType.Int).Value = model.convenio_id;
                    command.Parameters.Add("@inativo", System.Data.SqlDbType.NVarChar).Value = model.inativo;
                    // New rows always start with carga_pdv 'S', the same flag that MarcaCargaPDV
                    // and LimparCargaPDV select on.
                    command.Parameters.Add("@carga_pdv", System.Data.SqlDbType.NVarChar).Value = "S";
                    command.Parameters.Add("@tipo_vendedor", System.Data.SqlDbType.NVarChar).Value = model.tipo_vendedor;
                    command.Parameters.Add("@tipo_tecnico", System.Data.SqlDbType.NVarChar).Value = model.tipo_tecnico;
                    command.Parameters.Add("@tipo_entregador", System.Data.SqlDbType.NVarChar).Value = model.tipo_entregador;
                    command.Parameters.Add("@codigo_migracao", System.Data.SqlDbType.NVarChar).Value = model.codigo_migracao;
                    command.Parameters.Add("@nome_pessoa", System.Data.SqlDbType.NVarChar).Value = model.nome_pessoa;
                    command.Parameters.Add("@tipo_cliente", System.Data.SqlDbType.NVarChar).Value = model.tipo_cliente;
                    command.Parameters.Add("@tipo_funcionario", System.Data.SqlDbType.NVarChar).Value = model.tipo_funcionario;
                    command.Parameters.Add("@tipo_fornecedor", System.Data.SqlDbType.NVarChar).Value = model.tipo_fornecedor;
                    command.Parameters.Add("@tipo_fabricante", System.Data.SqlDbType.NVarChar).Value = model.tipo_fabricante;
                    command.Parameters.Add("@tipo_transportador", System.Data.SqlDbType.NVarChar).Value = model.tipo_transportador;
                    command.Parameters.Add("@tipo_emitente", System.Data.SqlDbType.NVarChar).Value = model.tipo_emitente;
                    command.Parameters.Add("@usuario_cadastro_id", System.Data.SqlDbType.Int).Value = model.usuario_cadastro_id;
                    command.Parameters.Add("@empresa_id ", System.Data.SqlDbType.Int).Value = model.empresa_id;
                    command.Parameters.Add("@ramo_atividade_id ", System.Data.SqlDbType.Int).Value = model.ramo_atividade_id;



                    // The @id parameter must match the choice made for the SQL text. It is an
                    // input carrying model.pessoa_id when the statement inserts an explicit id,
                    // and an output when the statement reads SCOPE_IDENTITY().
                    if (DB.ConexaoSql.SetarConexao == "1") // SQLSERVER
                    {
                        if (DB.ConexaoSql.DesativarAutoIncrementoPM == true)
                        {
                            command.Parameters.Add("@id", System.Data.SqlDbType.Int).Value = model.pessoa_id;
                        }
                        else
                        {
                            // AddWithValue with 0 types the parameter as int. The initial 0 is
                            // replaced when the batch sets @id.
                            command.Parameters.AddWithValue("@id", 0).Direction = ParameterDirection.Output;
                        }
                    }
                    else //LOCALDB
                    {
                        // Every mode other than "1" sends model.pessoa_id as input, so after
                        // execution @id still holds that same value.
                        command.Parameters.Add("@id", System.Data.SqlDbType.Int).Value = model.pessoa_id;
                    }



                    // Tran is optional. When it is given, each of the six commands is enlisted in
                    // it, which ADO.NET requires anyway when the connection has a pending local
                    // transaction.
                    if (Tran != null)
                    {
                        command.Transaction = Tran;
                    }

                    // Runs the pessoa insert. Any failure here jumps to the catch before any
                    // detail row is written.
                    command.ExecuteNonQuery();

                    // Reads the id back for every branch: the generated identity in the output
                    // case, or the caller's own value when it was sent as input. Everything after
                    // this uses model.pessoa_id as the foreign key, so this line must run before
                    // the detail inserts.
                    model.pessoa_id = Convert.ToInt32(command.Parameters["@id"].Value);



                }


                // PESSOA ENDERECO
                using (SqlCommand command = _connection.CreateCommand())
                {
                    command.CommandType = System.Data.CommandType.Text;
                    // This address insert names codigo_pais, unlike the blank-row
                    // InserirPessoaEnderco, which leaves it to the table.
                    command.CommandText = "INSERT INTO pessoa_endereco(pessoa_id , logradouro, numero , complemento  , referencia, bairro, cep,  codibge, codigo_pais ) " +
                        " VALUES(@pessoa_id , @logradouro, @numero , @complemento  , @referencia, @bairro, @cep , @codibge, @codigo_pais)";

                    // Copies the new id into the address object so the returned model agrees with
                    // the database, then binds that same value.
                    model.EnderecoPessoa.pessoa_id = model.pessoa_id;
                    command.Parameters.Add("@pessoa_id", System.Data.SqlDbType.Int).Value = model.EnderecoPessoa.pessoa_id;
                    // A zero country code is replaced with 1058 and written back into the model,
                    // so the caller also sees the substituted value.
                    if (model.EnderecoPessoa.codigo_pais == 0)
                        model.EnderecoPessoa.codigo_pais = 1058;
                    command.Parameters.Add("@codigo_pais", System.Data.SqlDbType.Int).Value = model.EnderecoPessoa.codigo_pais;
                    command.Parameters.Add("@logradouro", System.Data.SqlDbType.NVarChar).Value = model.EnderecoPessoa.logradouro;
                    command.Parameters.Add("@numero", System.Data.SqlDbType.NVarChar).Value = model.EnderecoPessoa.numero;
                    // complemento and referencia become SQL NULL when they are null. The other
                    // address strings are sent exactly as they are.
                    command.Parameters.Add("@complemento", System.Data.SqlDbType.NVarChar).Value = (object)model.EnderecoPessoa.complemento ?? DBNull.Value;
                    command.Parameters.Add("@referencia", System.Data.SqlDbType.NVarChar).Value = (object)model.EnderecoPessoa.referencia ?? DBNull.Value;
                    command.Parameters.Add("@bairro", System.Data.SqlDbType.NVarChar).Value = model.EnderecoPessoa.bairro;
                    command.Parameters.Add("@cep", System.Data.SqlDbType.NVarChar).Value = model.EnderecoPessoa.cep;
                    command.Parameters.Add("@codibge", System.Data.SqlDbType.NVarChar).Value = model.EnderecoPessoa.codibge;

                    command.Parameters.AddWithValue("@id", 0).Direction = ParameterDirection.Output;

                    if (Tran != null)
                    {
                        command.Transaction = Tran;
                    }

                    command.ExecuteNonQuery();
                }



                // PESSOA DOCUMENTO
                using (SqlCommand command = _connection.CreateCommand())
                {
                    command.CommandType = System.Data.CommandType.Text;
                    command.CommandText = "INSERT INTO pessoa_documento(pessoa_id ,  ie, im, cpfCnpj, rg, orgao_emissor_rg, " +
                             "             data_emissao_rg, pis, cnh, ctps, titulo_eleitor, titulo_zona, " +
                            "            titulo_secao )" +
                                   "   VALUES(@pessoa_id ,  @ie, @im, @cpfCnpj, @rg, @orgao_emissor_rg, " +
                             "             @data_emissao_rg, @pis, @cnh, @ctps, @titulo_eleitor, @titulo_zona, " +
                            "            @titulo_secao )";

                    // Same pattern as the address: the detail object's pessoa_id is set from the
                    // new id before it is bound.
                    model.DocumentoPessoa.pessoa_id = model.pessoa_id;
                    command.Parameters.Add("@pessoa_id", System.Data.SqlDbType.Int).Value = model.DocumentoPessoa.pessoa_id;
                    command.Parameters.Add("@ie", System.Data.SqlDbType.NVarChar).Value = model.DocumentoPessoa.ie;
                    command.Parameters.Add("@im", System.Data.SqlDbType.NVarChar).Value = model.DocumentoPessoa.im;
                    command.Parameters.Add("@cpfCnpj", System.Data.SqlDbType.NVarChar).Value = model.DocumentoPessoa.cpfCnpj;
                    command.Parameters.Add("@rg", System.Data.SqlDbType.NVarChar).Value = model.DocumentoPessoa.rg;
                    command.Parameters.Add("@orgao_emissor_rg", System.Data.SqlDbType.NVarChar).Value = model.DocumentoPessoa.orgao_emissor_rg;

                    // Nullable dates are mapped explicitly: HasValue sends the date, otherwise
                    // DBNull. Every optional date in the inserts and updates follows this pattern.
                    if (model.DocumentoPessoa.data_emissao_rg.HasValue)
                    {
                        command.Parameters.Add("@data_emissao_rg", System.Data.SqlDbType.DateTime).Value = model.DocumentoPessoa.data_emissao_rg;
                    }
                    else
                    {
                        command.Parameters.Add("@data_emissao_rg", System.Data.SqlDbType.DateTime).Value = System.DBNull.Value;
                    }


                    command.Parameters.Add("@pis", System.Data.SqlDbType.NVarChar).Value = model.DocumentoPessoa.pis;
                    command.Parameters.Add("@cnh", System.Data.SqlDbType.NVarChar).Value = model.DocumentoPessoa.cnh;
                    command.Parameters.Add("@ctps", System.Data.SqlDbType.NVarChar).Value = model.DocumentoPessoa.ctps;
                    command.Parameters.Add("@titulo_eleitor", System.Data.SqlDbType.NVarChar).Value = model.DocumentoPessoa.titulo_eleitor;
                    command.Parameters.Add("@titulo_zona", System.Data.SqlDbType.NVarChar).Value = model.DocumentoPessoa.titulo_zona;
                    command.Parameters.Add("@titulo_secao", System.Data.SqlDbType.NVarChar).Value = model.DocumentoPessoa.titulo_secao;

                    command.Parameters.AddWithValue("@id", 0).Direction = ParameterDirection.Output;

                    if (Tran != null)
                    {
                        command.Transaction = Tran;
                    }

                    command.ExecuteNonQuery();
                }
                // PESSOA CONTATO
                using (SqlCommand command = _connection.CreateCommand())
                {
                    command.CommandType = System.Data.CommandType.Text;
                    command.CommandText = "INSERT INTO pessoa_contato(pessoa_id, nome_contato, telefone_celular, " +
                        "                    telefone_residencial, telefone_comercial, facebook, whatsapp, " +
                          "                  email, site, linkedin, skype ) " +
                          "                    VALUES(@pessoa_id, @nome_contato, @telefone_celular, " +
                         "                   @telefone_residencial, @telefone_comercial, @facebook, @whatsapp, " +
                         "                   @email, @site, @linkedin, @skype )";

                    model.ContatoPessoa.pessoa_id = model.pessoa_id;
                    command.Parameters.Add("@pessoa_id", System.Data.SqlDbType.Int).Value = model.ContatoPessoa.pessoa_id;
                    command.Parameters.Add("@nome_contato", System.Data.SqlDbType.NVarChar).Value = model.ContatoPessoa.nome_contato;
                    command.Parameters.Add("@telefone_celular", System.Data.SqlDbType.NVarChar).Value = model.ContatoPessoa.telefone_celular;
                    command.Parameters.Add("@telefone_residencial", System.Data.SqlDbType.NVarChar).Value = model.ContatoPessoa.telefone_residencial;
                    command.Parameters.Add("@telefone_comercial", System.Data.SqlDbType.NVarChar).Value = model.ContatoPessoa.telefone_comercial;
                    command.Parameters.Add("@facebook", System.Data.SqlDbType.NVarChar).Value = model.ContatoPessoa.facebook;
                    command.Parameters.Add("@whatsapp", System.Data.SqlDbType.NVarChar).Value = model.ContatoPessoa.whatsapp;
                    command.Parameters.Add("@email", System.Data.SqlDbType.NVarChar).Value = model.ContatoPessoa.email;
                    command.Parameters.Add("@site", System.Data.SqlDbType.NVarChar).Value = model.ContatoPessoa.site;
                    command.Parameters.Add("@linkedin", System.Data.SqlDbType.NVarChar).Value = model.ContatoPessoa.linkedin;
                    command.Parameters.Add("@skype", System.Data.SqlDbType.NVarChar).Value = model.ContatoPessoa.skype;


                    command.Parameters.AddWithValue("@id", 0).Direction = ParameterDirection.Output;

                    if (Tran != null)
                    {
                        command.Transaction = Tran;
                    }

                    command.ExecuteNonQuery();
                }
                // PESSOA INFORMACAO COMPLEMENTAR
                using (SqlCommand command = _connection.CreateCommand())
                {
                    command.CommandType = System.Data.CommandType.Text;
                    command.CommandText = "INSERT INTO pessoa_informacao(pessoa_id, observacao, foto, " +
                            "                 data_ultimavenda, "
                        + "               data_ultimacompra, data_nascimento, nome_pai, nome_mae, local_trabalho," +
                            "                renda_mensal, cargo_id, data_admissao, data_demissao, tipo_sanguineo, " +
                            "              naturalidade, escolaridade, nome_conjuge, quantidade_filhos , foto_caminho)" +
                                  "   VALUES(@pessoa_id, @observacao, @foto,   @data_ultimavenda, " +
                            "                 @data_ultimacompra, @data_nascimento, @nome_pai, @nome_mae, @local_trabalho, " +
                             "                @renda_mensal, @cargo_id, @data_admissao, @data_demissao, @tipo_sanguineo," +
                              "               @naturalidade, @escolaridade, @nome_conjuge, @quantidade_filhos,@foto_caminho)";

                    // The information row carries the photo, which can be stored two ways: as
                    // bytes in foto, or as a file path in foto_caminho.
                    model.InformacaoPessoa.pessoa_id = model.pessoa_id;
                    command.Parameters.Add("@pessoa_id", System.Data.SqlDbType.Int).Value = model.InformacaoPessoa.pessoa_id;
                    command.Parameters.Add("@observacao", System.Data.SqlDbType.NVarChar).Value = model.InformacaoPessoa.observacao;

                    // Photos are written only in mode "1". In every other mode, foto and
                    // foto_caminho are both written as NULL whatever the model holds.
                    if (DB.ConexaoSql.SetarConexao == "1"/*SQLSERVER*/)
                    {

                        // When a base path is given, the photo is kept on disk rather than in the
                        // row. foto is NULL, the file at InformacaoPessoa.Origem is copied, and
                        // the stored path names the copy.
                        if (!String.IsNullOrEmpty(model.InformacaoPessoa.foto_caminho))
                        {

                            command.Parameters.Add("@foto", System.Data.SqlDbType.Image).Value = System.DBNull.Value;

                            if (model.InformacaoPessoa.foto_caminho != null)
                            {
                                String Origem = model.InformacaoPessoa.Origem; // origem da foto
                                // The destination name is the base path, then "I", the new id and
                                // ".jpg". With foto_caminho C:\Fotos\ and id 57 it becomes
                                // C:\Fotos\I57.jpg. The id in the name is why this step must come
                                // after the pessoa insert.
                                String NomeImagem = model.InformacaoPessoa.foto_caminho + "I" + model.pessoa_id.ToString() + ".jpg";

                                // CopiarArquivoBinario writes nothing and returns false when the
                                // source is missing or the destination already exists. The path
                                // stored below is NomeImagem in every case.
                                this.CopiarArquivoBinario(Origem, NomeImagem);
                                // A temporary image under the application's Imagens folder is
                                // removed after the copy, whether or not it was the copy's source.
                                String foto_banco_de_dados = AppDomain.CurrentDomain.BaseDirectory + @"Imagens\temp.jpg";

                                if (File.Exists(foto_banco_de_dados))
                                {
                                    FileInfo arquivo = new FileInfo(foto_banco_de_dados);
                                    if (File.Exists(foto_banco_de_dados))
                                    {
                                        arquivo.Delete();
                                    }
                                }

                                // The column stores the full destination path, so reading it back
                                // gives a ready-to-open file name.
                                command.Parameters.Add("@foto_caminho", System.Data.SqlDbType.NVarChar).Value = NomeImagem;
                            }
                            else
                            {
                                command.Parameters.Add("@foto_caminho", System.Data.SqlDbType.NVarChar).Value = System.DBNull.Value;
                            }
                        }
                        else
                        {
                            // Without a path, the photo bytes go straight into the image column,
                            // or NULL when the model has none.
                            command.Parameters.Add("@foto_caminho", System.Data.SqlDbType.NVarChar).Value = System.DBNull.Value;

                            if (model.InformacaoPessoa.foto != null)
                            {
                                command.Parameters.Add("@foto", System.Data.SqlDbType.Image).Value = model.InformacaoPessoa.foto;
                            }
                            else
                            {
                                command.Parameters.Add("@foto", System.Data.SqlDbType.Image).Value = System.DBNull.Value;
                            }
                        }
                    }
                    else
                    {
                        command.Parameters.Add("@foto_caminho", System.Data.SqlDbType.NVarChar).Value = System.DBNull.Value;
                        command.Parameters.Add("@foto", System.Data.SqlDbType.Image).Value = System.DBNull.Value;
                    }


                    if (model.InformacaoPessoa.data_ultimavenda.HasValue)
                    {
                        command.Parameters.Add("@data_ultimavenda", System.Data.SqlDbType.DateTime).Value = model.InformacaoPessoa.data_ultimavenda;
                    }
                    else
                    {
                        command.Parameters.Add("@data_ultimavenda", System.Data.SqlDbType.DateTime).Value = System.DBNull.Value;
                    }

                    if (model.InformacaoPessoa.data_ultimacompra.HasValue)
                    {
                        command.Parameters.Add("@data_ultimacompra", System.Data.SqlDbType.DateTime).Value = model.InformacaoPessoa.data_ultimacompra;
                    }
                    else
                    {
                        command.Parameters.Add("@data_ultimacompra", System.Data.SqlDbType.DateTime).Value = System.DBNull.Value;
                    }

                    if (model.InformacaoPessoa.data_nascimento.HasValue)
                    {
                        command.Parameters.Add("@data_nascimento", System.Data.SqlDbType.DateTime).Value = model.InformacaoPessoa.data_nascimento;
                    }
                    else
                    {
                        command.Parameters.Add("@data_nascimento", System.Data.SqlDbType.DateTime).Value = System.DBNull.Value;
                    }

                    if (model.InformacaoPessoa.data_demissao.HasValue)
                    {
                        command.Parameters.Add("@data_demissao", System.Data.SqlDbType.DateTime).Value = model.InformacaoPessoa.data_demissao;
                    }
                    else
                    {
                        command.Parameters.Add("@data_demissao", System.Data.SqlDbType.DateTime).Value = System.DBNull.Value;
                    }
                    if (model.InformacaoPessoa.data_admissao.HasValue)
                    {
                        command.Parameters.Add("@data_admissao", System.Data.SqlDbType.DateTime).Value = model.InformacaoPessoa.data_admissao;
                    }
                    else
                    {
                        command.Parameters.Add("@data_admissao", System.Data.SqlDbType.DateTime).Value = System.DBNull.Value;
                    }

                    command.Parameters.Add("@nome_pai", System.Data.SqlDbType.NVarChar).Value = model.InformacaoPessoa.nome_pai;
                    command.Parameters.Add("@nome_mae", System.Data.SqlDbType.NVarChar).Value = model.InformacaoPessoa.nome_mae;
                    command.Parameters.Add("@local_trabalho", System.Data.SqlDbType.NVarChar).Value = model.InformacaoPessoa.local_trabalho;
                    command.Parameters.Add("@renda_mensal", System.Data.SqlDbType.Decimal).Value = model.InformacaoPessoa.renda_mensal;
                    command.Parameters.Add("@cargo_id", System.Data.SqlDbType.Int).Value = model.InformacaoPessoa.cargo_id;
                    command.Parameters.Add("@tipo_sanguineo", System.Data.SqlDbType.NVarChar).Value = model.InformacaoPessoa.tipo_sanguineo;
                    command.Parameters.Add("@naturalidade", System.Data.SqlDbType.NVarChar).Value = model.InformacaoPessoa.naturalidade;
                    command.Parameters.Add("@escolaridade", System.Data.SqlDbType.NVarChar).Value = model.InformacaoPessoa.escolaridade;
                    command.Parameters.Add("@nome_conjuge", System.Data.SqlDbType.NVarChar).Value = model.InformacaoPessoa.nome_conjuge;
                    command.Parameters.Add("@quantidade_filhos", System.Data.SqlDbType.Int).Value = model.InformacaoPessoa.quantidade_filhos;



                    command.Parameters.AddWithValue("@id", 0).Direction = ParameterDirection.Output;

                    if (Tran != null)
                    {
                        command.Transaction = Tran;
                    }

                    command.ExecuteNonQuery();
                }


                // PESSOA VENDA
                using (SqlCommand command = _connection.CreateCommand())
                {
                    // The sales insert names dia_pagamento and permitir_venda_limite_ultrapassado,
                    // two columns that the blank-row InserirPessoaVenda leaves to the table.
                    command.CommandType = System.Data.CommandType.Text;


                    command.CommandText = "INSERT INTO pessoa_venda(pessoa_id,rota_id, vendedor_id, planoconta_id," +
                            "                                        tipo_venda_id, departamento_id, descontomaximo, limitecredito," +
                               " saldo_credor, saldo_devedor , vendedor , bloqueio , motivo_bloqueio ," +
                             " tipo_bloqueio , comissao_venda,forma_pagamento_id , dia_pagamento," +
                             " login_palm , senha_palm,condicao_pagamento_id , senha_farmacia_popular, permitir_venda_limite_ultrapassado)" +
                                  "   VALUES(@pessoa_id, @rota_id, @vendedor_id, @planoconta_id," +
                            "                                        @tipo_venda_id, @departamento_id, @descontomaximo, @limitecredito," +
                               " @saldo_credor, @saldo_devedor , @vendedor , @bloqueio ,   " +
                        "         @motivo_bloqueio , @tipo_bloqueio , @comissao_venda,@forma_pagamento_id , @dia_pagamento, " +
                             " @login_palm , @senha_palm,@condicao_pagamento_id,  @senha_farmacia_popular, @permitir_venda_limite_ultrapassado)";

                    // permitir_venda_limite_ultrapassado becomes "N" when it is null. The readers
                    // turn a NULL column into "", so a NULL stored by other means is read as ""
                    // and written back as "", not "N".
                    model.VendaPessoa.pessoa_id = model.pessoa_id;

                    if (model.VendaPessoa.permitir_venda_limite_ultrapassado == null)
                    {
                        command.Parameters.Add("@permitir_venda_limite_ultrapassado", System.Data.SqlDbType.NVarChar).Value = "N";
                    }
                    else
                    {
                        command.Parameters.Add("@permitir_venda_limite_ultrapassado", System.Data.SqlDbType.NVarChar).Value = model.VendaPessoa.permitir_venda_limite_ultrapassado;
                    }

                    command.Parameters.Add("@senha_farmacia_popular", System.Data.SqlDbType.NVarChar).Value = model.VendaPessoa.senha_farmacia_popular;
                    command.Parameters.Add("@dia_pagamento", System.Data.SqlDbType.Int).Value = model.VendaPessoa.dia_pagamento;
                    command.Parameters.Add("@login_palm", System.Data.SqlDbType.NVarChar).Value = model.VendaPessoa.login_palm;
                    command.Parameters.Add("@senha_palm", System.Data.SqlDbType.NVarChar).Value = model.VendaPessoa.senha_palm;
                    command.Parameters.Add("@comissao_venda", System.Data.SqlDbType.Decimal).Value = model.VendaPessoa.comissao_venda;
                    command.Parameters.Add("@pessoa_id", System.Data.SqlDbType.Int).Value = model.VendaPessoa.pessoa_id;
                    command.Parameters.Add("@rota_id", System.Data.SqlDbType.Int).Value = model.VendaPessoa.rota_id;
                    command.Parameters.Add("@vendedor_id", System.Data.SqlDbType.Int).Value = model.VendaPessoa.vendedor_id;
                    command.Parameters.Add("@planoconta_id", System.Data.SqlDbType.Int).Value = model.VendaPessoa.planoconta_id;
                    command.Parameters.Add("@tipo_venda_id", System.Data.SqlDbType.Int).Value = model.VendaPessoa.tipo_venda_id;
                    command.Parameters.Add("@departamento_id", System.Data.SqlDbType.Int).Value = model.VendaPessoa.departamento_id;
                    command.Parameters.Add("@descontomaximo", System.Data.SqlDbType.Decimal).Value = model.VendaPessoa.descontomaximo;
                    command.Parameters.Add("@limitecredito", System.Data.SqlDbType.Decimal).Value = model.VendaPessoa.limitecredito;
                    command.Parameters.Add("@saldo_credor", System.Data.SqlDbType.Decimal).Value = model.VendaPessoa.saldo_credor;
                    command.Parameters.Add("@saldo_devedor", System.Data.SqlDbType.Decimal).Value = model.VendaPessoa.saldo_devedor;
                    command.Parameters.Add("@vendedor", System.Data.SqlDbType.NVarChar).Value = model.VendaPessoa.vendedor;
                    command.Parameters.Add("@bloqueio", System.Data.SqlDbType.NVarChar).Value = model.VendaPessoa.bloqueio;
                    command.Parameters.Add("@motivo_bloqueio", System.Data.SqlDbType.NVarChar).Value = model.VendaPessoa.motivo_bloqueio;
                    command.Parameters.Add("@tipo_bloqueio", System.Data.SqlDbType.NVarChar).Value = model.VendaPessoa.tipo_bloqueio;
                    command.Parameters.Add("@forma_pagamento_id", System.Data.SqlDbType.Int).Value = model.VendaPessoa.forma_pagamento_id;
                    command.Parameters.Add("@condicao_pagamento_id", System.Data.SqlDbType.Int).Value = model.VendaPessoa.condicao_pagamento_id;

                    command.Parameters.AddWithValue("@id", 0).Direction = ParameterDirection.Output;

                    if (Tran != null)
                    {
                        command.Transaction = Tran;
                    }

                    command.ExecuteNonQuery();
                }

            }
            catch (Exception e)
            {
                // The message starts with the id. That is already the generated id when a detail
                // insert failed, and the caller's original value when the pessoa insert itself
                // failed. The exception is rethrown so the caller can roll back.
                MsgErroException.GeraMsgException((model.pessoa_id).ToString() +
         " -  Metodo : PessoaDAO.InsereRegistro" + "\nErro :" + e.Message);
                throw e;

            }
            // Reached only on success. The same instance that was passed in is returned, now
            // carrying the ids.
            return model;
        }

        /// <summary>
        /// Ends a PDV load cycle by turning every carga_pdv 'S' back to 'N' across the whole table.
        /// It enlists in no transaction. Run it after MarcaCargaPDV, which picks rows by the same
        /// flag; in the reverse order MarcaCargaPDV finds nothing to stamp.
        /// </summary>
        public void LimparCargaPDV()
        {
            try
            {
                using (SqlCommand command = _connection.CreateCommand())
                {
                    command.CommandType = System.Data.CommandType.Text;
                    command.CommandText = " UPDATE pessoa SET " +
                            " carga_pdv = 'N' WHERE carga_pdv = 'S' ";
                    // Affects every flagged row in the table, not a single person.
                    command.ExecuteNonQuery();
                }
            }
            catch (Exception e)
            {
                throw e;
            }

        }

        /// <summary>
        /// Stamps data_ultima_carga with the server's current time from getdate() on every row
        /// flagged carga_pdv 'S', the flag set by both inserts and updates. It must run before
        /// LimparCargaPDV clears that flag.
        /// </summary>
        public void MarcaCargaPDV()
        {
            try
            {
                using (SqlCommand command = _connection.CreateCommand())
                {
                    command.CommandType = System.Data.CommandType.Text;
                    command.CommandText = " UPDATE pessoa SET " +
                            " data_ultima_carga = getdate() WHERE carga_pdv = 'S' ";
                    command.ExecuteNonQuery();
                }
            }
            catch (Exception e)
            {
                throw e;
            }

        }

        /// <summary>
        /// Copies a file in 10 KB chunks and reports the outcome as a bool instead of throwing. It
        /// returns false when the source is missing, when the destination already exists (so an
        /// existing photo is never overwritten), or when any IO error occurs.
        /// </summary>
        private Boolean CopiarArquivoBinario(string nomeArquivoOrigem, string nomeArquivoDestino)
        {
            if (File.Exists(nomeArquivoOrigem) == false)
            {
                return false;
            }
            if (File.Exists(nomeArquivoDestino))
            {
                return false;
            }

            try
            {
                Stream inStream = File.Open(nomeArquivoOrigem, FileMode.Open);
                // FileMode.Create is reached only for a path that the check above confirmed does
                // not exist.
                FileStream outStream = File.Open(nomeArquivoDestino, FileMode.Create);
                BinaryReader reader = new BinaryReader(inStream);
                BinaryWriter writer = new BinaryWriter(outStream);
                byte[] dados;
                int numBytes; // quantidade de bytes

                // realiza a copia
                do
                {
                    // A fresh 10,240-byte buffer is allocated on each pass, and only numBytes of
                    // it are written. The loop stops once a read returns less than a full buffer.
                    // A 25,000-byte file is copied as 10,240, 10,240 and 4,520 bytes. An exact
                    // 20,480-byte file needs a third read, which returns 0 and breaks.
                    dados = new byte[10 * 1024]; // 10Kb
                    numBytes = reader.Read(dados, 0, 10 * 1024);
                    if (numBytes > 0)
                    {
                        writer.Write(dados, 0, numBytes);
                    }
                    else
                    { break; }
                } while (numBytes >= (10 * 1024));
                // Closing the reader and writer also closes the two file streams beneath them,
                // which releases the destination file for later use.
                reader.Close();
                writer.Close();
                return true;
            }
            catch (System.Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Overwrites all six tables for model.pessoa_id, one UPDATE per table, in the same order
        /// as InserirRegistro. Every detail object must be non-null. An UPDATE that matches no row
        /// changes nothing and raises no error, and row counts are not checked, so the detail rows
        /// must already exist. Failures are logged and rethrown. Only a caller transaction makes
        /// the six statements all-or-nothing.
        /// </summary>
        public void AtualizarRegistro(Pessoa model, SqlTransaction Tran)
        {
            try
            {
                using (SqlCommand command = _connection.CreateCommand())
                {
                    command.CommandType = System.Data.CommandType.Text;
                    // carga_pdv is forced to 'S' on every update, so the edited person is picked
                    // up by the next PDV load. data_cadastro and usuario_cadastro_id are not in
                    // the SET list, so the creation data is preserved.
                    command.CommandText = " UPDATE pessoa " +
                     "   SET nome_pessoa = @nome_pessoa, razao_social = @razao_social, " +
                     "        tipo_cliente=@tipo_cliente, tipo_funcionario=@tipo_funcionario, " +
                     "        tipo_fornecedor=@tipo_fornecedor, tipo_fabricante=@tipo_fabricante ,empresa_id=@empresa_id, " +
                      "        data_ultima_alteracao=@data_ultima_alteracao, " +
                      "        usuario_alteracao_id=@usuario_alteracao_id , " +
                           "        tipo_transportador = @tipo_transportador , " +
                           "        ramo_atividade_id = @ramo_atividade_id , " +
                           "        inativo = @inativo , " +
                           "        tipo_vendedor = @tipo_vendedor , " +
                           "        tipo_tecnico = @tipo_tecnico , " +
                           "        carga_pdv = 'S' , " +
                           "        tipo_entregador = @tipo_entregador , " +
                           "        convenio_id = @convenio_id , " +
                           "        tipo_emitente = @tipo_emitente " +
                     "  WHERE pessoa_id = @pessoa_id";


                    command.Parameters.Add("@convenio_id ", System.Data.SqlDbType.Int).Value = model.convenio_id;
                    command.Parameters.Add("@tipo_vendedor", System.Data.SqlDbType.NVarChar).Value = model.tipo_vendedor;
                    command.Parameters.Add("@tipo_tecnico", System.Data.SqlDbType.NVarChar).Value = model.tipo_tecnico;
                    command.Parameters.Add("@tipo_entregador", System.Data.SqlDbType.NVarChar).Value = model.tipo_entregador;
                    command.Parameters.Add("@nome_pessoa", System.Data.SqlDbType.NVarChar).Value = model.nome_pessoa;

                    // Same fallback as the insert: an empty razao_social is replaced by
                    // nome_pessoa.
                    if (model.razao_social == "")
                    {
                        command.Parameters.Add("@razao_social", System.Data.SqlDbType.NVarChar).Value = model.nome_pessoa;
                    }
                    else
                    {
                        command.Parameters.Add("@razao_social", System.Data.SqlDbType.NVarChar).Value = model.razao_social;
                    }


                    command.Parameters.Add("@tipo_cliente", System.Data.SqlDbType.NVarChar).Value = model.tipo_cliente;
                    command.Parameters.Add("@tipo_funcionario", System.Data.SqlDbType.NVarChar).Value = model.tipo_funcionario;
                    command.Parameters.Add("@tipo_fornecedor", System.Data.SqlDbType.NVarChar).Value = model.tipo_fornecedor;
                    command.Parameters.Add("@tipo_fabricante", System.Data.SqlDbType.NVarChar).Value = model.tipo_fabricante;
                    command.Parameters.Add("@tipo_transportador", System.Data.SqlDbType.NVarChar).Value = model.tipo_transportador;
                    command.Parameters.Add("@tipo_emitente", System.Data.SqlDbType.NVarChar).Value = model.tipo_emitente;
                    command.Parameters.Add("@empresa_id ", System.Data.SqlDbType.Int).Value = model.empresa_id;

                    // Mode "1" writes the model's change date, or NULL. Every other mode always
                    // clears data_ultima_alteracao to NULL.
                    if (DB.ConexaoSql.SetarConexao == "1") // SQLSERVER
                    {
                        if (model.data_ultima_alteracao.HasValue)
                        {
                            command.Parameters.Add("@data_ultima_alteracao", System.Data.SqlDbType.DateTime).Value = model.data_ultima_alteracao;
                        }
                        else
                        {
                            command.Parameters.Add("@data_ultima_alteracao", System.Data.SqlDbType.DateTime).Value = System.DBNull.Value;
                        }

                    }
                    else // LOCALDB
                    {
                        command.Parameters.Add("@data_ultima_alteracao", System.Data.SqlDbType.DateTime).Value = System.DBNull.Value;
                    }


                    command.Parameters.Add("@usuario_alteracao_id", System.Data.SqlDbType.Int).Value = model.usuario_alteracao_id;
                    // pessoa_id is the WHERE key. An id that does not exist updates nothing and
                    // raises no error.
                    command.Parameters.Add("@pessoa_id", System.Data.SqlDbType.Int).Value = model.pessoa_id;
                    command.Parameters.Add("@ramo_atividade_id ", System.Data.SqlDbType.Int).Value = model.ramo_atividade_id;
                    command.Parameters.Add("@inativo ", System.Data.SqlDbType.NVarChar).Value = model.inativo;

                    if (Tran != null)
                    {
                        command.Transaction = Tran;
                    }

                    command.ExecuteNonQuery();
                }

                // ATUALIZANDO DADOS DA PESSOA END
                using (SqlCommand command = _connection.CreateCommand())
                {
                    command.CommandType = System.Data.CommandType.Text;
                    command.CommandText = " UPDATE pessoa_endereco " +
                     "   SET logradouro = @logradouro, numero = @numero, " +
                     "        complemento=@complemento, referencia=@referencia, " +
                     "        bairro=@bairro, " +
                     "        cep=@cep, " +
                     "        codigo_pais=@codigo_pais," +
                     "        codibge=@codibge " +
                     "  WHERE pessoa_id = @pessoa_id";

                    // The country code is sent as given. The zero-to-1058 default applies only in
                    // InserirRegistro.
                    command.Parameters.Add("@codigo_pais", System.Data.SqlDbType.Int).Value = model.EnderecoPessoa.codigo_pais;
                    command.Parameters.Add("@logradouro", System.Data.SqlDbType.NVarChar).Value = model.EnderecoPessoa.logradouro;
                    command.Parameters.Add("@numero", System.Data.SqlDbType.NVarChar).Value = model.EnderecoPessoa.numero;
                    command.Parameters.Add("@complemento", System.Data.SqlDbType.NVarChar).Value = (object)model.EnderecoPessoa.complemento ?? DBNull.Value;
                    command.Parameters.Add("@referencia", System.Data.SqlDbType.NVarChar).Value = (object)model.EnderecoPessoa.referencia ?? DBNull.Value;
                    command.Parameters.Add("@bairro", System.Data.SqlDbType.NVarChar).Value = model.EnderecoPessoa.bairro;
                    command.Parameters.Add("@cep", System.Data.SqlDbType.NVarChar).Value = model.EnderecoPessoa.cep;
                    command.Parameters.Add("@codibge", System.Data.SqlDbType.NVarChar).Value = model.EnderecoPessoa.codibge;
                    command.Parameters.Add("@pessoa_id", System.Data.SqlDbType.Int).Value = model.pessoa_id;

                    if (Tran != null)
                    {
                        command.Transaction = Tran;
                    }

                    command.ExecuteNonQuery();
                }

                // ATUALIZADO PESSOA DOCUMENTO
                using (SqlCommand command = _connection.CreateCommand())
                {
                    command.CommandType = System.Data.CommandType.Text;
                    // The document update uses the same HasValue-to-DBNull mapping for
                    // data_emissao_rg as the insert.
                    command.CommandText = " UPDATE pessoa_documento " +
                   "   SET ie = @ie, im = @im, " +
                   "        cpfCnpj=@cpfCnpj, rg=@rg, " +
                   "        orgao_emissor_rg=@orgao_emissor_rg, data_emissao_rg=@data_emissao_rg, " +
                   "        pis=@pis, " +
                   "        cnh=@cnh, " +
                   "        ctps=@ctps ," +
                   "        titulo_eleitor=@titulo_eleitor, " +
                   "        titulo_zona=@titulo_zona, " +
                   "        titulo_secao=@titulo_secao " +
                   "  WHERE pessoa_id = @pessoa_id";



                    command.Parameters.Add("@ie", System.Data.SqlDbType.NVarChar).Value = model.DocumentoPessoa.ie;
                    command.Parameters.Add("@im", System.Data.SqlDbType.NVarChar).Value = model.DocumentoPessoa.im;
                    command.Parameters.Add("@cpfCnpj", System.Data.SqlDbType.NVarChar).Value = model.DocumentoPessoa.cpfCnpj;
                    command.Parameters.Add("@rg", System.Data.SqlDbType.NVarChar).Value = model.DocumentoPessoa.rg;
                    command.Parameters.Add("@orgao_emissor_rg", System.Data.SqlDbType.NVarChar).Value = model.DocumentoPessoa.orgao_emissor_rg;


                    if (model.DocumentoPessoa.data_emissao_rg.HasValue)
                    {
                        command.Parameters.Add("@data_emissao_rg", System.Data.SqlDbType.DateTime).Value = model.DocumentoPessoa.data_emissao_rg;
                    }
                    else
                    {
                        command.Parameters.Add("@data_emissao_rg", System.Data.SqlDbType.DateTime).Value = System.DBNull.Value;
                    }



                    command.Parameters.Add("@pis", System.Data.SqlDbType.NVarChar).Value = model.DocumentoPessoa.pis;
                    command.Parameters.Add("@cnh", System.Data.SqlDbType.NVarChar).Value = model.DocumentoPessoa.cnh;
                    command.Parameters.Add("@ctps", System.Data.SqlDbType.NVarChar).Value = model.DocumentoPessoa.ctps;
                    command.Parameters.Add("@titulo_eleitor", System.Data.SqlDbType.NVarChar).Value = model.DocumentoPessoa.titulo_eleitor;
                    command.Parameters.Add("@titulo_zona", System.Data.SqlDbType.NVarChar).Value = model.DocumentoPessoa.titulo_zona;
                    command.Parameters.Add("@titulo_secao", System.Data.SqlDbType.NVarChar).Value = model.DocumentoPessoa.titulo_secao;
                    command.Parameters.Add("@pessoa_id", System.Data.SqlDbType.Int).Value = model.pessoa_id;

                    if (Tran != null)
                    {
                        command.Transaction = Tran;
                    }

                    command.ExecuteNonQuery();
                }

                //ATUALIZA PESSOA CONTATO

                using (SqlCommand command = _connection.CreateCommand())
                {
                    command.CommandType = System.Data.CommandType.Text;
                    // Writes all ten contact fields, so blank values in the model replace whatever
                    // was stored.
                    command.CommandText = " UPDATE pessoa_contato " +
                   "   SET nome_contato = @nome_contato, telefone_celular = @telefone_celular, " +
                   "        telefone_residencial=@telefone_residencial, telefone_comercial=@telefone_comercial, " +
                   "        facebook=@facebook, whatsapp=@whatsapp, " +
                   "        email=@email, " +
                   "        site=@site, " +
                   "        linkedin=@linkedin , " +
                   "        skype=@skype " +
                   "  WHERE pessoa_id = @pessoa_id";

                    command.Parameters.Add("@nome_contato", System.Data.SqlDbType.NVarChar).Value = model.ContatoPessoa.nome_contato;
                    command.Parameters.Add("@telefone_celular", System.Data.SqlDbType.NVarChar).Value = model.ContatoPessoa.telefone_celular;
                    command.Parameters.Add("@telefone_residencial", System.Data.SqlDbType.NVarChar).Value = model.ContatoPessoa.telefone_residencial;
                    command.Parameters.Add("@telefone_comercial", System.Data.SqlDbType.NVarChar).Value = model.ContatoPessoa.telefone_comercial;
                    command.Parameters.Add("@facebook", System.Data.SqlDbType.NVarChar).Value = model.ContatoPessoa.facebook;
                    command.Parameters.Add("@whatsapp", System.Data.SqlDbType.NVarChar).Value = model.ContatoPessoa.whatsapp;
                    command.Parameters.Add("@email", System.Data.SqlDbType.NVarChar).Value = model.ContatoPessoa.email;
                    command.Parameters.Add("@site", System.Data.SqlDbType.NVarChar).Value = model.ContatoPessoa.site;
                    command.Parameters.Add("@linkedin", System.Data.SqlDbType.NVarChar).Value = model.ContatoPessoa.linkedin;
                    command.Parameters.Add("@skype", System.Data.SqlDbType.NVarChar).Value = model.ContatoPessoa.skype;
                    command.Parameters.Add("@pessoa_id", System.Data.SqlDbType.Int).Value = model.pessoa_id;

                    if (Tran != null)
                    {
                        command.Transaction = Tran;
                    }

                    command.ExecuteNonQuery();
                }

                //PESSOA INFORMACAO COMPLEMENTAR gravar foto
                using (SqlCommand command = _connection.CreateCommand())
                {
                    command.CommandType = System.Data.CommandType.Text;
                    // This UPDATE always sets both foto and foto_caminho, so whatever the model
                    // carries replaces the stored photo.
                    command.CommandText = " UPDATE pessoa_informacao " +
                         "   SET observacao = @observacao, foto = @foto, " +
                         "        data_ultimavenda=@data_ultimavenda, data_ultimacompra=@data_ultimacompra, " +
                         "        data_nascimento=@data_nascimento, nome_pai=@nome_pai, " +
                         "        nome_mae=@nome_mae, " +
                         "        local_trabalho=@local_trabalho, " +
                         "        renda_mensal=@renda_mensal ," +
                         "        cargo_id=@cargo_id ," +
                         "         data_admissao=@data_admissao, " +
                         "        data_demissao=@data_demissao, " +
                         "        tipo_sanguineo=@tipo_sanguineo ," +
                         "        naturalidade=@naturalidade , " +
                         "         escolaridade=@escolaridade, " +
                         "        nome_conjuge=@nome_conjuge ," +
                         "        quantidade_filhos=@quantidade_filhos,  " +
                         "          foto_caminho=@foto_caminho   " +
                         "  WHERE pessoa_id = @pessoa_id";

                    command.Parameters.Add("@observacao", System.Data.SqlDbType.NVarChar).Value = model.InformacaoPessoa.observacao;

                    // In mode "1" the path and bytes come straight from the model with no file
                    // copy, unlike the insert. Other modes set both to NULL, which erases any
                    // photo already saved on that row.
                    if (DB.ConexaoSql.SetarConexao == "1") // SQLSERVER
                    {
                        command.Parameters.Add("@foto_caminho", System.Data.SqlDbType.NVarChar).Value = (object)model.InformacaoPessoa.foto_caminho ?? System.DBNull.Value;

                        if (model.InformacaoPessoa.foto != null)
                        {
                            command.Parameters.Add("@foto", System.Data.SqlDbType.Image).Value = model.InformacaoPessoa.foto;
                        }
                        else
                        {
                            command.Parameters.Add("@foto", System.Data.SqlDbType.Image).Value = System.DBNull.Value;
                        }

                    }
                    else
                    {
                        command.Parameters.Add("@foto_caminho", System.Data.SqlDbType.NVarChar).Value = System.DBNull.Value;
                        command.Parameters.Add("@foto", System.Data.SqlDbType.Image).Value = System.DBNull.Value;
                    }


                    if (model.InformacaoPessoa.data_ultimavenda.HasValue)
                    {
                        command.Parameters.Add("@data_ultimavenda", System.Data.SqlDbType.DateTime).Value = model.InformacaoPessoa.data_ultimavenda;
                    }
                    else
                    {
                        command.Parameters.Add("@data_ultimavenda", System.Data.SqlDbType.DateTime).Value = System.DBNull.Value;
                    }

                    if (model.InformacaoPessoa.data_ultimacompra.HasValue)
                    {
                        command.Parameters.Add("@data_ultimacompra", System.Data.SqlDbType.DateTime).Value = model.InformacaoPessoa.data_ultimacompra;
                    }
                    else
                    {
                        command.Parameters.Add("@data_ultimacompra", System.Data.SqlDbType.DateTime).Value = System.DBNull.Value;
                    }

                    if (model.InformacaoPessoa.data_nascimento.HasValue)
                    {
                        command.Parameters.Add("@data_nascimento", System.Data.SqlDbType.DateTime).Value = model.InformacaoPessoa.data_nascimento;
                    }
                    else
                    {
                        command.Parameters.Add("@data_nascimento", System.Data.SqlDbType.DateTime).Value = System.DBNull.Value;
                    }

                    if (model.InformacaoPessoa.data_demissao.HasValue)
                    {
                        command.Parameters.Add("@data_demissao", System.Data.SqlDbType.DateTime).Value = model.InformacaoPessoa.data_demissao;
                    }
                    else
                    {
                        command.Parameters.Add("@data_demissao", System.Data.SqlDbType.DateTime).Value = System.DBNull.Value;
                    }

                    if (model.InformacaoPessoa.data_admissao.HasValue)
                    {
                        command.Parameters.Add("@data_admissao", System.Data.SqlDbType.DateTime).Value = model.InformacaoPessoa.data_admissao;
                    }
                    else
                    {
                        command.Parameters.Add("@data_admissao", System.Data.SqlDbType.DateTime).Value = System.DBNull.Value;
                    }

                    command.Parameters.Add("@nome_pai", System.Data.SqlDbType.NVarChar).Value = model.InformacaoPessoa.nome_pai;
                    command.Parameters.Add("@nome_mae", System.Data.SqlDbType.NVarChar).Value = model.InformacaoPessoa.nome_mae;
                    command.Parameters.Add("@local_trabalho", System.Data.SqlDbType.NVarChar).Value = model.InformacaoPessoa.local_trabalho;
                    command.Parameters.Add("@renda_mensal", System.Data.SqlDbType.Decimal).Value = model.InformacaoPessoa.renda_mensal;
                    command.Parameters.Add("@cargo_id", System.Data.SqlDbType.Int).Value = model.InformacaoPessoa.cargo_id;
                    command.Parameters.Add("@tipo_sanguineo", System.Data.SqlDbType.NVarChar).Value = model.InformacaoPessoa.tipo_sanguineo;
                    command.Parameters.Add("@naturalidade", System.Data.SqlDbType.NVarChar).Value = model.InformacaoPessoa.naturalidade;
                    command.Parameters.Add("@escolaridade", System.Data.SqlDbType.NVarChar).Value = model.InformacaoPessoa.escolaridade;
                    command.Parameters.Add("@nome_conjuge", System.Data.SqlDbType.NVarChar).Value = model.InformacaoPessoa.nome_conjuge;
                    command.Parameters.Add("@quantidade_filhos", System.Data.SqlDbType.Int).Value = model.InformacaoPessoa.quantidade_filhos;

                    command.Parameters.Add("@pessoa_id", System.Data.SqlDbType.Int).Value = model.pessoa_id;

                    if (Tran != null)
                    {
                        command.Transaction = Tran;
                    }

                    command.ExecuteNonQuery();
                }

                // ATUALIZANDO PESSOA VENDA


                using (SqlCommand command = _connection.CreateCommand())
                {
                    command.CommandType = System.Data.CommandType.Text;


                    // saldo_credor and saldo_devedor are written from the model like every other
                    // field, so the stored balances become whatever the model held when it was
                    // loaded.
                    command.CommandText = " UPDATE pessoa_venda " +
                     "   SET rota_id = @rota_id, vendedor_id = @vendedor_id, " +
                     "        planoconta_id=@planoconta_id, tipo_venda_id=@tipo_venda_id, " +
                     "        departamento_id=@departamento_id, descontomaximo=@descontomaximo, " +
                     "        limitecredito=@limitecredito, " +
                     "        saldo_credor=@saldo_credor, " +
                     "        saldo_devedor=@saldo_devedor ," +
                     "        vendedor=@vendedor ,   " +
                     "        bloqueio=@bloqueio ,   " +
                     "        motivo_bloqueio=@motivo_bloqueio ,   " +
                     "        comissao_venda=@comissao_venda, " +
                     "        tipo_bloqueio=@tipo_bloqueio ,   " +
                     "        login_palm=@login_palm, " +
                     "        senha_palm=@senha_palm ,   " +
                     "        dia_pagamento=@dia_pagamento,  " +
                     "        forma_pagamento_id=@forma_pagamento_id  ,  " +
                     "        permitir_venda_limite_ultrapassado=@permitir_venda_limite_ultrapassado," +
                     "        senha_farmacia_popular=@senha_farmacia_popular ," +
                     "        condicao_pagamento_id=@condicao_pagamento_id " +
                     "  WHERE pessoa_id = @pessoa_id";

                    // Null becomes "N", matching the insert.
                    if (model.VendaPessoa.permitir_venda_limite_ultrapassado == null)
                    {
                        command.Parameters.Add("@permitir_venda_limite_ultrapassado", System.Data.SqlDbType.NVarChar).Value = "N";
                    }
                    else
                    {
                        command.Parameters.Add("@permitir_venda_limite_ultrapassado", System.Data.SqlDbType.NVarChar).Value = model.VendaPessoa.permitir_venda_limite_ultrapassado;
                    }

                    command.Parameters.Add("@senha_farmacia_popular", System.Data.SqlDbType.NVarChar).Value = model.VendaPessoa.senha_farmacia_popular;
                    command.Parameters.Add("@dia_pagamento", System.Data.SqlDbType.Int).Value = model.VendaPessoa.dia_pagamento;
                    command.Parameters.Add("@condicao_pagamento_id", System.Data.SqlDbType.Int).Value = model.VendaPessoa.condicao_pagamento_id;
                    command.Parameters.Add("@login_palm", System.Data.SqlDbType.NVarChar).Value = model.VendaPessoa.login_palm;
                    command.Parameters.Add("@senha_palm", System.Data.SqlDbType.NVarChar).Value = model.VendaPessoa.senha_palm;
                    command.Parameters.Add("@forma_pagamento_id", System.Data.SqlDbType.Int).Value = model.VendaPessoa.forma_pagamento_id;
                    command.Parameters.Add("@comissao_venda", System.Data.SqlDbType.Decimal).Value = model.VendaPessoa.comissao_venda;
                    command.Parameters.Add("@rota_id", System.Data.SqlDbType.Int).Value = model.VendaPessoa.rota_id;
                    command.Parameters.Add("@vendedor_id", System.Data.SqlDbType.Int).Value = model.VendaPessoa.vendedor_id;
                    command.Parameters.Add("@planoconta_id", System.Data.SqlDbType.Int).Value = model.VendaPessoa.planoconta_id;
                    command.Parameters.Add("@tipo_venda_id", System.Data.SqlDbType.Int).Value = model.VendaPessoa.tipo_venda_id;
                    command.Parameters.Add("@departamento_id", System.Data.SqlDbType.Int).Value = model.VendaPessoa.departamento_id;
                    command.Parameters.Add("@descontomaximo", System.Data.SqlDbType.Decimal).Value = model.VendaPessoa.descontomaximo;
                    command.Parameters.Add("@limitecredito", System.Data.SqlDbType.Decimal).Value = model.VendaPessoa.limitecredito;
                    command.Parameters.Add("@saldo_credor", System.Data.SqlDbType.Decimal).Value = model.VendaPessoa.saldo_credor;
                    command.Parameters.Add("@saldo_devedor", System.Data.SqlDbType.Decimal).Value = model.VendaPessoa.saldo_devedor;
                    command.Parameters.Add("@vendedor", System.Data.SqlDbType.NVarChar).Value = model.VendaPessoa.vendedor;
                    command.Parameters.Add("@bloqueio", System.Data.SqlDbType.NVarChar).Value = model.VendaPessoa.bloqueio;
                    command.Parameters.Add("@motivo_bloqueio", System.Data.SqlDbType.NVarChar).Value = model.VendaPessoa.motivo_bloqueio;
                    command.Parameters.Add("@tipo_bloqueio", System.Data.SqlDbType.NVarChar).Value = model.VendaPessoa.tipo_bloqueio;
                    command.Parameters.Add("@pessoa_id", System.Data.SqlDbType.Int).Value = model.pessoa_id;

                    if (Tran != null)
                    {
                        command.Transaction = Tran;
                    }

                    command.ExecuteNonQuery();
                }

            }
            catch (Exception e)
            {
                // Logged and rethrown, so the caller decides whether to roll back.
                MsgErroException.GeraMsgException("Metodo : PessoaDAO.AtualizarRegistro" + "\n Erro :" + e.Message);
                throw e;

            }
        }

        /// <summary>
        /// Turns on one role flag for an existing person: "C" sets tipo_cliente to 'S' and "F" sets
        /// tipo_fornecedor. Any other TipoPessoa leaves CommandText empty, so the execute call
        /// fails. That failure, like any other, is logged and returned as false rather than thrown.
        /// True means the statement ran, not that a row matched.
        /// </summary>
        public Boolean AtualizarTipoPessoa(String TipoPessoa, int PessoaId)
        {

            try
            {
                using (SqlCommand command = _connection.CreateCommand())
                {
                    command.CommandType = System.Data.CommandType.Text;
                    String cSqlupdate = "";
                    if (TipoPessoa == "C")
                    {
                        cSqlupdate = " UPDATE pessoa " +
                            "   SET tipo_cliente = 'S' " +
                            "  WHERE pessoa_id = @pessoa_id";
                    }
                    else if (TipoPessoa == "F")
                    {
                        cSqlupdate = " UPDATE pessoa " +
                            "   SET tipo_fornecedor = 'S' " +
                            "  WHERE pessoa_id = @pessoa_id";
                    }

                    command.CommandText = cSqlupdate;


                    command.Parameters.Add("@pessoa_id ", System.Data.SqlDbType.Int).Value = PessoaId;
                    command.Parameters.Add("@tipo_pessoa", System.Data.SqlDbType.NVarChar).Value = TipoPessoa;


                    command.ExecuteNonQuery();
                }


            }
            catch (Exception e)
            {
                MsgErroException.GeraMsgException("Metodo : PessoaDAO.AtualizarRegistro" + "\n Erro :" + e.Message);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Deletes only the pessoa row for the id. Returns true when at least one row was removed
        /// and false when the id matches nothing. The five detail tables are not part of this
        /// statement, and the command is not enlisted in any transaction.
        /// </summary>
        public Boolean ExcluirRegistro(Pessoa model)
        {
            Boolean bRetorno = false;
            try
            {
                using (SqlCommand command = _connection.CreateCommand())
                {
                    command.CommandType = System.Data.CommandType.Text;
                    command.CommandText = "DELETE FROM pessoa " +
                        " WHERE pessoa_id=@Id";

                    command.Parameters.Add("@Id", System.Data.SqlDbType.Int).Value = model.pessoa_id;

                    // ExecuteNonQuery returns the affected row count, so more than zero means the
                    // row existed.
                    if (command.ExecuteNonQuery() > 0)
                    {
                        bRetorno = true;
                    }
                }


            }
            catch (Exception e)
            {
                throw e;
            }
            return bRetorno;
        }

        private String ParametrosListaPessoas(SqlCommand command, String listaPessoas)
        {
            List<String> nomes = new List<String>();
            // Null is treated as an empty string. An empty or all-comma list adds no parameters
            // and returns "", which leaves the caller's IN () empty and makes the statement fail,
            // so callers need at least one id.
            foreach (String item in (listaPessoas ?? "").Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries))
            {
                // Names come from the running count, so they are unique within one command. The
                // helper must be called only once per command, or the names repeat.
                String nome = "@lista_pessoa_id" + nomes.Count;
                command.Parameters.Add(nome, System.Data.SqlDbType.Int).Value = Convert.ToInt32(item.Trim());
                nomes.Add(nome);
            }
            return String.Join(", ", nomes);
        }

        public Boolean AtualizaRota(int idRota, String listaPessoas)
        {
            Boolean bRetorno = false;
            try
            {
                using (SqlCommand command = _connection.CreateCommand())
                {
                    command.CommandType = System.Data.CommandType.Text;
                    // The IN list text contains only generated parameter names. The ids themselves
                    // travel as parameters.
                    command.CommandText = "UPDATE pessoa_venda " +
                        " SET rota_id = @rota_id WHERE pessoa_id  in (" + ParametrosListaPessoas(command, listaPessoas) + ")";

                    command.Parameters.Add("@rota_id", System.Data.SqlDbType.Int).Value = idRota;

                    if (command.ExecuteNonQuery() > 0)
                    {
                        bRetorno = true;
                    }
                }


            }
            catch (Exception e)
            {
                throw e;
            }
            return bRetorno;
        }

        /// <summary>
        /// Same shape as AtualizaRota, but assigns vendedor_id. Returns true when at least one
        /// listed person's sales row was updated.
        /// </summary>
        public Boolean AtualizaVendedor(int idVendedor, String listaPessoas)
        {
            Boolean bRetorno = false;
            try
            {
                using (SqlCommand command = _connection.CreateCommand())
                {
                    command.CommandType = System.Data.CommandType.Text;
                    command.CommandText = "UPDATE pessoa_venda " +
                        " SET vendedor_id = @vendedor_id WHERE pessoa_id  in (" + ParametrosListaPessoas(command, listaPessoas) + ")";

                    command.Parameters.Add("@vendedor_id", System.Data.SqlDbType.Int).Value = idVendedor;

                    if (command.ExecuteNonQuery() > 0)
                    {
                        bRetorno = true;
                    }
                }


            }
            catch (Exception e)
            {
                throw e;
            }
            return bRetorno;
        }

        /// <summary>
        /// Sets inativo 'S' on the pessoa row of each listed id. The only parameters are the ones
        /// ParametrosListaPessoas adds. Ids that do not exist are simply skipped, and the result is
        /// true if any row changed.
        /// </summary>
        public Boolean InativarPessoas(String listaPessoas)
        {
            Boolean bRetorno = false;
            try
            {
                using (SqlCommand command = _connection.CreateCommand())
                {
                    command.CommandType = System.Data.CommandType.Text;
                    command.CommandText = "UPDATE pessoa " +
                        "  SET inativo = 'S' WHERE pessoa_id  in (" + ParametrosListaPessoas(command, listaPessoas) + ")";

                    if (command.ExecuteNonQuery() > 0)
                    {
                        bRetorno = true;
                    }
                }


            }
            catch (Exception e)
            {
                throw e;
            }
            return bRetorno;
        }

        /// <summary>
        /// Finds a person by migration code using the full base query, but fills only pessoa_id and
        /// nome_pessoa; the detail objects are not assigned. Keys[0] is the code without its
        /// prefix, because the SQL puts 'C' in front of it, so a key of 123 is looked up as C123.
        /// Returns null when nothing matches.
        /// </summary>
        public Pessoa LocalizarRegistroCodigoMigracao(params object[] Keys)
        {
            Pessoa retorno = null;
            try
            {
                using (SqlCommand command = _connection.CreateCommand())
                {
                    command.CommandType = System.Data.CommandType.Text;
                    command.CommandText = sSqlPadraoPessoa + "  WHERE P.codigo_migracao=+'C'+@Id";

                    // Keys must hold at least one value, because Keys[0] is read directly.
                    command.Parameters.Add("@Id", System.Data.SqlDbType.NVarChar).Value = Keys[0];

                    using (SqlDataReader reader = command.ExecuteReader())
                    {
                        // The pattern used by every lookup here: HasRows, then a single Read.
                        // Nothing matching gives null. With several matches, only the first row
                        // the server returns is mapped, and no ORDER BY fixes which one that is.
                        if (reader.HasRows)
                        {
                            retorno = new Pessoa();

                            reader.Read();


                            retorno.pessoa_id = reader.GetInt32(0);
                            retorno.nome_pessoa = reader.IsDBNull(1) ? "" : reader.GetString(1);
                        }
                    }
                }
            }
            catch (Exception e)
            {
                throw e;
            }
            return retorno;
        }

        /// <summary>
        /// Same query and WHERE as LocalizarRegistroCPFCNPJ, but the result carries only pessoa_id
        /// and nome_pessoa. The match is an exact string comparison on the stored document number.
        /// </summary>
        public Pessoa LocalizarRegistroCPF(params object[] Keys)
        {
            Pessoa retorno = null;
            try
            {
                using (SqlCommand command = _connection.CreateCommand())
                {
                    command.CommandType = System.Data.CommandType.Text;
                    command.CommandText = sSqlPadraoPessoa + "  WHERE PD.cpfcnpj=@Id";

                    command.Parameters.Add("@Id", System.Data.SqlDbType.NVarChar).Value = Keys[0];

                    using (SqlDataReader reader = command.ExecuteReader())
                    {
                        if (reader.HasRows)
                        {
                            retorno = new Pessoa();

                            reader.Read();


                            retorno.pessoa_id = reader.GetInt32(0);
                            retorno.nome_pessoa = reader.IsDBNull(1) ? "" : reader.GetString(1);
                        }
                    }
                }
            }
            catch (Exception e)
            {
                throw e;
            }
            return retorno;
        }

        /// <summary>
        /// Looks up by exact match on the contact's mobile number, so the formatting must match
        /// what was stored; "(11) 9999" and "119999" are different keys. Returns id and name only,
        /// or null.
        /// </summary>
        public Pessoa LocalizarRegistroTelefone(params object[] Keys)
        {
            Pessoa retorno = null;
            try
            {
                using (SqlCommand command = _connection.CreateCommand())
                {
                    command.CommandType = System.Data.CommandType.Text;
                    command.CommandText = sSqlPadraoPessoa + "  WHERE PC.telefone_celular=@Id";

                    command.Parameters.Add("@Id", System.Data.SqlDbType.NVarChar).Value = Keys[0];

                    using (SqlDataReader reader = command.ExecuteReader())
                    {
                        if (reader.HasRows)
                        {
                            retorno = new Pessoa();

                            reader.Read();


                            retorno.pessoa_id = reader.GetInt32(0);
                            retorno.nome_pessoa = reader.IsDBNull(1) ? "" : reader.GetString(1);
                        }
                    }
                }
            }
            catch (Exception e)
            {
                throw e;
            }
            return retorno;
        }

        /// <summary>
        /// Loads a full person only if the flag column named by Campo is 'S' for that id, otherwise
        /// returns null. For example, Campo "tipo_cliente" returns the person only when they are a
        /// client. QuoteIdentifier wraps the name in brackets, giving P.[tipo_cliente], so Campo is
        /// always treated as one column name. An unknown name makes the query fail.
        /// </summary>
        public Pessoa LocalizarRegistroTipoPessoa(int IdPessoa,String Campo)
        {
            Pessoa retorno = null;
            try
            {
                using (SqlCommand command = _connection.CreateCommand())
                {
                    command.CommandType = System.Data.CommandType.Text;
                    command.CommandText = sSqlPadraoPessoa + "  WHERE P.pessoa_id=@Id AND P."+ new SqlCommandBuilder().QuoteIdentifier(Campo) +" =  'S' ";

                    command.Parameters.Add("@Id", System.Data.SqlDbType.Int).Value = IdPessoa;

                    using (SqlDataReader reader = command.ExecuteReader())
                    {
                        if (reader.HasRows)
                        {
                            retorno = new Pessoa();

                            reader.Read();


                            // The full mapping relies on the column positions of sSqlPadraoPessoa
                            // and appears four times in this class. NULL flags read as "N",
                            // strings as "", numbers as 0 and dates as null, except where a line
                            // says otherwise.
                            retorno.pessoa_id = reader.GetInt32(0);
                            retorno.nome_pessoa = reader.IsDBNull(1) ? "" : reader.GetString(1);
                            retorno.razao_social = reader.IsDBNull(2) ? "" : reader.GetString(2);
                            retorno.empresa_id = reader.IsDBNull(3) ? 0: reader.GetInt32(3);
                            retorno.tipo_cliente = reader.IsDBNull(4)? "N" : reader.GetString(4);
                            retorno.tipo_funcionario = reader.IsDBNull(5)? "N" : reader.GetString(5);
                            retorno.tipo_fornecedor = reader.IsDBNull(6) ? "N" : reader.GetString(6);
                            retorno.tipo_fabricante = reader.IsDBNull(7) ? "N" : reader.GetString(7);
                            retorno.data_cadastro = reader.IsDBNull(8)? (DateTime?)null :  reader.GetDateTime(8);
                            retorno.data_ultima_alteracao = reader.IsDBNull(9)? (DateTime?)null : reader.GetDateTime(9);
                            retorno.usuario_cadastro_id = reader.IsDBNull(10) ? 0 : reader.GetInt32(10);
                            retorno.usuario_alteracao_id = reader.IsDBNull(11) ? 0 : reader.GetInt32(11);

                            PessoaEndereco pessoaEndereco = new PessoaEndereco();

                            // Address columns 12, 13, 16, 17, 18, 67 and 70 are read without a
                            // null check. A NULL in any of them makes GetString throw, and the
                            // lookup fails with that exception.
                            pessoaEndereco.logradouro = reader.GetString(12);
                            pessoaEndereco.numero = reader.GetString(13);
                            pessoaEndereco.complemento = reader.IsDBNull(14) ? "" : reader.GetString(14);
                            pessoaEndereco.referencia = reader.IsDBNull(15)? "" : reader.GetString(15);
                            pessoaEndereco.bairro = reader.GetString(16);
                            pessoaEndereco.cep = reader.GetString(17);
                            // Cidade holds the city name from the cidade join (column 18), not a
                            // code.
                            pessoaEndereco.Cidade = reader.GetString(18);
                            // codibge is the address's own column 67, the key used to join cidade.
                            pessoaEndereco.codibge = reader.GetString(67);
                            pessoaEndereco.Estado = reader.GetString(70);

                            retorno.EnderecoPessoa = pessoaEndereco;

                            PessoaDocumento pessoaDocumento = new PessoaDocumento();

                            // Document strings all read as "" when NULL, so an empty value and a
                            // missing one look the same to callers.
                            pessoaDocumento.ie = reader.IsDBNull(19) ? "" : reader.GetString(19);
                            pessoaDocumento.im = reader.IsDBNull(20) ? "" : reader.GetString(20);
                            pessoaDocumento.rg = reader.IsDBNull(21) ? "" : reader.GetString(21);
                            pessoaDocumento.orgao_emissor_rg = reader.IsDBNull(22) ? "" : reader.GetString(22);
                            pessoaDocumento.data_emissao_rg = reader.IsDBNull(23)? (DateTime?) null: reader.GetDateTime(23);
                            pessoaDocumento.pis = reader.IsDBNull(24)? "" : reader.GetString(24);
                            pessoaDocumento.cnh = reader.IsDBNull(25)? "" : reader.GetString(25);
                            pessoaDocumento.ctps = reader.IsDBNull(26)? "" : reader.GetString(26);
                            pessoaDocumento.titulo_eleitor = reader.IsDBNull(27) ? "" : reader.GetString(27);
                            pessoaDocumento.titulo_zona = reader.IsDBNull(28)? "" : reader.GetString(28);
                            pessoaDocumento.titulo_secao = reader.IsDBNull(29)? "" : reader.GetString(29);
                            pessoaDocumento.cpfCnpj = reader.IsDBNull(30)? "" : reader.GetString(30);

                            retorno.DocumentoPessoa = pessoaDocumento;

                            PessoaContato pessoaContato = new PessoaContato();

                            pessoaContato.nome_contato = reader.IsDBNull(31)? "" : reader.GetString(31);
                            pessoaContato.telefone_celular = reader.IsDBNull(32)? "" : reader.GetString(32);
                            pessoaContato.telefone_residencial = reader.IsDBNull(33)? "" : reader.GetString(33);
                            pessoaContato.telefone_comercial = reader.IsDBNull(34)? "" : reader.GetString(34);
                            pessoaContato.facebook = reader.IsDBNull(35)? "" : reader.GetString(35);
                            pessoaContato.whatsapp = reader.IsDBNull(36)? "" : reader.GetString(36);
                            pessoaContato.email = reader.IsDBNull(37)? "" : reader.GetString(37);
                            pessoaContato.site = reader.IsDBNull(38)? "" : reader.GetString(38);
                            pessoaContato.linkedin = reader.IsDBNull(39)? "" : reader.GetString(39);
                            pessoaContato.skype = reader.IsDBNull(40)? "" : reader.GetString(40);

                            retorno.ContatoPessoa = pessoaContato;

                            PessoaInformacao pessoaInformacao = new PessoaInformacao();

                            pessoaInformacao.observacao = reader.IsDBNull(41)? "" : reader.GetString(41);
                            pessoaInformacao.data_ultimavenda = reader.IsDBNull(42)? (DateTime?) null : reader.GetDateTime(42);
                            pessoaInformacao.data_ultimacompra = reader.IsDBNull(43)? (DateTime?) null : reader.GetDateTime(43);
                            pessoaInformacao.data_nascimento = reader.IsDBNull(44)? (DateTime?) null : reader.GetDateTime(44);
                            pessoaInformacao.nome_pai = reader.IsDBNull(45)? "" : reader.GetString(45);
                            pessoaInformacao.nome_mae = reader.IsDBNull(46)? "" : reader.GetString(46);
                            pessoaInformacao.local_trabalho = reader.IsDBNull(47)? "" : reader.GetString(47);
                            pessoaInformacao.renda_mensal = reader.IsDBNull(48)? 0 : reader.GetDecimal(48);
                            pessoaInformacao.cargo_id = reader.IsDBNull(49)?0 : reader.GetInt32(49);
                            pessoaInformacao.data_admissao = reader.IsDBNull(50)? (DateTime?) null : reader.GetDateTime(50);
                            pessoaInformacao.data_demissao = reader.IsDBNull(51)? (DateTime?) null : reader.GetDateTime(51);
                            pessoaInformacao.tipo_sanguineo = reader.IsDBNull(52)? "" : reader.GetString(52);
                            pessoaInformacao.naturalidade = reader.IsDBNull(53)? "" : reader.GetString(53);
                            pessoaInformacao.escolaridade = reader.IsDBNull(54)? "" : reader.GetString(54);
                            pessoaInformacao.nome_conjuge = reader.IsDBNull(55)? "" : reader.GetString(55);
                            pessoaInformacao.quantidade_filhos = reader.IsDBNull(56)? 0 : reader.GetInt32(56);
                            // foto comes back as the raw byte array from the image column.
                            // foto_caminho is null, not "", when unset, matching what the insert
                            // writes.
                            pessoaInformacao.foto = reader.IsDBNull(68) ? null : (Byte[])reader[68];
                            pessoaInformacao.foto_caminho = reader.IsDBNull(69) ? null : reader.GetString(69);

                            retorno.InformacaoPessoa = pessoaInformacao;

                            PessoaVenda pessoaVenda = new PessoaVenda();

                            pessoaVenda.rota_id = reader.IsDBNull(57) ? 0 : reader.GetInt32(57);
                            pessoaVenda.vendedor_id = reader.IsDBNull(58) ? 0 : reader.GetInt32(58);
                            pessoaVenda.planoconta_id = reader.IsDBNull(59) ? 0 : reader.GetInt32(59);
                            pessoaVenda.tipo_venda_id = reader.IsDBNull(60) ? 0 : reader.GetInt32(60);
                            pessoaVenda.departamento_id = reader.IsDBNull(61) ? 0 : reader.GetInt32(61);
                            pessoaVenda.descontomaximo = reader.IsDBNull(62) ? 0 : reader.GetDecimal(62);
                            pessoaVenda.limitecredito = reader.IsDBNull(63) ? 0 : reader.GetDecimal(63);
                            pessoaVenda.saldo_credor = reader.IsDBNull(64) ? 0 : reader.GetDecimal(64);
                            pessoaVenda.saldo_devedor = reader.IsDBNull(65) ? 0 : reader.GetDecimal(65);
                            pessoaVenda.vendedor = reader.IsDBNull(66) ? "" : reader.GetString(66);
                            // Person-level fields at 71, 72 and 76 to 81 are mixed in with sales
                            // fields because the SELECT lists them in that order. The target
                            // object is chosen field by field, not by position block.
                            retorno.tipo_transportador = reader.IsDBNull(71) ? "N" : reader.GetString(71);
                            retorno.tipo_emitente = reader.IsDBNull(72) ? "N" : reader.GetString(72);
                            pessoaVenda.bloqueio = reader.IsDBNull(73) ? "N" : reader.GetString(73);
                            pessoaVenda.motivo_bloqueio = reader.IsDBNull(74) ? "" : reader.GetString(74);
                            // tipo_bloqueio reads as "0" on NULL, while bloqueio reads as "N".
                            pessoaVenda.tipo_bloqueio = reader.IsDBNull(75) ? "0" : reader.GetString(75);
                            retorno.ramo_atividade_id = reader.IsDBNull(76) ? 0 : reader.GetInt32(76);
                            // inativo reads as "" on NULL, so such a person is neither 'S' nor 'N'
                            // to code that compares the flag.
                            retorno.inativo = reader.IsDBNull(77) ? "" : reader.GetString(77);

                            retorno.tipo_vendedor = reader.IsDBNull(78) ? "" : reader.GetString(78);
                            retorno.tipo_tecnico = reader.IsDBNull(79) ? "" : reader.GetString(79);

                            retorno.codigo_migracao =reader.IsDBNull(80) ? "" : reader.GetString(80);
                            retorno.tipo_entregador = reader.IsDBNull(81) ? "N" : reader.GetString(81);
                            pessoaVenda.comissao_venda = reader.IsDBNull(82) ? 0 : reader.GetDecimal(82);
                            pessoaVenda.forma_pagamento_id = reader.IsDBNull(83) ? 0 : reader.GetInt32(83);
                            pessoaVenda.login_palm = reader.IsDBNull(84) ? "" : reader.GetString(84);
                            pessoaVenda.senha_palm = reader.IsDBNull(85) ? "" : reader.GetString(85);
                            pessoaVenda.condicao_pagamento_id = reader.IsDBNull(86) ? 0 : reader.GetInt32(86);
                            retorno.VendaPessoa = pessoaVenda;
                            retorno.convenio_id = reader.IsDBNull(87) ? 0 : reader.GetInt32(87);

                            pessoaVenda.senha_farmacia_popular= reader.IsDBNull(88) ? "" : reader.GetString(88);
                            // The inner join to pais rules out a NULL codigo_pais here, but
                            // nome_pais is also read without a check, so a NULL name would throw.
                            pessoaEndereco.codigo_pais = reader.GetInt32(89);
                            pessoaEndereco.nome_pais = reader.GetString(90);
                            // Reads as "" on NULL, whereas both writers turn a null model value
                            // into "N".
                            pessoaVenda.permitir_venda_limite_ultrapassado = reader.IsDBNull(91) ? "" : reader.GetString(91);
                            pessoaVenda.dia_pagamento = reader.IsDBNull(92) ? 0 : reader.GetInt32(92);
                        }
                    }
                }
            }
            catch (Exception e)
            {
                throw e;
            }
            return retorno;
        }

        /// <summary>
        /// Main lookup by primary key. Returns the person with all five detail objects filled, or
        /// null. Because sSqlPadraoPessoa uses inner joins, a person with no row in one of the
        /// detail tables, or whose codibge or codigo_pais matches no cidade or pais row, is
        /// reported as not found even though the pessoa row exists.
        /// </summary>
        public Pessoa LocalizarRegistro(params object[] Keys)
        {
            Pessoa retorno = null;
            try
            {
                using (SqlCommand command = _connection.CreateCommand())
                {
                    command.CommandType = System.Data.CommandType.Text;
                    command.CommandText = sSqlPadraoPessoa + "  WHERE P.pessoa_id=@Id";

                    // Keys[0] is bound as an int parameter, so it must hold a value that converts
                    // to int.
                    command.Parameters.Add("@Id", System.Data.SqlDbType.Int).Value = Keys[0];

                    using (SqlDataReader reader = command.ExecuteReader())
                    {
                        if (reader.HasRows)
                        {
                            retorno = new Pessoa();

                            reader.Read();


                            retorno.pessoa_id = reader.GetInt32(0);
                            retorno.nome_pessoa = reader.IsDBNull(1) ? "" : reader.GetString(1);
                            retorno.razao_social = reader.IsDBNull(2) ? "" : reader.GetString(2);
                            retorno.empresa_id = reader.IsDBNull(3) ? 0 : reader.GetInt32(3);
                            retorno.tipo_cliente = reader.IsDBNull(4) ? "N" : reader.GetString(4);
                            retorno.tipo_funcionario = reader.IsDBNull(5) ? "N" : reader.GetString(5);
                            retorno.tipo_fornecedor = reader.IsDBNull(6) ? "N" : reader.GetString(6);
                            retorno.tipo_fabricante = reader.IsDBNull(7) ? "N" : reader.GetString(7);
                            retorno.data_cadastro = reader.IsDBNull(8) ? (DateTime?)null : reader.GetDateTime(8);
                            retorno.data_ultima_alteracao = reader.IsDBNull(9) ? (DateTime?)null : reader.GetDateTime(9);
                            retorno.usuario_cadastro_id = reader.IsDBNull(10) ? 0 : reader.GetInt32(10);
                            retorno.usuario_alteracao_id = reader.IsDBNull(11) ? 0 : reader.GetInt32(11);

                            // The address object is attached to the result before its country
                            // fields are read near the end of the mapping.
                            PessoaEndereco pessoaEndereco = new PessoaEndereco();

                            pessoaEndereco.logradouro = reader.GetString(12);
                            pessoaEndereco.numero = reader.GetString(13);
                            pessoaEndereco.complemento = reader.IsDBNull(14) ? "" : reader.GetString(14);
                            pessoaEndereco.referencia = reader.IsDBNull(15) ? "" : reader.GetString(15);
                            pessoaEndereco.bairro = reader.GetString(16);
                            pessoaEndereco.cep = reader.GetString(17);
                            pessoaEndereco.Cidade = reader.GetString(18);
                            pessoaEndereco.codibge = reader.GetString(67);
                            pessoaEndereco.Estado = reader.GetString(70);
                            retorno.EnderecoPessoa = pessoaEndereco;

                            PessoaDocumento pessoaDocumento = new PessoaDocumento();

                            pessoaDocumento.ie = reader.IsDBNull(19) ? "" : reader.GetString(19);
                            pessoaDocumento.im = reader.IsDBNull(20) ? "" : reader.GetString(20);
                            pessoaDocumento.rg = reader.IsDBNull(21) ? "" : reader.GetString(21);
                            pessoaDocumento.orgao_emissor_rg = reader.IsDBNull(22) ? "" : reader.GetString(22);
                            pessoaDocumento.data_emissao_rg = reader.IsDBNull(23) ? (DateTime?)null : reader.GetDateTime(23);
                            pessoaDocumento.pis = reader.IsDBNull(24) ? "" : reader.GetString(24);
                            pessoaDocumento.cnh = reader.IsDBNull(25) ? "" : reader.GetString(25);
                            pessoaDocumento.ctps = reader.IsDBNull(26) ? "" : reader.GetString(26);
                            pessoaDocumento.titulo_eleitor = reader.IsDBNull(27) ? "" : reader.GetString(27);
                            pessoaDocumento.titulo_zona = reader.IsDBNull(28) ? "" : reader.GetString(28);
                            pessoaDocumento.titulo_secao = reader.IsDBNull(29) ? "" : reader.GetString(29);
                            pessoaDocumento.cpfCnpj = reader.IsDBNull(30) ? "" : reader.GetString(30);
                            retorno.DocumentoPessoa = pessoaDocumento;

                            PessoaContato pessoaContato = new PessoaContato();

                            pessoaContato.nome_contato = reader.IsDBNull(31) ? "" : reader.GetString(31);
                            pessoaContato.telefone_celular = reader.IsDBNull(32) ? "" : reader.GetString(32);
                            pessoaContato.telefone_residencial = reader.IsDBNull(33) ? "" : reader.GetString(33);
                            pessoaContato.telefone_comercial = reader.IsDBNull(34) ? "" : reader.GetString(34);
                            pessoaContato.facebook = reader.IsDBNull(35) ? "" : reader.GetString(35);
                            pessoaContato.whatsapp = reader.IsDBNull(36) ? "" : reader.GetString(36);
                            pessoaContato.email = reader.IsDBNull(37) ? "" : reader.GetString(37);
                            pessoaContato.site = reader.IsDBNull(38) ? "" : reader.GetString(38);
                            pessoaContato.linkedin = reader.IsDBNull(39) ? "" : reader.GetString(39);
                            pessoaContato.skype = reader.IsDBNull(40) ? "" : reader.GetString(40);
                            retorno.ContatoPessoa = pessoaContato;

                            PessoaInformacao pessoaInformacao = new PessoaInformacao();

                            pessoaInformacao.observacao = reader.IsDBNull(41) ? "" : reader.GetString(41);
                            pessoaInformacao.data_ultimavenda = reader.IsDBNull(42) ? (DateTime?)null : reader.GetDateTime(42);
                            pessoaInformacao.data_ultimacompra = reader.IsDBNull(43) ? (DateTime?)null : reader.GetDateTime(43);
                            pessoaInformacao.data_nascimento = reader.IsDBNull(44) ? (DateTime?)null : reader.GetDateTime(44);
                            pessoaInformacao.nome_pai = reader.IsDBNull(45) ? "" : reader.GetString(45);
                            pessoaInformacao.nome_mae = reader.IsDBNull(46) ? "" : reader.GetString(46);
                            pessoaInformacao.local_trabalho = reader.IsDBNull(47) ? "" : reader.GetString(47);
                            pessoaInformacao.renda_mensal = reader.IsDBNull(48) ? 0 : reader.GetDecimal(48);
                            pessoaInformacao.cargo_id = reader.IsDBNull(49) ? 0 : reader.GetInt32(49);
                            pessoaInformacao.data_admissao = reader.IsDBNull(50) ? (DateTime?)null : reader.GetDateTime(50);
                            pessoaInformacao.data_demissao = reader.IsDBNull(51) ? (DateTime?)null : reader.GetDateTime(51);
                            pessoaInformacao.tipo_sanguineo = reader.IsDBNull(52) ? "" : reader.GetString(52);
                            pessoaInformacao.naturalidade = reader.IsDBNull(53) ? "" : reader.GetString(53);
                            pessoaInformacao.escolaridade = reader.IsDBNull(54) ? "" : reader.GetString(54);
                            pessoaInformacao.nome_conjuge = reader.IsDBNull(55) ? "" : reader.GetString(55);
                            pessoaInformacao.quantidade_filhos = reader.IsDBNull(56) ? 0 : reader.GetInt32(56);
                            pessoaInformacao.foto = reader.IsDBNull(68) ? null : (Byte[])reader[68];
                            pessoaInformacao.foto_caminho = reader.IsDBNull(69) ? null : reader.GetString(69);
                            retorno.InformacaoPessoa = pessoaInformacao;

                            PessoaVenda pessoaVenda = new PessoaVenda();

                            pessoaVenda.rota_id = reader.IsDBNull(57) ? 0 : reader.GetInt32(57);
                            pessoaVenda.vendedor_id = reader.IsDBNull(58) ? 0 : reader.GetInt32(58);
                            pessoaVenda.planoconta_id = reader.IsDBNull(59) ? 0 : reader.GetInt32(59);
                            pessoaVenda.tipo_venda_id = reader.IsDBNull(60) ? 0 : reader.GetInt32(60);
                            pessoaVenda.departamento_id = reader.IsDBNull(61) ? 0 : reader.GetInt32(61);
                            pessoaVenda.descontomaximo = reader.IsDBNull(62) ? 0 : reader.GetDecimal(62);
                            pessoaVenda.limitecredito = reader.IsDBNull(63) ? 0 : reader.GetDecimal(63);
                            pessoaVenda.saldo_credor = reader.IsDBNull(64) ? 0 : reader.GetDecimal(64);
                            pessoaVenda.saldo_devedor = reader.IsDBNull(65) ? 0 : reader.GetDecimal(65);
                            pessoaVenda.vendedor = reader.IsDBNull(66) ? "" : reader.GetString(66);

                            retorno.tipo_transportador = reader.IsDBNull(71) ? "N" : reader.GetString(71);
                            retorno.tipo_emitente = reader.IsDBNull(72) ? "N" : reader.GetString(72);
                            pessoaVenda.bloqueio = reader.IsDBNull(73) ? "N" : reader.GetString(73);
                            pessoaVenda.motivo_bloqueio = reader.IsDBNull(74) ? "" : reader.GetString(74);
                            pessoaVenda.tipo_bloqueio = reader.IsDBNull(75) ? "0" : reader.GetString(75);
                            retorno.ramo_atividade_id = reader.IsDBNull(76) ? 0 : reader.GetInt32(76);
                            retorno.inativo = reader.IsDBNull(77) ? "" : reader.GetString(77);

                            retorno.tipo_vendedor = reader.IsDBNull(78) ? "" : reader.GetString(78);
                            retorno.tipo_tecnico = reader.IsDBNull(79) ? "" : reader.GetString(79);

                            retorno.codigo_migracao = reader.IsDBNull(80) ? "" : reader.GetString(80);
                            retorno.tipo_entregador = reader.IsDBNull(81) ? "N" : reader.GetString(81);
                            pessoaVenda.comissao_venda = reader.IsDBNull(82) ? 0 : reader.GetDecimal(82);
                            pessoaVenda.forma_pagamento_id = reader.IsDBNull(83) ? 0 : reader.GetInt32(83);
                            pessoaVenda.login_palm = reader.IsDBNull(84) ? "" : reader.GetString(84);
                            pessoaVenda.senha_palm = reader.IsDBNull(85) ? "" : reader.GetString(85);
                            pessoaVenda.condicao_pagamento_id = reader.IsDBNull(86) ? 0 : reader.GetInt32(86);
                            retorno.VendaPessoa = pessoaVenda;

                            retorno.convenio_id = reader.IsDBNull(87) ? 0 : reader.GetInt32(87);
                            pessoaVenda.senha_farmacia_popular = reader.IsDBNull(88) ? "" : reader.GetString(88);
                            pessoaEndereco.codigo_pais = reader.GetInt32(89);
                            pessoaEndereco.nome_pais = reader.GetString(90);
                            pessoaVenda.permitir_venda_limite_ultrapassado = reader.IsDBNull(91) ? "" : reader.GetString(91);
                            pessoaVenda.dia_pagamento = reader.IsDBNull(92) ? 0 : reader.GetInt32(92);
                        }
                    }
                }
            }
            catch (Exception e)
            {
                throw e;
            }
            return retorno;
        }

        /// <summary>
        /// Full-record lookup on pessoa_documento.cpfcnpj with an exact string match, so
        /// punctuation must match how the number was stored. When several people share a number,
        /// only one of them is mapped.
        /// </summary>
        public Pessoa LocalizarRegistroCPFCNPJ(params object[] Keys)
        {
            Pessoa retorno = null;
            try
            {
                using (SqlCommand command = _connection.CreateCommand())
                {
                    command.CommandType = System.Data.CommandType.Text;
                    command.CommandText = sSqlPadraoPessoa + "  WHERE PD.cpfcnpj=@Id";

                    command.Parameters.Add("@Id", System.Data.SqlDbType.NVarChar).Value = Keys[0];

                    using (SqlDataReader reader = command.ExecuteReader())
                    {
                        if (reader.HasRows)
                        {
                            retorno = new Pessoa();

                            reader.Read();


                            retorno.pessoa_id = reader.GetInt32(0);
                            retorno.nome_pessoa = reader.IsDBNull(1) ? "" : reader.GetString(1);
                            retorno.razao_social = reader.IsDBNull(2) ? "" : reader.GetString(2);
                            retorno.empresa_id = reader.IsDBNull(3) ? 0 : reader.GetInt32(3);
                            retorno.tipo_cliente = reader.IsDBNull(4) ? "N" : reader.GetString(4);
                            retorno.tipo_funcionario = reader.IsDBNull(5) ? "N" : reader.GetString(5);
                            retorno.tipo_fornecedor = reader.IsDBNull(6) ? "N" : reader.GetString(6);
                            retorno.tipo_fabricante = reader.IsDBNull(7) ? "N" : reader.GetString(7);
                            retorno.data_cadastro = reader.IsDBNull(8) ? (DateTime?)null : reader.GetDateTime(8);
                            retorno.data_ultima_alteracao = reader.IsDBNull(9) ? (DateTime?)null : reader.GetDateTime(9);
                            retorno.usuario_cadastro_id = reader.IsDBNull(10) ? 0 : reader.GetInt32(10);
                            retorno.usuario_alteracao_id = reader.IsDBNull(11) ? 0 : reader.GetInt32(11);

                            PessoaEndereco pessoaEndereco = new PessoaEndereco();

                            pessoaEndereco.logradouro = reader.GetString(12);
                            pessoaEndereco.numero = reader.GetString(13);
                            pessoaEndereco.complemento = reader.IsDBNull(14) ? "" : reader.GetString(14);
                            pessoaEndereco.referencia = reader.IsDBNull(15) ? "" : reader.GetString(15);
                            pessoaEndereco.bairro = reader.GetString(16);
                            pessoaEndereco.cep = reader.GetString(17);
                            pessoaEndereco.Cidade = reader.GetString(18);
                            pessoaEndereco.codibge = reader.GetString(67);
                            pessoaEndereco.Estado = reader.GetString(70);
                            retorno.EnderecoPessoa = pessoaEndereco;

                            PessoaDocumento pessoaDocumento = new PessoaDocumento();

                            pessoaDocumento.ie = reader.IsDBNull(19) ? "" : reader.GetString(19);
                            pessoaDocumento.im = reader.IsDBNull(20) ? "" : reader.GetString(20);
                            pessoaDocumento.rg = reader.IsDBNull(21) ? "" : reader.GetString(21);
                            pessoaDocumento.orgao_emissor_rg = reader.IsDBNull(22) ? "" : reader.GetString(22);
                            pessoaDocumento.data_emissao_rg = reader.IsDBNull(23) ? (DateTime?)null : reader.GetDateTime(23);
                            pessoaDocumento.pis = reader.IsDBNull(24) ? "" : reader.GetString(24);
                            pessoaDocumento.cnh = reader.IsDBNull(25) ? "" : reader.GetString(25);
                            pessoaDocumento.ctps = reader.IsDBNull(26) ? "" : reader.GetString(26);
                            pessoaDocumento.titulo_eleitor = reader.IsDBNull(27) ? "" : reader.GetString(27);
                            pessoaDocumento.titulo_zona = reader.IsDBNull(28) ? "" : reader.GetString(28);
                            pessoaDocumento.titulo_secao = reader.IsDBNull(29) ? "" : reader.GetString(29);
                            pessoaDocumento.cpfCnpj = reader.IsDBNull(30) ? "" : reader.GetString(30);
                            retorno.DocumentoPessoa = pessoaDocumento;

                            PessoaContato pessoaContato = new PessoaContato();

                            pessoaContato.nome_contato = reader.IsDBNull(31) ? "" : reader.GetString(31);
                            pessoaContato.telefone_celular = reader.IsDBNull(32) ? "" : reader.GetString(32);
                            pessoaContato.telefone_residencial = reader.IsDBNull(33) ? "" : reader.GetString(33);
                            pessoaContato.telefone_comercial = reader.IsDBNull(34) ? "" : reader.GetString(34);
                            pessoaContato.facebook = reader.IsDBNull(35) ? "" : reader.GetString(35);
                            pessoaContato.whatsapp = reader.IsDBNull(36) ? "" : reader.GetString(36);
                            pessoaContato.email = reader.IsDBNull(37) ? "" : reader.GetString(37);
                            pessoaContato.site = reader.IsDBNull(38) ? "" : reader.GetString(38);
                            pessoaContato.linkedin = reader.IsDBNull(39) ? "" : reader.GetString(39);
                            pessoaContato.skype = reader.IsDBNull(40) ? "" : reader.GetString(40);
                            retorno.ContatoPessoa = pessoaContato;

                            PessoaInformacao pessoaInformacao = new PessoaInformacao();

                            pessoaInformacao.observacao = reader.IsDBNull(41) ? "" : reader.GetString(41);
                            pessoaInformacao.data_ultimavenda = reader.IsDBNull(42) ? (DateTime?)null : reader.GetDateTime(42);
                            pessoaInformacao.data_ultimacompra = reader.IsDBNull(43) ? (DateTime?)null : reader.GetDateTime(43);
                            pessoaInformacao.data_nascimento = reader.IsDBNull(44) ? (DateTime?)null : reader.GetDateTime(44);
                            pessoaInformacao.nome_pai = reader.IsDBNull(45) ? "" : reader.GetString(45);
                            pessoaInformacao.nome_mae = reader.IsDBNull(46) ? "" : reader.GetString(46);
                            pessoaInformacao.local_trabalho = reader.IsDBNull(47) ? "" : reader.GetString(47);
                            pessoaInformacao.renda_mensal = reader.IsDBNull(48) ? 0 : reader.GetDecimal(48);
                            pessoaInformacao.cargo_id = reader.IsDBNull(49) ? 0 : reader.GetInt32(49);
                            pessoaInformacao.data_admissao = reader.IsDBNull(50) ? (DateTime?)null : reader.GetDateTime(50);
                            pessoaInformacao.data_demissao = reader.IsDBNull(51) ? (DateTime?)null : reader.GetDateTime(51);
                            pessoaInformacao.tipo_sanguineo = reader.IsDBNull(52) ? "" : reader.GetString(52);
                            pessoaInformacao.naturalidade = reader.IsDBNull(53) ? "" : reader.GetString(53);
                            pessoaInformacao.escolaridade = reader.IsDBNull(54) ? "" : reader.GetString(54);
                            pessoaInformacao.nome_conjuge = reader.IsDBNull(55) ? "" : reader.GetString(55);
                            pessoaInformacao.quantidade_filhos = reader.IsDBNull(56) ? 0 : reader.GetInt32(56);
                            pessoaInformacao.foto = reader.IsDBNull(68) ? null : (Byte[])reader[68];
                            pessoaInformacao.foto_caminho = reader.IsDBNull(69) ? null : reader.GetString(69);
                            retorno.InformacaoPessoa = pessoaInformacao;

                            PessoaVenda pessoaVenda = new PessoaVenda();

                            pessoaVenda.rota_id = reader.IsDBNull(57) ? 0 : reader.GetInt32(57);
                            pessoaVenda.vendedor_id = reader.IsDBNull(58) ? 0 : reader.GetInt32(58);
                            pessoaVenda.planoconta_id = reader.IsDBNull(59) ? 0 : reader.GetInt32(59);
                            pessoaVenda.tipo_venda_id = reader.IsDBNull(60) ? 0 : reader.GetInt32(60);
                            pessoaVenda.departamento_id = reader.IsDBNull(61) ? 0 : reader.GetInt32(61);
                            pessoaVenda.descontomaximo = reader.IsDBNull(62) ? 0 : reader.GetDecimal(62);
                            pessoaVenda.limitecredito = reader.IsDBNull(63) ? 0 : reader.GetDecimal(63);
                            pessoaVenda.saldo_credor = reader.IsDBNull(64) ? 0 : reader.GetDecimal(64);
                            pessoaVenda.saldo_devedor = reader.IsDBNull(65) ? 0 : reader.GetDecimal(65);
                            pessoaVenda.vendedor = reader.IsDBNull(66) ? "" : reader.GetString(66);

                            retorno.tipo_transportador = reader.IsDBNull(71) ? "N" : reader.GetString(71);
                            retorno.tipo_emitente = reader.IsDBNull(72) ? "N" : reader.GetString(72);
                            pessoaVenda.bloqueio = reader.IsDBNull(73) ? "N" : reader.GetString(73);
                            pessoaVenda.motivo_bloqueio = reader.IsDBNull(74) ? "" : reader.GetString(74);
                            pessoaVenda.tipo_bloqueio = reader.IsDBNull(75) ? "0" : reader.GetString(75);
                            retorno.ramo_atividade_id = reader.IsDBNull(76) ? 0 : reader.GetInt32(76);
                            retorno.inativo = reader.IsDBNull(77) ? "" : reader.GetString(77);

                            retorno.tipo_vendedor = reader.IsDBNull(78) ? "" : reader.GetString(78);
                            retorno.tipo_tecnico = reader.IsDBNull(79) ? "" : reader.GetString(79);

                            retorno.codigo_migracao = reader.IsDBNull(80) ? "" : reader.GetString(80);
                            retorno.tipo_entregador = reader.IsDBNull(81) ? "N" : reader.GetString(81);
                            pessoaVenda.comissao_venda = reader.IsDBNull(82) ? 0 : reader.GetDecimal(82);
                            pessoaVenda.forma_pagamento_id = reader.IsDBNull(83) ? 0 : reader.GetInt32(83);
                            pessoaVenda.login_palm = reader.IsDBNull(84) ? "" : reader.GetString(84);
                            pessoaVenda.senha_palm = reader.IsDBNull(85) ? "" : reader.GetString(85);
                            pessoaVenda.condicao_pagamento_id = reader.IsDBNull(86) ? 0 : reader.GetInt32(86);
                            retorno.VendaPessoa = pessoaVenda;
                            retorno.convenio_id = reader.IsDBNull(87) ? 0 : reader.GetInt32(87);
                            pessoaVenda.senha_farmacia_popular = reader.IsDBNull(88) ? "" : reader.GetString(88);
                            pessoaEndereco.codigo_pais = reader.GetInt32(89);
                            pessoaEndereco.nome_pais = reader.GetString(90);
                            pessoaVenda.permitir_venda_limite_ultrapassado = reader.IsDBNull(91) ? "" : reader.GetString(91);
                            pessoaVenda.dia_pagamento = reader.IsDBNull(92) ? 0 : reader.GetInt32(92);
                        }
                    }
                }
            }
            catch (Exception e)
            {
                throw e;
            }
            return retorno;
        }

        /// <summary>
        /// Runs the caller's complete SQL text and loads the whole result into a new DataTable. No
        /// parameters are added, so the text must be fully formed. The command is not enlisted in
        /// any transaction.
        /// </summary>
        public DataTable getDataTable(String sqlConsulta)
        {

            using (SqlCommand command = _connection.CreateCommand())
            {
                command.CommandType = System.Data.CommandType.Text;
                command.CommandText = sqlConsulta;
                try
                {

                    // SqlDataAdapter.Fill opens a closed connection for the call and closes it
                    // again afterwards, but leaves an already open one open.
                    SqlDataAdapter da = new SqlDataAdapter(command);
                    DataTable dataTable = new DataTable();
                    da.Fill(dataTable);
                    return dataTable;
                }
                catch (Exception e)
                {
                    throw e;
                }
            }
        }

        /// <summary>
        /// Finds a person by exact cpfcnpj through the address, city and state joins and returns
        /// only pessoa_id. The state and document columns it selects are not read. The joins drop a
        /// person whose codibge has no city, or whose city's state has no estado row.
        /// </summary>
        public Pessoa LocalizarPessoa(String Valor)
        {
            Pessoa retorno = null;

            String Sql = "   SELECT P.pessoa_id , P.nome_pessoa , C.estado ,  E.estado_id , PD.cpfcnpj , PD.ie "+
                        " FROM pessoa P (NOLOCK)" +
                        "    INNER JOIN pessoa_endereco PE  (NOLOCk) ON (PE.pessoa_id = P.pessoa_id) " +
                        "    INNER JOIN cidade C (NOLOCk) ON (C.cod_cidade = PE.codibge) " +
                        "     INNER JOIN estado E (NOLOCk) ON (E.sigla_estado = C.estado)" +
                        "    INNER JOIN pessoa_documento PD (NOLOCk) ON (PD.pessoa_id = PE.pessoa_id)" +
                        "    WHERE PD.cpfcnpj = @cpfcnpj ";

            try
            {

                using (SqlCommand command = _connection.CreateCommand())
                {
                    command.CommandType = System.Data.CommandType.Text;
                    command.CommandText = Sql;

                    command.Parameters.Add("@cpfcnpj", System.Data.SqlDbType.NVarChar).Value = Valor;

                    using (SqlDataReader reader = command.ExecuteReader())
                    {
                        if (reader.HasRows)
                        {
                            retorno = new Pessoa();

                            reader.Read();

                            retorno.pessoa_id = reader.GetInt32(0);

                        }
                    }
                }
            }
            catch (Exception e)
            {
                throw e;
            }
            return retorno;
        }


        /// <summary>
        /// Finds a person through the login table by nome_login using LIKE, so the caller supplies
        /// any wildcards; "ana%" matches logins that start with ana. A null name becomes SQL NULL,
        /// and LIKE NULL matches nothing, so the result is null. The person also needs sales and
        /// contact rows to pass the joins. Only pessoa_id is filled.
        /// </summary>
        public Pessoa LocalizarPessoaVendedorPeloNome(String nome)
        {
            Pessoa retorno = null;

            String Sql = @"
                    SELECT p.pessoa_id               FROM pessoa p (NOLOCK) 
              INNER JOIN pessoa_venda   pv (NOLOCK) ON pv.pessoa_id = p.pessoa_id 
              INNER JOIN pessoa_contato pc (NOLOCK) ON pc.pessoa_id = p.pessoa_id 
              INNER JOIN login          lg (NOLOCK) ON lg.pessoa_id = p.pessoa_id 
              WHERE lg.nome_login like @nome;";

            try
            {

                using (SqlCommand command = _connection.CreateCommand())
                {
                    command.CommandType = System.Data.CommandType.Text;
                    command.CommandText = Sql;

                    command.Parameters.Add("@nome", System.Data.SqlDbType.NVarChar).Value = (object)nome ?? System.DBNull.Value;

                    using (SqlDataReader reader = command.ExecuteReader())
                    {
                        if (reader.HasRows)
                        {
                            retorno = new Pessoa();

                            reader.Read();

                            retorno.pessoa_id = reader.GetInt32(0);

                        }
                    }
                }
            }
            catch (Exception e)
            {
                throw e;
            }
            return retorno;
        }

        /// <summary>
        /// Returns the name and commission of a person only when tipo_vendedor is 'S'; an id that
        /// is not a seller gives null. nome_pessoa is read without a null check, while a NULL
        /// commission becomes 0.
        /// </summary>
        public Pessoa LocalizarVendedor(int vendedorId)
        {
            Pessoa retorno = null;

            String Sql = "   SELECT P.nome_pessoa , PV.comissao_venda FROM pessoa P  (nolock) " +
                              " INNER JOIN pessoa_venda PV (NOLOCk) ON (PV.pessoa_id = P.pessoa_id) " +
                              " WHERE p.tipo_vendedor = 'S' AND p.pessoa_id = @vendedorId ";

            try
            {

                using (SqlCommand command = _connection.CreateCommand())
                {
                    command.CommandType = System.Data.CommandType.Text;
                    command.CommandText = Sql;

                    // The id is bound as text and compared with the numeric pessoa_id column,
                    // which leaves the conversion to SQL Server.
                    command.Parameters.Add("@vendedorId", System.Data.SqlDbType.NVarChar).Value = vendedorId;

                    using (SqlDataReader reader = command.ExecuteReader())
                    {
                        if (reader.HasRows)
                        {
                            retorno = new Pessoa();

                            reader.Read();

                            retorno.nome_pessoa = reader.GetString(0);

                            PessoaVenda pv = new PessoaVenda();
                            pv.comissao_venda = reader.IsDBNull(1) ? 0 : reader.GetDecimal(1);
                            retorno.VendaPessoa = pv;
                        }
                    }
                }
            }
            catch (Exception e)
            {
                throw e;
            }
            return retorno;
        }

        /// <summary>
        /// Checks seller credentials. A non-null result means this id is a seller ('S') whose
        /// senha_palm equals senha exactly. Null means no match, whether the id, the password or
        /// the seller flag was wrong. The result carries only pessoa_id.
        /// </summary>
        public Pessoa LocalizarVendedorSenha(int PessoaId, String senha)
        {
            Pessoa retorno = null;

            String Sql = @" select p.pessoa_id from pessoa p(nolock)
   inner join pessoa_venda pv(nolock) on p.pessoa_id = pv.pessoa_id
   where p.pessoa_id = @Pessoaid and pv.senha_palm = @senha " +
                              " and  P.tipo_vendedor = 'S' ";

            try
            {

                using (SqlCommand command = _connection.CreateCommand())
                {
                    command.CommandType = System.Data.CommandType.Text;
                    command.CommandText = Sql;

                    command.Parameters.Add("@senha", System.Data.SqlDbType.NVarChar).Value = senha;
                    command.Parameters.Add("@Pessoaid", System.Data.SqlDbType.Int).Value = PessoaId;

                    using (SqlDataReader reader = command.ExecuteReader())
                    {
                        if (reader.HasRows)
                        {
                            retorno = new Pessoa();

                            reader.Read();

                            retorno.pessoa_id = reader.GetInt32(0);
                            
                        }
                    }
                }
            }
            catch (Exception e)
            {
                throw e;
            }
            return retorno;
        }
        /// <summary>
        /// Works like the single-argument overload, but the caller supplies the column to match and
        /// an extra condition as SQL text. Campo must name a column reachable through the joined
        /// aliases, such as PD.cpfcnpj. TipoPessoa must be a complete condition, such as
        /// P.tipo_cliente = 'S', because it follows AND directly. Only Valor is a parameter.
        /// Returns the id, the name and the city's state.
        /// </summary>
        public Pessoa LocalizarPessoa(String Campo, String TipoPessoa, String Valor)
        {
            Pessoa retorno = null;

            String Sql = "   SELECT P.pessoa_id , P.nome_pessoa , C.estado ,  E.estado_id , PD.cpfcnpj , PD.ie " +
                           " FROM pessoa P (NOLOCK)" +
                           "    INNER JOIN pessoa_endereco PE  (NOLOCk) ON (PE.pessoa_id = P.pessoa_id) " +
                           "    INNER JOIN cidade C (NOLOCk) ON (C.cod_cidade = PE.codibge) " +
                           "     INNER JOIN estado E (NOLOCk) ON (E.sigla_estado = C.estado)" +
                           "    INNER JOIN pessoa_documento PD (NOLOCk) ON (PD.pessoa_id = PE.pessoa_id)" +
                           "    WHERE " + Campo + "=@Campo " +
                           "      AND " + TipoPessoa;

            try
            {

                using (SqlCommand command = _connection.CreateCommand())
                {
                    command.CommandType = System.Data.CommandType.Text;
                    command.CommandText = Sql;
                    command.Parameters.Add("@Campo", System.Data.SqlDbType.NVarChar).Value = Valor;

                    using (SqlDataReader reader = command.ExecuteReader())
                    {
                        if (reader.HasRows)
                        {
                            retorno = new Pessoa();

                            reader.Read();

                            retorno.pessoa_id = reader.GetInt32(0);
                            // nome_pessoa and estado are read without null checks, so a NULL in
                            // either makes the read throw.
                            retorno.nome_pessoa = reader.GetString(1);       
                            retorno.Estado = reader.GetString(2);

                        }
                    }
                }
            }
            catch (Exception e)
            {
                throw e;
            }
            return retorno;
        }

        /// <summary>
        /// Existence check by id that returns a Pessoa holding only pessoa_id, or null. The id is
        /// formatted into the text rather than bound; since it is an int, the text is always a
        /// plain number. This is the only command here whose timeout comes from
        /// ConfiguracaoSistema.timeout_consulta; the rest keep the SqlCommand default.
        /// </summary>
        public Pessoa LocalizarRegistroLocalDB(int idPessoa)
        {
            Pessoa retorno = null;
            try
            {
                String Sql = String.Format("SELECT pessoa_id FROM pessoa (NOLOCK) where pessoa_id = {0}", idPessoa);


                using (SqlCommand command = _connection.CreateCommand())
                {
                    command.CommandType = System.Data.CommandType.Text;
                    command.CommandTimeout = ConfiguracaoSistema.timeout_consulta;
                    command.CommandText = Sql;
                                        

                    using (SqlDataReader reader = command.ExecuteReader())
                    {
                        if (reader.HasRows)
                        {
                            retorno = new Pessoa();

                            reader.Read();

                            retorno.pessoa_id = reader.GetInt32(0);                          
                        }
                    }
                }

            }
            catch (Exception e)
            {
                throw e;
            }
            return retorno;
        }
        /// <summary>
        /// Iterator over the caller's SQL that yields one Pessoa per row, holding only the
        /// pessoa_id from column 0, which must be a non-null int. Nothing runs until enumeration
        /// starts, and errors surface during enumeration. The reader stays open until the loop ends
        /// or the enumerator is disposed; until then, without MARS, no other command can run on
        /// this connection.
        /// </summary>
        public IEnumerable<Pessoa> TodosRegistros_LocalDB(String _sql)
        {
            String Sql = _sql;

            using (SqlCommand command = _connection.CreateCommand())
            {
                command.CommandType = System.Data.CommandType.Text;
                command.CommandText = Sql;

                using (SqlDataReader reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        yield return new Pessoa()
                        {
                            pessoa_id = reader.GetInt32(0), // Id

                        };
                    }
                }
            }

        }

        /// <summary>
        /// Loads every person that matches an optional filter into an ArrayList of fully mapped
        /// Pessoa objects. cWHERE is appended right after the joins, so it must supply its own
        /// WHERE keyword; an empty string returns everyone. ListaLogin adds an inner join to login,
        /// which keeps only people with a login row and repeats a person once per matching login
        /// row. Errors are logged and rethrown.
        /// </summary>
        public ArrayList TodosRegistros(String cWHERE,Boolean ListaLogin)
        {

            ArrayList retorno = new ArrayList();
            Pessoa pessoa = null;
            String cSqlLogin = "";
            if (ListaLogin == true) {
                cSqlLogin = " INNER JOIN login b (nolock) ON P.pessoa_id = b.pessoa_id ";
            }

            try
            {
                using (SqlCommand command = _connection.CreateCommand())
                {
                    command.CommandType = System.Data.CommandType.Text;
                    if (cWHERE == "")
                    {
                        command.CommandText = sSqlPadraoPessoa + cSqlLogin;
                    }
                    else
                    {
                        command.CommandText = sSqlPadraoPessoa + cSqlLogin + cWHERE;
                    }

                    using (SqlDataReader reader = command.ExecuteReader())
                    {

                        while (reader.Read())
                        {
                            if (reader.HasRows)
                            {

                                pessoa = new Pessoa();


                                // Same column mapping as LocalizarRegistro, repeated for each row.
                                // Any change to sSqlPadraoPessoa has to be made in all four full
                                // copies.
                                pessoa.pessoa_id = reader.GetInt32(0);
                                pessoa.nome_pessoa = reader.IsDBNull(1) ? "" : reader.GetString(1);
                                pessoa.razao_social = reader.IsDBNull(2) ? "" : reader.GetString(2);
                                pessoa.empresa_id = reader.IsDBNull(3) ? 0 : reader.GetInt32(3);
                                pessoa.tipo_cliente = reader.IsDBNull(4) ? "N" : reader.GetString(4);
                                pessoa.tipo_funcionario = reader.IsDBNull(5) ? "N" : reader.GetString(5);
                                pessoa.tipo_fornecedor = reader.IsDBNull(6) ? "N" : reader.GetString(6);
                                pessoa.tipo_fabricante = reader.IsDBNull(7) ? "N" : reader.GetString(7);
                                pessoa.data_cadastro = reader.IsDBNull(8) ? (DateTime?)null : reader.GetDateTime(8);
                                pessoa.data_ultima_alteracao = reader.IsDBNull(9) ? (DateTime?)null : reader.GetDateTime(9);
                                pessoa.usuario_cadastro_id = reader.IsDBNull(10) ? 0 : reader.GetInt32(10);
                                pessoa.usuario_alteracao_id = reader.IsDBNull(11) ? 0 : reader.GetInt32(11);

                                PessoaEndereco pessoaEndereco = new PessoaEndereco();

                                pessoaEndereco.logradouro = reader.GetString(12);
                                pessoaEndereco.numero = reader.GetString(13);
                                pessoaEndereco.complemento = reader.IsDBNull(14) ? "" : reader.GetString(14);
                                pessoaEndereco.referencia = reader.IsDBNull(15) ? "" : reader.GetString(15);
                                pessoaEndereco.bairro = reader.GetString(16);
                                pessoaEndereco.cep = reader.GetString(17);
                                pessoaEndereco.Cidade = reader.GetString(18);
                                pessoaEndereco.codibge = reader.GetString(67);
                                pessoaEndereco.Estado = reader.GetString(70);
                                pessoa.EnderecoPessoa = pessoaEndereco;

                                PessoaDocumento pessoaDocumento = new PessoaDocumento();

                                pessoaDocumento.ie = reader.IsDBNull(19) ? "" : reader.GetString(19);
                                pessoaDocumento.im = reader.IsDBNull(20) ? "" : reader.GetString(20);
                                pessoaDocumento.rg = reader.IsDBNull(21) ? "" : reader.GetString(21);
                                pessoaDocumento.orgao_emissor_rg = reader.IsDBNull(22) ? "" : reader.GetString(22);
                                pessoaDocumento.data_emissao_rg = reader.IsDBNull(23) ? (DateTime?)null : reader.GetDateTime(23);
                                pessoaDocumento.pis = reader.IsDBNull(24) ? "" : reader.GetString(24);
                                pessoaDocumento.cnh = reader.IsDBNull(25) ? "" : reader.GetString(25);
                                pessoaDocumento.ctps = reader.IsDBNull(26) ? "" : reader.GetString(26);
                                pessoaDocumento.titulo_eleitor = reader.IsDBNull(27) ? "" : reader.GetString(27);
                                pessoaDocumento.titulo_zona = reader.IsDBNull(28) ? "" : reader.GetString(28);
                                pessoaDocumento.titulo_secao = reader.IsDBNull(29) ? "" : reader.GetString(29);
                                pessoaDocumento.cpfCnpj = reader.IsDBNull(30) ? "" : reader.GetString(30);
                                pessoa.DocumentoPessoa = pessoaDocumento;

                                PessoaContato pessoaContato = new PessoaContato();

                                pessoaContato.nome_contato = reader.IsDBNull(31) ? "" : reader.GetString(31);
                                pessoaContato.telefone_celular = reader.IsDBNull(32) ? "" : reader.GetString(32);
                                pessoaContato.telefone_residencial = reader.IsDBNull(33) ? "" : reader.GetString(33);
                                pessoaContato.telefone_comercial = reader.IsDBNull(34) ? "" : reader.GetString(34);
                                pessoaContato.facebook = reader.IsDBNull(35) ? "" : reader.GetString(35);
                                pessoaContato.whatsapp = reader.IsDBNull(36) ? "" : reader.GetString(36);
                                pessoaContato.email = reader.IsDBNull(37) ? "" : reader.GetString(37);
                                pessoaContato.site = reader.IsDBNull(38) ? "" : reader.GetString(38);
                                pessoaContato.linkedin = reader.IsDBNull(39) ? "" : reader.GetString(39);
                                pessoaContato.skype = reader.IsDBNull(40) ? "" : reader.GetString(40);
                                pessoa.ContatoPessoa = pessoaContato;

                                PessoaInformacao pessoaInformacao = new PessoaInformacao();

                                pessoaInformacao.observacao = reader.IsDBNull(41) ? "" : reader.GetString(41);
                                pessoaInformacao.data_ultimavenda = reader.IsDBNull(42) ? (DateTime?)null : reader.GetDateTime(42);
                                pessoaInformacao.data_ultimacompra = reader.IsDBNull(43) ? (DateTime?)null : reader.GetDateTime(43);
                                pessoaInformacao.data_nascimento = reader.IsDBNull(44) ? (DateTime?)null : reader.GetDateTime(44);
                                pessoaInformacao.nome_pai = reader.IsDBNull(45) ? "" : reader.GetString(45);
                                pessoaInformacao.nome_mae = reader.IsDBNull(46) ? "" : reader.GetString(46);
                                pessoaInformacao.local_trabalho = reader.IsDBNull(47) ? "" : reader.GetString(47);
                                pessoaInformacao.renda_mensal = reader.IsDBNull(48) ? 0 : reader.GetDecimal(48);
                                pessoaInformacao.cargo_id = reader.IsDBNull(49) ? 0 : reader.GetInt32(49);
                                pessoaInformacao.data_admissao = reader.IsDBNull(50) ? (DateTime?)null : reader.GetDateTime(50);
                                pessoaInformacao.data_demissao = reader.IsDBNull(51) ? (DateTime?)null : reader.GetDateTime(51);
                                pessoaInformacao.tipo_sanguineo = reader.IsDBNull(52) ? "" : reader.GetString(52);
                                pessoaInformacao.naturalidade = reader.IsDBNull(53) ? "" : reader.GetString(53);
                                pessoaInformacao.escolaridade = reader.IsDBNull(54) ? "" : reader.GetString(54);
                                pessoaInformacao.nome_conjuge = reader.IsDBNull(55) ? "" : reader.GetString(55);
                                pessoaInformacao.quantidade_filhos = reader.IsDBNull(56) ? 0 : reader.GetInt32(56);
                                pessoaInformacao.foto = reader.IsDBNull(68) ? null : (Byte[])reader[68];
                                pessoaInformacao.foto_caminho = reader.IsDBNull(69) ? null : reader.GetString(69);
                                pessoa.InformacaoPessoa = pessoaInformacao;

                                PessoaVenda pessoaVenda = new PessoaVenda();

                                pessoaVenda.rota_id = reader.IsDBNull(57) ? 0 : reader.GetInt32(57);
                                pessoaVenda.vendedor_id = reader.IsDBNull(58) ? 0 : reader.GetInt32(58);
                                pessoaVenda.planoconta_id = reader.IsDBNull(59) ? 0 : reader.GetInt32(59);
                                pessoaVenda.tipo_venda_id = reader.IsDBNull(60) ? 0 : reader.GetInt32(60);
                                pessoaVenda.departamento_id = reader.IsDBNull(61) ? 0 : reader.GetInt32(61);
                                pessoaVenda.descontomaximo = reader.IsDBNull(62) ? 0 : reader.GetDecimal(62);
                                pessoaVenda.limitecredito = reader.IsDBNull(63) ? 0 : reader.GetDecimal(63);
                                pessoaVenda.saldo_credor = reader.IsDBNull(64) ? 0 : reader.GetDecimal(64);
                                pessoaVenda.saldo_devedor = reader.IsDBNull(65) ? 0 : reader.GetDecimal(65);
                                pessoaVenda.vendedor = reader.IsDBNull(66) ? "" : reader.GetString(66);

                                pessoa.tipo_transportador = reader.IsDBNull(71) ? "N" : reader.GetString(71);
                                pessoa.tipo_emitente = reader.IsDBNull(72) ? "N" : reader.GetString(72);
                                pessoaVenda.bloqueio = reader.IsDBNull(73) ? "N" : reader.GetString(73);
                                pessoaVenda.motivo_bloqueio = reader.IsDBNull(74) ? "" : reader.GetString(74);
                                pessoaVenda.tipo_bloqueio = reader.IsDBNull(75) ? "0" : reader.GetString(75);
                                pessoa.ramo_atividade_id = reader.IsDBNull(76) ? 0 : reader.GetInt32(76);
                                pessoa.inativo = reader.IsDBNull(77) ? "" : reader.GetString(77);

                                pessoa.tipo_vendedor = reader.IsDBNull(78) ? "" : reader.GetString(78);
                                pessoa.tipo_tecnico = reader.IsDBNull(79) ? "" : reader.GetString(79);

                                pessoa.codigo_migracao = reader.IsDBNull(80) ? "" : reader.GetString(80);
                                pessoa.tipo_entregador = reader.IsDBNull(81) ? "N" : reader.GetString(81);
                                pessoaVenda.comissao_venda = reader.IsDBNull(82) ? 0 : reader.GetDecimal(82);
                                pessoaVenda.forma_pagamento_id = reader.IsDBNull(83) ? 0 : reader.GetInt32(83);
                                pessoaVenda.login_palm = reader.IsDBNull(84) ? "" : reader.GetString(84);
                                pessoaVenda.senha_palm = reader.IsDBNull(85) ? "" : reader.GetString(85);
                                pessoaVenda.condicao_pagamento_id = reader.IsDBNull(86) ? 0 : reader.GetInt32(86);
                                pessoa.VendaPessoa = pessoaVenda;
                                pessoa.convenio_id = reader.IsDBNull(87) ? 0 : reader.GetInt32(87);
                                pessoaVenda.senha_farmacia_popular = reader.IsDBNull(88) ? "" : reader.GetString(88);
                                pessoaEndereco.codigo_pais = reader.GetInt32(89);
                                pessoaEndereco.nome_pais = reader.GetString(90);
                                pessoaVenda.permitir_venda_limite_ultrapassado = reader.IsDBNull(91) ? "" : reader.GetString(91);
                                pessoaVenda.dia_pagamento = reader.IsDBNull(92) ? 0 : reader.GetInt32(92);

                                // Each row gets a new Pessoa and new sub-objects, so list entries
                                // share nothing.
                                retorno.Add(pessoa);
                            }
                        }

                    }
                }
                return retorno;
            }
            catch (Exception e)
            {
                MsgErroException
                     .GeraMsgException("Metodo : PessoaDAO.TodosRegistros" + "\n Erro :" + e.Message);
                throw e;
            }
        }

        /// <summary>
        /// Returns how much credit a person has in use: the sum of open receivables, meaning
        /// situacao 'A', tipo 'CR' and no payment date. todas_empresas "S" sums across all
        /// companies; any other value limits the sum to IdEmpresa. ISNULL makes the result 0 when
        /// nothing is open. Example: two open entries of 150.00 and 49.90 give 199.90.
        /// </summary>
        public decimal LimiteUsado(int IdPessoa, int IdEmpresa, String todas_empresas)
        {
            string strSql = "";
            if (todas_empresas == "S")
            {
               strSql =  " SELECT Isnull(SUM(valor),0) AS valor " + 
                         " FROM conta_pagar_receber " + 
                          "  WHERE SITUACAO = 'A' AND  tipo = 'CR' AND data_pagamento  IS NULL " + 
                           "   AND pessoa_id = @pessoa_id ";
            }
            else 
            {
                strSql =  " SELECT Isnull(SUM(valor),0) AS valor " + 
                         " FROM conta_pagar_receber " + 
                          "  WHERE SITUACAO = 'A' AND  tipo = 'CR' AND data_pagamento  IS NULL " + 
                           "   AND pessoa_id = @pessoa_id and empresa_id = @empresa_id ";
            }

            decimal retorno = 0;

            try
            {
                using (SqlCommand command = _connection.CreateCommand())
                {
                    command.CommandType = System.Data.CommandType.Text;
                    command.CommandText = strSql;

                    command.Parameters.Add("@pessoa_id", System.Data.SqlDbType.Int).Value = IdPessoa;
                    // @empresa_id is added only in the branch whose SQL text references it, which
                    // keeps the text and the parameters in step.
                    if (todas_empresas != "S")
                    {
                        command.Parameters.Add("@empresa_id", System.Data.SqlDbType.Int).Value = IdEmpresa;
                    }

                    using (SqlDataReader reader = command.ExecuteReader())
                    {
                        if (reader.HasRows)
                        {
                            reader.Read();

                            retorno = Convert.ToDecimal(reader["valor"].ToString());

                        }
                    }
                }

            }
            catch (Exception e)
            {
                throw e;
            }
            return retorno;
        }

        /// <summary>
        /// Streams report rows from caller SQL whose first six columns are an int id and five
        /// strings, in order: name, address, neighbourhood, city and phone. NULLs become 0 or "".
        /// Like every iterator here, it runs only when enumerated and holds the reader open until
        /// enumeration ends.
        /// </summary>
        public IEnumerable<PessoaRelatorio> RelatorioPessoa(String Sql)
        {


            using (SqlCommand command = _connection.CreateCommand())
            {
                command.CommandType = System.Data.CommandType.Text;
                command.CommandText = Sql;

                using (SqlDataReader reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        yield return new PessoaRelatorio()
                        {
                            pessoa_id = reader.IsDBNull(0) ? 0 : reader.GetInt32(0), // Id
                            nome_pessoa = reader.IsDBNull(1) ? "" : reader.GetString(1), // Nome
                            endereco = reader.IsDBNull(2) ? "" : reader.GetString(2), // Endereco
                            bairro = reader.IsDBNull(3) ? "" : reader.GetString(3), // Bairro
                            cidade = reader.IsDBNull(4) ? "" : reader.GetString(4), // Cidade
                            telefone = reader.IsDBNull(5) ? "" : reader.GetString(5), // Telefone


                        };
                    }
                }
            }
        }

        /// <summary>
        /// Same streaming pattern for staff reports. Expects, at positions 0 to 7: id, name,
        /// admission date, dismissal date (NULL dates become null), then phone, CPF, RG and job
        /// title as strings.
        /// </summary>
        public IEnumerable<PessoaRelatorio> RelatorioFuncionario(String Sql)
        {


            using (SqlCommand command = _connection.CreateCommand())
            {
                command.CommandType = System.Data.CommandType.Text;
                command.CommandText = Sql;

                using (SqlDataReader reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        yield return new PessoaRelatorio()
                        {
                            pessoa_id = reader.IsDBNull(0) ? 0 : reader.GetInt32(0), // Id
                            nome_pessoa = reader.IsDBNull(1) ? "" : reader.GetString(1), // Nome
                            data_admissao = reader.IsDBNull(2) ? (DateTime?)null : reader.GetDateTime(2),
                            data_demissao = reader.IsDBNull(3) ? (DateTime?)null : reader.GetDateTime(3),
                            telefone = reader.IsDBNull(4) ? "" : reader.GetString(4), // Telefone
                            cpf = reader.IsDBNull(5) ? "" : reader.GetString(5), // CPF
                            rg = reader.IsDBNull(6) ? "" : reader.GetString(6), // RG
                            cargo = reader.IsDBNull(7) ? "" : reader.GetString(7), // CARGO

                        };
                    }
                }
            }
        }        
        /// <summary>
        /// Expects id, name and a decimal balance at positions 0 to 2. A NULL balance reads as 0,
        /// so a missing balance and a zero one look the same.
        /// </summary>
        public IEnumerable<PessoaRelatorio> RelatorioCartaoFidelidade_ValeCredito(String Sql)
        {


            using (SqlCommand command = _connection.CreateCommand())
            {
                command.CommandType = System.Data.CommandType.Text;
                command.CommandText = Sql;

                using (SqlDataReader reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        yield return new PessoaRelatorio()
                        {
                            pessoa_id = reader.IsDBNull(0) ? 0 : reader.GetInt32(0), // Id
                            nome_pessoa = reader.IsDBNull(1) ? "" : reader.GetString(1), // Nome
                            saldo = reader.IsDBNull(2) ? 0 : reader.GetDecimal(2), // Saldo
                        };
                    }
                }
            }
        }
        /// <summary>
        /// Streams seller rows for a mobile load: int code, name and password at positions 0 to 2,
        /// with NULLs becoming 0 or "".
        /// </summary>
        public IEnumerable<CargaMobileVendedor> CargaMobileVendedor(String Sql)
        {

            using (SqlCommand command = _connection.CreateCommand())
            {
                command.CommandType = System.Data.CommandType.Text;
                command.CommandText = Sql;

                using (SqlDataReader reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        yield return new CargaMobileVendedor()
                        {
                            codvendedor = reader.IsDBNull(0) ? 0 : reader.GetInt32(0), // Id
                            nome = reader.IsDBNull(1) ? "" : reader.GetString(1), // Nome
                            senha = reader.IsDBNull(2) ? "" : reader.GetString(2),
                        };
                    }
                }
            }
        }

        /// <summary>
        /// Streams client rows for a mobile load from caller SQL with 19 columns in fixed order,
        /// from the code at 0 to the number at 18. Positions 0, 10 and 13 must be ints, 11 a
        /// decimal, and the rest strings, including codcidade. A NULL payment condition becomes 1,
        /// not 0.
        /// </summary>
        public IEnumerable<CargaMobileCliente> CargaMobileClientes(String Sql)
        {

            using (SqlCommand command = _connection.CreateCommand())
            {
                command.CommandType = System.Data.CommandType.Text;
                command.CommandText = Sql;

                using (SqlDataReader reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        yield return new CargaMobileCliente()
                        {
                            codcliente = reader.IsDBNull(0) ? 0 : reader.GetInt32(0), // Id
                            nome = reader.IsDBNull(1) ? "" : reader.GetString(1), // Nome
                            endereco = reader.IsDBNull(2) ? "" : reader.GetString(2),
                            bairro = reader.IsDBNull(3) ? "" : reader.GetString(3),
                            cidade = reader.IsDBNull(4) ? "" : reader.GetString(4),
                            uf = reader.IsDBNull(5) ? "" : reader.GetString(5),
                            telefone = reader.IsDBNull(6) ? "" : reader.GetString(6),
                            cpf_cgc = reader.IsDBNull(7) ? "" : reader.GetString(7),
                            rg_inscricao = reader.IsDBNull(8) ? "" : reader.GetString(8),
                            tipo_preco = reader.IsDBNull(9) ? "" : reader.GetString(9),
                            codcondpagto = reader.IsDBNull(10) ? 1 : reader.GetInt32(10),
                            limitecredito = reader.IsDBNull(11) ? 0 : reader.GetDecimal(11),
                            bloqueado = reader.IsDBNull(12) ? "" : reader.GetString(12),
                            codvendedor = reader.IsDBNull(13) ? 0 : reader.GetInt32(13),
                            contato = reader.IsDBNull(14) ? "" : reader.GetString(14),
                            email = reader.IsDBNull(15) ? "" : reader.GetString(15),
                            codcidade = reader.IsDBNull(16) ? "" : reader.GetString(16),
                            cep = reader.IsDBNull(17) ? "" : reader.GetString(17),
                            numero = reader.IsDBNull(18) ? "" : reader.GetString(18),

                        };
                    }
                }
            }
        }

        /// <summary>
        /// Streams PessoaSemCompra objects, assignable to Pessoa, from caller SQL with an int id, a
        /// name and an int count at positions 0 to 2. None of the three is null-checked, so the
        /// query must not return NULL in those columns.
        /// </summary>
        public IEnumerable<Pessoa> RelatorioPessoasSemCompra(String cSQL)
        {


            String Sql = cSQL;

            using (SqlCommand command = _connection.CreateCommand())
            {
                command.CommandType = System.Data.CommandType.Text;
                command.CommandText = Sql;

                using (SqlDataReader reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        yield return new PessoaSemCompra()
                        {
                            pessoa_id = reader.GetInt32(0), // Id
                            nome_pessoa = reader.GetString(1), // Nome
                            quantidade = reader.GetInt32(2), // QTD
                        };
                    }
                }
            }
        }

        /// <summary>
        /// Streams every pessoa_id in the table with no filter or ordering; each Pessoa carries
        /// only its id. It does not join detail rows, so it also lists people that the joined
        /// lookups cannot find.
        /// </summary>
        public IEnumerable<Pessoa> PessoasCadastradas()
        {


            String Sql = " SELECT P.pessoa_id " +
                        "   FROM pessoa P (NOLOCK) ";
            using (SqlCommand command = _connection.CreateCommand())
            {
                command.CommandType = System.Data.CommandType.Text;
                command.CommandText = Sql;

                using (SqlDataReader reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        yield return new Pessoa()
                        {
                            pessoa_id = reader.GetInt32(0), // Id
                        };
                    }
                }
            }
        }

        /// <summary>
        /// Existence test for the contact row. Returns a PessoaContato holding only pessoa_id, or
        /// null when the person has none. Together with InserirPessoaContato, a caller can add a
        /// missing row that the joined lookups need.
        /// </summary>
        public PessoaContato LocalizarPessoaContato(int IdPessoa)
        {
            PessoaContato retorno = null;

            String Sql = "SELECT pessoa_id FROM pessoa_contato WHERE pessoa_id = @pessoa_id ";

            try
            {

                using (SqlCommand command = _connection.CreateCommand())
                {
                    command.CommandType = System.Data.CommandType.Text;
                    command.CommandText = Sql;


                    command.Parameters.Add("@pessoa_id", System.Data.SqlDbType.Int).Value = IdPessoa;

                    using (SqlDataReader reader = command.ExecuteReader())
                    {
                        if (reader.HasRows)
                        {
                            retorno = new PessoaContato();
                            reader.Read();
                            retorno.pessoa_id = reader.GetInt32(0);
                        }
                    }
                }

            }
            catch (Exception e)
            {
                throw e;
            }
            return retorno;
        }
        /// <summary>
        /// Existence test for the information row. Returns an object holding only pessoa_id, or
        /// null; InserirPessoaInformacao creates a blank row for the null case.
        /// </summary>
        public PessoaInformacao LocalizarPessoaInformacao(int IdPessoa)
        {
            PessoaInformacao retorno = null;

            String Sql = "SELECT pessoa_id FROM pessoa_informacao WHERE pessoa_id = @pessoa_id ";

            try
            {

                using (SqlCommand command = _connection.CreateCommand())
                {
                    command.CommandType = System.Data.CommandType.Text;
                    command.CommandText = Sql;


                    command.Parameters.Add("@pessoa_id", System.Data.SqlDbType.Int).Value = IdPessoa;

                    using (SqlDataReader reader = command.ExecuteReader())
                    {
                        if (reader.HasRows)
                        {
                            retorno = new PessoaInformacao();
                            reader.Read();
                            retorno.pessoa_id = reader.GetInt32(0);
                        }
                    }
                }

            }
            catch (Exception e)
            {
                throw e;
            }
            return retorno;
        }
        /// <summary>
        /// Existence test for the document row, returning only pessoa_id or null. A missing
        /// document row hides the person from every query built on sSqlPadraoPessoa.
        /// </summary>
        public PessoaDocumento LocalizarPessoaDocumento(int IdPessoa)
        {
            PessoaDocumento retorno = null;

            String Sql = "SELECT pessoa_id FROM pessoa_documento WHERE pessoa_id = @pessoa_id ";

            try
            {

                using (SqlCommand command = _connection.CreateCommand())
                {
                    command.CommandType = System.Data.CommandType.Text;
                    command.CommandText = Sql;


                    command.Parameters.Add("@pessoa_id", System.Data.SqlDbType.Int).Value = IdPessoa;

                    using (SqlDataReader reader = command.ExecuteReader())
                    {
                        if (reader.HasRows)
                        {
                            retorno = new PessoaDocumento();
                            reader.Read();
                            retorno.pessoa_id = reader.GetInt32(0);
                        }
                    }
                }

            }
            catch (Exception e)
            {
                throw e;
            }
            return retorno;
        }
        /// <summary>
        /// Empties the pessoa table of every id above 0, but only in connection mode "2"; other
        /// modes return false without touching anything. Any SQL error is swallowed and reported as
        /// false. The detail tables are not part of the statement.
        /// </summary>
        public Boolean limpa_localDb()
        {
            if (DB.ConexaoSql.SetarConexao != "2")
            {
                return false;
            }
            // The WHERE leaves rows with ids of 0 or below in place.
            String Sql = "DELETE FROM PESSOA WHERE PESSOA_ID > 0";
            try
            {
                using (SqlCommand command = _connection.CreateCommand())
                {
                    command.CommandType = System.Data.CommandType.Text;
                    command.CommandText = Sql;
                    
                    command.ExecuteNonQuery();
                }
            }
            catch (Exception)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Existence test for the address row, returning only pessoa_id or null. Without this row,
        /// the address, city and country joins of the full lookups cannot match.
        /// </summary>
        public PessoaEndereco LocalizarPessoaEndereco(int IdPessoa)
        {
            PessoaEndereco retorno = null;

            String Sql = "SELECT pessoa_id FROM pessoa_endereco WHERE pessoa_id = @pessoa_id ";

            try
            {

                using (SqlCommand command = _connection.CreateCommand())
                {
                    command.CommandType = System.Data.CommandType.Text;
                    command.CommandText = Sql;


                    command.Parameters.Add("@pessoa_id", System.Data.SqlDbType.Int).Value = IdPessoa;

                    using (SqlDataReader reader = command.ExecuteReader())
                    {
                        if (reader.HasRows)
                        {
                            retorno = new PessoaEndereco();
                            reader.Read();
                            retorno.pessoa_id = reader.GetInt32(0);
                        }
                    }
                }

            }
            catch (Exception e)
            {
                throw e;
            }
            return retorno;
        }
        /// <summary>
        /// Existence test for the sales row, returning only pessoa_id or null. InserirPessoaVenda
        /// supplies the default row when the result is null.
        /// </summary>
        public PessoaVenda LocalizarPessoaVenda(int IdPessoa)
        {
            PessoaVenda retorno = null;

            String Sql = "SELECT pessoa_id FROM pessoa_venda WHERE pessoa_id = @pessoa_id ";

            try
            {

                using (SqlCommand command = _connection.CreateCommand())
                {
                    command.CommandType = System.Data.CommandType.Text;
                    command.CommandText = Sql;


                    command.Parameters.Add("@pessoa_id", System.Data.SqlDbType.Int).Value = IdPessoa;

                    using (SqlDataReader reader = command.ExecuteReader())
                    {
                        if (reader.HasRows)
                        {
                            retorno = new PessoaVenda();
                            reader.Read();
                            retorno.pessoa_id = reader.GetInt32(0);
                        }
                    }
                }

            }
            catch (Exception e)
            {
                throw e;
            }
            return retorno;
        }

        /// <summary>
        /// Creates a blank information row for an existing person, with empty strings, zeros, and
        /// NULL for the photo and every date. Once written, it lets the inner-joined lookups see
        /// that person. It is enlisted in Tran when one is given, and it logs and rethrows on
        /// failure.
        /// </summary>
        public void InserirPessoaInformacao(int IdPessoa, SqlTransaction Tran)
        {
            try
            {
                using (SqlCommand command = _connection.CreateCommand())
                {
                    command.CommandType = System.Data.CommandType.Text;
                    command.CommandText = "INSERT INTO pessoa_informacao(pessoa_id, observacao, foto, " +
                            "                 data_ultimavenda, "
                        + "               data_ultimacompra, data_nascimento, nome_pai, nome_mae, local_trabalho," +
                            "                renda_mensal, cargo_id, data_admissao, data_demissao, tipo_sanguineo, " +
                            "              naturalidade, escolaridade, nome_conjuge, quantidade_filhos , foto_caminho)" +
                                  "   VALUES(@pessoa_id, @observacao, @foto,   @data_ultimavenda, " +
                            "                 @data_ultimacompra, @data_nascimento, @nome_pai, @nome_mae, @local_trabalho, " +
                             "                @renda_mensal, @cargo_id, @data_admissao, @data_demissao, @tipo_sanguineo," +
                              "               @naturalidade, @escolaridade, @nome_conjuge, @quantidade_filhos,@foto_caminho)";

                    
                    command.Parameters.Add("@pessoa_id", System.Data.SqlDbType.Int).Value = IdPessoa;
                    command.Parameters.Add("@observacao", System.Data.SqlDbType.NVarChar).Value = "";
                    command.Parameters.Add("@foto", System.Data.SqlDbType.Image).Value = System.DBNull.Value;
                    command.Parameters.Add("@foto_caminho", System.Data.SqlDbType.NVarChar).Value = System.DBNull.Value;
                    command.Parameters.Add("@data_ultimavenda", System.Data.SqlDbType.DateTime).Value = System.DBNull.Value;
                    command.Parameters.Add("@data_ultimacompra", System.Data.SqlDbType.DateTime).Value = System.DBNull.Value;
                    command.Parameters.Add("@data_nascimento", System.Data.SqlDbType.DateTime).Value = System.DBNull.Value;
                    command.Parameters.Add("@data_demissao", System.Data.SqlDbType.DateTime).Value =  System.DBNull.Value;
                    command.Parameters.Add("@data_admissao", System.Data.SqlDbType.DateTime).Value =  System.DBNull.Value;
                    command.Parameters.Add("@nome_pai", System.Data.SqlDbType.NVarChar).Value = "";
                    command.Parameters.Add("@nome_mae", System.Data.SqlDbType.NVarChar).Value = "";
                    command.Parameters.Add("@local_trabalho", System.Data.SqlDbType.NVarChar).Value = "";
                    // These zero and empty defaults match what the readers produce for NULL, so a
                    // blank row reads the same as one full of NULLs.
                    command.Parameters.Add("@renda_mensal", System.Data.SqlDbType.Decimal).Value = 0;
                    command.Parameters.Add("@cargo_id", System.Data.SqlDbType.Int).Value = 0;
                    command.Parameters.Add("@tipo_sanguineo", System.Data.SqlDbType.NVarChar).Value = "";
                    command.Parameters.Add("@naturalidade", System.Data.SqlDbType.NVarChar).Value = "";
                    command.Parameters.Add("@escolaridade", System.Data.SqlDbType.NVarChar).Value = "";
                    command.Parameters.Add("@nome_conjuge", System.Data.SqlDbType.NVarChar).Value = "";
                    command.Parameters.Add("@quantidade_filhos", System.Data.SqlDbType.Int).Value = 0;

                    if (Tran != null)
                    {
                        command.Transaction = Tran;
                    }

                    command.ExecuteNonQuery();
                }
            }
            catch (Exception e)
            {
                MsgErroException.GeraMsgException((IdPessoa).ToString() +
         " -  Metodo : InserirPessoaContato.InsereRegistro" + "\nErro :" + e.Message);
                throw e;

            }
        }
        
         /// <summary>
         /// Creates a default sales row with zeros and empty strings, except tipo_venda_id and
         /// departamento_id, which are 1. dia_pagamento and permitir_venda_limite_ultrapassado are
         /// not in the column list, so they take whatever the table supplies. It is enlisted in
         /// Tran when one is given.
         /// </summary>
         public void InserirPessoaVenda(int IdPessoa, SqlTransaction Tran)
         {
             try
             {
                 // PESSOA VENDA
                 using (SqlCommand command = _connection.CreateCommand())
                 {
                     command.CommandType = System.Data.CommandType.Text;


                     command.CommandText = "INSERT INTO pessoa_venda(pessoa_id,rota_id, vendedor_id, planoconta_id," +
                             "                                        tipo_venda_id, departamento_id, descontomaximo, limitecredito," +
                                " saldo_credor, saldo_devedor , vendedor , bloqueio , motivo_bloqueio ," +
                              " tipo_bloqueio , comissao_venda,forma_pagamento_id , login_palm ," +
                              "    senha_palm,condicao_pagamento_id , senha_farmacia_popular)" +
                                   "   VALUES(@pessoa_id, @rota_id, @vendedor_id, @planoconta_id," +
                             "                                        @tipo_venda_id, @departamento_id, @descontomaximo, @limitecredito," +
                                " @saldo_credor, @saldo_devedor , @vendedor , @bloqueio ,   " +
                         "         @motivo_bloqueio , @tipo_bloqueio , @comissao_venda,@forma_pagamento_id ,    @login_palm , @senha_palm,@condicao_pagamento_id,  @senha_farmacia_popular)";


                     command.Parameters.Add("@senha_farmacia_popular", System.Data.SqlDbType.NVarChar).Value = "";
                     command.Parameters.Add("@login_palm", System.Data.SqlDbType.NVarChar).Value = "";
                     command.Parameters.Add("@senha_palm", System.Data.SqlDbType.NVarChar).Value = "";
                     command.Parameters.Add("@comissao_venda", System.Data.SqlDbType.Decimal).Value = 0;
                     command.Parameters.Add("@pessoa_id", System.Data.SqlDbType.Int).Value = IdPessoa;
                     command.Parameters.Add("@rota_id", System.Data.SqlDbType.Int).Value = 0;
                     command.Parameters.Add("@vendedor_id", System.Data.SqlDbType.Int).Value = 0;
                     command.Parameters.Add("@planoconta_id", System.Data.SqlDbType.Int).Value = 0;
                     // These two fields start at 1 while every other id starts at 0.
                     command.Parameters.Add("@tipo_venda_id", System.Data.SqlDbType.Int).Value = 1;
                     command.Parameters.Add("@departamento_id", System.Data.SqlDbType.Int).Value = 1;
                     command.Parameters.Add("@descontomaximo", System.Data.SqlDbType.Decimal).Value = 0;
                     command.Parameters.Add("@limitecredito", System.Data.SqlDbType.Decimal).Value = 0;
                     command.Parameters.Add("@saldo_credor", System.Data.SqlDbType.Decimal).Value = 0;
                     command.Parameters.Add("@saldo_devedor", System.Data.SqlDbType.Decimal).Value = 0;
                     command.Parameters.Add("@vendedor", System.Data.SqlDbType.NVarChar).Value = "";
                     command.Parameters.Add("@bloqueio", System.Data.SqlDbType.NVarChar).Value = "";
                     command.Parameters.Add("@motivo_bloqueio", System.Data.SqlDbType.NVarChar).Value = "";
                     command.Parameters.Add("@tipo_bloqueio", System.Data.SqlDbType.NVarChar).Value = "";
                     command.Parameters.Add("@forma_pagamento_id", System.Data.SqlDbType.Int).Value = 0;
                     command.Parameters.Add("@condicao_pagamento_id", System.Data.SqlDbType.Int).Value = 0;

                     command.Parameters.AddWithValue("@id", 0).Direction = ParameterDirection.Output;

                     if (Tran != null)
                     {
                         command.Transaction = Tran;
                     }

                     command.ExecuteNonQuery();
                 }
             }
             catch (Exception e)
             {
                 MsgErroException.GeraMsgException((IdPessoa).ToString() +
          " -  Metodo : InserirPessoaContato.InsereRegistro" + "\nErro :" + e.Message);
                 throw e;

             }
         }


        /// <summary>
        /// Creates an empty document row, with cpfCnpj stored as "" and data_emissao_rg as NULL. An
        /// exact lookup by cpfcnpj with an empty key would match every row created this way.
        /// </summary>
        public void InserirPessoaDocumento(int IdPessoa, SqlTransaction Tran)
        {
            try
            {
                using (SqlCommand command = _connection.CreateCommand())
                {
                    command.CommandType = System.Data.CommandType.Text;
                    command.CommandText = "INSERT INTO pessoa_documento(pessoa_id ,  ie, im, cpfCnpj, rg, orgao_emissor_rg, " +
                             "             data_emissao_rg, pis, cnh, ctps, titulo_eleitor, titulo_zona, " +
                            "            titulo_secao )" +
                                   "   VALUES(@pessoa_id ,  @ie, @im, @cpfCnpj, @rg, @orgao_emissor_rg, " +
                             "             @data_emissao_rg, @pis, @cnh, @ctps, @titulo_eleitor, @titulo_zona, " +
                            "            @titulo_secao )";
                    
                    command.Parameters.Add("@pessoa_id", System.Data.SqlDbType.Int).Value = IdPessoa;
                    command.Parameters.Add("@ie", System.Data.SqlDbType.NVarChar).Value = "";
                    command.Parameters.Add("@im", System.Data.SqlDbType.NVarChar).Value = "";
                    command.Parameters.Add("@cpfCnpj", System.Data.SqlDbType.NVarChar).Value = "";
                    command.Parameters.Add("@rg", System.Data.SqlDbType.NVarChar).Value = "";
                    command.Parameters.Add("@orgao_emissor_rg", System.Data.SqlDbType.NVarChar).Value = "";                    
                    command.Parameters.Add("@data_emissao_rg", System.Data.SqlDbType.DateTime).Value = System.DBNull.Value;
                    command.Parameters.Add("@pis", System.Data.SqlDbType.NVarChar).Value = "";
                    command.Parameters.Add("@cnh", System.Data.SqlDbType.NVarChar).Value = "";
                    command.Parameters.Add("@ctps", System.Data.SqlDbType.NVarChar).Value = "";
                    command.Parameters.Add("@titulo_eleitor", System.Data.SqlDbType.NVarChar).Value = "";
                    command.Parameters.Add("@titulo_zona", System.Data.SqlDbType.NVarChar).Value = "";
                    command.Parameters.Add("@titulo_secao", System.Data.SqlDbType.NVarChar).Value = "";

                    if (Tran != null)
                    {
                        command.Transaction = Tran;
                    }

                    command.ExecuteNonQuery();
                }

            }
            catch (Exception e)
            {
                MsgErroException.GeraMsgException((IdPessoa).ToString() +
         " -  Metodo : InserirPessoaContato.InsereRegistro" + "\nErro :" + e.Message);
                throw e;

            }
        }

        /// <summary>
        /// Creates a contact row with all ten fields set to "". The person can then pass the
        /// contact join of the full lookups.
        /// </summary>
        public void InserirPessoaContato(int IdPessoa, SqlTransaction Tran)
        {
            try
            {
                // PESSOA CONTATO
                using (SqlCommand command = _connection.CreateCommand())
                {
                    command.CommandType = System.Data.CommandType.Text;
                    command.CommandText = "INSERT INTO pessoa_contato(pessoa_id, nome_contato, telefone_celular, " +
                        "                    telefone_residencial, telefone_comercial, facebook, whatsapp, " +
                          "                  email, site, linkedin, skype ) " +
                          "                    VALUES(@pessoa_id, @nome_contato, @telefone_celular, " +
                         "                   @telefone_residencial, @telefone_comercial, @facebook, @whatsapp, " +
                         "                   @email, @site, @linkedin, @skype )";

                    command.Parameters.Add("@pessoa_id", System.Data.SqlDbType.Int).Value = IdPessoa;
                    command.Parameters.Add("@nome_contato", System.Data.SqlDbType.NVarChar).Value = "";
                    command.Parameters.Add("@telefone_celular", System.Data.SqlDbType.NVarChar).Value = "";
                    command.Parameters.Add("@telefone_residencial", System.Data.SqlDbType.NVarChar).Value = "";
                    command.Parameters.Add("@telefone_comercial", System.Data.SqlDbType.NVarChar).Value = "";
                    command.Parameters.Add("@facebook", System.Data.SqlDbType.NVarChar).Value = "";
                    command.Parameters.Add("@whatsapp", System.Data.SqlDbType.NVarChar).Value = "";
                    command.Parameters.Add("@email", System.Data.SqlDbType.NVarChar).Value = "";
                    command.Parameters.Add("@site", System.Data.SqlDbType.NVarChar).Value = "";
                    command.Parameters.Add("@linkedin", System.Data.SqlDbType.NVarChar).Value = "";
                    command.Parameters.Add("@skype", System.Data.SqlDbType.NVarChar).Value = "";


                    if (Tran != null)
                    {
                        command.Transaction = Tran;
                    }

                    command.ExecuteNonQuery();
                }
            }
            catch (Exception e)
            {
                MsgErroException.GeraMsgException((IdPessoa).ToString() +
         " -  Metodo : InserirPessoaContato.InsereRegistro" + "\nErro :" + e.Message);
                throw e;

            }
        }

        /// <summary>
        /// Reads a person's role flags, name, document and id, looking up by name or by cpfcnpj.
        /// Exactly one of nome and Cpf must be non-empty. With both empty or both filled, no WHERE
        /// is chosen and CommandText stays empty, so the execute call throws and the exception is
        /// rethrown. NULL flags read as "", not "N" as in the full lookups.
        /// </summary>
        public TipoPessoa carregaTipoPessoa(String Cpf, String nome)
        {
            String Sql = "";

            Sql = @"SELECT PE.tipo_cliente , PE.tipo_fornecedor , PE.tipo_funcionario , PE.tipo_fabricante ,
PE.nome_pessoa , PD.cpfcnpj , PE.pessoa_id , PE.tipo_transportador ,
          PE.tipo_emitente , PE.tipo_vendedor , PE.tipo_tecnico  FROM pessoa  PE (NOLOCK)
    INNER JOIN pessoa_documento PD (NOLOCK) ON (PD.pessoa_id = PE.pessoa_id)";


            TipoPessoa retorno = null;

            try
            {

                using (SqlCommand command = _connection.CreateCommand())
                {
                    command.CommandType = System.Data.CommandType.Text;

                    // The name search uses exact equality, not LIKE, so partial names find
                    // nothing.
                    if (nome != "" && Cpf == "")
                    {

                        command.CommandText = Sql + @" WHERE  PE.nome_pessoa =  @nome_pessoa";
                        command.Parameters.Add("@nome_pessoa", System.Data.SqlDbType.NVarChar).Value = nome;
                    }
                    if (nome == "" && Cpf != "")
                    {

                        command.CommandText = command.CommandText = Sql + @" WHERE  PD.cpfcnpj =  @cpfcnpj";
                        command.Parameters.Add("@cpfcnpj", System.Data.SqlDbType.NVarChar).Value = Cpf;
                    }

                    using (SqlDataReader reader = command.ExecuteReader())
                    {
                        if (reader.HasRows)
                        {
                            retorno = new TipoPessoa();

                            reader.Read();

                            retorno.TipoCliente = reader.IsDBNull(0) ? "" : reader.GetString(0);
                            retorno.TipoFornecedor = reader.IsDBNull(1) ? "" : reader.GetString(1);                            
                            retorno.TipoFuncionario = reader.IsDBNull(2) ? "" : reader.GetString(2);
                            retorno.TipoFabricante = reader.IsDBNull(3) ? "" : reader.GetString(3);
                            retorno.Nome = reader.IsDBNull(4) ? "" : reader.GetString(4);
                            retorno.CpfCnpj = reader.IsDBNull(5) ? "" : reader.GetString(5);
                            retorno.PessoaId = reader.IsDBNull(6) ? 0 : reader.GetInt32(6);

                            retorno.TipoTransportador = reader.IsDBNull(7) ? "" : reader.GetString(7);
                            retorno.TipoEmitente = reader.IsDBNull(8) ? "" : reader.GetString(8);

                            retorno.TipoVendedor = reader.IsDBNull(9) ? "" : reader.GetString(9);
                            retorno.TipoTecnico = reader.IsDBNull(10) ? "" : reader.GetString(10);
                        }
                    }
                }
            }
            catch (Exception e)
            {
                throw e;
            }
            return retorno;
        }

        /// <summary>
        /// Returns true when a pessoa row with this id exists, whether or not its detail rows do.
        /// The id is bound as text and compared with the numeric column.
        /// </summary>
        public Boolean PessoaExiste(int PessoaId)
        {
            Boolean Retorno = false;
            String Sql = "";
            Sql = "SELECT p.pessoa_id FROM pessoa" + "  P (NOLOCK)";

            try
            {

                using (SqlCommand command = _connection.CreateCommand())
                {
                    command.CommandType = System.Data.CommandType.Text;

                    command.CommandText = Sql + " WHERE  P.pessoa_id =  @PessoaId";
                    command.Parameters.Add("@PessoaId", System.Data.SqlDbType.NVarChar).Value = PessoaId;

                    using (SqlDataReader reader = command.ExecuteReader())
                    {
                        if (reader.HasRows)
                        {
                            TipoPessoa tp = new TipoPessoa();

                            reader.Read();
                            Retorno = true;
                        }
                    }
                }
            }
            catch (Exception e)
            {
                throw e;
            }
            return Retorno;
        }
        /// <summary>
        /// Creates a blank address row carrying only the caller's codibge, which decides the city
        /// that the inner-joined lookups attach. codigo_pais is not written, so it takes whatever
        /// the table supplies, and the pais join finds the person only if that value matches a
        /// pais_id.
        /// </summary>
        public void InserirPessoaEnderco(int IdPessoa, String codibge, SqlTransaction Tran)
        {
            try
            {
                // PESSOA ENDERECO
                using (SqlCommand command = _connection.CreateCommand())
                {
                    command.CommandType = System.Data.CommandType.Text;
                    command.CommandText = "INSERT INTO pessoa_endereco(pessoa_id , logradouro, numero , complemento  , referencia, bairro, cep,  codibge )" +
                        " VALUES(@pessoa_id , @logradouro, @numero , @complemento  , @referencia, @bairro, @cep , @codibge)";

                    command.Parameters.Add("@pessoa_id", System.Data.SqlDbType.Int).Value = IdPessoa;
                    command.Parameters.Add("@logradouro", System.Data.SqlDbType.NVarChar).Value = "";
                    command.Parameters.Add("@numero", System.Data.SqlDbType.NVarChar).Value = "";
                    command.Parameters.Add("@complemento", System.Data.SqlDbType.NVarChar).Value = "";
                    command.Parameters.Add("@referencia", System.Data.SqlDbType.NVarChar).Value = "";
                    command.Parameters.Add("@bairro", System.Data.SqlDbType.NVarChar).Value = "";
                    command.Parameters.Add("@cep", System.Data.SqlDbType.NVarChar).Value = "";
                    command.Parameters.Add("@codibge", System.Data.SqlDbType.NVarChar).Value = codibge;

                    if (Tran != null)
                    {
                        command.Transaction = Tran;
                    }

                    command.ExecuteNonQuery();
                }

            }
            catch (Exception e)
            {
                MsgErroException.GeraMsgException((IdPessoa).ToString() +
         " -  Metodo : InserirPessoaContato.InsereRegistro" + "\nErro :" + e.Message);
                throw e;

            }
        }

    }

   
}
