/*
 * Holds a quote as auto-implemented public properties, with no methods or validation. It carries
 * header ids, a delivery address, totals, and customer contact fields copied onto the record. Ids
 * start at 0, text starts null, and dates are nullable. Nothing is computed: for example, subtotal
 * 100, acrescimos 5 and descontos 10 leave total_orcamento at 0 until a caller assigns 95.
 */
using System;

namespace POJOS
{
   public class Orcamento
    { 
        public int orcamento_id { get; set; }
        public int empresa_id { get; set; }
        public string Empresa { get; set; }
        public int pessoa_id { get; set; }
        public string Pessoa { get; set; }
        public int vendedor_id { get; set; }
        public string NomeVendedor { get; set; }
        public string entrega_cep { get; set; }
        public string entrega_logradouro { get; set; }
        public string entrega_numero { get; set; }
        public string entrega_complemento { get; set; }
        public string entrega_referencia { get; set; }
        public string entrega_bairro { get; set; }
        public string entrega_codibge { get; set; }
        public DateTime? data_emissao { get; set; }
        public string observacao { get; set; }
        /// <summary>
        /// peso and the four money totals are independent decimals, so editing one never changes
        /// another.
        /// </summary>
        public decimal subtotal { get; set; }
        public decimal acrescimos { get; set; }
        public decimal descontos { get; set; }
        public decimal total_orcamento { get; set; }
        public decimal peso { get; set; }
        public DateTime? data_cadastro { get; set; }
        public int usuario_cadastro_id { get; set; }
        public DateTime? data_ultima_alteracao { get; set; }
        public int usuario_alteracao_id { get; set; }
       

        /// <summary>
        /// Cidade, Estado and the contact fields below are stored copies, so nothing here keeps
        /// them in step with pessoa_id.
        /// </summary>
        public string Cidade { get; set; }
        public string Estado { get; set; }

        public int tipo_venda_id { get; set; }
        public int romaneio_id { get; set; }
        public int rota_id { get; set; }
        /// <summary>
        /// status_orcamento and venda are strings with no default and no allowed values checked.
        /// </summary>
        public string status_orcamento { get; set; }
        public string venda { get; set; }
        public string RazaoSocial { get; set; }
        public string CpfCnpj { get; set; }
        public string IE { get; set; }
        public string RG { get; set; }
        public string Residencial { get; set; }
        public string Celular { get; set; }
        public string Email { get; set; }
        public string rodape_orcamento { get; set; }

        /// <summary>
        /// The delivery phone is separate from Residencial and Celular, so a caller must set each
        /// one on its own.
        /// </summary>
        public string entrega_telefone { get; set; }
    }
}
