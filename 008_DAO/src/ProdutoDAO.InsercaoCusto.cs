/*
 * Saves one product cost and pricing snapshot as a new produto_custo row, and copies files byte
 * for byte. The insert builds a parameterized INSERT on the class's shared _connection and binds
 * each model value to its matching named placeholder. It joins the caller's transaction when one
 * is given, so the caller decides when the row is committed. On failure it reports the error
 * through MsgErroException and rethrows. The copy helper returns true or false instead of
 * throwing.
 */
using POJOS;
using System;
using System.Data;
using System.Data.SqlClient;
using System.IO;
using System.Windows.Forms;
using DB;
using System.Data.SqlTypes;
namespace DAO
{
    public partial class ProdutoDAO
    {

        /// <summary>
        /// Returns the same model instance it was given, unchanged. No generated key is read back.
        /// The caller must supply an open _connection and, if Tran is passed, a transaction that
        /// belongs to that connection.
        /// </summary>
        public ProdutoCusto InserirRegistroProdutoCusto(ProdutoCusto model, SqlTransaction Tran)
        {

            try
            {

                // The command is disposed when the block ends, including when ExecuteNonQuery
                // throws.
                using (SqlCommand cmd = _connection.CreateCommand())
                {
                    cmd.CommandType = CommandType.Text;
                    // The column list and the VALUES list must stay in the same order and have the
                    // same count. Adding a column means adding it to both lists and adding a
                    // matching @parameter below.
                    cmd.CommandText = " INSERT INTO produto_custo "
                   + " (produto_id,  empresa_id,  data_compra,  qte_emb,  quantidade,  nf_entrada_id,  custo_fornecedor1,  desconto,  custo_fornecedor2,  icms_credito,  pis_credito,  cofins_credito,  valor_frete,  valor_ipi,  valor_despesas,  valor_seguro,  valor_antecipacaoparcial,  valor_st,  valor_bonificacao,  custo_liquido,  despesa_operacional,  simples_nacional,  icms_debito,  ipi_debito,  iss_debito,  pis_debito,  cofins_debito,  ir_debito,  cs_debito,  comissao_debito,  custo_final,  margem_lucro1,  margem_lucro2,  markup,  preco_venda,  preco_venda2,  preco_venda3,  preco_venda4,  preco_venda5,  preco_minimo,  preco_atacado,  mva,  reducao_base_calculo , "
                   + "preco_especial ,  Icms_Credito_Mva,  Icms_Debito_Mva,  Base_Calculo_St_Mva , "
                   + " despesa_financeira , "
                   + "  tipo_piscofins_id,  aliquota_ecf_id,  cod_natureza_receita,  cst_pis_cofins_entrada,  cst_pis_cofins_saida,  Valor_St_Mva ) "
                   + " VALUES (@produto_id,  @empresa_id,  @data_compra ,  @qte_emb ,  @quantidade ,  @nf_entrada_id ,  @custo_fornecedor1 ,  @desconto ,  @custo_fornecedor2 ,  @icms_credito ,  @pis_credito ,  @cofins_credito ,  @valor_frete ,  @valor_ipi ,  @valor_despesas ,  @valor_seguro ,  @valor_antecipacaoparcial ,  @valor_st ,  @valor_bonificacao ,  @custo_liquido ,  @despesa_operacional ,  @simples_nacional ,  @icms_debito ,  @ipi_debito ,  @iss_debito ,  @pis_debito ,  @cofins_debito ,  @ir_debito ,  @cs_debito ,  @comissao_debito ,  @custo_final ,  @margem_lucro1 ,  @margem_lucro2 ,  @markup ,  @preco_venda ,  @preco_venda2 ,  @preco_venda3 ,  @preco_venda4 ,  @preco_venda5 ,  @preco_minimo ,  @preco_atacado ,  @mva ,  @reducao_base_calculo , "
                   + " @preco_especial ,  @Icms_Credito_Mva,  @Icms_Debito_Mva,  @Base_Calculo_St_Mva , "
                   + " @despesa_financeira , "
                   + "  @tipo_piscofins_id,  @aliquota_ecf_id,  @cod_natureza_receita,  @cst_pis_cofins_entrada,  @cst_pis_cofins_saida,  @Valor_St_Mva ) ";

                    model.produto_id = model.produto_id;
                    // SqlClient binds parameters by name, so the order of these Add calls does not
                    // have to follow the column order. Every placeholder in the text needs exactly
                    // one Add, or the insert fails.
                    cmd.Parameters.Add("@produto_id", SqlDbType.Int).Value = model.produto_id;
                    cmd.Parameters.Add("@empresa_id", SqlDbType.Int).Value = model.empresa_id;

                    cmd.Parameters.Add("@cod_natureza_receita", SqlDbType.NVarChar).Value = model.cod_natureza_receita;
                    // The purchase date is stored only when the ConexaoSql setting equals "1" and
                    // the model has a date. For example, a setting of "1" with a null data_compra,
                    // or any other setting with a date present, both write NULL.
                    if (ConexaoSql.SetarConexao == "1")
                    {
                        if(model.data_compra.HasValue)
                        {
                            cmd.Parameters.Add("@data_compra", SqlDbType.DateTime).Value = model.data_compra;
                        }else{
                            cmd.Parameters.Add("@data_compra", SqlDbType.DateTime).Value = System.DBNull.Value;
                        }
                    }
                    else
                    {
                        // This branch writes NULL even when model.data_compra has a value.
                        cmd.Parameters.Add("@data_compra", SqlDbType.DateTime).Value = System.DBNull.Value;
                    }
                    cmd.Parameters.Add("@cst_pis_cofins_entrada", SqlDbType.NVarChar).Value = model.cst_pis_cofins_entrada;
                    cmd.Parameters.Add("@cst_pis_cofins_saida", SqlDbType.NVarChar).Value = model.cst_pis_cofins_saida;
                    cmd.Parameters.Add("@aliquota_ecf_id", SqlDbType.Int).Value = model.aliquota_ecf_id;
                    cmd.Parameters.Add("@tipo_piscofins_id", SqlDbType.Int).Value = model.tipo_piscofins_id;

                    // Every numeric amount, rate and price is sent as Decimal without an explicit
                    // precision or scale, so SqlClient infers both from each value.
                    cmd.Parameters.Add("@qte_emb", SqlDbType.Decimal).Value = model.qte_emb;
                    cmd.Parameters.Add("@quantidade", SqlDbType.Decimal).Value = model.quantidade;
                    cmd.Parameters.Add("@nf_entrada_id", SqlDbType.Decimal).Value = model.nf_entrada_id;
                    cmd.Parameters.Add("@custo_fornecedor1", SqlDbType.Decimal).Value = model.custo_fornecedor1;
                    cmd.Parameters.Add("@desconto", SqlDbType.Decimal).Value = model.desconto;
                    cmd.Parameters.Add("@custo_fornecedor2", SqlDbType.Decimal).Value = model.custo_fornecedor2;
                    cmd.Parameters.Add("@icms_credito", SqlDbType.Decimal).Value = model.icms_credito;
                    cmd.Parameters.Add("@pis_credito", SqlDbType.Decimal).Value = model.pis_credito;
                    cmd.Parameters.Add("@cofins_credito", SqlDbType.Decimal).Value = model.cofins_credito;
                    cmd.Parameters.Add("@valor_frete", SqlDbType.Decimal).Value = model.valor_frete;
                    cmd.Parameters.Add("@valor_ipi", SqlDbType.Decimal).Value = model.valor_ipi;
                    cmd.Parameters.Add("@valor_despesas", SqlDbType.Decimal).Value = model.valor_despesas;
                    cmd.Parameters.Add("@valor_seguro", SqlDbType.Decimal).Value = model.valor_seguro;
                    cmd.Parameters.Add("@valor_antecipacaoparcial", SqlDbType.Decimal).Value = model.valor_antecipacaoparcial;
                    cmd.Parameters.Add("@valor_st", SqlDbType.Decimal).Value = model.valor_st;
                    cmd.Parameters.Add("@valor_bonificacao", SqlDbType.Decimal).Value = model.valor_bonificacao;
                    cmd.Parameters.Add("@custo_liquido", SqlDbType.Decimal).Value = model.custo_liquido;
                    cmd.Parameters.Add("@despesa_operacional", SqlDbType.Decimal).Value = model.despesa_operacional;
                    cmd.Parameters.Add("@simples_nacional", SqlDbType.Decimal).Value = model.simples_nacional;
                    cmd.Parameters.Add("@icms_debito", SqlDbType.Decimal).Value = model.icms_debito;
                    cmd.Parameters.Add("@ipi_debito", SqlDbType.Decimal).Value = model.ipi_debito;
                    cmd.Parameters.Add("@iss_debito", SqlDbType.Decimal).Value = model.iss_debito;
                    cmd.Parameters.Add("@pis_debito", SqlDbType.Decimal).Value = model.pis_debito;
                    cmd.Parameters.Add("@cofins_debito", SqlDbType.Decimal).Value = model.cofins_debito;
                    cmd.Parameters.Add("@ir_debito", SqlDbType.Decimal).Value = model.ir_debito;
                    cmd.Parameters.Add("@cs_debito", SqlDbType.Decimal).Value = model.cs_debito;
                    cmd.Parameters.Add("@comissao_debito", SqlDbType.Decimal).Value = model.comissao_debito;
                    cmd.Parameters.Add("@custo_final", SqlDbType.Decimal).Value = model.custo_final;
                    cmd.Parameters.Add("@margem_lucro1", SqlDbType.Decimal).Value = model.margem_lucro1;
                    cmd.Parameters.Add("@margem_lucro2", SqlDbType.Decimal).Value = model.margem_lucro2;
                    cmd.Parameters.Add("@markup", SqlDbType.Decimal).Value = model.markup;
                    cmd.Parameters.Add("@preco_venda", SqlDbType.Decimal).Value = model.preco_venda;
                    cmd.Parameters.Add("@preco_venda2", SqlDbType.Decimal).Value = model.preco_venda2;
                    cmd.Parameters.Add("@preco_venda3", SqlDbType.Decimal).Value = model.preco_venda3;
                    cmd.Parameters.Add("@preco_venda4", SqlDbType.Decimal).Value = model.preco_venda4;
                    cmd.Parameters.Add("@preco_venda5", SqlDbType.Decimal).Value = model.preco_venda5;
                    cmd.Parameters.Add("@preco_minimo", SqlDbType.Decimal).Value = model.preco_minimo;
                    cmd.Parameters.Add("@preco_atacado", SqlDbType.Decimal).Value = model.preco_atacado;
                    cmd.Parameters.Add("@mva", SqlDbType.Decimal).Value = model.mva;
                    cmd.Parameters.Add("@reducao_base_calculo", SqlDbType.Decimal).Value = model.reducao_base_calculo;
                    cmd.Parameters.Add("@preco_especial", SqlDbType.Decimal).Value = model.preco_especial;
                    cmd.Parameters.Add("@Icms_Credito_Mva", SqlDbType.Decimal).Value = model.Icms_Credito_Mva;
                    cmd.Parameters.Add("@Icms_Debito_Mva", SqlDbType.Decimal).Value = model.Icms_Debito_Mva;
                    cmd.Parameters.Add("@Base_Calculo_St_Mva", SqlDbType.Decimal).Value = model.Base_Calculo_St_Mva;
                    cmd.Parameters.Add("@despesa_financeira", SqlDbType.Decimal).Value = model.despesa_financeira;
                    cmd.Parameters.Add("@Valor_St_Mva", SqlDbType.Decimal).Value = model.Valor_St_Mva;

                    // With a null Tran, the insert runs on its own and commits immediately. If the
                    // connection already has an open transaction, SqlClient requires this property
                    // to be set, so passing null in that case makes ExecuteNonQuery throw.
                    if (Tran != null)
                    {
                        cmd.Transaction = Tran;
                    }

                    // The returned row count is ignored. Success is signalled only by the absence
                    // of an exception.
                    cmd.ExecuteNonQuery();

                }

            }
            catch (Exception e)
            {
                // Shows the error text first and then rethrows, so the caller still has to handle
                // the exception, for example by rolling back Tran.
                MsgErroException.GeraMsgException("Metodo : ProdutoDAO.InsereRegistro\n Erro :" + e.Message);
                throw e;
            }

            // Reached only when the insert succeeded, because every failure leaves through the
            // rethrow above.
            return model;
        }





