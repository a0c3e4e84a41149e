// Stand-in for ACBrLib.Core's ACBrIniFile (the INI reader/writer of the ACBrLib .NET wrapper).
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace ACBrLib.Core
{
    public class ACBrIniSection : Dictionary<string, string>
    {
        public ACBrIniSection(string name) : base(StringComparer.OrdinalIgnoreCase) { Name = name; }
        public string Name { get; }
        public new string this[string key]
        {
            get { return TryGetValue(key, out string v) ? v : ""; }
            set { base[key] = value ?? ""; }
        }
    }

    public class ACBrIniFile : IEnumerable<ACBrIniSection>
    {
        private readonly List<ACBrIniSection> secoes = new List<ACBrIniSection>();

        public ACBrIniSection this[string secao]
        {
            get
            {
                ACBrIniSection s = secoes.FirstOrDefault(x => string.Equals(x.Name, secao, StringComparison.OrdinalIgnoreCase));
                if (s == null) secoes.Add(s = new ACBrIniSection(secao));
                return s;
            }
        }

        public static ACBrIniFile Parse(string ini)
        {
            ACBrIniFile arq = new ACBrIniFile();
            ACBrIniSection atual = null;
            foreach (string l in (ini ?? "").Split('\n').Select(x => x.TrimEnd('\r')))
            {
                if (l.StartsWith("[") && l.EndsWith("]")) atual = arq[l.Substring(1, l.Length - 2)];
                else if (atual != null && l.Contains("=")) atual[l.Substring(0, l.IndexOf('='))] = l.Substring(l.IndexOf('=') + 1);
            }
            return arq;
        }

        public static ACBrIniFile Load(string caminho) => File.Exists(caminho) ? Parse(File.ReadAllText(caminho)) : new ACBrIniFile();

        public void Save(string caminho) => File.WriteAllText(caminho, ToString());

        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();
            foreach (ACBrIniSection s in secoes)
            {
                sb.Append('[').Append(s.Name).Append("]\n");
                foreach (KeyValuePair<string, string> kv in s) sb.Append(kv.Key).Append('=').Append(kv.Value).Append('\n');
            }
            return sb.ToString();
        }

        public IEnumerator<ACBrIniSection> GetEnumerator() => secoes.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }
}
