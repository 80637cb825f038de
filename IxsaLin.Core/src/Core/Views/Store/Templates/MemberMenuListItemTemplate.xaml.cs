/*
 * Builds a Xamarin.Forms view from its XAML markup and binds it to a SamplesViewModel that
 * receives this view's Navigation.
 */
using Xamarin.Forms;
using System.Net.Http;
using Acr.UserDialogs;

using Newtonsoft.Json.Linq;
using Newtonsoft.Json;

namespace IxsaLin.Core
{
    public partial class MemberMenuListItemTemplate : ContentView
    {
        public MemberMenuListItemTemplate()
        {
            InitializeComponent();
            BindingContext = new SamplesViewModel(Navigation);
        }

        /// <summary>
        /// The signature matches the handler type of the Xamarin.Forms ListView ItemTapped event.
        /// </summary>
        async void OnItemTapped (object sender, ItemTappedEventArgs e) {
        }
    }


}