        /// <summary>
        /// Copies a file in 10 KB blocks and returns true on success. It returns false when the
        /// source is missing, when the destination already exists, or when any I/O error occurs. It
        /// never overwrites an existing file.
        /// </summary>
        bool CopiarArquivoBinario( string nomeArquivoOrigem, string nomeArquivoDestino)
        {

            // garantindo de que o arquivo de origem existe
            if (File.Exists(nomeArquivoOrigem) == false) { return false; }

            // tem de ser false criar, e se ja existi retorna falso
            if (File.Exists(nomeArquivoDestino) == true) { return false; }

            // Any exception from opening, reading or writing is turned into a false result, so
            // callers cannot tell the failure causes apart.
            try
            {
                // Opens the source with the default read/write access and no sharing, so a source
                // held open elsewhere makes the open throw, and the method returns false.
                Stream arquivoOrigem = File.Open(nomeArquivoOrigem, FileMode.Open);
                // FileMode.Create would overwrite an existing file, but the existence check above
                // has already returned false in that case.
                FileStream arquivoDestino = File.Open(nomeArquivoDestino, FileMode.Create);

                BinaryReader leitorOrigem = new BinaryReader(arquivoOrigem);
                BinaryWriter escritorDestino = new BinaryWriter(arquivoDestino);

                byte[] buffer;
                int nroBytes;
                do
                {
                    // A fresh 10 KB (10240-byte) buffer is allocated on each pass. Only the first
                    // nroBytes bytes of it are written.
                    buffer = new byte[10 * 1024]; // ler em pacotes de 10k
                    nroBytes = leitorOrigem.Read(buffer, 0, 10 * 1024); // forcado 10k

                    // A read of 0 bytes means end of file. For a file of exactly 20480 bytes, the
                    // third read returns 0 and the loop exits here without writing anything more.
                    if (nroBytes <= 0) { break; } // fim do arquivo

                    escritorDestino.Write(buffer, 0, nroBytes);

                } while (nroBytes >= (10 * 1024));

                // Closing the reader and writer also closes the underlying file streams, which
                // flushes the destination. Until then the written bytes may not be on disk. For a
                // 25600-byte file, the reads return 10240, 10240 and 5120 bytes; the short last
                // read ends the loop after it is written.
                leitorOrigem.Close();
                escritorDestino.Close();
                return true;
            }
            catch (Exception ex)
            {
                // The exception object is discarded, so only the false result reaches the caller.
                return false;
            }
        }
    }
}
