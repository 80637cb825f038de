namespace IxsaLin.Core
{
    /// <summary>
    /// Exposes only a read-only Bold flag for text styling.
    /// </summary>
    public interface ITextStyle
    {
        bool Bold { get; }
    }
}
