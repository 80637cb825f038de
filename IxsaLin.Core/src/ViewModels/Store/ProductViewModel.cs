using Xamarin.Forms;

namespace IxsaLin.Core
{
    // the main page's product list: the products tagged itemcate
    public class ProductViewModel : SearchViewModel
    {
        public ProductViewModel(INavigation navigation, bool bRefresh, string itemcate)
            : base(navigation, itemcate)
        {
        }
    }
}
