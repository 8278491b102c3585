/*
 * Runs the garage screen over an array of display entries whose index is VehicleType minus 1.
 * Start finds the helper controllers, subscribes to their events and builds one VehicleData per
 * entry. PlayerData must be set before BringInVehicleSelectionScreen, which rebuilds the owned and
 * locked flags from it. Every button handler checks _isActive, which is false during the 0.5
 * second tweens, so presses then are ignored. Purchases and coupons change the shared PlayerData
 * and save it at once, and the chosen vehicle is sent through VehicleSelected before
 * ScreenDismissed.
 */
using System.Collections;

using UnityEngine;

/// <summary>
/// Garage screen: browses the vehicles, buys unlocked ones with FastBucks, picks a colour, and opens
/// the FastBucks, power-ups and coupon screens, which return here.
/// </summary>
public class VehicleSelectionController : MonoBehaviour
{
	public GameObject VehicleScreen;
	public GameObject MainCamera;
	/// <summary>
	/// One entry per vehicle, indexed like GameController.VehicleColors: entry 0 is VehicleType 1.
	/// </summary>
	public VehicleDisplayData[] Vehicles;
	public VehicleColorData[] VehicleColors;
	public UIButton NextButton;
	public UIButton PreviousButton;
	public UIButton BuyButton;
	public UIButton NextScreenButton;
	public SpriteText FastBucksText;

	public event ScreenDismissedDelegate ScreenDismissed;
	public event VehicleSelectedDelegate VehicleSelected;

	private PlayerData _playerData;
	private GameMessageController _gameMessageController;
	private FastBucksController _fastBucksController;
	private PowerupsController _powerupsController;
	private CouponController _couponController;
	private InAppPurchaseHelper _inAppPurchaseHelper;
	private iTweenEvent _bringInVehicleScreen;
	private iTweenEvent _dismissVehicleScreen;
	/// <summary>
	/// Index into Vehicles; always the shown vehicle's VehicleType minus 1.
	/// </summary>
	private int _currentIndex;
	private bool _isMultiplayer;
	private bool _isHost;
	/// <summary>
	/// True only while the screen is up and no slide or dismissal is running.
	/// </summary>
	private bool _isActive;

	/// <summary>
	/// Purchases and coupons change this same object and then save it, so the caller's copy sees
	/// those changes.
	/// </summary>
	public PlayerData PlayerData
	{
		set { _playerData = value; }
	}

	private void Start()
	{
		// Each lookup needs its object in the scene; if one is missing, the next line that uses it
		// throws.
		_gameMessageController = (GameMessageController)FindObjectOfType(typeof(GameMessageController));
		_inAppPurchaseHelper = (InAppPurchaseHelper)FindObjectOfType(typeof(InAppPurchaseHelper));
		_fastBucksController = (FastBucksController)FindObjectOfType(typeof(FastBucksController));
		// Both screens report back through the same handler, which only refreshes the balance.
		_fastBucksController.ScreenDismissed += new ScreenDismissedDelegate(HandleScreenDismissed);
		_powerupsController = (PowerupsController)FindObjectOfType(typeof(PowerupsController));
		_powerupsController.ScreenDismissed += new ScreenDismissedDelegate(HandleScreenDismissed);
		_couponController = (CouponController)FindObjectOfType(typeof(CouponController));
		_couponController.CouponClaimed += new CouponClaimedDelegate(CouponController_CouponClaimed);
		CardInfoController cardInfoController = (CardInfoController)FindObjectOfType(typeof(CardInfoController));
		cardInfoController.CreditCardInformationSubmitted += new CreditCardInformationSubmittedDelegate(CardInfoController_CreditCardInformationSubmitted);
		_bringInVehicleScreen = iTweenEvent.GetEvent(VehicleScreen, "BringInVehicleScreen");
		_dismissVehicleScreen = iTweenEvent.GetEvent(VehicleScreen, "DismissVehicleScreen");
		for(int i = 0; i < Vehicles.Length; i++)
		{
			// Example: entry 0 gets VehicleType 1 and entry 2 gets VehicleType 3.
			Vehicles[i].Vehicle = new VehicleData((VehicleType)(i + 1));
		}
		// The screen stays hidden until BringInVehicleSelectionScreen activates it.
		VehicleScreen.SetActiveRecursively(false);
	}

