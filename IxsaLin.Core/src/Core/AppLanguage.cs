namespace IxsaLin.Core
{
    /// <summary>
    /// InitPage picks TW when the stored setting equals "TW", otherwise EN.
    /// </summary>
    public enum AppLanguage
    {
        TW,
        EN
    }
}
