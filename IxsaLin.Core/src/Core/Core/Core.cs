/*
 * Defines a page that fetches the PINFO_MOBILE content from the store API, turns its HTML into
 * plain text and shows it in txtContent. It also defines a header view whose back tap pops the
 * page and whose basket tap opens OrderBasket unless that page is already on top.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

using Xamarin.Forms;
using Xamarin.Forms.Internals;
namespace IxsaLin.Core {
	public partial class DeliveryTerms : global::Xamarin.Forms.ContentPage {
		public DeliveryTerms ()
		{
			InitializeComponent ();
			SetValue(global::Xamarin.Forms.NavigationPage.HasNavigationBarProperty, false);
			// The constructor does not wait for this call, so the page appears first and the text
			// is filled in when the request finishes.
			loaddata();
		}
		public async void loaddata()
		{
			await LoadDataAsync ();
		}

		/// <summary>
		/// Returns false on a null response, a success value other than "true", or no data items.
		/// Only the first item is shown.
		/// </summary>
		public async System.Threading.Tasks.Task<bool> LoadDataAsync() {

			oscontent cont = new oscontent ();

			cont.contenttype = "PINFO_MOBILE";

			oscontent_result contResult= await OnlineStoreApiService.Instance.GetContent(cont);

			if (contResult == null) {
				return false;
			}

			if(contResult.success == "true" && contResult.data != null &&  contResult.data.Count >= 1){

				// Matching is case-sensitive, so only these exact spellings are changed. For
				// example, "a<p>b</p>" becomes "ab\n".
				string patchedContent = contResult.data [0].contentbody.Replace("<br />", "\n");
				patchedContent = patchedContent.Replace("<br/>", "\n");
				patchedContent = patchedContent.Replace("<BR />", "\n");
				patchedContent = patchedContent.Replace ("<br>", "\n");
				patchedContent = patchedContent.Replace("<BR>", "\n");

				patchedContent = patchedContent.Replace("<p>", "");
				patchedContent = patchedContent.Replace("</p>", "\n");

				patchedContent = patchedContent.Replace("<P>", "");
				patchedContent = patchedContent.Replace("</P>", "\n");
				patchedContent = patchedContent.Replace("&nbsp;", " ");

				patchedContent = patchedContent.Replace("<span style=\"color:#000000;\"></span>", "");
				patchedContent = patchedContent.Replace("<span style=\"color:#000000;\">", "");
				patchedContent = patchedContent.Replace("</span>", "");

				txtContent.Text = patchedContent;
				return true;
			}


			return false;
		}
	}
	public class CustomLabel : Label{
		public CustomLabel() {

		}

	}
	public partial class CustomBackNavBarWithIcon : ContentView {
		public CustomBackNavBarWithIcon() {
			InitializeComponent();
		}
		public static BindableProperty TitleProperty = BindableProperty.Create (propertyName: "Title", returnType: typeof(string), declaringType: typeof(CustomBackNavBarWithIcon), defaultValue: "");
		public string Title {
			get { return (string)GetValue (TitleProperty); }
			set { SetValue (TitleProperty, value); }
		}


		public  async void OnBackTapped (object sender, EventArgs e){

			await Navigation.PopAsync (false);
		}

		public  async void OnBasketTapped (object sender, EventArgs e){

			IReadOnlyList<Page> navStack = Navigation.NavigationStack;
			// The last entry of NavigationStack is the page currently on top.
			var currentPage = navStack[navStack.Count-1];
				
			// The type must match exactly, so a subclass of OrderBasket on top would still push a
			// new basket.
			if (currentPage.GetType () != typeof(OrderBasket)) {

				await Navigation.PushAsync (new OrderBasket (), false);
			
			}



		}
	}
}
