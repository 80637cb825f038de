namespace IxsaLin.Core
{
    // the platform's screen figures
    public interface IDisplay
    {
        /// <summary>
        /// MainPage skips its iOS font shrink when Scale is below 0.1.
        /// </summary>
        double Scale { get; }
        double Xdpi { get; }
    }
}
