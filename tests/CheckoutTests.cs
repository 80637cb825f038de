/*
 * Runs checkout end to end for a member and for a non-member: shipping details and their checks,
 * the payment summary with its shipping fee, member points and coupon codes, order confirmation
 * and purchase records. Server-side state is read back through Shop.Call. The helpers read the
 * value that follows a label, send a coupon code, and bring the demo member to the shipping page.
 */
using System.Text.RegularExpressions;
using Xunit;

namespace IxsaLin.Tests
{
	public class CheckoutTests
	{
		// what the screen shows right after a label (the points stand between + and −)
		static string After (Shop shop, string label) =>
			Regex.Match (shop.Screen, $@"\] {Regex.Escape (label)}\r?\n\[\d+\] (.*?)\r?\n").Groups [1].Value;

		static string Points (Shop shop) => After (shop, "image: ic_add_27dp.png");

		// the coupon code typed and sent with the image beside it
		static Shop Coupon (Shop shop, string code) => shop.Fill ("優惠券號碼", code).Do ($"tap {shop.Find ("優惠券號碼") + 2}");

		// the nth new product in the basket, then checkout as the demo member through QuickLogin
		static Shop MemberCheckout (int nth)
		{
			var shop = new Shop ();
			shop.Tap ("ic_addtobasket.png", nth).Tap ("購物袋").Tap ("[ 結帳 ]");
			shop.Fill ("姓名/電話", "demo");
			shop.Fill ("密碼", "demo1234");
			// Logging in from QuickLogin returns to the basket, so checkout is tapped again.
			shop.Tap ("[ 登入 ]").Tap ("[ 結帳 ]");
			Assert.StartsWith ("== ProductViewShipping ==", shop.Screen);
			return shop;
		}

		[Fact]
		public void MemberChecksOutWithTheProfilesDetailsAndPointsAndFindsTheOrderInPurchaseRecords ()
		{
			using var shop = MemberCheckout (1);
			Assert.Equal ("entry: 陳大文 ()", After (shop, "收貨人姓名"));
			Assert.Contains ("entry: 91234567 ()", shop.Screen);
			shop.Find ("picker: 香港九龍旺角彌敦道700號5樓A室 | 香港中環皇后大道中1號10樓");
			// Picking index 1 takes the second address and copies it into the editor below.
			shop.Do ($"pick {shop.Find ("picker:")} 1");
			Assert.Matches (@"\(picked: 香港中環皇后大道中1號10樓\)\r?\n\[\d+\] editor: 香港中環皇后大道中1號10樓\r?\n", shop.Screen);

			shop.Tap ("[ 下一步 ]");
			Assert.StartsWith ("== ProductViewConPayment ==", shop.Screen);
			shop.Find ("哥倫比亞咖啡豆 X 1");
			Assert.Equal ("HKD$168.00", After (shop, "小計"));
			Assert.Equal ("HKD$30.00", After (shop, "運費計算"));
			// 168 goods + 30 shipping = 198.
			Assert.Equal ("HKD$198.00", After (shop, "總計"));
			shop.Tap ("ic_add_27dp.png").Tap ("ic_add_27dp.png").Tap ("ic_add_27dp.png").Tap ("ic_remove_27dp.png");
			// Three plus taps and one minus leave 2 points, taking HKD2 off: 198 − 2 = 196.
			Assert.Equal ("HKD$2", Points (shop));
			Assert.Equal ("HKD$196.00", After (shop, "總計"));

			shop.Tap ("[ 確認定單 ]");
			Assert.StartsWith ("== PurchaseResult ==", shop.Screen);
			// the points used are gone from the member
			var demo = shop.Demo ();
			// The demo member held 120 points, so spending 2 leaves 118.
			Assert.Equal (118, shop.Call ("GetUserProfile", new { demo.userid, demo.accesscode }).GetProperty ("data").GetProperty ("memberscore").GetInt32 ());

			// 購買記錄 opens the main page on the purchase records: the new order first, with its lines
			shop.Tap ("[ 購買記錄 ]");
			Assert.StartsWith ("== 購買記錄 ==", shop.Screen);
			// The new order is listed above the seeded order GC202405021001.
			Assert.Matches (@"訂單:GC\d+\r?\n.*總計:196\.00\r?\n.*送貨地址:香港中環皇后大道中1號10樓\r?\n(.*\n)*.*訂單:GC202405021001", shop.Screen);
			shop.Tap ("總計:196.00");
			Assert.StartsWith ("== MemberPurchaseHistoryDetail ==", shop.Screen);
			Assert.Matches (@"哥倫比亞咖啡豆\r?\n.*\r?\n.*數量: 1\r?\n.*HKD\$168\.0\r?\n", shop.Screen);

			// and the basket is empty
			shop.Do ("back").Do ("back");
			Assert.StartsWith ("== MainPage ==", shop.Screen);
			Assert.Matches (@"\] 購物袋\r?\n\[\d+\] 0\r?\n", shop.Screen);
		}

