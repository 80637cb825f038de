/*
 * Drives the app through its side menu, each test starting a fresh Shop with the menu open. One
 * test visits every content row, expecting the server's text with its markup stripped and a
 * successful load; the other switches to English, checks the tabs and the basket's confirm prompt,
 * then switches back.
 */
using Xunit;

namespace IxsaLin.Tests
{
	public class MenuTests
	{
		/// <summary>
		/// Fails at once unless tapping the menu icon leaves the menu page on screen.
		/// </summary>
		static Shop Menu ()
		{
			var shop = new Shop ();
			shop.Tap ("ic_reorder_white");
			Assert.StartsWith ("== MenuPage ==", shop.Screen);
			return shop;
		}

		[Fact]
		public void MenuRowsShowTheServersContentWithItsHtmlAsText ()
		{
			using var shop = Menu ();
			var pages = new [] {
				("關於星悦", "GC 咖啡茶坊於2008年成立，專營咖啡、茶葉及小食。\n地址：香港九龍旺角彌敦道600號\n電話：2345 6789\n電郵：info@example.com"),
				("使用條款", "使用本程式即表示你同意以下條款。\n1. 貨品價格以下單時顯示為準。\n2. 優惠碼每張訂單只限使用一個。"),
				("私隱政策", "我們只會把你的個人資料用於處理訂單及會員服務。\n我們不會把你的資料交給第三方。\n如欲查閱或更改資料，請聯絡我們。"),
				("購物需知", "訂單滿HKD$300免運費，不足HKD$300收取運費HKD$30。\n確認訂單後3個工作天內送達。\n只限香港地區送貨。"),
				("聯絡我們", "電話：2345 6789"),
			};
			foreach (var (row, text) in pages) {
				shop.Tap (row);
				Assert.Contains (text, shop.Screen);
				// A "<" left anywhere means raw tags reached the screen.
				Assert.DoesNotContain ("<", shop.Screen);
				Assert.DoesNotContain ("&nbsp;", shop.Screen);
				// and its load says so
				Assert.True (Task.Run (() => (Task<bool>)shop.Page.LoadDataAsync ()).Result);
				shop.Do ("back");
			}
		}

		[Fact]
		public void LanguageChangesTheMainPagesTabLabels ()
		{
			using var shop = Menu ();
			shop.Tap ("English");
			Assert.StartsWith ("== MainPage ==", shop.Screen);
			foreach (var tab in new [] { "New", "Products", "Discount", "Trade-in" })
				shop.Find (tab);
			Assert.DoesNotContain ("最新消息", shop.Screen);
			// the basket's delete confirm asks in English too
			shop.Tap ("ic_addtobasket.png").Tap ("Trade-in").Answer ("n").Tap ("ic_remove_27dp");
			// The confirm's choices show only in the log, where the head prints its alerts.
			Assert.Contains ("(Confirm/Cancel)", shop.Log);
			shop.Do ("back");

			shop.Tap ("ic_reorder_white").Tap ("繁體中文");
			foreach (var tab in new [] { "最新消息", "新貨", "產品種類", "購物袋" })
				shop.Find (tab);
			Assert.DoesNotContain ("Products", shop.Screen);
		}
	}
}
