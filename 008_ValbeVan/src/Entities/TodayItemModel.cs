/*
 * A dated item row with the product's code and description, the ids and names of its manufacturer,
 * category and department, and its tags as one string.
 */
using System;

namespace ValbeVan.Entities
{
    public class TodayItemModel
    {
        public int Id { get; set; }
        public string Code { get; set; }
        public string Description { get; set; }
        public int ManufacturerId { get; set; }
        public string Manufacturer { get; set; }
        public int CategoryId { get; set; }
        public string Category { get; set; }
        public int DepartmentId { get; set; }
        public string Department { get; set; }
        public DateTime Date { get; set; }
        public string Tags { get; set; }
    }
}