		[Fact]
		public void NonMemberPassesTheShippingChecksAndChecksOutWithACouponCode ()
		{
			using var shop = new Shop ();
			shop.Tap ("ic_addtobasket.png").Tap ("購物袋").Tap ("[ 結帳 ]").Tap ("[ 非會員登入 ]").Tap ("[ 結帳 ]");
			Assert.StartsWith ("== ProductViewShipping ==", shop.Screen);
			Assert.DoesNotContain ("picker:", shop.Screen);
			// Returns the alert text that 下一步 raises, or an empty string when none appears.
			Func<string> next = () => shop.Alerts (s => s.Tap ("[ 下一步 ]"));

			// Fields are checked in order: name, then phones, then address; each fix uncovers the
			// next failure.
			Assert.Equal ("! 請輸入有效的用户名稱", next ());
			shop.Fill ("收貨人姓名", "Chan Tai Man");
			shop.Fill ("電話1", "1234567");
			shop.Fill ("電話2", "98765432");
			Assert.Equal ("! 請輸入有效的手機號碼", next ());
			shop.Fill ("電話1", "85212345678");
			shop.Fill ("電話2", "987654321");
			Assert.Equal ("! 請輸入有效的手機號碼", next ());
			// With 電話2 at eight digits the check passes, so an 11-digit 85212345678 is accepted as
			// 電話1.
			shop.Fill ("電話2", "98765432");
			Assert.Equal ("! 請輸入正確地址", next ());
			shop.Fill ("送貨地址", "九龍塘達之路1號");
			Assert.Equal ("", next ());
			Assert.StartsWith ("== ProductViewConPayment ==", shop.Screen);

			// no points for a non-member
			Assert.DoesNotContain ("積分優惠", shop.Screen);
			Assert.Equal ("HKD$198.00", After (shop, "總計"));
			Assert.Equal ("! 優惠碼無效", shop.Alerts (s => Coupon (s, "NOSUCHCODE")));
			// A refused code is cleared from the entry and adds no discount row.
			Assert.Equal ("entry:  ()", After (shop, "優惠券號碼"));
			Assert.DoesNotContain ("折扣", shop.Screen);
			Assert.Equal ("", shop.Alerts (s => Coupon (s, "WELCOME50")));
			Assert.Equal ("HKD$50.00", After (shop, "折扣"));
			// 198 − 50 = 148.
			Assert.Equal ("HKD$148.00", After (shop, "總計"));

			shop.Tap ("[ 確認定單 (非會員) ]");
			Assert.StartsWith ("== PurchaseResult ==", shop.Screen);
			Assert.DoesNotContain ("[ 購買記錄 ]", shop.Screen);
			shop.Tap ("[ 回到主頁 ]").Tap ("購物袋");
			Assert.DoesNotContain ("row 1:", shop.Screen);
			shop.Find ("總數合共 HKD$0.0");
		}

