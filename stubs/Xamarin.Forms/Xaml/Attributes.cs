// Stand-in for Xamarin.Forms (not served here): written from this project's callers; plain attributes, nothing reads them.
using System;

namespace Xamarin.Forms.Xaml
{
	public enum XamlCompilationOptions { Skip = 1, Compile = 2 }

	[AttributeUsage(AttributeTargets.Assembly | AttributeTargets.Module | AttributeTargets.Class, Inherited = false)]
	public sealed class XamlCompilationAttribute : Attribute
	{
		public XamlCompilationAttribute(XamlCompilationOptions xamlCompilationOptions)
		{
			XamlCompilationOptions = xamlCompilationOptions;
		}

		public XamlCompilationOptions XamlCompilationOptions { get; set; }
	}

	[AttributeUsage(AttributeTargets.Class, Inherited = false)]
	public sealed class XamlFilePathAttribute : Attribute
	{
		public XamlFilePathAttribute(string filePath)
		{
			FilePath = filePath;
		}

		public string FilePath { get; }
	}

	public class XamlParseException : Exception
	{
		public XamlParseException(string message, Exception innerException = null) : base(message, innerException)
		{
		}
	}
}
