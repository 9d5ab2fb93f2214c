/*
 * Downloads a picture and stores its raw bytes as a .png under persistentDataPath, holding the
 * caller until the download ends.
 */
using System.IO;
using UnityEngine;

namespace Assets._Scripts.Tools
{
	public static class TextureHelper
	{
		#region Public Methods

		/// <summary>
		/// Downloads the address and writes its bytes to persistentDataPath/fileName.png.
		/// </summary>
		public static void SaveTextureToFile(string fileName, string url)
		{
			using (var www = new WWW(url))
			{
				while (!www.isDone)
				{
				}

				// On an error only a log line remains and no file is written.
				if (!string.IsNullOrEmpty(www.error))
				{
					Debug.LogError("TextureHelper: " + url + " - " + www.error);
					return;
				}

				File.WriteAllBytes(Path.Combine(Application.persistentDataPath, fileName + ".png"), www.bytes);
			}
		}

		#endregion
	}
}