	/// <summary>
	/// Opens on the player's current vehicle and colour.
	/// </summary>
	public void BringInVehicleSelectionScreen(bool isMultiplayer, bool isHost)
	{
		_isMultiplayer = isMultiplayer;
		_isHost = isHost;
		// Runs as a coroutine so input can be held off until the in tween has had 0.5 seconds.
		StartCoroutine("BringInVehicleSelectionScreenHelper");
	}

	private IEnumerator BringInVehicleSelectionScreenHelper()
	{
		VehicleScreen.SetActiveRecursively(true);
		for(int i = 0; i < Vehicles.Length; i++)
		{
			// These flags are rebuilt from the player's current lists every time the screen opens.
			Vehicles[i].IsPurchased = ContainsVehicle(_playerData.PurchasedVehicles, Vehicles[i].Vehicle.VehicleType);
			// Locked means neither owned nor unlocked, so an owned vehicle is never locked even if
			// it is absent from UnlockedVehicles.
			Vehicles[i].IsLocked = !Vehicles[i].IsPurchased && !ContainsVehicle(_playerData.UnlockedVehicles, Vehicles[i].Vehicle.VehicleType);
			// All details start hidden; ShowVehicle then shows only the current entry's details.
			ShowVehicleDetails(Vehicles[i], false);
		}
		// Example: a current VehicleType 3 opens at entry 2; a type outside the array's range
		// would throw.
		_currentIndex = (int)_playerData.CurrentVehicle.VehicleType - 1;
		// Copies the saved colour onto the display entry, so the texture and any later selection
		// start from it.
		Vehicles[_currentIndex].Vehicle.SelectedColor = _playerData.CurrentVehicle.SelectedColor;
		ShowVehicle();
		UpdateFastBucksText();
		_bringInVehicleScreen.Play();
		yield return new WaitForSeconds(0.5f);
		_isActive = true;
	}

	private IEnumerator DismissVehicleSelectionScreen(ScreenItem toScreen)
	{
		// Cleared first so no button acts while the screen slides out.
		_isActive = false;
		_dismissVehicleScreen.Play();
		yield return new WaitForSeconds(0.5f);
		VehicleScreen.SetActiveRecursively(false);
		ShowVehicleDetails(Vehicles[_currentIndex], false);
		ScreenNavigationEventArgs eventArgs = new ScreenNavigationEventArgs();
		eventArgs.FromScreen = ScreenItem.VehicleSelection;
		eventArgs.ToScreen = toScreen;
		// Raised only after the 0.5 second wait, once the screen is inactive.
		OnScreenDismissed(eventArgs);
	}

	#region Selection Event Handlers

	public void NextButtonSelected()
	{
		// Example: with four vehicles, Next acts only at entries 0 to 2.
		if(_isActive && _currentIndex < Vehicles.Length - 1)
		{
			StartCoroutine("NavigationButtonSelectedHelper", 1);
		}
	}

	public void PreviousButtonSelected()
	{
		if(_isActive && _currentIndex > 0)
		{
			StartCoroutine("NavigationButtonSelectedHelper", -1);
		}
	}

	private IEnumerator NavigationButtonSelectedHelper(int indexAddFactor)
	{
		// Input stays off until the camera move, which takes 0.5 seconds in ShowVehicle, has
		// finished.
		_isActive = false;
		// The old entry's labels are hidden before the index moves, since ShowVehicle works on the
		// new entry.
		ShowVehicleDetails(Vehicles[_currentIndex], false);
		_currentIndex = _currentIndex + indexAddFactor;
		ShowVehicle();
		yield return new WaitForSeconds(0.5f);
		_isActive = true;
	}

