/*
 * Shares the product bound to this view through the Plugin.Share system share sheet. The share
 * button casts BindingContext to ositeminfo and hands it to ShareProduct, which sends the product
 * name as both title and text and the item image address as the shared URL.
 */
using Plugin.Share;
using Plugin.Share.Abstractions;
using System;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace IxsaLin.Core
{
    public partial class CategoryProductView : ContentView
    {
        public CategoryProductView()
        {
            InitializeComponent();

        }

        public async void btnShare_clicked(object sender, EventArgs e)
        {
            ositeminfo selectorderinfo = (ositeminfo)BindingContext;

            await ShareProduct(selectorderinfo);
        }

        public async Task ShareProduct(ositeminfo proinfo)
        {
            // The chooser title is a fixed string shown on the platform picker, whatever the
            // product.
            await CrossShare.Current.Share(new ShareMessage
            {
                Title = proinfo.name,
                Text = proinfo.name,
                Url = proinfo.itemimage
            },
            new ShareOptions
            {
                ChooserTitle = "分享產品"
            });

        }
    }
}
