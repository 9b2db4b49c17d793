/*
 * Tints a price widget by affordability. The bound value is treated as a price and compared with
 * the player's balance; the target tweens to initialColor when the balance covers the price and to
 * expensiveColor when it doesn't. It recolors when the bound value changes and when the account's
 * balance changes. If no account was assigned, Awake fetches one from the service locator.
 */
using System.Reactive.Disposables;
using Ninject;
using BRARIMEX.Payments;
using VALTANIX;
using BRARIMEX.Reactive;
using BRARIMEX.Reactive.Extensions;
using UniBinding;
using UnityEngine;
using System;
	
namespace DraviDex.UI
{
	#pragma warning disable 169, 414
	
public class UIPriceColor : View
{
	#region Variables

	public float duration = 0.5f;
	public Color initialColor = Color.white;
	public Color expensiveColor = Color.red;
	public GameObject target;
	private IPaymentAccount _account;
	/// <summary>
	/// Holds one balance subscription; assigning another account disposes the previous one.
	/// </summary>
	private readonly SerialDisposable mBalanceHandle = new SerialDisposable();
			
	#endregion

	#region Properties

	public IPaymentAccount Account { get { return _account; } set
	{
		_account = value;
		if (value != null) mBalanceHandle.Disposable = value.OnPropertyChanged(x => x.Balance, UpdateColor);
	} }

	/// <summary>
	/// With no account the balance reads 0, so any positive price shows as expensive.
	/// </summary>
	public int Balance { get { return Account != null ? System.Convert.ToInt32(Account.Balance) : 0; } }
		
	#endregion

	#region Unity Methods

	public override void Awake()
	{
		base.Awake();

		if (Account == null)
		{
			var stuff = UNinja.UKernel.Locator.Get<DraviDex.Player.IPlayerStuff>();
			if (stuff != null)
			{
				Account = stuff.Account;
			}
		}

		if (target == null)
		{
			// Defaults to this object, so the tint applies to the view's own widget.
			target = gameObject;
		}

		var widget = target.GetComponent<UIWidget>();
		if (widget != null)
		{
			// The widget's starting color becomes the affordable color and replaces the inspector
			// value.
			initialColor = widget.color;
		}
	}

	/// <summary>
	/// The account outlives the view, so its balance subscription is released here.
	/// </summary>
	public void OnDestroy()
	{
		mBalanceHandle.Dispose();
	}

	#endregion

	#region Methods

	public void UpdateColor()
	{
		// Only an int last value is recolored; values of any other type are skipped.
		if (LastPropertyValue is int)
		{
			UpdateColor((int)LastPropertyValue, Balance);
		}
	}

	/// <summary>
	/// Equal price and balance counts as affordable: a price of 100 keeps initialColor with a
	/// balance of 100 and turns expensiveColor with 99.
	/// </summary>
	public void UpdateColor(int price, int balance)
	{
		// Find widget
		var widget = target.GetComponent<UIWidget>();

		// Check if widget is not null
		if (widget == null)
		{
			return;
		}

		// Determine color based on price and balance
		var color = balance >= price ? initialColor : expensiveColor;

		// Tween color
		TweenColor.Begin(target, duration, color);
	}

	protected override void OnViewChanged(object value)
	{
		// A non-int value, such as null, leaves the current color unchanged.
		if (!(value is int))
		{
			return;
		}

		UpdateColor((int)value, Balance);
	}

	#endregion
}
	
}
