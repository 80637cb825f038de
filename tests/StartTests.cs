/*
 * Starts the app fresh and checks the main page: its four tab labels, and a new-products list
 * showing one product but not another.
 */
using Xunit;

namespace IxsaLin.Tests
{
	public class StartTests
	{
		[Fact]
		public void MainPageShowsNewProductsUnderTabsFromStringResources ()
		{
			using var shop = new Shop ();
			Assert.StartsWith ("== MainPage ==", shop.Screen);
			foreach (var tab in new [] { "最新消息", "新貨", "產品種類", "購物袋" })
				shop.Find (tab);
			// the new-products list: only items tagged 新貨介紹
			shop.Find ("哥倫比亞咖啡豆");
			Assert.DoesNotContain ("意式濃縮咖啡豆", shop.Screen);
		}
	}
}
