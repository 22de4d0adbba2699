/*
 * Shape of one insight: index, date, single-character currency, title and summaries, plus a method
 * returning a prompt string and one that replaces the summary.
 */
using System;

namespace ValbeVan.Common.AIModels.Insights
{
    public interface IBusinessInsight
    {
        int Index { get; }
        DateTime Date { get; }
        char Currency { get; }
        string Title { get; }
        string Summary { get; }
        string OutputSummary { get; }

        string GenerateInputPrompt();
        void UpdateSummary(string summary);
    }
}
