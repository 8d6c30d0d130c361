namespace Sticky.GameLocalizer
{
	public class SheetLocalStorageLoader : SheetLoader
	{
		protected override Index.IndexType Source
		{
			get { return Index.IndexType.web; }
		}

		public static SheetLocalStorageLoader Create()
		{
			return new SheetLocalStorageLoader();
		}
	}
}