	/// <summary>
	/// Only an unlocked vehicle not yet owned can be bought; the purchase is saved at once.
	/// </summary>
	public void BuyButtonSelected()
	{
		VehicleDisplayData display = Vehicles[_currentIndex];
		if(!_isActive || display.IsLocked || display.IsPurchased)
		{
			return;
		}
		// Example: 900 FastBucks against a price of 1000 only shows the alert; nothing is spent or
		// saved.
		if(_playerData.FastBucks < display.Vehicle.Price)
		{
			_gameMessageController.BringInAlertScreen(string.Empty, "Not enough money. ", MessageDialogType.Ok);
			return;
		}
		_playerData.FastBucks -= display.Vehicle.Price;
		VehicleData[] purchasedVehicles = _playerData.PurchasedVehicles;
		// Array.Resize allocates a longer array and copies into it, so the result must be written
		// back to PlayerData.
		System.Array.Resize(ref purchasedVehicles, purchasedVehicles.Length + 1);
		// The stored entry is built from the type alone; the colour on display is not saved here.
		purchasedVehicles[purchasedVehicles.Length - 1] = new VehicleData(display.Vehicle.VehicleType);
		_playerData.PurchasedVehicles = purchasedVehicles;
		// Saved before the display flag changes, so the spent FastBucks and the new vehicle are
		// stored together.
		PersistenceManager.SavePlayerData(_playerData);
		// Marking it owned lets ShowVehicle show the colour panel, disable Buy and enable the
		// next-screen button.
		display.IsPurchased = true;
		ShowVehicle();
		UpdateFastBucksText();
	}

	public void FirstColorButtonSelected()
	{
		ColorButtonSelected(VehicleColor.FirstColor);
	}

	public void SecondColorButtonSelected()
	{
		ColorButtonSelected(VehicleColor.SecondColor);
	}

	public void ThirdColorButtonSelected()
	{
		ColorButtonSelected(VehicleColor.ThirdColor);
	}

	private void ColorButtonSelected(VehicleColor color)
	{
		// The colour is kept only on the display entry; it is not saved here but sent with
		// VehicleSelected.
		if(_isActive && Vehicles[_currentIndex].IsPurchased)
		{
			Vehicles[_currentIndex].Vehicle.SelectedColor = color;
			ShowVehicleColor();
		}
	}

	/// <summary>
	/// The vehicle is sent before the dismiss, because the next screens read CurrentVehicle. A client
	/// goes on to the server list; single player and host go on to the tracks.
	/// </summary>
	public void NextScreenButtonSelected()
	{
		if(_isActive && Vehicles[_currentIndex].IsPurchased)
		{
			if(VehicleSelected != null)
			{
				VehicleSelectionEventArgs eventArgs = new VehicleSelectionEventArgs();
				// A fresh VehicleData is sent so the listener does not hold the display entry,
				// which later colour presses change.
				eventArgs.SelectedVehicle = new VehicleData(Vehicles[_currentIndex].Vehicle.VehicleType);
				eventArgs.SelectedVehicle.SelectedColor = Vehicles[_currentIndex].Vehicle.SelectedColor;
				VehicleSelected(this, eventArgs);
			}
			StartCoroutine("DismissVehicleSelectionScreen", (_isMultiplayer && !_isHost) ? ScreenItem.ServerSelection : ScreenItem.TrackSelection);
		}
	}

	public void BackButtonSelected()
	{
		if(_isActive)
		{
			// Back returns to the host-or-join screen in multiplayer and to the main menu
			// otherwise.
			StartCoroutine("DismissVehicleSelectionScreen", _isMultiplayer ? ScreenItem.MultiplayerNodeTypeSelection : ScreenItem.MainMenu);
		}
	}

	public void FastBucksButtonSelected()
	{
		if(_isActive)
		{
			_fastBucksController.BringInFastBucksScreen();
		}
	}

	public void PowerupsButtonSelected()
	{
		if(_isActive)
		{
			// The power-ups screen gets the same PlayerData object before it opens.
			_powerupsController.PlayerData = _playerData;
			_powerupsController.BringInPowerupsScreen();
		}
	}

	public void CouponButtonSelected()
	{
		if(_isActive)
		{
			_couponController.BringInCouponScreen();
		}
	}

	#endregion

	/// <summary>
	/// The FastBucks and power-ups screens come back here; their purchases change the balance.
	/// </summary>
	private void HandleScreenDismissed(object sender, ScreenNavigationEventArgs eventArgs)
	{
		UpdateFastBucksText();
	}

	private void CouponController_CouponClaimed(object sender, CouponClaimedEventArgs eventArgs)
	{
		// Runs whenever a coupon is claimed, without checking _isActive, and saves the new balance
		// at once.
		_playerData.FastBucks += eventArgs.ClaimedCoupon.CouponFastbucksValue;
		PersistenceManager.SavePlayerData(_playerData);
		UpdateFastBucksText();
	}

