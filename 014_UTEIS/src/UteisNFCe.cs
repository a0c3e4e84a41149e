using DAO;
using DB;
using POJOS;
using System;
using System.Data.SqlClient;
using System.Linq;

namespace UTEIS
{
    public class UteisNFCe
    {
        /// <summary>
        /// Promoção do produto em vigor hoje (data do servidor dentro do período e dia da semana
        /// marcado "S") na empresa UteisEmpresa.IdEmpresa, do tipo informado (-1 = qualquer tipo);
        /// null quando não há.
        /// </summary>
        public static Promocao produtoPromocao(int IdProduto, int TipoPromocao)
        {
            DateTime hoje = UteisForms.DataServidor().Date;
            using (SqlConnection conn = new ConexaoSql().Open())
            {
                return new PromocaoDAO(conn).TodosRegistros_produtos_promocao(IdProduto, "S", UteisEmpresa.IdEmpresa, TipoPromocao).ToList()
                    .FirstOrDefault(p => (p.data_inicial == null || p.data_inicial.Value.Date <= hoje)
                                      && (p.data_final == null || p.data_final.Value.Date >= hoje)
                                      && DiaSemana(p, hoje.DayOfWeek) == "S");
            }
        }

        private static string DiaSemana(Promocao p, DayOfWeek dia)
        {
            switch (dia)
            {
                case DayOfWeek.Sunday: return p.domingo;
                case DayOfWeek.Monday: return p.segunda;
                case DayOfWeek.Tuesday: return p.terca;
                case DayOfWeek.Wednesday: return p.quarta;
                case DayOfWeek.Thursday: return p.quinta;
                case DayOfWeek.Friday: return p.sexta;
                default: return p.sabado;
            }
        }
    }
}
