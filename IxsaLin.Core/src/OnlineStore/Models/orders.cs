namespace IxsaLin.Core
{
    public class orders
    {
        /// <summary>
        /// Carries only an order record id.
        /// </summary>
        public string recid { get; set; }
    }
}
