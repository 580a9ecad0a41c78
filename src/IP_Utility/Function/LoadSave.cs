/*
 * Persists this utility's settings in one XML element, held in G.SettingXml, and maps its sections
 * to and from the format objects used by the forms. OpenXml must run first: it loads or creates
 * the SETTING root beside the executable and publishes it in G.SettingXml, which every other
 * settings method reads and edits in place. Each settings save either updates the attributes of an
 * existing section or adds a whole new section, then calls SaveXml to write the element back to
 * disk; most loads return null or do nothing when their section is absent. Manual devices, URL
 * commands and scan zones are lists of child elements that are also pushed into grids, manual
 * devices are probed on background tasks, and SaveSearch exports the device grid to CSV.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading.Tasks;
using System.Windows.Forms;
using System.Xml.Linq;
using IP_Utility.Design;
using IP_Utility.Parameter;
using IP_Utility.XForm;

namespace IP_Utility.Function
{
    /// <summary>
    /// Static helpers only; it holds no state of its own, and all shared state lives in
    /// G.SettingXml and in the grids reached through CDataGridView.
    /// </summary>
    class LoadSave
    {       
        /// <summary>
        /// Reads DATE_TIME_SETTINGS and splits its two comma lists into a DateTimeSavingFormat, or
        /// returns null when the section is absent. The DateTime list needs at least four fields
        /// and the TimeSaving list at least five, or the indexing below throws. As a side effect it
        /// also sets CStatus.TimeSaving.
        /// </summary>
        public static DateTimeSavingFormat LoadSetting1()
        {
            // G.SettingXml must already be set by OpenXml; calling Elements on a null reference
            // throws.
            XElement xdoc = G.SettingXml;
            DateTimeSavingFormat data = new DateTimeSavingFormat();

            // FirstOrDefault means only the first of any duplicate sections is read, and the save
            // methods likewise update only the first.
            var date1 = xdoc.Elements("DATE_TIME_SETTINGS").FirstOrDefault();

            
            if (date1 == null)
            {
                return null;
            }
            // Both attributes must exist. These are the same strings SaveSetting1 stores verbatim
            // from Datecmd and Savingcmd.
            string date2 = date1.Attribute("DateTime").Value;
            string date3 = date1.Attribute("TimeSaving").Value; 
            
            var date =date2.Split(',');
            // Only a field 0 equal to "2" sets TimeServer; any other value leaves it false.
            data.TimeServer = date[0].Equals("2");
            // Replace deletes every "0000" run anywhere in field 1, not only at its ends.
            data.ServerIpOrDate = date[1].Replace("0000", "");
            data.CycleOrTime = date[2];
            data.TimeZone = date[3];
            


            string[] time = date3.Split(',');

            // These defaults apply to the end rule when the list length is not 9, 10 or 11. The
            // ones become zero after the subtraction below, and endTime stays null.
            int endType= 1;
            int endMonth= 1;
            int endWeek= 1;
            int startDay= 0;
            int endDay= 0;

            

            // A field that fails to parse leaves zero, which becomes -1 after the subtraction
            // further down.
            int startType;
            int.TryParse(time[1], out startType);
            int startMonth;
            int.TryParse(time[2], out startMonth);
            int startWeek;
            int.TryParse(time[3], out startWeek);
            string endTime=null;
            // Fields 0 to 4 have the same layout in every accepted form: saving flag, start type,
            // start month, start week and start time.
            string startTime=time[4];
         
            // Eleven fields: start day at index 5, end type, month and week at 6 to 8, end time at
            // 9 and end day at 10. For example, "1,2,3,1,02:00,0,2,10,5,03:00,0" gives start type
            // 2, month 3, week 1, start day 0, end type 2, month 10, week 5, end time "03:00" and
            // end day 0.
            if(time.Length==11)
            {
                int.TryParse(time[5], out startDay);
                int.TryParse(time[6], out endType);
                int.TryParse(time[7], out endMonth);
                int.TryParse(time[8], out endWeek);
                endTime = time[9];
                int.TryParse(time[10], out endDay);
            }

            // Ten fields are ambiguous, because either the start day or the end day is missing.
            // Index 9 decides: if it parses as an integer, it is the end day and there is no start
            // day; otherwise it is the end time, and index 5 is the start day.
            if(time.Length==10)
            {
                // For example, a list ending "...,03:00,7" parses 7 at index 9, so the first
                // branch runs; a list ending "...,5,03:00" fails to parse "03:00", so the else
                // branch runs.
                if(int.TryParse(time[9], out endDay))
                {
                    int.TryParse(time[5], out endType);
                    int.TryParse(time[6], out endMonth);
                    int.TryParse(time[7], out endWeek);
                    endTime = time[8];
                }
                else
                {
                    int.TryParse(time[5], out startDay);
                    int.TryParse(time[6], out endType);
                    int.TryParse(time[7], out endMonth);
                    int.TryParse(time[8], out endWeek);
                    endTime = time[9];
                }              

            }

            // Nine fields carry neither day: end type, month and week sit at 5 to 7 and the end
            // time at 8, and both days stay at zero.
            if(time.Length==9)
            {
                int.TryParse(time[5], out endType);
                int.TryParse(time[6], out endMonth);
                int.TryParse(time[7], out endWeek);
                endTime = time[8];
            }

            // The global flag is set before the result is built, so other code sees it even if the
            // caller discards the returned object.
            CStatus.TimeSaving = time[0].Equals("1");
          
            data.TimeSaving = CStatus.TimeSaving; 
            // Type, month and week are stored counting from one and exposed counting from zero; in
            // the eleven-field sample, end month 10 becomes 9 and start type 2 becomes 1.
            data.StartType = startType - 1;
            data.EndType = endType - 1;
            data.StartMonth = startMonth - 1;
            data.EndMonth = endMonth - 1;
            data.StartWeek = startWeek - 1;
            data.EndWeek = endWeek - 1;
            data.StartTime = startTime;
            data.EndTime = endTime;
            // A day of 7 folds to 0, so stored days 0 to 7 come out as 0 to 6. Both times are
            // copied as raw strings.
            data.StartDay = startDay.Equals(7) ? 0 : startDay;
            data.EndDay = endDay.Equals(7) ? 0 : endDay;


            return data;
        }

        /// <summary>
        /// Reads the settings of one stream, where n selects the numbered attribute suffix.
        /// SaveSetting3 writes suffixes 1 to 3, so n is expected in that range. Each child element
        /// is optional and skipped when missing, but a child that is present must carry its
        /// numbered attribute. Returns null when VIDEO_SETTINGS is absent.
        /// </summary>
        public static VideoFormat LoadSetting3(int n)
        {
            XElement xdoc = G.SettingXml;
            VideoFormat data = new VideoFormat();
            var date1 = xdoc.Elements("VIDEO_SETTINGS").FirstOrDefault();

            if (date1 == null)
            {
                return null;
            }
            var x1 = date1.Element("StreamNum");
            if(x1 != null)
            {
                int a1;
                // A StreamNum that fails to parse stores 0.
                int.TryParse(x1.Attribute(string.Format("StreamNum{0}", n)).Value, out a1);
                data.StreamNum = a1;
            }


            var x2 = date1.Element("Encoder");
            if(x2 != null)
            {
                data.Encoder = x2.Attribute(string.Format("Encoder{0}", n)).Value;
            }


            var x3 = date1.Element("Resolution");
            if(x3 != null)
            {
                data.Resolution = x3.Attribute(string.Format("Resolution{0}", n)).Value;
            }
            var x4 = date1.Element("Fps");
            if(x4 != null)
            {
                data.Fps = x4.Attribute(string.Format("Fps{0}", n)).Value;
            }
            var x5 = date1.Element("VideoMode");
            if(x5 != null)
            {
                data.VideoMode = x5.Attribute(string.Format("VideoMode{0}", n)).Value;
            }
            var x6 = date1.Element("VideoBitRate");
            if(x6 != null)
            {
                data.VideoBitRate = x6.Attribute(string.Format("VideoBitRate{0}", n)).Value;
            }
            var x7 = date1.Element("VideoBitRateAvg");
            if(x7 != null)
            {
                data.VideoBitRateAvg = x7.Attribute(string.Format("VideoBitRateAvg{0}", n)).Value;
            }

            var x8 = date1.Element("VideoQuality");
            if(x8 != null)
            {
                data.VideoQuality = x8.Attribute(string.Format("VideoQuality{0}", n)).Value;
            }

            var x9 = date1.Element("VideoGop");
            // With no VideoGop element the method returns here, so VideoGop keeps its default and
            // the console line below is skipped.
            if(x9 == null)
            {
                return data;
            }
            int xx;
            int.TryParse(x9.Attribute(string.Format("VideoGop{0}", n)).Value, out xx);
            // The stored GOP value is reduced by one before it is assigned: a stored 1 loads as 0,
            // and an unparseable value loads as -1.
            data.VideoGop = xx-1;


            Console.WriteLine("Load Setting3 {0} Done", n);

            return data;
        }

        /// <summary>
        /// Reads AUDIO_SETTINGS into an AudioFormat, or returns null when the section is absent.
        /// All three attributes must exist, and an unparseable Enable or Volume becomes 0.
        /// </summary>
        public static AudioFormat LoadSetting3_1()
        {
            XElement xdoc = G.SettingXml;
            AudioFormat data = new AudioFormat();
            var date1 = xdoc.Elements("AUDIO_SETTINGS").FirstOrDefault();

            if (date1 == null)
            {
                return null;
            }
            int x1;
            int.TryParse(date1.Attribute("Enable").Value, out x1);
            data.Enable = x1;

            data.Mode = date1.Attribute("Mode").Value;

            int x3;
            int.TryParse(date1.Attribute("Volume").Value,out x3);
            data.Volume = x3;

            Console.WriteLine("Load Setting3_1 Done");
            return data;
        }

        /// <summary>
        /// Returns the index that DoEvent.CultureInfoToIndex gives for the saved culture and
        /// switches CText to that culture on the way. If there is no saved section, or no culture
        /// whose Name matches, it returns the index for the current culture and leaves CText
        /// unchanged.
        /// </summary>
        public static int LoadLanguage()
        {
            XElement xdoc = G.SettingXml;
            var date1 = xdoc.Elements("LANGUAGE").FirstOrDefault();

            if (date1 == null)
            {
                return DoEvent.CultureInfoToIndex(CultureInfo.CurrentCulture);
            }
            string str1 = date1.Attribute("Name").Value;
            
            // This is an exact, case-sensitive match on CultureInfo.Name across every culture the
            // platform knows, so the stored Name must read exactly as SaveLanguage wrote it, e.g.
            // "en-US".
            var lang = CultureInfo.GetCultures(CultureTypes.AllCultures).FirstOrDefault(c => c.Name == str1);

            if (lang == null)
            {
                return DoEvent.CultureInfoToIndex(CultureInfo.CurrentCulture);
            }

            // ChangeLanguage runs before the index is returned, so callers receiving the index
            // already have the new language active.
            CText.ChangeLanguage(lang);
            return DoEvent.CultureInfoToIndex(lang);
        }

        /// <summary>
        /// Stores the two command strings unchanged. LoadSetting1 later splits them on commas, so
        /// they must follow its field layout. An existing section must already have both
        /// attributes.
        /// </summary>
        public static void SaveSetting1(DateTimeSetting x)
        { 
            XElement xdoc = G.SettingXml;
            var data = xdoc.Elements("DATE_TIME_SETTINGS").FirstOrDefault();

            

            if (data != null)
            {
                data.Attribute("DateTime").Value = x.Datecmd;
                data.Attribute("TimeSaving").Value = x.Savingcmd;            
                
            }
            else
            {
                XElement root = new XElement("DATE_TIME_SETTINGS",
                            new XAttribute("DateTime", x.Datecmd),
                            new XAttribute("TimeSaving", x.Savingcmd)                            
                            
                            );                
                
                xdoc.Add(root);
            }
            Console.WriteLine("DATE_TIME_SETTINGS Save Done");
            LoadSave.SaveXml();
        }
        /// <summary>
        /// Writes the three slots of every MONTINO_SETTINGS field. If the section exists, only the
        /// child elements present are updated, and each of their three attributes must exist. If it
        /// is absent, the whole section is built fresh. SaveXml then writes the file.
        /// </summary>
        public static void SaveSetting2(MontionFormat x)
        {
         
            XElement xdoc = G.SettingXml;
          
            
            var m1 = xdoc.Elements("MONTINO_SETTINGS").FirstOrDefault();

            

            if (m1 != null)
            {
                var xx = m1.Element("Enable");
                if(xx != null)
                {
                    // ToString on the bool fields writes "True" or "False", while the XAttribute
                    // constructor in the new-section branch writes "true" or "false". LoadSetting2
                    // compares without case, so both forms load.
                    xx.Attribute("Enable1").Value = x.Enable1.ToString();

                    xx.Attribute("Enable2").Value = x.Enable2.ToString();

                    xx.Attribute("Enable3").Value = x.Enable3.ToString();
                }
                

                var xx_1 = m1.Element("All");
                if(xx_1 != null)
                {
                    xx_1.Attribute("AllV1").Value = x.AllV1.ToString();
                    xx_1.Attribute("AllV2").Value = x.AllV2.ToString();
                    xx_1.Attribute("AllV3").Value = x.AllV3.ToString();

                }
                
                var xx_2 = m1.Element("Sx");
                if(xx_2 != null)
                {
                    xx_2.Attribute("Sx1").Value = x.Sx1.ToString();

                    xx_2.Attribute("Sx2").Value = x.Sx2.ToString();

                    xx_2.Attribute("Sx3").Value = x.Sx3.ToString();
                }

                var xx_3 = m1.Element("Sy");
                if(xx_3 != null)
                {
                    xx_3.Attribute("Sy1").Value = x.Sy1.ToString();

                    xx_3.Attribute("Sy2").Value = x.Sy2.ToString();

                    xx_3.Attribute("Sy3").Value = x.Sy3.ToString();
                }
                
                var xx_4 = m1.Element("Ex");
                if(xx_4 != null)
                {
                    xx_4.Attribute("Ex1").Value = x.Ex1.ToString();
                    xx_4.Attribute("Ex2").Value = x.Ex2.ToString();
                    xx_4.Attribute("Ex3").Value = x.Ex3.ToString();

                }
                
                var xx_5 = m1.Element("Ey");
                if(xx_5 != null)
                {
                    xx_5.Attribute("Ey1").Value = x.Ey1.ToString();
                    xx_5.Attribute("Ey2").Value = x.Ey2.ToString();
                    xx_5.Attribute("Ey3").Value = x.Ey3.ToString();

                }
                
                var xx_6 = m1.Element("Sen");
                if(xx_6 != null)
                {
                    xx_6.Attribute("Sen1").Value = x.Sen1.ToString();
                    xx_6.Attribute("Sen2").Value = x.Sen2.ToString();
                    xx_6.Attribute("Sen3").Value = x.Sen3.ToString();

                }
                
                
                var xx_7 = m1.Element("Sec");
                if(xx_7 != null)
                {
                    xx_7.Attribute("Sec1").Value = x.Sec1.ToString();
                    xx_7.Attribute("Sec2").Value = x.Sec2.ToString();
                    xx_7.Attribute("Sec3").Value = x.Sec3.ToString();

                }
                
                var xx_8 = m1.Element("Size");
                if(xx_8 != null)
                {
                    xx_8.Attribute("Size1").Value = x.Size1.ToString();
                    xx_8.Attribute("Size2").Value = x.Size2.ToString();
                    xx_8.Attribute("Size3").Value = x.Size3.ToString();

                }
                
                var xx_9 = m1.Element("Old");
                if(xx_9 != null)
                {
                    xx_9.Attribute("Old1").Value = x.Old1.ToString();
                    xx_9.Attribute("Old2").Value = x.Old2.ToString();
                    xx_9.Attribute("Old3").Value = x.Old3.ToString();
                }
                


            }
            else
            {
               // The child order here differs from the update branch, which does not matter
               // because LoadSetting2 looks up each child by name.
               XElement root = new XElement("MONTINO_SETTINGS",   
                           new XElement("Enable",
                            new XAttribute("Enable1", x.Enable1),
                            new XAttribute("Enable2", x.Enable2),
                            new XAttribute("Enable3", x.Enable3)
                            ),

                            new XElement("All",
                            new XAttribute("AllV1", x.AllV1),
                            new XAttribute("AllV2", x.AllV2),
                            new XAttribute("AllV3", x.AllV3)
                            ),
                            new XElement("Old",
                            new XAttribute("Old1", x.Old1),
                            new XAttribute("Old2", x.Old2),
                            new XAttribute("Old3", x.Old3)
                            ),

                            new XElement("Sx",
                            new XAttribute("Sx1",x.Sx1),
                            new XAttribute("Sx2",x.Sx2),
                            new XAttribute("Sx3",x.Sx3)
                            ),

                            new XElement("Sy",
                            new XAttribute("Sy1",x.Sy1),
                            new XAttribute("Sy2",x.Sy2),
                            new XAttribute("Sy3",x.Sy3)
                            ),

                            new XElement("Ex",
                            new XAttribute("Ex1",x.Ex1),
                            new XAttribute("Ex2",x.Ex2),
                            new XAttribute("Ex3",x.Ex3)
                            ),

                            new XElement("Ey",
                            new XAttribute("Ey1",x.Ey1),
                            new XAttribute("Ey2",x.Ey2),
                            new XAttribute("Ey3",x.Ey3)
                            ),

                            new XElement("Sen",
                            new XAttribute("Sen1",x.Sen1),
                            new XAttribute("Sen2",x.Sen2),
                            new XAttribute("Sen3",x.Sen3)
                            ),

                            new XElement("Sec",
                            new XAttribute("Sec1",x.Sec1),
                            new XAttribute("Sec2",x.Sec2),
                            new XAttribute("Sec3",x.Sec3)
                            ),
                            new XElement("Size",
                            new XAttribute("Size1",x.Size1),
                            new XAttribute("Size2",x.Size2),
                            new XAttribute("Size3",x.Size3))
                        );                
                
                // The new section is appended under SETTING, after any sections already there.
                xdoc.Add(root);
                
            }
            Console.WriteLine("MONTINO_SETTINGS Save Done");
            LoadSave.SaveXml();
            
        }
        /// <summary>
        /// Rebuilds a MontionFormat from MONTINO_SETTINGS, or returns null when the section is
        /// absent. Each child element is optional and leaves its fields at their defaults when
        /// missing. Integer attributes that fail to parse become 0.
        /// </summary>
        public static MontionFormat LoadSetting2()
        {
            XElement xdoc = G.SettingXml;
            MontionFormat data = new MontionFormat();
            var m1 = xdoc.Elements("MONTINO_SETTINGS").FirstOrDefault();

            if (m1 == null)
            {
                return null;
            }

            //Enable
            var xx = m1.Element("Enable");

            if(xx != null)
            {
                int x1;
                int.TryParse(xx.Attribute("Enable1").Value, out x1);
                data.Enable1 = x1;

                int x2;
                int.TryParse(xx.Attribute("Enable2").Value, out x2);
                data.Enable2 = x2;

                int x3;
                int.TryParse(xx.Attribute("Enable3").Value, out x3);
                data.Enable3 = x3;
            }
            

            var xx_1 = m1.Element("All");
            if(xx_1 != null)
            {
                // Only a value equal to "true", ignoring case, counts as true; anything else,
                // including "1", gives false.
                data.AllV1 = xx_1.Attribute("AllV1").Value.Equals("True", StringComparison.OrdinalIgnoreCase);
                data.AllV2 = xx_1.Attribute("AllV2").Value.Equals("True", StringComparison.OrdinalIgnoreCase);
                data.AllV3 = xx_1.Attribute("AllV3").Value.Equals("True", StringComparison.OrdinalIgnoreCase);
            }
           
            
            var xx_2 = m1.Element("Sx");
            if(xx_2 != null)
            {
                int x1_1;
                int.TryParse(xx_2.Attribute("Sx1").Value, out x1_1);
                data.Sx1 = x1_1;

                int x2_1;
                int.TryParse(xx_2.Attribute("Sx2").Value, out x2_1);
                data.Sx2 = x2_1;

                int x3_1;
                int.TryParse(xx_2.Attribute("Sx3").Value, out x3_1);
                data.Sx3 = x3_1;
            }
            

            var xx_3 = m1.Element("Sy");
            if(xx_3 != null)
            {
                int x1_1;
                int.TryParse(xx_3.Attribute("Sy1").Value, out x1_1);
                data.Sy1 = x1_1;

                int x2_1;
                int.TryParse(xx_3.Attribute("Sy2").Value, out x2_1);
                data.Sy2 = x2_1;

                int x3_1;
                int.TryParse(xx_3.Attribute("Sy3").Value, out x3_1);
                data.Sy3 = x3_1;
            }
            

            
            var xx_4 = m1.Element("Ex");
            if(xx_4 != null)
            {
                int x1_1;
                int.TryParse(xx_4.Attribute("Ex1").Value, out x1_1);
                data.Ex1 = x1_1;
                int x2_1;
                int.TryParse(xx_4.Attribute("Ex2").Value, out x2_1);
                data.Ex2 = x2_1;
                int x3_1;
                int.TryParse(xx_4.Attribute("Ex3").Value, out x3_1);
                data.Ex3 = x3_1;
            }
            
           
            var xx_5 = m1.Element("Ey");
            if(xx_5 != null)
            {
                int x1_1;
                int.TryParse(xx_5.Attribute("Ey1").Value, out x1_1);
                data.Ey1 = x1_1;
                int x2_1;
                int.TryParse(xx_5.Attribute("Ey2").Value, out x2_1);
                data.Ey2 = x2_1;
                int x3_1;
                int.TryParse(xx_5.Attribute("Ey3").Value, out x3_1);
                data.Ey3 = x3_1;
            }
            
           
            var xx_6 = m1.Element("Sen");
            if(xx_6 != null)
            {
                int x1_1;
                int.TryParse(xx_6.Attribute("Sen1").Value, out x1_1);
                data.Sen1 = x1_1;
                int x2_1;
                int.TryParse(xx_6.Attribute("Sen2").Value, out x2_1);
                data.Sen2 = x2_1;
                int x3_1;
                int.TryParse(xx_6.Attribute("Sen3").Value, out x3_1);
                data.Sen3 = x3_1;
            }
            
           

            var xx_7 = m1.Element("Sec");
            if(xx_7 != null)
            {
                int x1_1;
                int.TryParse(xx_7.Attribute("Sec1").Value, out x1_1);
                data.Sec1 = x1_1;
                int x2_1;
                int.TryParse(xx_7.Attribute("Sec2").Value, out x2_1);
                data.Sec2 = x2_1;
                int x3_1;
                int.TryParse(xx_7.Attribute("Sec3").Value, out x3_1);
                data.Sec3 = x3_1;
            }
            
           
            var xx_8 = m1.Element("Size");
            if(xx_8 != null)
            {
                int x1_1;
                int.TryParse(xx_8.Attribute("Size1").Value, out x1_1);
                data.Size1 = x1_1;
                int x2_1;
                int.TryParse(xx_8.Attribute("Size2").Value, out x2_1);
                data.Size2 = x2_1;
                int x3_1;
                int.TryParse(xx_8.Attribute("Size3").Value, out x3_1);
                data.Size3 = x3_1;
            }

            var xx_9 = m1.Element("Old");
            if(xx_9 != null)
            {
                // The Old flags use the same case-insensitive "true" test as the All flags above.
                data.Old1 = xx_9.Attribute("Old1").Value.Equals("True", StringComparison.OrdinalIgnoreCase);
                data.Old2 = xx_9.Attribute("Old2").Value.Equals("True", StringComparison.OrdinalIgnoreCase);
                data.Old3 = xx_9.Attribute("Old3").Value.Equals("True", StringComparison.OrdinalIgnoreCase);
            }
            


            Console.WriteLine("Load Setting2 Done");
            return data;
        }
        

     
        /// <summary>
        /// Writes three streams at once, with s1 under suffix 1, s2 under 2 and s3 under 3,
        /// matching the n that LoadSetting3 reads with. In an existing section, missing child
        /// elements are skipped and their attributes are not created.
        /// </summary>
        public static void SaveSetting3(VideoFormat s1,VideoFormat s2,VideoFormat s3)
        {         
            XElement xdoc = G.SettingXml;
            var xxdata = xdoc.Elements("VIDEO_SETTINGS").FirstOrDefault();

            

            if (xxdata != null)
            {

                var x1 = xxdata.Element("StreamNum");
                if(x1 != null)
                {
                    x1.Attribute("StreamNum1").Value = s1.StreamNum.ToString();

                    x1.Attribute("StreamNum2").Value = s2.StreamNum.ToString();

                    x1.Attribute("StreamNum3").Value = s3.StreamNum.ToString();
                }
                

                var x2 = xxdata.Element("Encoder");
                if(x2 != null)
                {
                    // A null Encoder or other string field throws here, because an attribute value
                    // cannot be set to null; the XAttribute constructor in the new-section branch
                    // rejects null the same way.
                    x2.Attribute("Encoder1").Value = s1.Encoder;
                    x2.Attribute("Encoder2").Value = s2.Encoder;
                    x2.Attribute("Encoder3").Value = s3.Encoder;
                }
                
                var x3 = xxdata.Element("Resolution");
                if(x3 != null)
                {
                    x3.Attribute("Resolution1").Value = s1.Resolution;
                    x3.Attribute("Resolution2").Value = s2.Resolution;
                    x3.Attribute("Resolution3").Value = s3.Resolution;
                }

                var x4 = xxdata.Element("Fps");
                if(x4 != null)
                {
                    x4.Attribute("Fps1").Value = s1.Fps;
                    x4.Attribute("Fps2").Value = s2.Fps;
                    x4.Attribute("Fps3").Value = s3.Fps;
                }

                var x5 = xxdata.Element("VideoMode");
                if(x5 != null)
                {
                    x5.Attribute("VideoMode1").Value = s1.VideoMode;
                    x5.Attribute("VideoMode2").Value = s2.VideoMode;
                    x5.Attribute("VideoMode3").Value = s3.VideoMode;
                    

                }

                var x6 = xxdata.Element("VideoBitRate");
                if(x6 != null)
                {
                    x6.Attribute("VideoBitRate1").Value = s1.VideoBitRate;
                    x6.Attribute("VideoBitRate2").Value = s2.VideoBitRate;
                    x6.Attribute("VideoBitRate3").Value = s3.VideoBitRate;
                    

                }

                var x7 = xxdata.Element("VideoBitRateAvg");
                if(x7 != null)
                {
                    x7.Attribute("VideoBitRateAvg1").Value = s1.VideoBitRateAvg;
                    x7.Attribute("VideoBitRateAvg2").Value = s2.VideoBitRateAvg;
                    x7.Attribute("VideoBitRateAvg3").Value = s3.VideoBitRateAvg;
                    

                }

                var x8 = xxdata.Element("VideoQuality");
                if(x8 != null)
                {
                    x8.Attribute("VideoQuality1").Value = s1.VideoQuality;
                    x8.Attribute("VideoQuality2").Value = s2.VideoQuality;
                    x8.Attribute("VideoQuality3").Value = s3.VideoQuality;
                    

                }

                var x9 = xxdata.Element("VideoGop");
                if(x9 != null)
                {
                    x9.Attribute("VideoGop1").Value = s1.VideoGop.ToString();
                    x9.Attribute("VideoGop2").Value = s2.VideoGop.ToString();
                    x9.Attribute("VideoGop3").Value = s3.VideoGop.ToString();
                }
            

            }
            else
            {
                // A new section is built with all nine children, so later updates find every
                // element present.
                XElement video = new XElement("VIDEO_SETTINGS",                       
                         new XElement("StreamNum",
                            new XAttribute("StreamNum1", s1.StreamNum),
                            new XAttribute("StreamNum2", s2.StreamNum),
                            new XAttribute("StreamNum3", s3.StreamNum)),

                        new XElement("Encoder",
                            new XAttribute("Encoder1", s1.Encoder),
                            new XAttribute("Encoder2", s2.Encoder),
                            new XAttribute("Encoder3", s3.Encoder)),
                        new XElement("Resolution",
                            new XAttribute("Resolution1", s1.Resolution),
                            new XAttribute("Resolution2", s2.Resolution),
                            new XAttribute("Resolution3", s3.Resolution)),
                        new XElement("Fps",
                            new XAttribute("Fps1", s1.Fps),
                            new XAttribute("Fps2", s2.Fps),
                            new XAttribute("Fps3", s3.Fps)),

                        new XElement("VideoMode",
                            new XAttribute("VideoMode1", s1.VideoMode),
                            new XAttribute("VideoMode2", s2.VideoMode),
                            new XAttribute("VideoMode3", s3.VideoMode)),

                        new XElement("VideoBitRate",
                            new XAttribute("VideoBitRate1", s1.VideoBitRate),
                            new XAttribute("VideoBitRate2", s2.VideoBitRate),
                            new XAttribute("VideoBitRate3", s3.VideoBitRate)),

                        new XElement("VideoBitRateAvg",
                            new XAttribute("VideoBitRateAvg1", s1.VideoBitRateAvg),
                            new XAttribute("VideoBitRateAvg2", s2.VideoBitRateAvg),
                            new XAttribute("VideoBitRateAvg3", s3.VideoBitRateAvg)),

                        new XElement("VideoQuality",
                            new XAttribute("VideoQuality1", s1.VideoQuality),
                            new XAttribute("VideoQuality2", s2.VideoQuality),
                            new XAttribute("VideoQuality3", s3.VideoQuality)),

                        new XElement("VideoGop",
                            new XAttribute("VideoGop1", s1.VideoGop),
                            new XAttribute("VideoGop2", s2.VideoGop),
                            new XAttribute("VideoGop3", s3.VideoGop))
                                                       
                      );
                    xdoc.Add(video);
            }

            Console.WriteLine("VIDEO_SETTINGS Save Done");
            LoadSave.SaveXml();

        }

        /// <summary>
        /// Updates or creates AUDIO_SETTINGS with Enable, Mode and Volume. Mode is written as a
        /// string and the other two as integer text, matching how LoadSetting3_1 parses them.
        /// </summary>
        public static void SaveSetting3_1(AudioFormat a)
        {
            XElement xdoc = G.SettingXml;
            var date1 = xdoc.Elements("AUDIO_SETTINGS").FirstOrDefault();
            if(date1 != null)
            {
                date1.Attribute("Enable").Value = a.Enable.ToString();
                date1.Attribute("Mode").Value = a.Mode;
                date1.Attribute("Volume").Value = a.Volume.ToString();               

            }
            else
            {
                XElement audio = new XElement("AUDIO_SETTINGS",                       
                         new XAttribute("Enable", a.Enable),
                         new XAttribute("Mode", a.Mode),
                         new XAttribute("Volume", a.Volume)
                         
                                              
                      );
                       xdoc.Add(audio);
            }
            Console.WriteLine("AUDIO_SETTINGS Save Done");
            SaveXml();
            
        }


        /// <summary>
        /// Stores both the Name and the DisplayName of the culture; only Name is used by
        /// LoadLanguage to find the culture again.
        /// </summary>
        public static void SaveLanguage(CultureInfo lang)
        {
            XElement xdoc = G.SettingXml;
            var date1 = xdoc.Elements("LANGUAGE").FirstOrDefault();

           
            if(date1 != null)
            {               
                date1.Attribute("Name").Value = lang.Name;
                date1.Attribute("DisplayName").Value = lang.DisplayName;               
                
            }
            else
            {
                XElement language = new XElement("LANGUAGE",

                         new XAttribute("Name", lang.Name),
                         new XAttribute("DisplayName", lang.DisplayName)
                      );
               xdoc.Add(language);
            }
            Console.WriteLine("LANGUAGE Save Done");
            LoadSave.SaveXml();
            
        }

        /// <summary>
        /// Must run before any other method here, since all of them read G.SettingXml. Loads the
        /// settings file beside the executable, or starts an empty document, then makes sure a
        /// SETTING root exists and publishes that element.
        /// </summary>
        public static void OpenXml()
        {
            string file_name = string.Format("{0}\\{1}", Application.StartupPath, "IP_Utility_Setting.xml");
            XDocument xdoc = File.Exists(file_name) ? XDocument.Load(file_name) : new XDocument();
            // An XDocument holds only one root element, so a loaded file is expected to use
            // SETTING as its root.
            XElement setting = xdoc.Element("SETTING");
            if(setting == null)
            {
                xdoc.Add(new XElement("SETTING"));             
            }
            // Only the element is stored globally, and every other method edits it in place.
            G.SettingXml = xdoc.Element("SETTING");            
            if (!File.Exists(file_name))
            {
                try
                {
                    xdoc.Save(file_name); // first run: SaveXml writes only to a file that exists
                }
                catch
                {
                    // a folder that can't be written keeps the settings for this run only
                }
            }
        }
        /// <summary>
        /// Writes G.SettingXml back to the same path. It does nothing when the file is missing or
        /// the element is null, and it swallows any write error, so a failed save leaves the change
        /// in memory only, with no message.
        /// </summary>
        public static void SaveXml()
        {
            try
            {
                string file_name = string.Format("{0}\\{1}", Application.StartupPath, "IP_Utility_Setting.xml");               
                if (!File.Exists(file_name))
                {
                    return;
                }

                if (G.SettingXml == null)
                {
                    return;
                }               
              
                // The lock only orders this save against other code that locks the same element;
                // the edits made by the save methods above run without it.
                lock (G.SettingXml)
                {
                    G.SettingXml.Save(file_name);
                }
                
            }
            catch
            {
                return;
            }         
            
        }       

        /// <summary>
        /// Exports the device grid to a timestamped CSV file beside the executable. Any exception,
        /// such as a failed write, is shown in a message box instead of propagating.
        /// </summary>
        public static void SaveSearch()
        {
           

            try
            {
                StringBuilder csvData = new StringBuilder();


                //字串標題
                csvData.AppendLine("No,IP Address,Serial No.\t,MAC Address,FW Version,\tModel,Multicast IP");

                // A row is kept only when all six cells hold a value, and its number is its grid
                // position plus one. Skipped rows therefore leave gaps: if the second row has an
                // empty cell, the output rows are numbered 1 and 3.
                var stringData = from row in CDataGridView.View.Rows.Cast<DataGridViewRow>()
                                 let id = row.Index + 1
                                 let value = row.Cells["DEVICE_WAN_IP"].Value
                                 where value != null
                                 let ip = value.ToString()
                                 let value1 = row.Cells["DEVICE_PRODUCTION_ID"].Value
                                 where value1 != null
                                 let sn = value1.ToString()
                                 let value2 = row.Cells["DEVICE_MAC_ADDRESS"].Value
                                 where value2 != null
                                 let mac = value2.ToString()
                                 let value3 = row.Cells["DEVICE_FIRMWARE_VERSION"].Value
                                 where value3 != null
                                 let fw = value3.ToString()
                                 let value4 = row.Cells["DEVICE_MODEL"].Value
                                 where value4 != null
                                 let model = value4.ToString()
                                 let value5 = row.Cells["DEVICE_MULTICAST_IP"].Value
                                 where value5 != null
                                 let multicast = value5.ToString()
                                 select string.Format("{0},{1},{2},{3},{4},{5},{6}", id, ip, sn, mac, fw, model, multicast);





                //使用迴圈走訪每個/每一列
                foreach (var rowValue in stringData)
                {
                    csvData.AppendLine(rowValue);
                }



                DateTime datetime = DateTime.Now;                
                // The timestamp in the name has one-second resolution, so two exports within the
                // same second share a file name and the later WriteAllText overwrites the earlier
                // file.
                string datetimeString = datetime.ToString("yyyyMMddHHmmss");
                string filename = string.Format("IPUtility_{0}", datetimeString);
                string file_name = string.Format("{0}\\{1}.csv", Application.StartupPath, filename);                
                //儲存字串到csv
                File.WriteAllText(file_name, csvData.ToString());


            }
            catch (Exception ex)
            {
                SimpleMBox.ShowCentered(ex.Message);
            }
         
        }
        /// <summary>
        /// Starts one background task for each child of MANUAL_IP, which probes that device and
        /// puts it into the device grid. The method returns at once without waiting for the tasks.
        /// Each child is expected to have the Ip and Port attributes that ManualDeviceSave writes.
        /// </summary>
        public static void ManualDeviceLoad()
        {
            XElement xdoc = G.SettingXml;
            var date1 = xdoc.Elements("MANUAL_IP").FirstOrDefault();
            if(date1 == null)
            {
                return;
            }
            

            var x = date1.Elements();
            foreach(var data in x)
            {
                // A local copy taken per iteration gives each task's lambda its own element.
                var temp_data = data;
                {
                    Task.Factory.StartNew(() =>
                    {
                        // Each task raises this flag when it starts and clears it when it ends.
                        G.OnLoadManualDevice = true;

                        string a1 = temp_data.Attribute("Ip").Value;
                        // The address is recorded in G.Mip before any connection attempt, whether
                        // or not the device answers.
                        G.Mip.Add(a1);
                        int a2;
                        int.TryParse(temp_data.Attribute("Port").Value, out a2);
                        // The status starts as manual-add OK. Within this method it changes only
                        // when the connection fails; on success the row is handed to
                        // MDevice.GetDevice.
                        var device = new RowViewFormat { Ip = a1, Port = a2, Status = CText.IDS_ST_MANUALADD_OK,Code=Code.IDS_ST_MANUALADD_OK };

                        // IPAddress.Parse needs the stored Ip to be a literal address; any other
                        // text throws inside the task.
                        if (MDevice.ConnectCheck(IPAddress.Parse(a1), a2))
                        {

                            MDevice.GetDevice(device);
                        }
                        else
                        {
                            device.Status = CText.IDS_ST_TCP_FAIL;
                            device.Code = Code.IDS_ST_TCP_FAIL;
     
                            // Checking G.Lip and adding the row under one lock keeps two of these
                            // tasks from both adding a row for the same address.
                            lock (G.Lip)
                            {
                                // A device already listed gets only its status cell updated to TCP
                                // failure; otherwise a new row is added with that status.
                                if (G.Lip.Contains(device.Ip))
                                {
                                    Data.QUpdate(device.Ip, "DEVICE_STATUS_REPORT", CText.IDS_ST_TCP_FAIL, Code.IDS_ST_TCP_FAIL);
                                }
                                else
                                {
                                    Data.RowAdd(device);
                                }
                            }  
                            
                        
                        }

                        G.OnLoadManualDevice = false;
                        return;
                    });
                    
                }
            }

        }

        /// <summary>
        /// Upserts one manual device keyed by MAC. An entry whose trimmed Mac equals data.Mac gets
        /// its Ip and Port rewritten; otherwise a new DEVICE is appended. If MANUAL_IP is absent,
        /// it is created around this first device.
        /// </summary>
        public static void ManualDeviceSave(MFormat data)
        {
            XElement xdoc = G.SettingXml;
            var date1 = xdoc.Elements("MANUAL_IP").FirstOrDefault();

            if(date1 != null)
            {
                // Only the stored side is trimmed, so data.Mac must already be free of surrounding
                // spaces to match. Each DEVICE checked must carry a Mac attribute, and only the
                // first match is updated.
                var device =date1.Elements("DEVICE").FirstOrDefault(x => x.Attribute("Mac").Value.Trim() == data.Mac);
                if(device != null)
                {
                    device.Attribute("Mac").Value = data.Mac;
                    device.Attribute("Ip").Value = data.Ip.ToString();
                    device.Attribute("Port").Value = data.Port.ToString();

                }
                else
                {
                    Console.WriteLine(data.Mac);
                    XElement xr = new XElement("DEVICE",
                        new XAttribute("Mac", data.Mac),
                        new XAttribute("Ip", data.Ip),
                        new XAttribute("Port", data.Port)
                        
                        );
                    date1.Add(xr);
                }
                
            }
           
            else
            {             

                XElement root = new XElement("MANUAL_IP",
                    new XElement("DEVICE",
                        new XAttribute("Mac", data.Mac),
                        new XAttribute("Ip", data.Ip),
                        new XAttribute("Port", data.Port)                        
                        )
                        
                        );
                xdoc.Add(root);
            }
            SaveXml();
            
        }

        /// <summary>
        /// Removes the first DEVICE whose trimmed Ip equals data.Ip as text. The key here is the
        /// IP, not the MAC that ManualDeviceSave matches on. If the settings, the section or the
        /// entry is missing, it does nothing and skips saving.
        /// </summary>
        public static void ManualDeviceDelete(MFormat data)
        {
            XElement xdoc = G.SettingXml;
            if(xdoc == null)
            {
                return;
            }

            var date1 = xdoc.Elements("MANUAL_IP").FirstOrDefault();
            if(date1 == null)
            {
                return;
            }
            var date2 = date1.Elements("DEVICE").FirstOrDefault(x => x.Attribute("Ip").Value.Trim() == data.Ip.ToString());
            if(date2 == null)
            {
                return;
            }
            // Remove detaches the entry from the in-memory tree; the file changes only through the
            // SaveXml call that follows.
            date2.Remove();
            SaveXml();
            
            
        }


        /// <summary>
        /// Pushes each child of URL_CMD into the Setting4 grid in document order, and each child
        /// needs Cgi and Cmd attributes. It does nothing when the settings or the section is
        /// missing.
        /// </summary>
        public static void XUrlCmdLoad()
        {
            XElement xdoc = G.SettingXml;
            if (xdoc == null)
            {
                return;
            }

            var date1 = xdoc.Elements("URL_CMD").FirstOrDefault();

            if (date1 == null)
            {
                return;
            }
            // The projection is lazy, so each XUrlFormat is built just as its row is added.
            var x = date1.Elements();
            foreach (var data in x.Select(data => new XUrlFormat()
            {
                Cgi = data.Attribute("Cgi").Value,
                Cmd = data.Attribute("Cmd").Value

            }))
            {
                Setting4.AddUrlRow(data);
            }
        }
        /// <summary>
        /// The Cgi and Cmd pair is the key. Saving an existing pair appends nothing and only
        /// rewrites it, which drops any whitespace around the stored values. A new pair is
        /// appended, and URL_CMD is created if needed. SaveXml runs in every case.
        /// </summary>
        public static void XUrlCmdSave(XUrlFormat data)
        {

            XElement xdoc = G.SettingXml;

              
            var date1 = xdoc.Elements("URL_CMD").FirstOrDefault();
            if (date1 != null)
            {
               
                // Every SEND checked must carry both attributes. The incoming pair is compared as
                // given, while only the stored side is trimmed.
                var send = date1.Elements("SEND").FirstOrDefault(x => x.Attribute("Cgi").Value.Trim() == data.Cgi
                && x.Attribute("Cmd").Value.Trim() == data.Cmd);

                if (send != null)
                {
                    send.Attribute("Cgi").Value = data.Cgi;
                    send.Attribute("Cmd").Value = data.Cmd;
                       

                }
                else
                {
                    XElement p = new XElement("SEND",
                        new XAttribute("Cgi", data.Cgi),
                        new XAttribute("Cmd", data.Cmd)                        
                        
                        );
                    date1.Add(p);

                }
            }
            else
            {
                XElement xx = new XElement("URL_CMD", 
                    new XElement("SEND",
                        new XAttribute("Cgi", data.Cgi),
                        new XAttribute("Cmd", data.Cmd)                        
                        
                        ));

                xdoc.Add(xx);
            }
            SaveXml();

        }

        /// <summary>
        /// Deletes grid row rowId and the SEND entry that matches its URL_CGI and URL_CMD cells;
        /// rowId must be a valid row index. If the settings element or the URL_CMD section is
        /// missing, the method returns before saving or touching the grid.
        /// </summary>
        public static void XUrlCmdDelete(int rowId)
        {
            var h1 = CDataGridView.XUrl.Rows[rowId].Cells["URL_CGI"].Value;

            if(h1 != null)
            {
                var h2 = CDataGridView.XUrl.Rows[rowId].Cells["URL_CMD"].Value;
                if(h2 != null)
                {
                    XUrlFormat data = new XUrlFormat()
                    {
                        Cgi = h1.ToString(),
                        Cmd = h2.ToString()
                    };

                    XElement xdoc = G.SettingXml;


                    if (xdoc == null)
                    {
                        return;
                    }
                    var date1 = xdoc.Elements("URL_CMD").FirstOrDefault();

                    if (date1 == null)
                    {
                        return;
                    }
                    var date2 = date1.Elements("SEND").FirstOrDefault(x => x.Attribute("Cgi").Value.Trim() == data.Cgi
                    && x.Attribute("Cmd").Value.Trim() == data.Cmd);
                    if (date2 != null)
                    {
                        date2.Remove();
                    }
                }
                
            }
            // This point is reached whether or not an entry was removed, so an empty cell or an
            // unmatched pair still leads to a save and the removal of the grid row.
            SaveXml();
            CDataGridView.XUrl.Rows.RemoveAt(rowId);

        }

        /// <summary>
        /// Rebuilds the scan-zone rows from each SCAN_ZONE child, parsing PORT and QTY (0 when
        /// unparseable). XScan.NewSize is called once after all rows are added, not once per row.
        /// </summary>
        public static void XScanZoneLoad()
        {
            XElement xdoc = G.SettingXml;

            var s1 = xdoc.Elements("SCAN_ZONE").FirstOrDefault();

            if(s1==null)
            {
                return;
            }
            var s2 = s1.Elements();
            foreach(var data in s2)
            {
                int x1;
                int.TryParse(data.Attribute("PORT").Value, out x1);
                int x2;
                int.TryParse(data.Attribute("QTY").Value, out x2);

                var data1 = new XScan.XScanRow()
                {
                    IpStart = data.Attribute("IPSTART").Value,
                    IpEnd = data.Attribute("IPEND").Value,
                    Port = x1,
                    Qty = x2
                };
                XScan.AddRow(data1);
            }
            XScan.NewSize();
        }
        /// <summary>
        /// Upserts a zone keyed on IPSTART, IPEND and PORT together. A zone with the same three
        /// values gets its QTY replaced, while a change of port or of either end adds a second ZONE
        /// instead of moving the old one.
        /// </summary>
        public static void XScanZoneSave(XScan.XScanRow data)
        {
            XElement xdoc = G.SettingXml;
            var date1 = xdoc.Elements("SCAN_ZONE").FirstOrDefault();
            if(date1 != null)
            {
                // The port is compared as decimal text against the trimmed stored value, so a
                // stored " 80 " matches port 80 but "080" does not.
                var date2 = date1.Elements("ZONE").FirstOrDefault(x => x.Attribute("IPSTART").Value.Trim() == data.IpStart &&
                x.Attribute("IPEND").Value.Trim() == data.IpEnd && x.Attribute("PORT").Value.Trim() == data.Port.ToString());
                if(date2 != null)
                {
                    date2.Attribute("IPSTART").Value = data.IpStart;
                    date2.Attribute("IPEND").Value = data.IpEnd;
                    date2.Attribute("QTY").Value = data.Qty.ToString();
                    date2.Attribute("PORT").Value = data.Port.ToString();
                }
                else
                {
                    XElement x = new XElement("ZONE",
                        new XAttribute("IPSTART",data.IpStart),
                        new XAttribute("IPEND",data.IpEnd),
                        new XAttribute("QTY",data.Qty),
                        new XAttribute("PORT",data.Port));
                    date1.Add(x);
                }

            }
            else
            {
                XElement root = new XElement("SCAN_ZONE",
                    new XElement("ZONE",
                    new XAttribute("IPSTART",data.IpStart),
                    new XAttribute("IPEND",data.IpEnd),
                    new XAttribute("QTY",data.Qty),
                    new XAttribute("PORT",data.Port)
                    ));
                xdoc.Add(root);

            }

            SaveXml();
        }

        /// <summary>
        /// Removes the scan zone shown in grid row rowId, matched on its IP_START, IP_END and PORT
        /// cells, then saves, removes the grid row and resizes. With no settings element or no
        /// SCAN_ZONE section, it returns before touching the grid.
        /// </summary>
        public static void XScanZoneDelete(int rowId)
        {
            XElement xdoc = G.SettingXml;
            if(xdoc==null)
            {
                return;
            }
            var x1 = xdoc.Elements("SCAN_ZONE").FirstOrDefault();
            if(x1 == null)
            {
                return;
            }
            var xx = IP_Utility.Parameter.CDataGridView.XScan.Rows[rowId].Cells["PORT"].Value;
            if(xx != null)
            {
                int port;
                // A PORT cell that does not parse gives 0, which then matches only a stored PORT
                // of "0".
                int.TryParse(xx.ToString(), out port);


                var xx1 = IP_Utility.Parameter.CDataGridView.XScan.Rows[rowId].Cells["IP_START"].Value;
                if(xx1 != null)
                {
                    var xx2 = IP_Utility.Parameter.CDataGridView.XScan.Rows[rowId].Cells["IP_END"].Value;

                    if(xx2 != null)
                    {
                        XScan.XScanRow data = new XScan.XScanRow()
                        {
                            IpStart = xx1.ToString(),
                            IpEnd = xx2.ToString(),
                            Port = port
                        };

                        var x2 = x1.Elements("ZONE").FirstOrDefault(x => x.Attribute("IPSTART").Value.Trim() == data.IpStart &&
                        x.Attribute("IPEND").Value.Trim() == data.IpEnd && x.Attribute("PORT").Value.Trim() == data.Port.ToString());
                        if(x2 != null)
                        {
                            x2.Remove();
                        }
                    }
                }

            }

            // This point is reached even when a cell was empty or no zone matched, so the grid row
            // is still removed and the grid resized.
            SaveXml();
            
            IP_Utility.Parameter.CDataGridView.XScan.Rows.RemoveAt(rowId);
            XScan.NewSize();
        }

        
        /// <summary>
        /// Returns {path, file} from the SAVE_LOCAL child named c, or null when the section or that
        /// child is missing. Because c is used as an element name, it must be a valid XML name, and
        /// both attributes must exist on the child.
        /// </summary>
        public static string[] PathFileLoad(string c)
        {
            XElement xdoc = G.SettingXml;
            var s1 = xdoc.Elements("SAVE_LOCAL").FirstOrDefault();
            if(s1==null)
            {
                return null;
            }
            var date1 = s1.Elements(c).FirstOrDefault();
            if(date1 == null)
            {
                return null;
            }
            string t1 = date1.Attribute("PATH").Value;
            string path = t1;
            string t2 = date1.Attribute("FILE").Value;
            string file = t2;
            return new string[] { path, file };
        }

        /// <summary>
        /// Upserts PATH and FILE under the SAVE_LOCAL child named c, creating the section or the
        /// child as needed. Each c therefore keeps exactly one pair, which PathFileLoad(c) reads
        /// back.
        /// </summary>
        public static void PathFileSave(string path,string file,string c)
        {
            XElement xdoc = IP_Utility.Parameter.G.SettingXml;
            var s1 = xdoc.Elements("SAVE_LOCAL").FirstOrDefault();
            if(s1 != null)
            {
                var date1 = s1.Elements(c).FirstOrDefault();
                if(date1 != null)
                {
                    date1.Attribute("PATH").Value = path;
                    date1.Attribute("FILE").Value = file;
                }
                else
                {
                    XElement x = new XElement(c,
                        new XAttribute("PATH",path),
                        new XAttribute("FILE",file));
                    s1.Add(x);
                }
            }
            else
            {
                XElement root = new XElement("SAVE_LOCAL",
                    new XElement(c,
                    new XAttribute("PATH",path),
                    new XAttribute("FILE",file)));
                xdoc.Add(root);
            }
            SaveXml();
        }
    }
}
