/*
 * Base for insights that turn their own data into a JSON prompt. A subclass builds its data in
 * GenerateInputPrompt and passes it to Serialize, which wraps it with this insight's date, title,
 * summary and currency before Newtonsoft.Json serializes it. The reply text is kept apart from
 * Summary and is set through UpdateSummary.
 */
using System;
using Newtonsoft.Json;

namespace ValbeVan.Common.AIModels.Insights
{
    public abstract class AbstractBusinessInsight : IBusinessInsight
    {
        public int Index { get; set; }
        public DateTime Date { get; }
        public char Currency { get; }
        public string Title { get; }
        public string Summary { get; } 
        /// <summary>
        /// Stays null until UpdateSummary or a subclass sets it, while Summary is fixed at
        /// construction.
        /// </summary>
        public string OutputSummary { get; protected set; }
        private InputPromtData<T> WrapInputData<T>(T data)
        {
            return InputPromtData<T>.Create(data, Date, Title, Summary, Currency);
        }
        protected string Serialize<T>(T data)
        {
            return JsonConvert.SerializeObject(WrapInputData(data));
        }
        protected AbstractBusinessInsight(int index, DateTime date, char currency, string title, string summary)
        {
            Index = index;
            Date = date;
            Currency = currency;
            Title = title;
            Summary = summary;
        }
        public abstract string GenerateInputPrompt();

        public void UpdateSummary(string summary)
        {
            OutputSummary = summary;
        }
    }
}
