/*
 * Builds a resource set that yields no entries. LangResourceSet hands a LangResourceReader built
 * from the culture to the ResourceSet base, which reads entries through the reader's enumerator.
 */
namespace RalleNo.Lang
{
	internal class LangResourceReader : System.Resources.IResourceReader
	{
		private string language;
		public LangResourceReader(System.Globalization.CultureInfo culture)
		{
			this.language = culture.Name;
		}

		#region IResourceReader Members

		System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
		{
			return this.GetEnumerator();
		}

		public System.Collections.IDictionaryEnumerator GetEnumerator()
		{
			// Each call builds a new empty table, so enumeration yields nothing and the set holds
			// no resources.
			System.Collections.Hashtable table = new System.Collections.Hashtable();
			return table.GetEnumerator();
		}

		public void Close()
		{
			return;
		}


		#endregion
		#region IDisposable Members

		void System.IDisposable.Dispose()
		{
			return;
		}

		#endregion
	}

	internal class LangResourceSet : System.Resources.ResourceSet
	{
		internal LangResourceSet(System.Globalization.CultureInfo culture)
			: base(new LangResourceReader(culture))
		{
		}

		/// <summary>
		/// Reports this reader type as the reader for this set.
		/// </summary>
		public override System.Type GetDefaultReader()
		{
			return typeof(LangResourceReader);
		}
	}
}
