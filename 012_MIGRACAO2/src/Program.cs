using System;
using System.Windows.Forms;

namespace MIGRACAO2
{
    static class Program
    {
        [STAThread]
        static void Main()
        {
            Application.EnableVisualStyles();
            Application.Run(new FrmTelaPrincipal());
        }
    }
}
