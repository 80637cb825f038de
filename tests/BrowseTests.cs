/*
 * Walks the browsing flows: the news and category tabs, keyword search, a product's detail page
 * and the add-to-basket buttons in lists. It checks how discounted and plain prices are shown.
 * Rows turns a list screen into the product images each row shows, for comparing layouts.
 */
using System.Text.RegularExpressions;
using Xunit;

namespace IxsaLin.Tests
{
	public class BrowseTests
	{
		[Fact]
		public void LatestNewsTabShowsHomeImagesAndOpensOneInAWebView ()
		{
			using var shop = new Shop ();
			shop.Tap ("最新消息");
			shop.Find ("image: https://www.example.com/gctest/news/gift-boxes.jpg");
			shop.Find ("image: https://www.example.com/gctest/news/member-points.jpg");
			// The web view opens on the same URL as the tapped image.
			shop.Tap ("image: https://www.example.com/gctest/news/new-arrivals.jpg");
			Assert.StartsWith ("== WebViewPage ==", shop.Screen);
			shop.Find ("web: https://www.example.com/gctest/news/new-arrivals.jpg");
		}

		[Fact]
		public void CategoriesTabCountsItemsAndACategoryListsItsProductsTheOddOneAlone ()
		{
			using var shop = new Shop ();
			shop.Tap ("產品種類");
			// Each category name is followed on the next line by its product count.
			Assert.Matches (@"\] 咖啡\r?\n\[\d+\] 4\r?\n", shop.Screen);
			Assert.Matches (@"\] 禮盒\r?\n\[\d+\] 2\r?\n", shop.Screen);
			shop.Tap ("茶葉");
			Assert.StartsWith ("== SearchPage ==", shop.Screen);
			shop.Find ("[ 茶葉 ]");
			// 茶葉 holds three products laid out two per row, so the third one sits alone on the
			// second row.
			Assert.Equal (new [] { "p005 + p006 +", "p007 +" }, Rows (shop));
		}

		[Fact]
		public void SearchIconListsTheProductsWhoseNameHoldsTheKeyword ()
		{
			using var shop = new Shop ();
			shop.Tap ("image: ic_search_white.png");
			Assert.StartsWith ("== SearchPage ==", shop.Screen);
			// The keyword is typed into the entry before the search icon is tapped.
			shop.Type ("entry:", "咖啡").Tap ("image: navbar_search.png");
			Assert.Equal (new [] { "p001 + p002 +", "p003 + p004 +", "p011 +" }, Rows (shop));
		}

		[Fact]
		public void ProductImageOpensItsDetailAndItsButtonAddsIt ()
		{
			using var shop = new Shop ();
			shop.Tap ("image: p004.png");
			Assert.StartsWith ("== 產品詳情 ==", shop.Screen);
			// 15% off: the list price struck through, then the price to pay
			Assert.Matches (@"\] GC-1004\r?\n.*\r?\n.*\] ~~HKD 120\.0~~\r?\n.*\] HKD 102\r?\n", shop.Screen);
			// Two taps on the same product make one line with quantity 2, so the button and the
			// badge both show 1 while the basket shows 2 × 102 = 204.
			shop.Tap ("加入購物籃").Tap ("加入購物籃");
			shop.Find ("[ 加入購物籃 (1) ]");
			shop.Do ("back");
			Assert.Equal ("1", shop.Badge);
			shop.Tap ("購物袋");
			shop.Find ("數量: 2");
			shop.Find ("總數合共 HKD$204.0");
		}

		[Fact]
		public void AddingFromAListCountsOnTheBadgeAndTheBasketButton ()
		{
			using var shop = new Shop ();
			Assert.Equal ("0", shop.Badge);
			// 哥倫比亞咖啡豆 twice, 掛耳咖啡 once: two lines
			shop.Tap ("ic_addtobasket.png").Tap ("ic_addtobasket.png").Tap ("ic_addtobasket.png", 2);
			Assert.Equal ("2", shop.Badge);
			shop.Tap ("產品種類").Tap ("茶葉");
			shop.Find ("[ 購物袋 (2) ]");
			// 錫蘭紅茶茶包, 20% off
			shop.Tap ("ic_addtobasket.png", 2);
			shop.Find ("[ 購物袋 (3) ]");
			shop.Do ("back");
			Assert.Equal ("3", shop.Badge);
			shop.Tap ("購物袋");
			// 2 × 168 = 336, plus 52 for the tea, leaves 78 as 掛耳咖啡's price: 336 + 78 + 52 = 466.
			shop.Find ("總數合共 HKD$466.0");
		}

		[Fact]
		public void ADiscountShowsTheListPriceThenThePriceToPayAndNoDiscountOnePrice ()
		{
			using var shop = new Shop ();
			// the new-products rows: 15% off in the left column, 20% off in the right one, none
			Assert.Matches (@"\] 6支裝\r?\n.*\] ~~HKD 120\.0~~\r?\n.*\] 102\r?\n.*\] 需冷藏", shop.Screen);
			// 65 × 0.8 = 52.
			Assert.Matches (@"\] 50包裝\r?\n.*\] ~~HKD65\.0~~\r?\n.*\] 52\r?\n.*\] 適合沖奶茶", shop.Screen);
			Assert.Matches (@"\] 454克\r?\n.*\] HKD168\r?\n.*\] 中度烘焙", shop.Screen);
			shop.Tap ("image: p001.png");
			Assert.Matches (@"\] 原產地：哥倫比亞\r?\n.*\] HKD 168\.0\r?\n.*\] \[ 加入購物籃", shop.Screen);
		}

		// the list's rows: the products each shows (by image), "+" for each add-to-basket button
		static string [] Rows (Shop shop) =>
			Regex.Split (shop.Screen.Substring (shop.Screen.IndexOf ("list:")), @"\n\s*row \d+:").Skip (1)
				.Select (row => string.Join (" ", Regex.Matches (row, @"image: (p\d+|ic_addtobasket)\.png")
					.Select (m => m.Groups [1].Value == "ic_addtobasket" ? "+" : m.Groups [1].Value)))
				.ToArray ();
	}
}
