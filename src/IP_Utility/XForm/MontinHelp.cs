/*
 * Shows three CText help paragraphs under their title, using HelpForm's layout.
 */
using IP_Utility.Parameter;

namespace IP_Utility.XForm
{
    public class MontinHelp : HelpForm
    {
        public MontinHelp()
            : base("MontinHelp", CText.IDS_UI_MT_TITLE, CText.IDS_UI_MT_HELP1, CText.IDS_UI_MT_HELP2, CText.IDS_UI_MT_HELP3)
        {
        }
    }
}
