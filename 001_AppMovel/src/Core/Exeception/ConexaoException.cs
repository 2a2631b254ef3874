/*
 * Carries the user-facing message shown when a server call fails.
 */
using System;

namespace AppMovel.Core.Exeception
{
    public class ConexaoException : Exception
    {
        public ConexaoException(string message) : base(message) { }
    }
}
