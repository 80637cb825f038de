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

		// #RGB, #ARGB, #RRGGBB or #AARRGGBB.
		public static Color FromHex(string hex)
		{
			hex = (hex ?? "").Trim().TrimStart('#');
			int Digit(int i) => int.Parse(hex.Substring(i, 1), NumberStyles.HexNumber);
			int Pair(int i) => int.Parse(hex.Substring(i, 2), NumberStyles.HexNumber);
			switch (hex.Length)
			{
				case 3: return new Color(Digit(0) * 17 / 255.0, Digit(1) * 17 / 255.0, Digit(2) * 17 / 255.0);
				case 4: return new Color(Digit(1) * 17 / 255.0, Digit(2) * 17 / 255.0, Digit(3) * 17 / 255.0, Digit(0) * 17 / 255.0);
				case 6: return new Color(Pair(0) / 255.0, Pair(2) / 255.0, Pair(4) / 255.0);
				case 8: return new Color(Pair(2) / 255.0, Pair(4) / 255.0, Pair(6) / 255.0, Pair(0) / 255.0);
				default: throw new FormatException("Cannot convert \"" + hex + "\" into a Color");
			}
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

		public static implicit operator GridLength(double absoluteValue) => new GridLength(absoluteValue);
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

	public abstract class ImageSource
	{
		public static ImageSource FromFile(string file) => new FileImageSource { File = file };

		public static ImageSource FromUri(Uri uri) => new UriImageSource { Uri = uri };

		// An absolute uri other than file: gives a UriImageSource, anything else a FileImageSource.
		public static implicit operator ImageSource(string source)
		{
			return Uri.TryCreate(source, UriKind.Absolute, out var uri) && uri.Scheme != "file" ? FromUri(uri) : FromFile(source);
		}
	}

	public sealed class FileImageSource : ImageSource
	{
		public string File { get; set; }

		public override string ToString() => File;
	}

	public sealed class UriImageSource : ImageSource
	{
		public Uri Uri { get; set; }

		public override string ToString() => Uri?.ToString();
	}

	public class Keyboard
	{
		readonly string _name;

		Keyboard(string name)
		{
			_name = name;
		}

		public static Keyboard Default { get; } = new Keyboard("Default");
		public static Keyboard Email { get; } = new Keyboard("Email");
		public static Keyboard Telephone { get; } = new Keyboard("Telephone");
		public static Keyboard Text { get; } = new Keyboard("Text");
		public static Keyboard Numeric { get; } = new Keyboard("Numeric");

		public override string ToString() => _name;
	}

	public struct Font
	{
		public double FontSize { get; private set; }

		public static Font SystemFontOfSize(double size) => new Font { FontSize = size };
	}

	public enum NamedSize { Default, Micro, Small, Medium, Large }

	public enum TargetPlatform { Other, iOS, Android, WinPhone, Windows }

	// The old form (iOS / Android / WinPhone attributes), which is what the XAML files use; this is Android.
	public class OnPlatform<T>
	{
		public T iOS { get; set; }
		public T Android { get; set; }
		public T WinPhone { get; set; }

		public static implicit operator T(OnPlatform<T> onPlatform) => onPlatform.Android;
	}
}
