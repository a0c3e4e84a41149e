using System;
using System.Data;
using System.IO;
using ExcelDataReader;

namespace BLL
{
    /// <summary>
    /// Reads one sheet of an .xlsx/.xls workbook into a DataTable (through ExcelDataReader).
    /// </summary>
    public static class ExcelCsvImporter
    {
        /// <summary>
        /// Sheet by name, or by index when the name is empty. With PrimeiraLinhaCabecalho the first row
        /// names the columns; otherwise the columns are Column0, Column1, ... and every row is data.
        /// IgnorarLinhasVazias drops rows whose cells are all empty.
        /// </summary>
        public static DataTable ReadExcelToDataTable(string Caminho, bool PrimeiraLinhaCabecalho, string NomePlanilha, int IndicePlanilha, bool IgnorarLinhasVazias)
        {
            using (FileStream fs = File.Open(Caminho, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
            using (IExcelDataReader leitor = ExcelReaderFactory.CreateReader(fs))
            {
                int indice = 0;
                while (string.IsNullOrEmpty(NomePlanilha) ? indice != IndicePlanilha : !string.Equals(leitor.Name, NomePlanilha, StringComparison.OrdinalIgnoreCase))
                {
                    if (!leitor.NextResult())
                        throw new ArgumentException("Planilha não encontrada: " + (string.IsNullOrEmpty(NomePlanilha) ? IndicePlanilha.ToString() : NomePlanilha));
                    indice++;
                }

                DataTable dt = new DataTable(leitor.Name);
                bool primeira = true;
                while (leitor.Read())
                {
                    while (dt.Columns.Count < leitor.FieldCount)
                    {
                        string nome = primeira && PrimeiraLinhaCabecalho ? Convert.ToString(leitor.GetValue(dt.Columns.Count)) : "";
                        dt.Columns.Add(string.IsNullOrWhiteSpace(nome) || dt.Columns.Contains(nome) ? "Column" + dt.Columns.Count : nome, typeof(object));
                    }
                    if (primeira && PrimeiraLinhaCabecalho)
                    {
                        primeira = false;
                        continue;
                    }
                    primeira = false;
                    object[] itens = new object[dt.Columns.Count];
                    bool vazia = true;
                    for (int i = 0; i < leitor.FieldCount; i++)
                    {
                        itens[i] = leitor.GetValue(i) ?? DBNull.Value;
                        if (itens[i] != DBNull.Value && Convert.ToString(itens[i]).Trim().Length > 0)
                            vazia = false;
                    }
                    if (!(IgnorarLinhasVazias && vazia))
                        dt.Rows.Add(itens);
                }
                return dt;
            }
        }
    }
}
