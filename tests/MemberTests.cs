using Xunit;

namespace IxsaLin.Tests
{
	public class MemberTests
	{
		// the entries of the member pages have no placeholder: each stands right after its label
		static Shop Fill (Shop shop, string label, string value) => shop.Do ($"type {shop.Find (label) + 1} {value}");

		// the alerts ("! ...") that an action brings, one a line
		static string Alerts (Shop shop, Action<Shop> act)
		{
			int from = shop.Log.Length;
			act (shop);
			return string.Join ("\n", shop.Log.Substring (from).Split ('\n').Select (l => l.TrimEnd ('\r')).Where (l => l.StartsWith ("! ")));
		}

		static Shop LogIn (Shop shop, string password = "demo1234")
		{
			shop.Tap ("ic_face_white.png");
			Fill (shop, "姓名/電話", "demo");
			Fill (shop, "密碼", password);
			return shop.Tap ("[ 登入 ]");
		}

		[Fact]
		public void LoginRefusesAnEmptyFieldAndAWrongPasswordThenLogsIn ()
		{
			using var shop = new Shop ();
			shop.Tap ("ic_face_white.png");
			Assert.StartsWith ("== Login ==", shop.Screen);
			Fill (shop, "姓名/電話", "demo");
			Assert.Equal ("", Alerts (shop, s => s.Tap ("[ 登入 ]")));
			Assert.StartsWith ("== Login ==", shop.Screen);
			Fill (shop, "密碼", "demo12345");
			Assert.Equal ("! 對不起,未能成功登入", Alerts (shop, s => s.Tap ("[ 登入 ]")));
			Assert.StartsWith ("== Login ==", shop.Screen);
			Fill (shop, "密碼", "demo1234");
			Assert.Equal ("! 你好, demo", Alerts (shop, s => s.Tap ("[ 登入 ]")));
			Assert.StartsWith ("== MainPage ==", shop.Screen);
			// a member's face icon opens the member club
			shop.Tap ("ic_face_white.png");
			Assert.StartsWith ("== 會員専區 ==", shop.Screen);
		}

		[Fact]
		public void CheckoutAsksToLogInOrGoOnAsANonMember ()
		{
			using var shop = new Shop ();
			shop.Tap ("ic_addtobasket.png").Tap ("購物袋").Tap ("[ 結帳 ]");
			Assert.StartsWith ("== QuickLogin ==", shop.Screen);
			shop.Tap ("[ 非會員登入 ]");
			Assert.StartsWith ("== OrderBasket ==", shop.Screen);
			shop.Tap ("[ 結帳 ]");
			Assert.StartsWith ("== ProductViewShipping ==", shop.Screen);
			Assert.DoesNotContain ("91234567", shop.Screen);

			// the face icon ends the non-member's turn: the next checkout asks again
			shop.Do ("back").Do ("back").Tap ("ic_face_white.png").Do ("back");
			shop.Tap ("購物袋").Tap ("[ 結帳 ]");
			Assert.StartsWith ("== QuickLogin ==", shop.Screen);
			Fill (shop, "姓名/電話", "demo");
			Fill (shop, "密碼", "wrong");
			Assert.Equal ("! 對不起,未能成功登入", Alerts (shop, s => s.Tap ("[ 登入 ]")));
			Assert.StartsWith ("== QuickLogin ==", shop.Screen);
			Fill (shop, "密碼", "demo1234");
			shop.Tap ("[ 登入 ]");
			Assert.StartsWith ("== OrderBasket ==", shop.Screen);
			// logged in, with the member's profile loaded
			shop.Tap ("[ 結帳 ]");
			Assert.StartsWith ("== ProductViewShipping ==", shop.Screen);
			Assert.Contains ("91234567", shop.Screen);
		}

