using System;

namespace POJOS
{
    /// <summary>
    /// Classe que representa um Motorista (cadastro básico)
    /// </summary>
    public class Motorista
    {
        /// <summary>
        /// Identificador único do Motorista
        /// </summary>
        public int motorista_id { get; set; }

        /// <summary>
        /// Nome completo do Motorista
        /// </summary>
        public string nome_motorista { get; set; }

        /// <summary>
        /// CPF do Motorista
        /// </summary>
        public string cpf { get; set; }

        /// <summary>
        /// Telefone de contato do Motorista
        /// </summary>
        public string telefone { get; set; }

        /// <summary>
        /// Data de cadastro do Motorista
        /// </summary>
        public DateTime? data_cadastro { get; set; }

        /// <summary>
        /// Data da última alteração do Motorista
        /// </summary>
        public DateTime? data_ultima_alteracao { get; set; }

        /// <summary>
        /// Usuário que realizou o cadastro do Motorista
        /// </summary>
        public int usuario_cadastro_id { get; set; }

        /// <summary>
        /// Usuário que realizou a última alteração do Motorista
        /// </summary>
        public int usuario_alteracao_id { get; set; }
    }
}
