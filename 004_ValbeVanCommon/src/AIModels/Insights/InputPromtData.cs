/*
 * Generic envelope that AbstractBusinessInsight serializes, with the insight-specific data under
 * Data beside the date, title, summary and currency. Because the setters are private, code outside
 * the class fills it only through Create.
 */
using System;

namespace ValbeVan.Common.AIModels.Insights
{
    public class InputPromtData<T>
    {
        public T Data { get; private set; }
        public DateTime Date { get; private set; }
        public string Title { get; private set; }
        public string Summary { get; private set; }
        public char Currency { get; private set; }

        public static InputPromtData<T> Create(T data, DateTime date, string title, string summary, char currency)
        {
            return new InputPromtData<T>
            {
                Data = data,
                Date = date,
                Title = title,
                Summary = summary,
                Currency = currency
            };
        }
    }
}
