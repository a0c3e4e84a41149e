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
            // The ERP database is "a"; SqlServerDao switches to "b" (the SQL Server source) per query.
            DB.ConexaoSql.SetarConexao = "1";
            Application.Run(new FrmTelaPrincipal());
        }
    }
}
