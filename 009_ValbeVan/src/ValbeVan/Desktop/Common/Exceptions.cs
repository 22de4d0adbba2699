/*
 * Exception types whose messages are built from their arguments: a database and server for a
 * failed connection, or a list of errors from an API call.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace ValbeVan.Desktop.Common
{
	public class ConnectionException : Exception
	{
		public ConnectionException(string database, string server)
			: base($"A connection could not be established to the database at this time\nPlease ensure that the database: {database} on server: {server} is accessible.") 
		{
           
		}
	}

    public class ApiException : Exception
    {
        public List<string> Errors { get; }

        public ApiException(List<string> errors) : base("Could not fetch from API \n\n" +
            string.Join("\n", errors)) { 
            Errors = errors;
        }
        /// <summary>
        /// Lets callers pass errors as separate arguments; they are copied into a list and joined
        /// with line breaks under the fixed header.
        /// </summary>
        public ApiException(params string[] errors) : this(errors.ToList()) { }
    }
}