	/// <summary>
	/// Card details buy the pack through the store billing, which credits only a paid purchase.
	/// </summary>
	private void CardInfoController_CreditCardInformationSubmitted(object sender, CreditCardPurchaseEventArgs eventArgs)
	{
		if(eventArgs.IsDataProvided)
		{
			// When no data is provided, nothing is bought.
			_inAppPurchaseHelper.PurchaseFastBucksPack(eventArgs.ProductIdentifier);
		}
	}

	private void OnScreenDismissed(ScreenNavigationEventArgs eventArgs)
	{
		if(ScreenDismissed != null)
		{
			ScreenDismissed(this, eventArgs);
		}
	}

	/// <summary>
	/// A locked vehicle shows its unlock condition, an unlocked one its price, an owned one its colours.
	/// </summary>
	private void ShowVehicleDetails(VehicleDisplayData display, bool show)
	{
		display.NameGameObject.SetActiveRecursively(show);
		display.DescriptionGameObject.SetActiveRecursively(show);
		// With show false, all five objects are hidden whatever the flags say.
		display.UnlockConditionGameObject.SetActiveRecursively(show && display.IsLocked);
		display.PriceGameObject.SetActiveRecursively(show && !display.IsLocked && !display.IsPurchased);
		display.ColorPanelGameObject.SetActiveRecursively(show && display.IsPurchased);
	}

	private void ShowVehicle()
	{
		VehicleDisplayData display = Vehicles[_currentIndex];
		ShowVehicleDetails(display, true);
		if(display.IsLocked)
		{
			// The point count comes from VehicleData for the shown type.
			display.UnlockConditionText.Text = "Earn " + VehicleData.GetPointsToUnlockForVehicle(display.Vehicle.VehicleType) + " points to unlock";
		}
		// The camera slides to this entry's CamPosition over 0.5 seconds, the same time
		// NavigationButtonSelectedHelper waits.
		iTween.MoveTo(MainCamera, iTween.Hash("position", display.CamPosition, "time", 0.5f));
		ShowVehicleColor();
		// Button states mirror the checks in the handlers, so a greyed button matches one whose
		// handler would do nothing.
		SetButtonState(PreviousButton, _currentIndex > 0);
		SetButtonState(NextButton, _currentIndex < Vehicles.Length - 1);
		SetButtonState(BuyButton, !display.IsLocked && !display.IsPurchased);
		SetButtonState(NextScreenButton, display.IsPurchased);
	}

	/// <summary>
	/// Textures are indexed as GameController.UpdateVehicleColor does: type - 1, colour - 1.
	/// </summary>
	private void ShowVehicleColor()
	{
		VehicleData vehicle = Vehicles[_currentIndex].Vehicle;
		// Example: VehicleType 2 picks VehicleColors[1], and the colour's numeric value minus 1
		// picks the texture within it.
		Texture texture = VehicleColors[(int)vehicle.VehicleType - 1].VehicleColorTextures[(int)vehicle.SelectedColor - 1];
		foreach(MeshRenderer vehicleMesh in Vehicles[_currentIndex].VehicleGameObject.GetComponentsInChildren(typeof(MeshRenderer)))
		{
			// Setting sharedMaterial changes the material that every renderer using it shares, not
			// a per-renderer copy.
			vehicleMesh.sharedMaterial.mainTexture = texture;
		}
	}

	private void SetButtonState(UIButton button, bool isEnabled)
	{
		// Both the drawn state and controlIsEnabled are set from the one flag.
		button.SetState(isEnabled ? HelpController.NORMAL : HelpController.DISABLED);
		button.controlIsEnabled = isEnabled;
	}

	private void UpdateFastBucksText()
	{
		FastBucksText.Text = _playerData.FastBucks.ToString();
	}

	private static bool ContainsVehicle(VehicleData[] vehicles, VehicleType vehicleType)
	{
		// Linear scan; an empty array gives false.
		foreach(VehicleData vehicle in vehicles)
		{
			if(vehicle.VehicleType == vehicleType)
			{
				return true;
			}
		}
		return false;
	}
}
