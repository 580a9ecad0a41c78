/*
 * Value structs that each pair a CONNECT with the payload of one kind of request: motion-detection
 * regions with their exclusion settings, date, time and daylight-saving settings, serial-port
 * text, and digital I/O commands. Most constructors copy their arguments straight into fields. A
 * few normalise on the way in: detection-object sizes are raised to at least 16, and DATE_CONFIG
 * can reformat parsed dates and fill in a time-zone string. Nested structs are built first and
 * then passed by value into the outer request.
 */
using System;

namespace EVVADEX
{
    public struct OBJ_MD_REQ
    {
        public CONNECT XCONNECT;
        public OBJ_MD_REGION OBJ_MD_REGION_1;
        public OBJ_MD_REGION OBJ_MD_REGION_2;
        public OBJ_MD_REGION OBJ_MD_REGION_3;
        public OBJ_MD_REGION OBJ_MD_REGION_4;
        public OBJ_MD_REGION OBJ_MD_REGION_5;
        public OBJ_MD_REGION OBJ_MD_REGION_6;
        public OBJ_MD_REGION OBJ_MD_REGION_7;
        public OBJ_MD_REGION OBJ_MD_REGION_8;
        public OBJ_MD_REGION OBJ_MD_REGION_9;
        public OBJ_MD_EXCLUDE_REGIONS OBJ_MD_EXCLUDE_REGIONS;

        /// <summary>
        /// Parameters r1 to r9 go to regions 1 to 9 in order, and r10 becomes the exclude settings.
        /// Each region carries its own REGION_NO, and nothing here checks that it matches the slot
        /// the region is placed in.
        /// </summary>
        public OBJ_MD_REQ(CONNECT xConnect,
                          OBJ_MD_REGION r1, 
                          OBJ_MD_REGION r2, 
                          OBJ_MD_REGION r3, 
                          OBJ_MD_REGION r4,
                          OBJ_MD_REGION r5,
                          OBJ_MD_REGION r6,
                          OBJ_MD_REGION r7,
                          OBJ_MD_REGION r8,
                          OBJ_MD_REGION r9,
                          OBJ_MD_EXCLUDE_REGIONS r10)
        {
            XCONNECT = xConnect;
            OBJ_MD_REGION_1 = r1;
            OBJ_MD_REGION_2 = r2;
            OBJ_MD_REGION_3 = r3;
            OBJ_MD_REGION_4 = r4;
            OBJ_MD_REGION_5 = r5;
            OBJ_MD_REGION_6 = r6;
            OBJ_MD_REGION_7 = r7;
            OBJ_MD_REGION_8 = r8;
            OBJ_MD_REGION_9 = r9;
            OBJ_MD_EXCLUDE_REGIONS = r10;
        }
    }

    public struct OBJ_MD_REGION
    {
        public int REGION_NO;
        public ONOFF ONOFF;
        public int TIMER;
        public int OBJX;
        public int OBJY;
        public int OBJTHD;
        public int VX;
        public PONIT VP01;
        public PONIT VP02;
        public PONIT VP03;
        public PONIT VP04;
        public PONIT VP05;
        public PONIT VP06;
        public PONIT VP07;
        public PONIT VP08;
        public PONIT VP09;
        public PONIT VP10;
        public PONIT VP11;
        public PONIT VP12;

        /// <summary>
        /// With no arguments this gives region 1, OFF, a 16 by 16 minimum object, threshold 0, VX
        /// of 4 and default vertices. VX is stored as given, and all twelve vertex slots are kept
        /// whatever VX says.
        /// </summary>
        public OBJ_MD_REGION(int n = 1, ONOFF state = ONOFF.OFF, int timer = 0, int x = 16, int y = 16, int objthd = 0, int numververtex = 4,
                       PONIT v01 = default, PONIT v02 = default, PONIT v03 = default, PONIT v04 = default,
                       PONIT v05 = default, PONIT v06 = default, PONIT v07 = default, PONIT v08 = default,
                       PONIT v09 = default, PONIT v10 = default, PONIT v11 = default, PONIT v12 = default)
        {
            REGION_NO = n;
            ONOFF = state;
            TIMER = timer;
            // Any width or height below 16 becomes 16, including zero and negative values. For
            // example, x = 8 is stored as 16, while x = 32 is kept.
            if (!(x >= 16)) { x = 16; }
            if (!(y >= 16)) { y = 16; }
            OBJX = x;
            OBJY = y;
            OBJTHD = objthd;
            VX = numververtex;
            VP01 = v01;
            VP02 = v02;
            VP03 = v03;
            VP04 = v04;
            VP05 = v05;
            VP06 = v06;
            VP07 = v07;
            VP08 = v08;
            VP09 = v09;
            VP10 = v10;
            VP11 = v11;
            VP12 = v12;
        }
    }

    public struct OBJ_MD_EXCLUDE_REGIONS
    {
        public ONOFF ONOFF;
        public int TIMER;
        public int OBJX;
        public int OBJY;
        public int OBJTHD;

