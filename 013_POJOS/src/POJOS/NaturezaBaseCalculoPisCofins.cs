/*
 * Lookup row for a PIS/COFINS calculation-base nature: numeric id, code string and display name.
 */
namespace POJOS
{
    public class NaturezaBaseCalculoPisCofins
    {
        public int natureza_base_calculo_pis_cofins_id { get; set; }
        public string natureza_base_calculo_pis_cofins { get; set; }
        public string nome_natureza_base_calculo_pis_cofins { get; set; }
    }
}
