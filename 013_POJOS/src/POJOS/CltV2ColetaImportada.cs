/*
 * Records one imported coleta: the remote id it came from, the client cnpj, the item count, and
 * who imported it and when.
 */
using System;

namespace POJOS.CltV2
{
    public class CltV2ColetaImportada
    {
        #region Atributos
        public int clt_v2_coleta_importada_id { get; set; }
        public int id_coleta_remota { get; set; }
        public string cnpj_cliente { get; set; }
        public string descricao { get; set; }
        /// <summary>
        /// Nullable, unlike data_importacao, which reads as DateTime.MinValue when not set.
        /// </summary>
        public DateTime? data_coleta { get; set; }
        public int qtd_itens { get; set; }
        public DateTime data_importacao { get; set; }
        public int usuario_importacao_id { get; set; }
        #endregion
    }
}
