/*
 * Currency named Gold with sign G, built from the constants below.
 */
using BRARIMEX.Finances;
namespace DraviDex.Finances
{
	public class GoldCurrency : Currency
	{
		const string DefaultName = "Gold";
		const string DefaultSign = "G";
		public GoldCurrency() : base(DefaultName, DefaultSign, string.Empty) { }
	}
}
