/*
 * Signals QR code text that does not decode into a user and password pair.
 */
using System;

namespace AppMovel.Core.Exeception
{
    public class QrCodeInvalidoException : Exception
    {
        public QrCodeInvalidoException(string message) : base(message) { }
    }
}