		[Fact]
		public void MemberPointsGoNoFurtherThanThePointsHeldNorLeaveLessThanOneToPay ()
		{
			// 錫蘭紅茶茶包 HKD52 after its discount; the demo member keeps 3 of his 120 points after an order placed at the server
			using var shop = MemberCheckout (4);
			var demo = shop.Demo ();
			// Spending 117 of the 120 points through a direct server order leaves the member 3.
			var spent = shop.Call ("SetConfirmOrder", new { demo.userid, demo.accesscode, data = new {
				clientfirstname = "陳大文", clientmobile = "91234567", address1 = "香港", couponamount = 117,
				orderdetail = new [] { new { itemid = "P012", quantity = 1 } } } });
			Assert.Equal ("true", spent.GetProperty ("success").GetString ());

			shop.Tap ("[ 下一步 ]");
			// Points start at 0, so the total is 52 + 30 = 82.
			Assert.Equal ("HKD$0", Points (shop));
			Assert.Equal ("HKD$82.00", After (shop, "總計"));
			for (int i = 0; i < 4; i++)
				shop.Tap ("ic_add_27dp.png");
			// Four taps stop at the 3 points held: 82 − 3 = 79.
			Assert.Equal ("HKD$3", Points (shop));
			Assert.Equal ("HKD$79.00", After (shop, "總計"));

			// HKD50 off leaves HKD2 of goods: the points may take all but HKD1 of it
			Coupon (shop, "WELCOME50").Tap ("ic_add_27dp.png");
			Assert.Equal ("HKD$50.00", After (shop, "折扣"));
			Assert.Equal ("HKD$1", Points (shop));
			// 52 − 50 = 2 of goods, points capped at 1 so HKD1 is still paid: 2 − 1 + 30 = 31.
			Assert.Equal ("HKD$31.00", After (shop, "總計"));
		}

		[Fact]
		public void MemberPointsTakeNothingWhenACouponLeavesNothingToPay ()
		{
			// 杏仁脆餅 HKD45, all of it taken off by HKD50
			using var shop = MemberCheckout (5);
			Coupon (shop.Tap ("[ 下一步 ]"), "WELCOME50").Tap ("ic_add_27dp.png");
			// The discount is capped at the 45 of goods, so points have nothing to take and only
			// the 30 shipping fee remains.
			Assert.Equal ("HKD$45.00", After (shop, "折扣"));
			Assert.Equal ("HKD$0", Points (shop));
			Assert.Equal ("HKD$30.00", After (shop, "總計"));
		}

		[Fact]
		public void PurchaseRecordsListTheMembersOrdersAndAnOrdersLines ()
		{
			using var shop = new Shop ();
			shop.LogIn ().Tap ("ic_face_white.png").Tap ("購買記錄");
			Assert.StartsWith ("== 購買記錄 ==", shop.Screen);
			Assert.Matches (@"2024-05-02 15:20\r?\n.*處理中\r?\n.*訂單:GC202405021001\r?\n.*總計:262\.20\r?\n.*送貨地址:香港九龍旺角彌敦道700號5樓A室", shop.Screen);

			shop.Tap ("訂單:GC202405021001");
			Assert.StartsWith ("== MemberPurchaseHistoryDetail ==", shop.Screen);
			Assert.Matches (@"row 1:\r?\n.*意式濃縮咖啡豆\r?\n.*\r?\n.*數量: 1\r?\n.*HKD\$142\.2\r?\n", shop.Screen);
			// 142.2 + 2 × 45 = 232.2, plus 30 shipping, gives the 262.20 listed for the order.
			Assert.Matches (@"row 2:\r?\n.*杏仁脆餅\r?\n.*\r?\n.*數量: 2\r?\n.*HKD\$90\.0\r?\n", shop.Screen);
		}
	}
}
