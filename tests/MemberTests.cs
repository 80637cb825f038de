/*
 * Exercises membership flows through the Shop harness: login and its refusals, the checkout choice
 * between logging in and going on as a non-member, registration checks, editing the member
 * settings and logout. Alerts returns the text of the alert an action raises, or an empty string,
 * and Shop.Call checks the server's stored state afterwards.
 */
using Xunit;

namespace IxsaLin.Tests
{
	public class MemberTests
	{
		[Fact]
		public void LoginRefusesAnEmptyFieldAndAWrongPasswordThenLogsIn ()
		{
			using var shop = new Shop ();
			shop.Tap ("ic_face_white.png");
			Assert.StartsWith ("== Login ==", shop.Screen);
			shop.Fill ("姓名/電話", "demo");
			// With the password empty, no alert appears and the page stays on Login.
			Assert.Equal ("", shop.Alerts (s => s.Tap ("[ 登入 ]")));
			Assert.StartsWith ("== Login ==", shop.Screen);
			shop.Fill ("密碼", "demo12345");
			Assert.Equal ("! 對不起,未能成功登入", shop.Alerts (s => s.Tap ("[ 登入 ]")));
			Assert.StartsWith ("== Login ==", shop.Screen);
			shop.Fill ("密碼", "demo1234");
			Assert.Equal ("! 你好, demo", shop.Alerts (s => s.Tap ("[ 登入 ]")));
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
			// A non-member's shipping page carries none of the demo member's details.
			Assert.DoesNotContain ("91234567", shop.Screen);

			// the face icon ends the non-member's turn: the next checkout asks again
			shop.Do ("back").Do ("back").Tap ("ic_face_white.png").Do ("back");
			shop.Tap ("購物袋").Tap ("[ 結帳 ]");
			Assert.StartsWith ("== QuickLogin ==", shop.Screen);
			shop.Fill ("姓名/電話", "demo");
			shop.Fill ("密碼", "wrong");
			Assert.Equal ("! 對不起,未能成功登入", shop.Alerts (s => s.Tap ("[ 登入 ]")));
			Assert.StartsWith ("== QuickLogin ==", shop.Screen);
			shop.Fill ("密碼", "demo1234");
			shop.Tap ("[ 登入 ]");
			// Logging in from QuickLogin returns to the basket rather than the main page.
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
			Func<string> register = () => shop.Alerts (s => s.Tap ("[ 註冊 ]"));

			// Checks run in order: name, password present, both phone numbers, then password
			// length.
			Assert.Equal ("! 請輸入有效的用户名稱", register ());
			shop.Fill ("姓名", "demo");
			Assert.Equal ("! 請輸入有效密碼", register ());
			shop.Fill ("密碼", "abcd");
			shop.Fill ("電話號碼1", "91234567");
			// 電話號碼2 is still empty here, so the phone check fails even though 電話號碼1 is filled.
			Assert.Equal ("! 請輸入有效的手機號碼", register ());
			shop.Fill ("電話號碼2", "23334444");
			// "abcd" has four letters, one short of the five required.
			Assert.Equal ("! 密碼需要5個或更多字母組成", register ());
			shop.Fill ("密碼", "abcde");

			// taken on the server: name, then phone, then email
			Assert.Equal ("! 對不起,此用户名稱已被使用", register ());
			shop.Fill ("姓名", "amy");
			Assert.Equal ("! 對不起,此手機號碼已被使用", register ());
			shop.Fill ("電話號碼1", "98887777");
			shop.Fill ("電郵", "demo@example.com");
			Assert.Equal ("! 對不起,此電郵已被使用", register ());
			shop.Fill ("電郵", "amy@example.com");

			Assert.Equal ("! 你好, amy", register ());
			Assert.StartsWith ("== MainPage ==", shop.Screen);
			shop.Tap ("ic_face_white.png");
			Assert.StartsWith ("== 會員専區 ==", shop.Screen);
			// The new account's credentials work directly against the server.
			var login = shop.Call ("GetUserLogin", new { data = new { username = "amy", password = "abcde" } });
			Assert.Equal ("true", login.GetProperty ("success").GetString ());
		}

		[Fact]
		public void MemberSettingsShowTheProfileCheckTheEditAndSaveIt ()
		{
			using var shop = new Shop ();
			shop.LogIn ().Tap ("ic_face_white.png").Tap ("會員設置");
			// The profile values shown here include the 120 points.
			foreach (var shown in new [] { "demo@example.com", "91234567", "21234567", "彌敦道700號", "皇后大道中1號", "120" })
				Assert.Contains (shown, shop.Screen);

			shop.Tap ("[ 編輯 ]");
			// Each save returns its alert, so the edit checks can be walked one by one.
			Func<string> save = () => shop.Alerts (s => s.Tap ("[ 保存 ]"));
			shop.Fill ("電郵", "");
			Assert.Equal ("! 請輸入正確電郵地址", save ());
			shop.Fill ("電郵", "chan@example.com");
			shop.Fill ("電話2", "");
			Assert.Equal ("! 請輸入有效的手機號碼", save ());
			shop.Fill ("電話2", "27778888");
			shop.Fill ("地址1", "");
			Assert.Equal ("! 請輸入正確地址", save ());
			shop.Fill ("地址1", "沙田正街1號");
			shop.Fill ("新密碼", "secret9");
			shop.Fill ("再確認新密碼", "secret8");
			// Mismatched and empty confirmations raise the same alert.
			Assert.Equal ("! 請再輸入確認密碼", save ());
			shop.Fill ("再確認新密碼", "");
			Assert.Equal ("! 請再輸入確認密碼", save ());
			shop.Fill ("新密碼", "abcd");
			shop.Fill ("再確認新密碼", "abcd");
			Assert.Equal ("! 密碼需要5個或更多字母組成", save ());
			shop.Fill ("新密碼", "secret9");
			shop.Fill ("再確認新密碼", "secret9");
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
			shop.LogIn ().Tap ("ic_face_white.png");
			// Logout shows its alert, returns to the main page, and the face icon then leads to
			// Login again.
			Assert.Contains ("你已成功登出", shop.Alerts (s => s.Tap ("登出")));
			Assert.StartsWith ("== MainPage ==", shop.Screen);
			shop.Tap ("ic_face_white.png");
			Assert.StartsWith ("== Login ==", shop.Screen);
		}
	}
}
