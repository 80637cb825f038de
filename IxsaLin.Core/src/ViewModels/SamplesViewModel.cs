using Xamarin.Forms;

namespace IxsaLin.Core
{
    public class SamplesViewModel
    {
        public SamplesViewModel(INavigation navigation)
        {
            Navigation = navigation;
        }

        public INavigation Navigation { get; }
    }
}
