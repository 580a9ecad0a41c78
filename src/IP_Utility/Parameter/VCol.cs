/*
 * Holds fifteen column-name strings as constants. Because they are const, the text is compiled
 * into every caller.
 */
namespace IP_Utility.Parameter
{
    class VCol
    {
        /// <summary>
        /// MultiSelect, Select, SPic and APic have no matching RowViewFormat property. The other
        /// eleven names each match one property.
        /// </summary>
        public const string MultiSelect = "DEVICE_MULTICH_PIC";
        public const string Select = "DEVICE_SELECT";
        public const string SPic = "DEVICE_SELECT_PIC";
        public const string APic = "DEVICE_ADVANCE_INFO_PIC";
        public const string Name = "DEVICE_NAME";
        public const string Ip = "DEVICE_WAN_IP";
        public const string Mac = "DEVICE_MAC_ADDRESS";
        public const string Sn = "DEVICE_PRODUCTION_ID";
        public const string Fw = "DEVICE_FIRMWARE_VERSION";
        public const string Model = "DEVICE_MODEL";
        public const string MulticastIp = "DEVICE_MULTICAST_IP";
        public const string Status = "DEVICE_STATUS_REPORT";
        public const string Port = "DEVICE_PORT";
        public const string Code = "CMD_RETURN";
        public const string Platform = "DEVICE_PLATFORM";
    }
}
