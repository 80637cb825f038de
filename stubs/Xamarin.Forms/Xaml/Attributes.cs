// Stand-in for Xamarin.Forms (not served here): written from this project's callers; plain attributes, nothing reads them.
using System;

namespace Xamarin.Forms.Xaml
{
	public enum XamlCompilationOptions { Compile = 2 }

	public sealed class XamlCompilationAttribute : Attribute
	{
		public XamlCompilationAttribute(XamlCompilationOptions xamlCompilationOptions)
		{
		}
	}

	public sealed class XamlFilePathAttribute : Attribute
	{
		public XamlFilePathAttribute(string filePath)
		{
		}
	}

	public class XamlParseException : Exception
	{
		public XamlParseException(string message) : base(message)
		{
		}
	}
}
