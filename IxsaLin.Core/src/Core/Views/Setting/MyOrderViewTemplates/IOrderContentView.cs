namespace IxsaLin.Core
{
    public interface IOrderContentView
    {
        /// <summary>
        /// Name of the hosting page; tap handling branches on it.
        /// </summary>
        string CallPageName { get; set; }
    }
}
