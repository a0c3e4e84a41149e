/*
 * Holds one company's backup settings as plain, settable properties. The class has no logic,
 * defaults or validation of its own.
 */
using System;
using System.Collections.Generic;

namespace POJOS
{
    public class BackupEmpresa
    {
        #region Atributos
        /// <summary>
        /// None of the properties has an initializer, so bools start false, ints start at 0 and
        /// strings start null until they are set.
        /// </summary>
        public bool Ativo { get; set; }
        public string Cnpj { get; set; }
        public bool CompactarZip { get; set; }
        public int DiasRetencao { get; set; }
        public int EmpresaId { get; set; }
        public int IntervaloMinutos { get; set; }
        public string NomeBanco { get; set; }
        public string PastaLocal { get; set; }
        public string PastaRede { get; set; }
        public string Senha { get; set; }
        public string Servidor { get; set; }
        public string Usuario { get; set; }
        public int backup_empresa_id { get; set; }
        public int intervalo_retry_ms { get; set; }
        public int tentativa_updload { get; set; }
        #endregion
    }
}
