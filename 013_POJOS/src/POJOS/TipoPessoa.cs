/*
 * Flat view of one person with one string per role (TipoCliente, TipoFornecedor and the others)
 * instead of bools, so several roles can be set at once and each is tested by comparing text.
 * CpfCnpj is a single string with no validation here.
 */
using System;
using System.Collections.Generic;

namespace POJOS
{
    public class TipoPessoa
    {
        #region Atributos
        public string CpfCnpj { get; set; }
        public string Nome { get; set; }
        public int PessoaId { get; set; }
        public string TipoCliente { get; set; }
        public string TipoEmitente { get; set; }
        public string TipoFabricante { get; set; }
        public string TipoFornecedor { get; set; }
        public string TipoFuncionario { get; set; }
        public string TipoTecnico { get; set; }
        public string TipoTransportador { get; set; }
        public string TipoVendedor { get; set; }
        #endregion
    }
}
