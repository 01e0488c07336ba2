// Stand-in for UnityEngine's WWW: reads a file:// address or a plain http one at once, when made, so it is already done when a coroutine yields it;
// its texture is named after the address's file, so that the Player can tell which image shows.
using System;
using System.IO;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine
{
	public class WWW : CustomYieldInstruction
	{
		static readonly HttpClient _http = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };

		readonly byte[] _bytes = new byte[0];
		readonly string _file;

		public string error { get; }
		public bool isDone => true;
		public override bool keepWaiting => false;

		/// <summary>A new texture of the downloaded image each time, as in Unity (8 x 8 when it is no PNG).</summary>
		public Texture2D texture
		{
			get
			{
				Texture2D image = new Texture2D { name = _file };
				image.LoadImage(_bytes);
				return image;
			}
		}

		public WWW(string url)
		{
			try
			{
				Uri address = new Uri(url);
				_file = Path.GetFileName(address.LocalPath);
				if (address.IsFile)
					_bytes = File.ReadAllBytes(address.LocalPath);
				else if (address.Scheme == Uri.UriSchemeHttp)
					_bytes = _http.GetByteArrayAsync(address).GetAwaiter().GetResult();
				else
					error = "only file:// and http:// addresses are read here";
			}
			catch (Exception e) when (e is IOException || e is UnauthorizedAccessException || e is HttpRequestException || e is UriFormatException || e is TaskCanceledException)
			{
				error = e.Message;
			}
		}
	}
}
