/*
 * Movie table row, plus a cleanup that deletes files in the temporary cache's Movie folder that no
 * row names.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.IO;

public class R_Movie
{
	public UInt16 ID;
	public String Url;
	public Byte SkipSecond;
	public String Hash;

	public static void DeleteCacheMovie()
	{
		// Nothing is deleted in the editor or when the movie table cannot be read.
		if (Application.isEditor) return;
		List<R_Movie> tableMovies;
		if (!TableData.GetList(out tableMovies)) return;
		string dir = Application.temporaryCachePath + "/Movie";
		if (Directory.Exists(dir))
		{
			var files = Directory.GetFiles(dir, "*.*");
			foreach (var path in files)
			{
				var fileName = Path.GetFileName(path);
				// A file is kept when its name equals a row's Hash plus its URL extension, e.g.
				// Hash "ab12" with a URL ending ".mp4" keeps "ab12.mp4".
				var index = tableMovies.FindIndex((it) => { return it.Hash + Path.GetExtension(it.Url) == fileName; });
				if (index < 0)
				{
					// A file that cannot be deleted is left in place and the loop continues.
					try
					{
						File.Delete(path);
					}
					catch
					{
					}
				}
			}
		}
	}
}
