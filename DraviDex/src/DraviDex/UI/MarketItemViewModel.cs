/*
 * Holds one market entry's price, coin amount and buy permission as bound properties. Buy raises
 * Buying with this view only while CanBuy is true; MarketWindowViewModel fills the view by ID and
 * starts the purchase.
 */
using BRARIMEX;
using BRARIMEX.Reactive;
using UniBinding;

namespace DraviDex.UI 
{
	public class MarketItemViewModel : ViewModel 
	{
		private readonly PropertyBind<float> mPrice;
		
		private readonly PropertyBind<int> mCoins;
		
		private readonly PropertyBind<bool> mCanBuy;
			
		/// <summary>
		/// Key matched against market data and billing item names.
		/// </summary>
		public string ID;
		
		public event EventHandle<MarketItemViewModel> Buying;
		
		public float Price
		{
			get { return mPrice; }
			set { mPrice.Set(value); }
		}
		
		public int Coins
		{
			get { return mCoins; }
			set { mCoins.Set(value); }
		}
		
		public bool CanBuy
		{
			get { return mCanBuy; }
			set { mCanBuy.Set(value); }
		}
		
		public MarketItemViewModel() 
		{
			Bind(ref mPrice, ReactiveTools.PropertyName(() => Price));
			Bind(ref mCoins, ReactiveTools.PropertyName(() => Coins));
			Bind(ref mCanBuy, ReactiveTools.PropertyName(() => CanBuy));
		}
		
		public void Buy()
		{
			if (!CanBuy)
				return;
				
			if (Buying != null)
				Buying(this);
		}
	}
}
