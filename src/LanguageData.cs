/// <summary>
/// One text in both languages; LanguageManager picks one of them per call.
/// </summary>
public class LanguageData
{
    public string Chinese;
    public string English;
}
