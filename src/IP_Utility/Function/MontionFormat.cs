/*
 * A plain data holder with no behaviour. Each setting appears three times, with the suffixes 1, 2
 * and 3, so the properties that share a suffix form one group. Enable, Sx, Sy, Ex, Ey, Sen, Sec
 * and Size are integers, and AllV and Old are booleans.
 */
namespace IP_Utility.Function
{
    internal class MontionFormat
    {
        public int Enable1 { get; set; }
        public int Enable2 { get; set; }
        public int Enable3 { get; set; }
        /// <summary>
        /// Until a caller sets them, the flags stay false and the integers stay 0, and nothing here
        /// checks ranges.
        /// </summary>
        public bool AllV1 { get; set; }
        public bool AllV2 { get; set; }
        public bool AllV3 { get; set; }
        public bool Old1 { get; set; }
        public bool Old2 { get; set; }
        public bool Old3 { get; set; }
        public int Sx1 { get; set; }
        public int Sx2 { get; set; }
        public int Sx3 { get; set; }
        public int Sy1 { get; set; }
        public int Sy2 { get; set; }
        public int Sy3 { get; set; }
        public int Ex1 { get; set; }
        public int Ex2 { get; set; }
        public int Ex3 { get; set; }
        public int Ey1 { get; set; }
        public int Ey2 { get; set; }
        public int Ey3 { get; set; }
        public int Sen1 { get; set; }
        public int Sen2 { get; set; }
        public int Sen3 { get; set; }
        public int Sec1 { get; set; }
        public int Sec2 { get; set; }
        public int Sec3 { get; set; }
        public int Size1 { get; set; }
        public int Size2 { get; set; }
        public int Size3 { get; set; }
    }
}
