using System.Collections.Generic;
using ClosedXML.Excel;

namespace ValbeVan.WPF
{
    /// <summary>
    /// Writes a list to an .xlsx file: the title and the filter on the first rows, then a table
    /// with one column per public property.
    /// </summary>
    public class ExcelDocument
    {
        private readonly string _fileName;

        public ExcelDocument(string fileName)
        {
            _fileName = fileName;
        }

        public void Export<T>(List<T> models, string filter, string title = null)
        {
            using (var workbook = new XLWorkbook())
            {
                var sheet = workbook.Worksheets.Add("Sheet1");
                var row = 1;
                if (!string.IsNullOrEmpty(title)) sheet.Cell(row++, 1).Value = title;
                if (!string.IsNullOrEmpty(filter)) sheet.Cell(row++, 1).Value = filter;
                sheet.Cell(row, 1).InsertTable(models);
                sheet.Columns().AdjustToContents();
                workbook.SaveAs(_fileName);
            }
        }
    }
}
