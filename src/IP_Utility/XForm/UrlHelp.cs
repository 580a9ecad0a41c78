/*
 * Shows two CText help paragraphs under their title, using HelpForm's layout.
 */
using IP_Utility.Parameter;

namespace IP_Utility.XForm
{
    public class UrlHelp : HelpForm
    {
        public UrlHelp()
            : base("UrlHelp", CText.IDS_UI_URL_TITLE, CText.IDS_UI_URL_HELP1, CText.IDS_UI_URL_HELP2)
        {
        }
    }
}
