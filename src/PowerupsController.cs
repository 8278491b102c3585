/*
 * Sells powerups for the player's FastBucks from a scroll list of seven buttons, each of which
 * passes its number to one shared purchase method. A purchase checks the balance, adds powerups,
 * deducts the price, saves PlayerData through PersistenceManager and reports the new count in an
 * alert; if funds are short, a shortage alert is shown instead. PlayerData must be assigned before
 * any button is used, and the message controller is looked up in the scene at Start. Closing
 * raises ScreenDismissed toward vehicle selection and then hides the screen.
 */
using UnityEngine;

public class PowerupsController : MonoBehaviour {
	
	public GameObject		PowerupsScreen;
	public UIScrollList		PowerupsScrollList;

	private PlayerData 				_playerData;
	private GameMessageController 	_gameMessageController;
	
	public event ScreenDismissedDelegate ScreenDismissed;
	
	public PlayerData PlayerData { 
		
		get { return _playerData; }
		set { _playerData = value; }
	}
	
	private void Start() {
	
		_gameMessageController = (GameMessageController)FindObjectOfType(typeof(GameMessageController));
	}
	
	#region Item Selection Helpers...
	
	/// <summary>
	/// Prices by index: 1, 4 and 6 cost 1000 for four Speed Boost, Sticky Wheels or Super Strength;
	/// 2, 5 and 7 cost 500 for one; and 3 costs 1000 for two Point Doublers. For example, with 1200
	/// FastBucks, index 1 raises SpeedBoostPowerupCount by 4 and leaves 200. An index outside 1 to
	/// 7 leaves purchase false, so the shortage message appears.
	/// </summary>
	private void PowerupsListButtonSelected(int index) {
		
		int		count 		= 0;
		bool	purchase	= false;
		
		switch(index) {
			
			case 1:
				
				if(_playerData.FastBucks >= 1000) {							
					
						_playerData.SpeedBoostPowerupCount	+= 4;
					
						count = _playerData.SpeedBoostPowerupCount;
					
						purchase = true;
					
							_playerData.FastBucks -= 1000;
				}

				break;
				
			case 2:
				
				if(_playerData.FastBucks >= 500) {							
					
						_playerData.SpeedBoostPowerupCount++;
					
						count = _playerData.SpeedBoostPowerupCount;
					
						purchase = true;
							
							_playerData.FastBucks -= 500;
				}

				break;
				
			case 3:
				
				if(_playerData.FastBucks >= 1000) {							
					
						_playerData.PointDoublerPowerupCount += 2;
					
						count = _playerData.PointDoublerPowerupCount;
					
						purchase = true;
							
							_playerData.FastBucks -= 1000;
				}
				
				break;
				
			case 4:
				
				if(_playerData.FastBucks >= 1000) {							
					
						_playerData.StickyWheelsPowerupCount += 4;
					
						count = _playerData.StickyWheelsPowerupCount;
					
						purchase = true;
					
							_playerData.FastBucks -= 1000;
				}

				break;
				
			case 5:
				
				if(_playerData.FastBucks >= 500) {							
					
						_playerData.StickyWheelsPowerupCount++;
					
						count = _playerData.StickyWheelsPowerupCount;
					
						purchase = true;
							
							_playerData.FastBucks -= 500;
				}

				break;
				
			case 6:

				if(_playerData.FastBucks >= 1000) {							
					
						_playerData.SuperStrengthPowerupCount += 4;
					
						count = _playerData.SuperStrengthPowerupCount;
					
						purchase = true;
							
							_playerData.FastBucks -= 1000;
				}
				
				break;
				
			case 7:
			
				if(_playerData.FastBucks >= 500) {							
					
						_playerData.SuperStrengthPowerupCount++;
					
						count = _playerData.SuperStrengthPowerupCount;
					
						purchase = true;
							
							_playerData.FastBucks -= 500;
				}
				
				break;
		}
		
		if(purchase) {
			
			// Data is saved only after a successful purchase, once the count and the balance have
			// both changed.
			PersistenceManager.SavePlayerData(_playerData);
			
			string message = "      Item purchased.                Available : " + count.ToString();
			
			DisplayMessage(10.0f, message);
		}
		else {
			
			DisplayMessage(10.0f, "Not enough money. ");
		}
	
	}
	
	/// <summary>
	/// Shows the message in an OK alert with an empty title.
	/// </summary>
	private void DisplayMessage(float waitTime, string message) {
		
		_gameMessageController.BringInAlertScreen(string.Empty, message, MessageDialogType.Ok);
	}
	
	#endregion
	
	#region Button selected events...
	
	private void ListButton1Selected() {

		PowerupsListButtonSelected(1);
	}

	private void ListButton2Selected() {

		PowerupsListButtonSelected(2);
	}
	
	private void ListButton3Selected() {

		PowerupsListButtonSelected(3);
	}
	
	private void ListButton4Selected() {

		PowerupsListButtonSelected(4);
	}
	
	private void ListButton5Selected() {
		
		PowerupsListButtonSelected(5);
	}
	
	private void ListButton6Selected() {
		
		PowerupsListButtonSelected(6);
	}
	
	private void ListButton7Selected() {
		
		PowerupsListButtonSelected(7);
	}

	#endregion
	
	public void BringInPowerupsScreen() {
		
		PowerupsScreen.SetActiveRecursively(true);
		
		// The list is scrolled back to the top every time the screen opens.
		PowerupsScrollList.DisableMover();
		PowerupsScrollList.ScrollListTo(0.0f);
	}
	
	public void DismissPowerupsScreen() {
		
		PowerupsScreen.SetActiveRecursively(false);
	}
	
	private void CloseButtonSelected() {
		
		// Listeners are told before the screen hides; with no listeners the screen still hides.
		if(ScreenDismissed != null) {
			
			ScreenNavigationEventArgs eventArgs     = new ScreenNavigationEventArgs();
			
			eventArgs.FromScreen = ScreenItem.Powerups;
			eventArgs.ToScreen = ScreenItem.VehicleSelection;
			
			ScreenDismissed(this, eventArgs);
		}
		
		DismissPowerupsScreen();
	}
}
