/*
 * Data holder for one ramo_atividade row; RamoAtividadeDAO fills only the id and name when
 * reading.
 */
using System;

namespace POJOS
{
    public class RamoAtividade
    {
        public int ramo_atividade_id { get; set; }
        public string nome_ramo_atividade { get; set; }
        public int usuario_cadastro_id { get; set; }
        public DateTime? data_ultima_alteracao { get; set; }
        public int usuario_alteracao_id { get; set; }

    }

}
