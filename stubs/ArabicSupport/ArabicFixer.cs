// Stand-in for the ArabicSupport asset (ArabicSupport.ArabicFixer): no served package shapes Arabic text and a shaper would outgrow its one caller, so Fix returns the text unchanged.
namespace ArabicSupport
{
	public class ArabicFixer
	{
		public static string Fix(string text)
		{
			return text;
		}
	}
}
