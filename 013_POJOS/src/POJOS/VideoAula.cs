/*
 * Plain holder of a video lesson's id, description and link text.
 */
using System;
using System.Collections.Generic;

namespace POJOS
{
    public class VideoAula
    {
        #region Atributos
        public string Descricao_VideoAula { get; set; }
        public string Link_VideoAula { get; set; }
        public int video_aula_id { get; set; }
        #endregion
    }
}
