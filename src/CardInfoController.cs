/*
 * Shows a card-entry screen for one product and reports what the player did through two events.
 * BringInCardInfoScreen stores the product identifier, activates the screen and clears every
 * field, so it must run before either button handler uses the identifier. Close raises
 * CreditCardInformationSubmitted with IsDataProvided false; Purchase first validates the fields,
 * showing a single alert and keeping the screen open on failure, then raises the same event with
 * the trimmed card details. Both paths then dismiss the screen, which always raises
 * ScreenDismissed from CardInfo to FastBucks.
 */
using UnityEngine;
using System;

/// <summary>
/// Card info controller.
/// Used to capture User's Card Information (needed to purchase fastbucks)
/// </summary>
public class CardInfoController : MonoBehaviour 
{
	/// <summary>
	/// Card info exit panel game object
	/// </summary>
	public GameObject	CardInfoScreen = null;
	/// <summary>
	/// Game message controller - To present game messages
	/// </summary>
	public GameMessageController GameMsgController = null;
	/// <summary>
	/// Used to capture card holder name
	/// </summary>
	public UITextField NameTextField;
	/// <summary>
	/// Used to capture card number
	/// </summary>
	public UITextField CardNumberTextField;
	/// <summary>
	/// Used to capture CVV number
	/// </summary>
	public UITextField CvvNumberTextField;
	/// <summary>
	/// Used to capture card expiry date
	/// </summary>
	public UITextField ExpiryDateTextField;

	/// <summary>
	/// Product identifier for which user is trying to pucharse fastbucks
	/// </summary>
	private string _productIdentifier;

	#region Events
	/// <summary>
	/// Screen dismissed event
	/// </summary>
	public event ScreenDismissedDelegate ScreenDismissed;
	
	/// <summary>
	/// Credit card information submitted event
	/// </summary>
	public event CreditCardInformationSubmittedDelegate CreditCardInformationSubmitted;
	/// <summary>
	/// Delegate the event to calling party
	/// </summary>
	/// <returns>Void</returns>
	private void OnScreenDismissed() {
		// Without subscribers the event is null, so no arguments are built and nothing is raised.
		if(ScreenDismissed != null) {
			ScreenNavigationEventArgs eventArguments	= new ScreenNavigationEventArgs();
			// Dismissal always reports a move back to the FastBucks screen, whichever button
			// closed this one.
			eventArguments.FromScreen					= ScreenItem.CardInfo;
			eventArguments.ToScreen						= ScreenItem.FastBucks;
			ScreenDismissed(this, eventArguments);
		}
	}
	/// <summary>
	/// Delegate the event to calling party
	/// </summary>
	/// <param name="eventArgs">Event arguments</param>
	/// <returns>Void</returns>
	private void OnCreditCardInformationSubmitted(CreditCardPurchaseEventArgs eventArgs) {
		if(CreditCardInformationSubmitted != null) {
			CreditCardInformationSubmitted(this, eventArgs);
		}
	}
	#endregion
	
	#region Initialization
	/// <summary>
	/// Bring the card info screen to the front
	/// </summary>
	/// <returns>Void</returns>
	public void BringInCardInfoScreen(string productIdentifier)
	{
		// Kept so that both the cancel and the purchase events carry the product the screen was
		// opened for.
		_productIdentifier = productIdentifier;
		
		// SetActiveRecursively activates the screen and all of its children together.
		CardInfoScreen.SetActiveRecursively(true);
		// Fields are cleared on every opening so card data from a previous purchase is never shown
		// or resubmitted.
		NameTextField.Text = string.Empty;
		CardNumberTextField.Text = string.Empty;
		CvvNumberTextField.Text = string.Empty;
		ExpiryDateTextField.Text = string.Empty;
	}
	/// <summary>
	/// Dismisses the card info screen
	/// </summary>
	/// <returns>Void</returns>
	public void DismissCardInfoScreen()
	{
		CardInfoScreen.SetActiveRecursively(false);
		OnScreenDismissed();
	}
	#endregion
	
