/*
 * An exception that keeps its errors in Errors, and whose message lists each error on its own line
 * under a fixed header.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace ValbeVan.Common.Desktop.Exceptions
{
    public class ApiException : Exception
    {
        public ApiException(List<string> errors) : base($"Could not fetch from API \n\n{string.Join("\n", errors)}")
        {
            Errors = errors;
        }
        public ApiException(params string[] errors) : this(errors.ToList()) { }

        public List<string> Errors { get; }
    }
}
