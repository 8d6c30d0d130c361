namespace Sticky.GameLocalizer
{
	public class SheetResourcesLoader : SheetLoader
	{
		protected override Index.IndexType Source
		{
			get { return Index.IndexType.resources; }
		}

		public static SheetResourcesLoader Create()
		{
			return new SheetResourcesLoader();
		}
	}
}
