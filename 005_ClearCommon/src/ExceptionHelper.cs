/*
 * Turns an exception into text for logs. GetFullExceptionDetails writes the type name, message and
 * stack trace of each exception down the inner chain, and puts a --- line between the children of
 * a flattened AggregateException. GetAllExceptionMessage joins only the messages.
 */
using System;
using System.Text;

namespace Clear.Common
{
    public static class ExceptionHelper
    {

        public static string GetFullExceptionDetails(Exception exception)
        {
            if (exception == null) return string.Empty;

            var sb = new StringBuilder();

            // Flatten lifts nested aggregates so their children become top-level entries, and each
            // entry starts its own chain at depth 0.
            if (exception is AggregateException aggregateException)
            {
                var flattened = aggregateException.Flatten();
                for (int i = 0; i < flattened.InnerExceptions.Count; i++)
                {
                    if (i > 0)
                        sb.AppendLine("---");

                    AppendException(sb, flattened.InnerExceptions[i], 0);
                }
            }
            else
            {
                AppendException(sb, exception, 0);
            }

            return sb.ToString();
        }

        public static string GetAllExceptionMessage(Exception ex)
        {
            var errorMessage = ex.Message;

            if (ex.InnerException != null)
                errorMessage += $" \n[INNER: {GetAllExceptionMessage(ex.InnerException)}]";

            return errorMessage;
        }

        private static void AppendException(StringBuilder sb, Exception ex, int depth)
        {
            if (ex == null)
                return;

            if (depth > 0)
                sb.AppendLine("--- Inner Exception ---");

            sb.AppendLine($"{ex.GetType().FullName}: {ex.Message}");

            if (ex.StackTrace != null)
                sb.AppendLine(ex.StackTrace);

            if (ex.InnerException != null)
                AppendException(sb, ex.InnerException, depth + 1);
        }
    }
}
