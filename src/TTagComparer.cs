/*
 * Orders tag items by the field named in the container's sortMethod, read from x only, and breaks
 * ties by file name, title, track, album and artist, in that order. Text fields use string
 * CompareTo, which follows the current culture. Genre, track, version and the two encodings
 * compare as numbers. An unknown sortMethod leaves the first result at zero, so the tie-breakers
 * alone decide the order.
 */
using System.Collections.Generic;

namespace ID3TagEditLite
{
	public class TTagComparer : IComparer<TTagItem>
	{
		#region IComparer<TTagItem> メンバ

		public int Compare(TTagItem x, TTagItem y)
		{
			int ret = 0;

			if (x.container.sortMethod.Equals("file-name"))
			{
				ret = x.record.GetFileName().CompareTo(y.record.GetFileName());
			}
			else if (x.container.sortMethod.Equals("title"))
			{
				ret = x.record.GetTitle().CompareTo(y.record.GetTitle());
			}
			else if (x.container.sortMethod.Equals("album"))
			{
				ret = x.record.GetAlbum().CompareTo(y.record.GetAlbum());
			}
			else if (x.container.sortMethod.Equals("artist"))
			{
				ret = x.record.GetArtist().CompareTo(y.record.GetArtist());
			}
			else if (x.container.sortMethod.Equals("comment"))
			{
				ret = x.record.GetComment().CompareTo(y.record.GetComment());
			}
			else if (x.container.sortMethod.Equals("genre"))
			{
				// Numeric fields use explicit less and greater tests, so equal values leave ret at
				// 0 and pass the decision on to the tie-breakers.
				if (x.record.genre < y.record.genre)
					ret = -1;
				else if (x.record.genre > y.record.genre)
					ret = 1;
			}
			else if (x.container.sortMethod.Equals("year"))
			{
				ret = x.record.GetYear().CompareTo(y.record.GetYear());
			}
			else if (x.container.sortMethod.Equals("track"))
			{
				if (x.record.track < y.record.track)
					ret = -1;
				else if (x.record.track > y.record.track)
					ret = 1;
			}

			else if (x.container.sortMethod.Equals("version"))
			{
				if (x.record.version < y.record.version)
					ret = -1;
				else if (x.record.version > y.record.version)
					ret = 1;
			}
			else if (x.container.sortMethod.Equals("load-encode"))
			{
				if (x.record.loadEnc < y.record.loadEnc)
					ret = -1;
				else if (x.record.loadEnc > y.record.loadEnc)
					ret = 1;
			}
			else if (x.container.sortMethod.Equals("save-encode"))
			{
				if (x.record.saveEnc < y.record.saveEnc)
					ret = -1;
				else if (x.record.saveEnc > y.record.saveEnc)
					ret = 1;
			}
			// Example: with sortMethod "genre" and both genres 7, the items fall through to the
			// file-name comparison below; equal file names then go on to title, and so on.
			if (ret != 0)
				return ret;

			ret = x.record.GetFileName().CompareTo(y.record.GetFileName());
			if (ret == 0)
			{
				ret = x.record.GetTitle().CompareTo(y.record.GetTitle());
			}
			if (ret == 0)
			{
				if (x.record.track < y.record.track)
					ret = -1;
				else if (x.record.track > y.record.track)
					ret = 1;
			}
			if (ret == 0)
			{
				ret = x.record.GetAlbum().CompareTo(y.record.GetAlbum());
			}
			if (ret == 0)
			{
				ret = x.record.GetArtist().CompareTo(y.record.GetArtist());
			}
			return ret;
		}
		#endregion
	}
}
