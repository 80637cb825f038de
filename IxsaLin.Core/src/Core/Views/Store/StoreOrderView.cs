namespace IxsaLin.Core
{
	public class StoreOrderView : MemberPurchaseHistoryDetail
	{
		/// <summary>
		/// Builds an osorder holding only the order id for the base view.
		/// </summary>
		public StoreOrderView (string orderid, string callPageName) : base (new osorder { rid = orderid })
		{
		}
	}
}
