/*
 * Wraps the error strings from failed API attempts in one exception whose message joins them with
 * newlines, and keeps the list in Errors.
 */
namespace ValbeVan.Objects
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    public class ApiException : Exception
    {
        public ApiException(params string[] errors)
            : this(errors.ToList())
        {
        }
        public ApiException(List<string> errors)
            : base($"Could not fetch from API \n\n{string.Join("\n", errors)}")
        {
            Errors = errors;
        }

        public List<string> Errors { get; }
    }
}
