/*
 * Mutable record with five string properties and an integer Code. The strings default to null and
 * Code defaults to zero.
 */
namespace IP_Utility.Parameter
{
    class Report
    {
        public string SelectField { get; set; }
        public string FilterField { get; set; }
        public string FilterText { get; set; }
        public string Text { get; set; }
        public string ToolText { get; set; }
        public int Code { get; set; }
    }
}
