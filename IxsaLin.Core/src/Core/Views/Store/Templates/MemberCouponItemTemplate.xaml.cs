/*
 * Defines a reusable Xamarin.Forms view whose layout comes from the paired XAML, compiled at build
 * time.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace IxsaLin.Core
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MemberCouponItemTemplate : ContentView
    {
        public MemberCouponItemTemplate()
        {
            // Builds the controls declared in the XAML; named elements stay null until this call
            // runs.
            InitializeComponent();
        }

        async void OnItemTapped(object sender, ItemTappedEventArgs e)
        {
        }
    }
}
