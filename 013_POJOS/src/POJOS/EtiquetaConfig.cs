/*
 * Data holder for one label layout entry tied to etiquetas_modelo_id. The layout text is kept in
 * the strings linha and linguagem, with a description size and a line-break description.
 */
using System;
using System.Collections.Generic;

namespace POJOS
{
    public class EtiquetaConfig
    {
        #region Atributos
        public string descricao_quebra_linha { get; set; }
        public int etiqueta_config_id { get; set; }
        public int etiquetas_modelo_id { get; set; }
        public string linguagem { get; set; }
        public string linha { get; set; }
        public string nome_etiqueta { get; set; }
        public int tamanho_descricao { get; set; }
        #endregion
    }
}