        /// <summary>
        /// The parameter order (onoff, timer, thd, objx, objy) differs from the field order. Only
        /// the size parameters are optional.
        /// </summary>
        public OBJ_MD_EXCLUDE_REGIONS(ONOFF onoff, int timer, int thd, int objx = 16, int objy = 16)
        {
            ONOFF = onoff;
            TIMER = timer;
            // The same floor of 16 as the region constructor applies to both sizes here.
            if (!(objx >= 16)) { objx = 16; }
            if (!(objy >= 16)) { objy = 16; }
            OBJX = objx;
            OBJY = objy;
            OBJTHD = thd;
        }
    }

    public struct DATE_DAYLIGHT_SAVING_REQ
    {
        public CONNECT XCONNECT;
        public DATE_CONFIG DATE_CONFIG;
        public DAYLIGHT_SAVING_CONFIG DAYLIGHT_SAVING_CONFIG;

        public DATE_DAYLIGHT_SAVING_REQ(CONNECT xConnect, DATE_CONFIG dateConfig, DAYLIGHT_SAVING_CONFIG savingConfig)
        {
            XCONNECT = xConnect;
            DATE_CONFIG = dateConfig;
            DAYLIGHT_SAVING_CONFIG = savingConfig;
        }
    }

    public struct DATE_CONFIG
    {
        public int TYPE;
        public string CMD1; // MMDD0000YYYY / MM/DD/YYYY
        public string CMD2; // hh:mm:ss
        public string ZONE; // 指定時區 or 系統時區
        
        public DATE_CONFIG(int type, string cmd1, string cmd2, string zone = null)
        {
            TYPE = type;
            // Only TYPE 1 parses the inputs. Convert.ToDateTime uses the current culture and
            // throws FormatException on text it cannot parse. The output is a two-digit month and
            // day, four literal zeros, then a four-digit year. Any other TYPE keeps both strings
            // as given.
            CMD1 = type == 1 ? Convert.ToDateTime(cmd1).ToString("MMdd0000yyyy") : cmd1;
            // HH gives 24-hour time, so an input of "2:05 PM" is stored as "14:05:00".
            CMD2 = type == 1 ? Convert.ToDateTime(cmd2).ToString("HH:mm:ss") : cmd2;
            // Removing every ":00" from the local base offset turns "08:00:00" into "08" and
            // "-05:00:00" into "-05". A half-hour offset, "05:30:00", becomes "05:30".
            if (zone == null) { zone = TimeZoneInfo.Local.BaseUtcOffset.ToString().Replace(":00", ""); }
            // Only a two-character zone gets a plus sign: "08" becomes "+08" and "00" becomes
            // "+00". Signed zones such as "-05" and longer ones such as "05:30" pass through
            // unchanged.
            zone = zone.Length == 2 ? string.Format("+{0}", zone) : zone;
            ZONE = zone;
        }
    }

    public struct DAYLIGHT_SAVING_CONFIG
    {
        public ONOFF ONOFF;
        public DAYLIGHT_SAVING START;
        public DAYLIGHT_SAVING END;
        public DAYLIGHT_SAVING_CONFIG(ONOFF onoff, DAYLIGHT_SAVING s, DAYLIGHT_SAVING e)
        {
            ONOFF = onoff;
            START = s;
            END = e;
        }
    }

    public struct DAYLIGHT_SAVING
    {
        public int TYPE;
        public int MON;
        public int WEEK;
        public int DAY;
        public string TIME;

        /// <summary>
        /// Positionally, time comes before day, and day is optional with a default of 0, unlike the
        /// field order.
        /// </summary>
        public DAYLIGHT_SAVING(int type, int mon, int week, string time, int day = 0)
        {
            TYPE = type;
            MON = mon;
            WEEK = week;
            DAY = day;
            TIME = time;
        }
    }

    public struct COM_REQ
    {
        public CONNECT XCONNECT;
        public int SERIAL_PORT;
        public string SEND_TEXT;

        /// <summary>
        /// Omitting the port selects port 1, and omitting the text sends "123456789". The three
        /// overloads that chain to this() start from zeroed fields and then set both values.
        /// </summary>
        public COM_REQ(CONNECT xConnect) : this()
        {
            XCONNECT = xConnect;
            SERIAL_PORT = 1;
            SEND_TEXT = "123456789";
        }
        public COM_REQ(CONNECT xConnect, string text) : this()
        {
            XCONNECT = xConnect;
            SERIAL_PORT = 1;
            SEND_TEXT = text;
        }
        public COM_REQ(CONNECT xConnect, int serial_port) : this()
        {
            XCONNECT = xConnect;
            SERIAL_PORT = serial_port;
            SEND_TEXT = "123456789";
        }
        /// <summary>
        /// This overload sets every field itself, so it does not chain to this().
        /// </summary>
        public COM_REQ(CONNECT xConnect, int serial_port, string text)
        {
            XCONNECT = xConnect;
            SERIAL_PORT = serial_port;
            SEND_TEXT = text;
        }
    }

    public struct DIO_REQ
    {
        public CONNECT XCONNECT;
        public DIO_CMD CMD;

        public DIO_REQ(CONNECT xConnect, DIO_CMD cmd)
        {
            XCONNECT = xConnect;
            CMD = cmd;
        }
    }

    public struct DIO_MANUAL_REQ
    {
        public CONNECT XCONNECT;
        public DIO_MANUAL_CMD CMD;

        public DIO_MANUAL_REQ(CONNECT xConnect, DIO_MANUAL_CMD cmd)
        {
            XCONNECT = xConnect;
            CMD = cmd;
        }
    }
}
