/*
 * Each method hands its receiver and arguments straight on to a static helper in Utils or
 * SqlFactory, so those helpers can be called in chained extension form. FormatWith is
 * string.Format with the receiver as the format string, so it throws FormatException when a
 * placeholder index has no matching argument.
 */
using System.Collections.Generic;
using System;
using ValbeVan.Common;
using ValbeVan.Objects;

namespace ValbeVan
{
    public static class Extensions
    {
        public static string FormatWith(this string format, params object[] args) => string.Format(format, args);

        public static string SQLSerialize(this string rawString) => Utils.SQLSerialize(rawString);

        public static string SQLSerialize(this bool value) => Utils.SQLSerialize(value);

        public static string SQLSerialize(this DateTime value) => Utils.SQLSerialize(value);

        public static string SQLSerialize(this IEnumerable<string> ids) => Utils.SQLSerialize(ids);

        public static List<string> FindAndRenameDuplicates(this IEnumerable<string> strings) => Utils.FindAndRenameDuplicates(strings);

        public static string WrapSqlTryBlock(this string sql) => SqlFactory.WrapSqlTryBlock(sql);
    }
}
