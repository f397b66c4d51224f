/*
 * Defines an exception type that adds no fields or behavior to Exception.
 */
using System;

namespace Finetuner.Services.DataStorage.RestService
{
    public class NoInternetException : Exception
    {
        /// <summary>
        /// Passes nothing to the base, so Message stays Exception's default text.
        /// </summary>
        public NoInternetException() : base()
        {
        }
    }
}
