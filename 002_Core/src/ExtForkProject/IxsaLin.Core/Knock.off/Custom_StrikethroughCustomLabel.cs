using Xamarin.Forms;


namespace IxsaLin.Core
{
    public class StrikethroughCustomLabel : Label {}
}
