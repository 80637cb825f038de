/*
 * Code-behind for a compiled XAML content view; the constructor loads its XAML through
 * InitializeComponent.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace IxsaLin.Core
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ProductGridItemTemplate : ContentView
    {
        public ProductGridItemTemplate()
        {
            InitializeComponent();
        }
    }
}
