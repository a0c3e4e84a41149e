/*
 * Holds the settings of one source program and saves them into Configuracoes.xml in the
 * application's base directory. Salvar loads the file, or starts a new Programas root if it does
 * not exist. It scans the existing Programa entries to find both the entry with this id and the
 * next free numeric id. It then rebuilds the entry from the properties and writes the whole file
 * back.
 */
using System;
using System.IO;
using System.Xml;

namespace MIGRACAO2
{
    /// <summary>
    /// One saved program of Configuracoes.xml (next to the executable): Programas/Programa with
    /// attribute id and its children in the order FrmTelaPrincipal reads them by position.
    /// </summary>
    public class ConfiguracoesMIGRACAO
    {
        #region Atributos
        /// <summary>
        /// An empty or null id means a new entry. Salvar assigns the id and stores it back into
        /// this property.
        /// </summary>
        public string id { get; set; }
        public string IPNomeComputadorOrigem { get; set; }
        public string NomeProgramaCliente { get; set; }
        public string BancoOrigem { get; set; }
        public string NomeBancoOrigem { get; set; }
        public string UsuarioBancoOrigem { get; set; }
        public string SenhaBancoOrigem { get; set; }
        public string IPNomeComputadorDestino { get; set; }
        public string ConsultaSQLClientes { get; set; }
        public string ConsultaSQLGrupos { get; set; }
        public string ConsultaSQLProdutos { get; set; }
        public string EnviarParaBalanca { get; set; }
        public string ConsultaSQLContasReceber { get; set; }
        public string ConsultaSQLFornecedores { get; set; }
        public string ConsultaSQLContasPagar { get; set; }
        #endregion

        public static string Arquivo => AppDomain.CurrentDomain.BaseDirectory + "Configuracoes.xml";

        /// <summary>
        /// Writes the program: replaces the one with the same id, or adds it with the next id when
        /// id is empty. Returns the id it was saved under.
        /// </summary>
        public string Salvar()
        {
            XmlDocument doc = new XmlDocument();
            if (File.Exists(Arquivo))
                doc.Load(Arquivo);
            else
                doc.AppendChild(doc.CreateElement("Programas"));

            XmlNode raiz = doc.SelectSingleNode("Programas");
            int proximo = 1;
            XmlNode existente = null;
            foreach (XmlNode xProg in raiz.SelectNodes("Programa"))
            {
                int n;
                // The first attribute is read as the id, and proximo ends one above the highest
                // numeric id. Example: ids 1, 4 and 2 give proximo = 5. Non-numeric ids are
                // skipped for numbering but can still match.
                if (int.TryParse(xProg.Attributes[0].Value, out n) && n >= proximo) proximo = n + 1;
                if (xProg.Attributes[0].Value == id) existente = xProg;
            }
            // The id is assigned after the scan, so a new program never matches an existing entry.
            if (string.IsNullOrEmpty(id)) id = proximo.ToString();

            XmlElement programa = doc.CreateElement("Programa");
            programa.SetAttribute("id", id);
            // Each row pairs an element name with its value, and the row order is the order in
            // which children are saved. Adding a field at the end keeps the existing positions
            // unchanged.
            string[,] campos = {
                { "IPNomeComputadorOrigem", IPNomeComputadorOrigem }, { "NomeProgramaCliente", NomeProgramaCliente },
                { "BancoOrigem", BancoOrigem }, { "NomeBancoOrigem", NomeBancoOrigem },
                { "UsuarioBancoOrigem", UsuarioBancoOrigem }, { "SenhaBancoOrigem", SenhaBancoOrigem },
                { "IPNomeComputadorDestino", IPNomeComputadorDestino }, { "ConsultaSQLClientes", ConsultaSQLClientes },
                { "ConsultaSQLGrupos", ConsultaSQLGrupos }, { "ConsultaSQLProdutos", ConsultaSQLProdutos },
                { "EnviarParaBalanca", EnviarParaBalanca }, { "ConsultaSQLContasReceber", ConsultaSQLContasReceber },
                { "ConsultaSQLFornecedores", ConsultaSQLFornecedores }, { "ConsultaSQLContasPagar", ConsultaSQLContasPagar } };
            for (int i = 0; i < campos.GetLength(0); i++)
            {
                XmlElement campo = doc.CreateElement(campos[i, 0]);
                // A null value becomes an empty element, so all fourteen children are always
                // written.
                campo.InnerText = campos[i, 1] ?? "";
                programa.AppendChild(campo);
            }

            // Replacing in place keeps the entry's position among its siblings. A non-empty id
            // with no matching entry is appended under that id.
            if (existente != null)
                raiz.ReplaceChild(programa, existente);
            else
                raiz.AppendChild(programa);
            // The whole document is rewritten on every save.
            doc.Save(Arquivo);
            return id;
        }
    }
}
