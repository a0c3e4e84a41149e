/*
 * Npgsql-typed contract for opening, transactions, closing and disposal, implemented by
 * ConnectionPostGres.
 */
using System;
using Npgsql;

namespace DB
{
    public interface IConnection : IDisposable
    {
        NpgsqlConnection Open();

        NpgsqlConnection IniciarTransacao();
        void CancelarTransacao();
        void ComitarTransacao();

        NpgsqlConnection Get();
        void Close();

    }
}
