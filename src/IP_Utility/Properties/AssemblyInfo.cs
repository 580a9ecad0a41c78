using System.Runtime.CompilerServices;

[assembly: InternalsVisibleTo("IP_Utility.Tests")]
