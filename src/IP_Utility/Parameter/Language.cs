/*
 * Holds thirteen language display names as string constants, each written in its own language.
 * Being const, the text is copied into every caller at compile time.
 */
namespace IP_Utility.Parameter
{
    class Language
    {
        public const string CsCz = "Čeština";
        public const string NlNl = "Nederlands";
        public const string EnUs = "English";
        public const string FrFr = "Français";
        public const string HuHu = "Magyar";
        public const string ItIt = "Italiano";
        public const string JaJp = "日本語";
        public const string PlPl = "Polski";
        public const string RoRo = "Romana";
        public const string RuRu = "Русский";
        public const string EsEs = "Español";
        public const string ZhCn = "简体中文";
        public const string ZhTw = "繁體中文";
    }
}
