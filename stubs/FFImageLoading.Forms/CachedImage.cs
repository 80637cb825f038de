// Stand-in for FFImageLoading.Forms (not served here): written from this project's callers; an Image with no loading of its own.
using Xamarin.Forms;

namespace FFImageLoading.Forms
{
	/// <summary>
	/// Derives from Image here, so the head lists it as an image; FFImageLoading's CachedImage
	/// derives from View.
	/// </summary>
	public class CachedImage : Image
	{
		public static readonly BindableProperty DownsampleToViewSizeProperty =
			BindableProperty.Create(nameof(DownsampleToViewSize), typeof(bool), typeof(CachedImage), false);
		public static readonly BindableProperty FadeAnimationEnabledProperty =
			BindableProperty.Create(nameof(FadeAnimationEnabled), typeof(bool), typeof(CachedImage), true);
		public static readonly BindableProperty LoadingPlaceholderProperty =
			BindableProperty.Create(nameof(LoadingPlaceholder), typeof(ImageSource), typeof(CachedImage), null);

		public bool DownsampleToViewSize
		{
			get { return (bool)GetValue(DownsampleToViewSizeProperty); }
			set { SetValue(DownsampleToViewSizeProperty, value); }
		}

		public bool FadeAnimationEnabled
		{
			get { return (bool)GetValue(FadeAnimationEnabledProperty); }
			set { SetValue(FadeAnimationEnabledProperty, value); }
		}

		public ImageSource LoadingPlaceholder
		{
			get { return (ImageSource)GetValue(LoadingPlaceholderProperty); }
			set { SetValue(LoadingPlaceholderProperty, value); }
		}
	}
}
