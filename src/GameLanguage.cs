/// <summary>
/// One language a bit, in the order of the language dropdown's options.
/// </summary>
[System.Flags]
public enum GameLanguage
{
    English = 1,
    Spanish = 2,
    French = 4,
    German = 8,
    Russian = 16
}
