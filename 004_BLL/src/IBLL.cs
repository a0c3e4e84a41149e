using System;
using System.Windows.Forms;

namespace BLL
{
    /// <summary>
    /// Operations every register BLL offers to its form: find, validate, save and delete one record.
    /// </summary>
    public interface IBLL<T> : IDisposable
    {
        bool ExcluirRegistro(T model, string NomeForm);
        T LocalizarRegistro(string Id);
        bool SalvarRegistro(T model, string _acao, Form Form, string NomeForm);
        bool ValidaSalvar(T model, Form Form);
    }
}
