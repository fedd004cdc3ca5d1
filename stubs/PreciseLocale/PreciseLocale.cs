// Stand-in for the Precise Locale plugin: the device's language and region.
public static class PreciseLocale
{
    public static string GetLanguageID()
    {
        return "en_US";
    }
}
