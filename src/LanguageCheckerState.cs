/// <summary>
/// Four states read from each language entry's check value.
/// </summary>
public enum LanguageCheckerState
{
    LanguageMissedState,
    LanguageInstalledState,
    LanguageCompleteState,
    LanguageCompleteErrorState
}
