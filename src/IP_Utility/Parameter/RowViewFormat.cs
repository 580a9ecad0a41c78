/*
 * Mutable record for one row, where each property name matches a VCol constant. The strings
 * default to null, and Port and Code default to zero.
 */
namespace IP_Utility.Parameter
{
    class RowViewFormat
    {
        public string Ip { get; set; }
        public string Sn { get; set; }
        public string Name { get; set; }
        public string Mac { get; set; }
        public string Fw { get; set; }
        public string Model { get; set; }
        public string MulticastIp { get; set; }
        public string Status { get; set; }
        public int Port { get; set; }
        public int Code { get; set; }
        public string Platform { get; set; }
    }
}
