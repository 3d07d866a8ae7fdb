/// <summary>
/// Holds a shared, writable default language, set to English at load.
/// </summary>
public static class GameTranslator
{
    public static GameLanguage DefaultLanguage = GameLanguage.English;
}
