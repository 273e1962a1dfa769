// Temporary: lets MailConverter_Windows.cs build until the RTF element tree lands; removed then.
namespace qbmws
{
	internal class jyecx { }
	internal class tzwos { }
	internal abstract class ufsjr
	{
		protected ufsjr(jyecx codepageDecoder) { }
		internal abstract string sxhdj();
	}
}
