namespace Sticky.GameLocalizer
{
	public class IndexResourcesLoader : IndexLoader
	{
		protected override Index.IndexType Source
		{
			get { return Index.IndexType.resources; }
		}

		public static IndexResourcesLoader Create()
		{
			return new IndexResourcesLoader();
		}
	}
}
