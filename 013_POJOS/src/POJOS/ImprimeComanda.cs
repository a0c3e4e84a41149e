using System;
using System.Collections.Generic;

namespace POJOS
{
    public class ImprimeComanda
    {
        #region Atributos
        public string nome_impressora { get; set; }
        #endregion
    }
}
