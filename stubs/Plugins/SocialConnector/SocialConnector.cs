// Stands in for SocialConnector, the phone's share sheet plug-in: writes what would be shared to
// the program's standard output.
using System;
using System.IO;

namespace SocialConnector
{
	public static class SocialConnector
	{
		public static void Share(string text, string url, string imagePath)
		{
			Console.WriteLine("Share: text=" + (text ?? "(none)") + " url=" + (url ?? "(none)")
				+ " image=" + imagePath + (imagePath != null && File.Exists(imagePath) ? " (exists)" : " (missing)"));
		}
	}
}
