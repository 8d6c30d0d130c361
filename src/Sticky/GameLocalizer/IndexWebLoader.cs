namespace Sticky.GameLocalizer
{
	public class IndexWebLoader : IndexLoader
	{
		protected override Index.IndexType Source
		{
			get { return Index.IndexType.godoi; }
		}

		public static IndexWebLoader Create()
		{
			return new IndexWebLoader();
		}
	}
}
