using UnityEngine;

/// <summary>
/// Coupon entry screen: matches the typed code against unclaimed coupons and credits Fastbucks.
/// </summary>
public class CouponController : MonoBehaviour 
{
	#region Events
	public event CouponClaimedDelegate CouponClaimed;
	#endregion
	
	#region Public Variables
	public GameObject CouponScreen;
	public UITextField CouponText;
	public GameMessageController GameMessageController;
	#endregion
	
	#region Private Variables
	private CouponData[] _couponData;
	#endregion
	
	#region Controller Lifecycle Methods
	// Use this for initialization
	void Start () 
	{
	
	}
	
	// Update is called once per frame
	void Update () 
	{
	
	}
	#endregion
	
	#region External Methods
	public void BringInCouponScreen( )
	{
		this.CouponScreen.SetActiveRecursively(true);
	}
	
	public void DismissCouponScreen( )
	{
		this.CouponScreen.SetActiveRecursively(false);
	}
	#endregion
	
	#region Action Handlers
	/// <summary>
	/// Typed text is upper-cased and trimmed, while the stored code is only upper-cased, so stored
	/// codes with surrounding spaces never match. With no unclaimed coupons nothing is shown at
	/// all.
	/// </summary>
	public void OkButtonSelected(  )
	{
		//get the coupon code entered
		//Get unclaimed coupons
		this._couponData = PersistenceManager.GetUnclaimedCoupons();
		
		//chec if it exists in our list - check case invariantly
		if( this._couponData.Length > 0 )
		{
			int matchIndex = -1;
			
			for( int i = 0; i < this._couponData.Length ; i++ )
			{
				// The first match wins, so duplicate codes only claim the earliest one.
				if( this.CouponText.text.ToUpper().Trim() == this._couponData[i].CouponCode.ToString().ToUpper() )
				{
					matchIndex = i;
					break;
				}
			}
			
			//if found
			if( matchIndex != -1 )
			{
				//claim the coupon
				PersistenceManager.ClaimCouponWithCode( this._couponData[matchIndex].CouponCode);
				
				//show a message that coupon claimed and value updated.
				this.GameMessageController.BringInAlertScreen( string.Empty , "$ " + this._couponData[matchIndex].CouponFastbucksValue + " Fastbucks credited" , MessageDialogType.Ok );
				
				//raise event - so that the fastbucks can be updated on the mainmenu.
				CouponClaimedEventArgs couponClaimedEventArgs = new CouponClaimedEventArgs();
				// A new CouponData is passed to listeners with CouponClaimed set to true, instead
				// of the array entry, which is left unchanged.
				couponClaimedEventArgs.ClaimedCoupon = new CouponData();
				couponClaimedEventArgs.ClaimedCoupon.CouponCode = this._couponData[matchIndex].CouponCode;
				couponClaimedEventArgs.ClaimedCoupon.CouponFastbucksValue = this._couponData[matchIndex].CouponFastbucksValue;
				couponClaimedEventArgs.ClaimedCoupon.CouponClaimed = true;
				OnCouponClaimed( couponClaimedEventArgs );
				
				//close this screen
				DismissCouponScreen();
			}
			else
			{
				//show message that its an invalid code
				this.GameMessageController.BringInAlertScreen( string.Empty , "Invalid Coupon Code" , MessageDialogType.Ok );
			}
		}
	}
	
	private void CloseButtonSelected(  )
	{
		//Dismiss self
		DismissCouponScreen();
	}
	#endregion
	
	#region Event Raising Helpers
	/// <summary>
	/// Throws when no listener is subscribed to CouponClaimed, so one must subscribe before OK can
	/// succeed.
	/// </summary>
	private void OnCouponClaimed( CouponClaimedEventArgs eventArgs )
	{
		this.CouponClaimed( this , eventArgs );
	}
	#endregion
}
