/*
 * Maps each row of an open SqlDataReader onto a new T, copying the named columns into public
 * properties of the same name by reflection, with each value read through a typed getter chosen
 * from the column's CLR type.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Reflection;

namespace DB
{
    public class Uteis
    {
        /// <summary>
        /// Reads the reader forward to its end and leaves it open for the caller; an empty result
        /// gives an empty list, and every row yields one object even when all listed columns are
        /// NULL or unmatched.
        /// </summary>
        public static List<T> BuscarResultados<T>(SqlDataReader reader, List<String> camposRetorno) where T : new()
        {
            var resultados = new List<T>();
            while (reader.Read())
            {
                var registro = new T();
                foreach (var campo in camposRetorno)
                {
                    int ordemCampo = reader.GetOrdinal(campo);
                    if (ordemCampo == -1) continue;
                    // NULL values are skipped, so the property keeps whatever new T() gave it.
                    if (!reader.IsDBNull(ordemCampo))
                    {
                        System.Type tipoRetorno = reader.GetFieldType(ordemCampo);
                        // Lookup is by exact, case-sensitive public property name; a column
                        // without a matching property is ignored.
                        PropertyInfo propertyInfo = registro.GetType().GetProperty(campo);
                        if (propertyInfo != null)
                        {
                            object valorRetorno = null;
                            // Any other field type, such as TimeSpan from a time column, ends in
                            // InvalidOperationException.
                            if (tipoRetorno == typeof(int)) // Valor do tipo "Inteiro"
                                valorRetorno = reader.GetInt32(ordemCampo);
                            else if (tipoRetorno == typeof(long)) // Valor do tipo "Long"
                                valorRetorno = reader.GetInt64(ordemCampo);
                            else if (tipoRetorno == typeof(short)) // Valor do tipo "Short"
                                valorRetorno = reader.GetInt16(ordemCampo);
                            else if (tipoRetorno == typeof(Guid)) // Valor do tipo "Guid"
                                valorRetorno = reader.GetGuid(ordemCampo);
                            else if (tipoRetorno == typeof(string)) // Valor do tipo "String"
                                valorRetorno = reader.GetString(ordemCampo);
                            else if (tipoRetorno == typeof(DateTime)) // Valor do tipo "DateTime"
                                valorRetorno = reader.GetDateTime(ordemCampo);
                            else if (tipoRetorno == typeof(bool)) // Valor do tipo "Boolean"
                                valorRetorno = reader.GetBoolean(ordemCampo);
                            else if (tipoRetorno == typeof(double)) // Valor do tipo "Double"
                                valorRetorno = reader.GetDouble(ordemCampo);
                            else if (tipoRetorno == typeof(decimal)) // Valor do tipo "Decimal"
                                valorRetorno = reader.GetDecimal(ordemCampo);
                            else if (tipoRetorno == typeof(float)) // Valor do tipo "Float"
                                valorRetorno = reader.GetFloat(ordemCampo);
                            else if (tipoRetorno == typeof(byte)) // Valor do tipo "Byte"
                                valorRetorno = reader.GetByte(ordemCampo);
                            else if (tipoRetorno == typeof(byte[])) // Valor do tipo "Byte[]"
                            {
                                // A null buffer makes GetBytes return the field's total length,
                                // e.g. 2048 for a 2 KB blob, which sizes the array that the second
                                // call fills.
                                long tamanhoBuffer = reader.GetBytes(ordemCampo, 0, null, 0, int.MaxValue);
                                byte[] buffer = new byte[tamanhoBuffer];
                                reader.GetBytes(ordemCampo, 0, buffer, 0, buffer.Length);
                                valorRetorno = buffer;
                            }
                            else
                                throw new InvalidOperationException($"ERRO: Tipo de dado '{tipoRetorno.Name}' não suportado.");

                            // The boxed value must fit the property type: an int column goes into
                            // an int or int? property, but SetValue throws ArgumentException for a
                            // long property.
                            propertyInfo.SetValue(registro, valorRetorno); // Adiciona o valor ao campo.
                        }
                    }
                }

                resultados.Add(registro);
            }
            return resultados;
        }
    }
}
