// Stand-in for Xamarin.Forms (not served here): written from this project's callers; no layout, no drawing.
using System;
using System.Globalization;

namespace Xamarin.Forms
{
	public struct Color
	{
		public Color(double r, double g, double b) : this(r, g, b, 1)
		{
		}

		public Color(double r, double g, double b, double a)
		{
			R = r;
			G = g;
			B = b;
			A = a;
		}

		public double R { get; }
		public double G { get; }
		public double B { get; }
		public double A { get; }

		public static readonly Color Default = new Color(-1, -1, -1, -1);
		public static readonly Color Transparent = new Color(1, 1, 1, 0);
		public static readonly Color Black = new Color(0, 0, 0);
		public static readonly Color White = new Color(1, 1, 1);
		public static readonly Color Gray = new Color(0.5019607843, 0.5019607843, 0.5019607843);
		public static readonly Color Red = new Color(1, 0, 0);

		// #RRGGBB or #AARRGGBB.
		public static Color FromHex(string hex)
		{
			// Eight hex digits are read as alpha first and any other length as six digits, so the
			// short #RGB and #ARGB forms that Xamarin.Forms accepts fail here on a substring past
			// the end.
			hex = hex.TrimStart('#');
			double Pair(int i) => int.Parse(hex.Substring(i, 2), NumberStyles.HexNumber) / 255.0;
			return hex.Length == 8 ? new Color(Pair(2), Pair(4), Pair(6), Pair(0)) : new Color(Pair(0), Pair(2), Pair(4));
		}
	}

	public struct Thickness
	{
		public Thickness(double uniformSize) : this(uniformSize, uniformSize, uniformSize, uniformSize)
		{
		}

		public Thickness(double horizontalSize, double verticalSize) : this(horizontalSize, verticalSize, horizontalSize, verticalSize)
		{
		}

		public Thickness(double left, double top, double right, double bottom)
		{
			Left = left;
			Top = top;
			Right = right;
			Bottom = bottom;
		}

		public double Left { get; }
		public double Top { get; }
		public double Right { get; }
		public double Bottom { get; }

		public static implicit operator Thickness(double uniformSize) => new Thickness(uniformSize);
	}

	public enum LayoutAlignment { Start, Center, End, Fill }

	public struct LayoutOptions
	{
		public LayoutOptions(LayoutAlignment alignment, bool expands)
		{
			Alignment = alignment;
			Expands = expands;
		}

		public LayoutAlignment Alignment { get; }
		public bool Expands { get; }

		public static readonly LayoutOptions Start = new LayoutOptions(LayoutAlignment.Start, false);
		public static readonly LayoutOptions Center = new LayoutOptions(LayoutAlignment.Center, false);
		public static readonly LayoutOptions End = new LayoutOptions(LayoutAlignment.End, false);
		public static readonly LayoutOptions Fill = new LayoutOptions(LayoutAlignment.Fill, false);
		public static readonly LayoutOptions StartAndExpand = new LayoutOptions(LayoutAlignment.Start, true);
		public static readonly LayoutOptions CenterAndExpand = new LayoutOptions(LayoutAlignment.Center, true);
		public static readonly LayoutOptions EndAndExpand = new LayoutOptions(LayoutAlignment.End, true);
		public static readonly LayoutOptions FillAndExpand = new LayoutOptions(LayoutAlignment.Fill, true);
	}

	public struct GridLength
	{
		public GridLength(double value) : this(value, GridUnitType.Absolute)
		{
		}

		public GridLength(double value, GridUnitType type)
		{
			Value = value;
			GridUnitType = type;
		}

		public double Value { get; }
		public GridUnitType GridUnitType { get; }

		public static readonly GridLength Auto = new GridLength(1, GridUnitType.Auto);
		public static readonly GridLength Star = new GridLength(1, GridUnitType.Star);
	}

	public struct Rectangle
	{
		public Rectangle(double x, double y, double width, double height)
		{
			X = x;
			Y = y;
			Width = width;
			Height = height;
		}

		public double X { get; }
		public double Y { get; }
		public double Width { get; }
		public double Height { get; }
	}

	// A file name or a url alike: no image is loaded, the head shows the name.
	public abstract class ImageSource
	{
		/// <summary>
		/// Every string becomes a FileImageSource, while Xamarin.Forms gives a UriImageSource for
		/// an absolute URI whose scheme is not file.
		/// </summary>
		public static implicit operator ImageSource(string source) => new FileImageSource { File = source };
	}

	public sealed class FileImageSource : ImageSource
	{
		public string File { get; set; }

		public override string ToString() => File;
	}

	public sealed class Keyboard
	{
		public static readonly Keyboard Default = new Keyboard();
		public static readonly Keyboard Email = new Keyboard();
		public static readonly Keyboard Telephone = new Keyboard();
	}

	public struct Font
	{
		public double FontSize { get; private set; }

		public static Font SystemFontOfSize(double size) => new Font { FontSize = size };
	}

	public enum NamedSize { Small, Medium, Large }

	public enum TargetPlatform { iOS, Android }

	// The old form (iOS / Android attributes), which is what the XAML files use; this is Android.
	public class OnPlatform<T>
	{
		public T iOS { get; set; }
		public T Android { get; set; }

		/// <summary>
		/// The conversion takes no notice of the running device, unlike Xamarin.Forms, which picks
		/// the value by platform.
		/// </summary>
		public static implicit operator T(OnPlatform<T> onPlatform) => onPlatform.Android;
	}
}
