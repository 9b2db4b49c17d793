/*
 * Money in gold currency, zero by default, optionally read-only.
 */
using BRARIMEX.Finances;
namespace DraviDex.Finances
{
	public class Gold : Money
	{
		public Gold() : this(0) { }
		
		public Gold(decimal amount, bool isReadOnly = false) : base(new GoldCurrency(), amount, isReadOnly) { }
	}
}
