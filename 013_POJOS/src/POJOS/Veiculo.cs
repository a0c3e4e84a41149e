/*
 * Plain vehicle data holder: identifiers and text fields as strings, tara as a whole number, plus
 * audit ids; no checks are made on placa or renavam.
 */
using System;
using System.Collections.Generic;

namespace POJOS
{
    public class Veiculo
    {
        #region Atributos
        /// <summary>
        /// Not nullable, so it defaults to DateTime.MinValue.
        /// </summary>
        public DateTime data_ultima_alteracao { get; set; }
        public string nome_veiculo { get; set; }
        public string placa { get; set; }
        public string renavam { get; set; }
        public int tara { get; set; }
        public string tpCar { get; set; }
        public string tpRod { get; set; }
        public string uf { get; set; }
        public int usuario_alteracao_id { get; set; }
        public int usuario_cadastro_id { get; set; }
        public int veiculo_id { get; set; }
        #endregion
    }
}
