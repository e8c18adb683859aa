using System.Collections.Generic;

// The texts that the sources ask for by id.
public static class StringTable
{
    /// <summary>
    /// Lookups need the exact id. Some texts come in French and English pairs, and the pair is
    /// chosen by comparing a language with the "fr" entry.
    /// </summary>
    private static readonly Dictionary<int, string> texts = new Dictionary<int, string>
    {
        { -1799258808, "picture" },
        { -1799258822, "HorsLigne.png" },
        { -1799258836, "splashPicture" },
        { -1799258850, "InviteNote.png" },
        { -1799258880, "Demarrage.png" },
        { -1799259359, "market://details?id={0}" },
        { -1799259430, "Merci pour votre note !" },
        { -1799259459, "Thank you for your rating!" },
        { -1799259539, "Note.png" },
        { -1799259596, "Restore purchases: tap the button. Episodes 1 to 4 are free; the others can be bought one by one or all together." },
        { -1799259637, "Restaurer les achats : touchez le bouton. Les épisodes 1 à 4 sont gratuits ; les autres s'achètent un par un ou tous ensemble." },
        { -1799261197, ":" },
        { -1799261205, "/" },
        { -1799261213, "." },
        { -1799261285, "ISO-8859-1" },
        { -1799261414, "GET" },
        { -1799261420, "http://cases.dornelix.example/" },
        { -1799261706, "Cases.txt" },
        { -1799261745, "Cases-EN.txt" },
        { -1799261973, "fr" },
        { -1799262083, "/api/achat/offre/tous-les-episodes" },
        { -1799262104, "DorneLix-cases-3" },
        { -1799262172, "Cases-fr.txt" },
        { -1799262188, "http://cases.dornelix.example/" },
    };

    /// <summary>
    /// An unknown id throws KeyNotFoundException.
    /// </summary>
    public static string Get(int id)
    {
        return texts[id];
    }
}

internal static class ExceptionMessages
{
    internal const string PlatformFailed = "The platform failed.";
    internal const string AlreadyStarted = "The application is already started.";
}
