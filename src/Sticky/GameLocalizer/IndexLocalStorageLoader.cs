namespace Sticky.GameLocalizer
{
	public class IndexLocalStorageLoader : IndexLoader
	{
		protected override Index.IndexType Source
		{
			get { return Index.IndexType.web; }
		}

		public static IndexLocalStorageLoader Create()
		{
			return new IndexLocalStorageLoader();
		}
	}
}
