namespace Sticky.GameLocalizer
{
	public class SheetWebLoader : SheetLoader
	{
		protected override Index.IndexType Source
		{
			get { return Index.IndexType.godoi; }
		}

		public static SheetWebLoader Create()
		{
			return new SheetWebLoader();
		}
	}
}