	#region UI Response Methods
	/// <summary>
	/// Close button selection method. When player is quitting this screen without providing the required information
	/// </summary>
	/// <returns>Void</returns>
	private void CloseButtonSelected()
	{
		// The submission event is raised before dismissal, so listeners learn of the cancellation
		// before ScreenDismissed fires.
		CreditCardPurchaseEventArgs eventArgs = new CreditCardPurchaseEventArgs();
		eventArgs.IsDataProvided = false;
		eventArgs.ProductIdentifier = _productIdentifier;
		OnCreditCardInformationSubmitted(eventArgs);
		
		DismissCardInfoScreen();
	}
	/// <summary>
	/// Purchase button selection method. When player is done with provding the required information
	/// </summary>
	/// <returns>Void</returns>
	private void PurchaseButtonSelected()
	{
		// When validation fails, ValidateCardDetails has already shown the alert and no event is
		// raised; the screen stays open for correction.
		if (ValidateCardDetails())
		{
			CreditCardPurchaseEventArgs eventArgs = new CreditCardPurchaseEventArgs();
			eventArgs.IsDataProvided = true;
			eventArgs.ProductIdentifier = _productIdentifier;
			eventArgs.CardDetails = new CreditCardDetails();
			// The same trimmed values that passed validation are sent, so surrounding spaces never
			// reach listeners.
			eventArgs.CardDetails.CardHolderName = NameTextField.Text.Trim();
			eventArgs.CardDetails.CardNumber = CardNumberTextField.Text.Trim();
			eventArgs.CardDetails.CvvNumber = CvvNumberTextField.Text.Trim();
			eventArgs.CardDetails.ExpiryDate = ExpiryDateTextField.Text.Trim();
			
			OnCreditCardInformationSubmitted(eventArgs);
			
			DismissCardInfoScreen();
		}
	}

	/// <summary>
	/// Validates the card details.
	/// </summary>
	/// <returns><c>true</c>, if card details was validated, <c>false</c> otherwise.</returns>
	private bool ValidateCardDetails()
	{
		bool validateCardInfo = true;
		string errorMessage = string.Empty;
		// Checks run in a fixed order and the first failure decides the message, so only one alert
		// appears; with an empty CVV and a malformed card number, only the empty-fields message is
		// shown.
		if (string.IsNullOrEmpty(NameTextField.Text.Trim()) || 
			string.IsNullOrEmpty(CardNumberTextField.Text.Trim()) || 
		    string.IsNullOrEmpty(CvvNumberTextField.Text.Trim()) || 
		    string.IsNullOrEmpty(ExpiryDateTextField.Text.Trim()))
		{
			validateCardInfo = false;
			errorMessage = "Name/ Card Number/ CVV Number/ Expiry Date fields must not be empty.";
		}
		else if (!DataValidator.IsValidCardNumber(CardNumberTextField.Text.Trim()))
		{
			validateCardInfo = false;
			errorMessage = "Please enter a valid Card Number.";
		}
		else if (!DataValidator.IsValidCvvNumber(CvvNumberTextField.Text.Trim()))
		{
			validateCardInfo = false;
			errorMessage = "Please enter a valid CVV Number.";
		}
		else if (!DataValidator.IsValidCardExpiryDate(ExpiryDateTextField.Text.Trim()))
		{
			validateCardInfo = false;
			errorMessage = "Please enter a valid Card Expiry Date.";
		}
		
		// errorMessage is non-empty exactly when validateCardInfo is false, so the alert appears
		// only on failure.
		if (string.Empty != errorMessage) {
			// An empty title is passed; the alert carries only the message and an Ok button.
			GameMsgController.BringInAlertScreen(string.Empty, errorMessage, MessageDialogType.Ok);
		}
		
		return validateCardInfo;
	}
	#endregion
}
