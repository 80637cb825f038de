/*
 * Checks the heart icon on a product: without a login it only flips the icon, while a logged-in
 * member's taps are also added to and removed from the server's favourites list. ServerFavourites
 * reads that list back by product name for the demo member.
 */
using System.Text.Json;
using System.Text.RegularExpressions;
using Xunit;

namespace IxsaLin.Tests
{
	public class FavouriteTests
	{
		// the heart of 錫蘭紅茶茶包, the fourth product of the new-products list
		static string Heart (Shop shop) => Regex.Match (shop.Screen, @"錫蘭紅茶茶包\n(?:.*\n){5}.*image: (\S+)").Groups [1].Value;

		static Shop TapHeart (Shop shop) => shop.Tap ("ic_favorite", 4);

		static string[] ServerFavourites (Shop shop)
		{
			var (userid, accesscode) = shop.Demo ();
			var list = shop.Call ("GetFavouriteProductsList", new { userid, accesscode, data = new { } });
			Assert.Equal ("true", list.GetProperty ("success").GetString ());
			return list.GetProperty ("data").EnumerateArray ().Select (p => p.GetProperty ("name").GetString ()).ToArray ();
		}

		[Fact]
		public void AMembersHeartedProductIsListedInMyFavourites ()
		{
			using var shop = new Shop ();
			shop.LogIn ();
			Assert.StartsWith ("== MainPage ==", shop.Screen);
			TapHeart (shop);
			shop.Tap ("ic_face_white").Tap ("我的最愛");
			Assert.StartsWith ("== FavouritePage ==", shop.Screen);
			shop.Find ("錫蘭紅茶茶包");
			Assert.DoesNotContain ("冷萃咖啡", shop.Screen);
		}

		[Fact]
		public void TheHeartTogglesTheLocalTableAndAMembersServerFavourites ()
		{
			using var shop = new Shop ();
			// Before logging in, two taps set and then clear the heart.
			TapHeart (shop);
			Assert.Equal ("ic_favorite.png", Heart (shop));
			TapHeart (shop);
			Assert.Equal ("ic_favorite_border.png", Heart (shop));

			shop.LogIn ();
			Assert.StartsWith ("== MainPage ==", shop.Screen);
			TapHeart (shop);
			Assert.Equal ("ic_favorite.png", Heart (shop));
			// After login the same tap shows up on the server; the second tap empties the list
			// again.
			Assert.Equal (new [] { "錫蘭紅茶茶包" }, ServerFavourites (shop));
			TapHeart (shop);
			Assert.Equal ("ic_favorite_border.png", Heart (shop));
			Assert.Empty (ServerFavourites (shop));
		}
	}
}
