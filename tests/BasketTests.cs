/*
 * Drives the basket page through the Shop harness and checks each row's quantity, discounted
 * subtotal and the basket total as plus and minus change them, plus the delete prompt at zero.
 * Every test starts from the same three-tap basket built by Filled.
 */
using System.Text.RegularExpressions;
using Xunit;

namespace IxsaLin.Tests
{
	public class BasketTests
	{
		// 哥倫比亞咖啡豆 HKD168 twice, then 冷萃咖啡 HKD120 at 15% off: the basket lists the newest first
		static Shop Filled ()
		{
			var shop = new Shop ();
			// The basket opens newest first, so row 1 is 冷萃咖啡 and row 2 is 哥倫比亞咖啡豆.
			shop.Tap ("ic_addtobasket", 1).Tap ("ic_addtobasket", 1).Tap ("ic_addtobasket", 3).Tap ("購物袋");
			Assert.StartsWith ("== OrderBasket ==", shop.Screen);
			return shop;
		}

		[Fact]
		public void BasketListsRowsWithDiscountedSubtotalsAndTotalFollowingPlusAndMinus ()
		{
			using var shop = Filled ();
			// HKD120 at 15% off is 120 × 0.85 = 102, shown under the struck-through list price.
			Assert.Matches (@"冷萃咖啡\n.*\n.*數量: 1\n(.*\n){2}.*~~HKD\$120\.0~~\n.*HKD\$102\.0\n", shop.Screen);
			Assert.Matches (@"哥倫比亞咖啡豆\n.*\n.*數量: 2\n(.*\n){2}.*HKD\$336\.0\n", shop.Screen);
			// 336 + 102 = 438.
			shop.Find ("總數合共 HKD$438.0");

			shop.Tap ("ic_add_27dp", 1);
			// 2 × 102 = 204, so the total becomes 336 + 204 = 540.
			Assert.Matches (@"冷萃咖啡\n.*\n.*數量: 2\n(.*\n){3}.*HKD\$204\.0\n", shop.Screen);
			shop.Find ("總數合共 HKD$540.0");

			shop.Tap ("ic_remove_27dp", 2);
			Assert.Matches (@"哥倫比亞咖啡豆\n.*\n.*數量: 1\n(.*\n){2}.*HKD\$168\.0\n", shop.Screen);
			// 1 × 168 + 204 = 372.
			shop.Find ("總數合共 HKD$372.0");
		}

		[Fact]
		public void MinusToZeroAsksToDeleteNoKeepsTheRowYesRemovesIt ()
		{
			using var shop = Filled ();
			// The reply is given before the tap that raises the question.
			shop.Answer ("n").Tap ("ic_remove_27dp", 1);
			Assert.Contains ("刪除產品?", shop.Log);
			// A "no" leaves the row at quantity 0 and HKD0, so only 336 remains in the total.
			Assert.Matches (@"冷萃咖啡\n.*\n.*數量: 0\n(.*\n){3}.*HKD\$0\.0\n", shop.Screen);
			shop.Find ("總數合共 HKD$336.0");

			shop.Answer ("y").Tap ("ic_remove_27dp", 1);
			Assert.DoesNotContain ("冷萃咖啡", shop.Screen);
			shop.Find ("總數合共 HKD$336.0");

			// the main page's badge counts the rows left
			shop.Do ("back");
			Assert.Equal ("1", shop.Badge);
		}
	}
}
