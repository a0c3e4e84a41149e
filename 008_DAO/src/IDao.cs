/*
 * Generic data-access contract for type T: insert, update, delete, filtered listing, lookup by
 * keys, and disposal.
 */
using System;
using System.Collections.Generic;

namespace DAO
{
    interface IDao<T> : IDisposable
    {
        T InserirRegistro(T model);

        void AtualizarRegistro(T model);

        bool ExcluirRegistro(T model);

        IEnumerable<T> TodosRegistros(string cWHERE);

        T LocalizarRegistro(params object[] Keys);


    }
}
