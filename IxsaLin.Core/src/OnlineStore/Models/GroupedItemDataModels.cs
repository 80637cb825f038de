/*
 * An ositemcat collection that also carries a groupname heading.
 */
using System.Collections.ObjectModel;
using Xamarin.Forms;

namespace IxsaLin.Core
{
    public class groupedproductcategory : ObservableCollection<ositemcat>
    {
        public string groupname { get; set; }
    }
}