		[Fact]
		public void RegisterChecksItsFieldsRefusesTakenOnesAndLogsIn ()
		{
			using var shop = new Shop ();
			shop.Tap ("ic_face_white.png").Tap ("註册");
			Func<string> register = () => Alerts (shop, s => s.Tap ("[ 註冊 ]"));

			Assert.Equal ("! 請輸入有效的用户名稱", register ());
			Fill (shop, "姓名", "demo");
			Assert.Equal ("! 請輸入有效密碼", register ());
			Fill (shop, "密碼", "abcd");
			Fill (shop, "電話號碼1", "91234567");
			Assert.Equal ("! 請輸入有效的手機號碼", register ());
			Fill (shop, "電話號碼2", "23334444");
			Assert.Equal ("! 密碼需要5個或更多字母組成", register ());
			Fill (shop, "密碼", "abcde");

			// taken on the server: name, then phone, then email
			Assert.Equal ("! 對不起,此用户名稱已被使用", register ());
			Fill (shop, "姓名", "amy");
			Assert.Equal ("! 對不起,此手機號碼已被使用", register ());
			Fill (shop, "電話號碼1", "98887777");
			Fill (shop, "電郵", "demo@example.com");
			Assert.Equal ("! 對不起,此電郵已被使用", register ());
			Fill (shop, "電郵", "amy@example.com");

			Assert.Equal ("! 你好, amy", register ());
			Assert.StartsWith ("== MainPage ==", shop.Screen);
			shop.Tap ("ic_face_white.png");
			Assert.StartsWith ("== 會員専區 ==", shop.Screen);
			var login = shop.Call ("GetUserLogin", new { data = new { username = "amy", password = "abcde" } });
			Assert.Equal ("true", login.GetProperty ("success").GetString ());
		}

		[Fact]
		public void MemberSettingsShowTheProfileCheckTheEditAndSaveIt ()
		{
			using var shop = new Shop ();
			LogIn (shop).Tap ("ic_face_white.png").Tap ("會員設置");
			foreach (var shown in new [] { "demo@example.com", "91234567", "21234567", "彌敦道700號", "皇后大道中1號", "120" })
				Assert.Contains (shown, shop.Screen);

			shop.Tap ("[ 編輯 ]");
			Func<string> save = () => Alerts (shop, s => s.Tap ("[ 保存 ]"));
			Fill (shop, "電郵", "");
			Assert.Equal ("! 請輸入正確電郵地址", save ());
			Fill (shop, "電郵", "chan@example.com");
			Fill (shop, "電話2", "");
			Assert.Equal ("! 請輸入有效的手機號碼", save ());
			Fill (shop, "電話2", "27778888");
			Fill (shop, "地址1", "");
			Assert.Equal ("! 請輸入正確地址", save ());
			Fill (shop, "地址1", "沙田正街1號");
			Fill (shop, "新密碼", "secret9");
			Fill (shop, "再確認新密碼", "secret8");
			Assert.Equal ("! 請再輸入確認密碼", save ());
			Fill (shop, "新密碼", "abcd");
			Fill (shop, "再確認新密碼", "abcd");
			Assert.Equal ("! 密碼需要5個或更多字母組成", save ());
			Fill (shop, "新密碼", "secret9");
			Fill (shop, "再確認新密碼", "secret9");
			Assert.Equal ("! 你已成功更新記錄", save ());
			shop.Find ("[ 編輯 ]");

			// the server now holds the new password and profile
			Assert.Equal ("false", shop.Call ("GetUserLogin", new { data = new { username = "demo", password = "demo1234" } }).GetProperty ("success").GetString ());
			var login = shop.Call ("GetUserLogin", new { data = new { username = "demo", password = "secret9" } });
			Assert.Equal ("true", login.GetProperty ("success").GetString ());
			var who = login.GetProperty ("data");
			var profile = shop.Call ("GetUserProfile", new { userid = who.GetProperty ("userid").GetString (), accesscode = who.GetProperty ("accesscode").GetString () })
				.GetProperty ("data");
			Assert.Equal ("chan@example.com", profile.GetProperty ("email").GetString ());
			Assert.Equal ("27778888", profile.GetProperty ("contact2").GetString ());
			Assert.Equal ("沙田正街1號", profile.GetProperty ("address1").GetString ());
		}

		[Fact]
		public void LogoutEndsTheMembership ()
		{
			using var shop = new Shop ();
			LogIn (shop).Tap ("ic_face_white.png");
			Assert.Contains ("你已成功登出", Alerts (shop, s => s.Tap ("登出")));
			Assert.StartsWith ("== MainPage ==", shop.Screen);
			shop.Tap ("ic_face_white.png");
			Assert.StartsWith ("== Login ==", shop.Screen);
		}
	}
}
