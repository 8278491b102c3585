/*
 * Converts the game's settings, player profile, payment flags, in-app transactions, coupons,
 * messages and advertisements to and from JSON, and passes that JSON to Android Java helper
 * objects that store it. Every stored value therefore crosses the native boundary as a string.
 * Each public static method creates a new AndroidJavaObject for the helper it needs. It maps
 * between the game-side model and a nested FL* class whose public fields define the JSON shape,
 * then serializes or parses with LitJson's JsonMapper. Nothing is cached between calls. The shared
 * contract is the FL* field names and the Java method names, which both sides must agree on.
 */
using UnityEngine;
using System;
using LitJson;

/// <summary>
/// Holds no instance state: the constructor does nothing, and all work happens in static methods.
/// </summary>
public class PersistenceManager
{
	#region public interface	
	public PersistenceManager ()
	{
	}
	
	/// <summary>
	/// Copies each SettingsData value into an FLGameSettings and sends its JSON to
	/// saveGameSettings. A null argument writes nothing at all, not even defaults.
	/// </summary>
	public static void SaveSettings (SettingsData settingsData)
	{
		FLGameSettings gameSettings = new FLGameSettings ();
		if (settingsData != null) {
			gameSettings.isAutoAccelerationOn = settingsData.IsAutoAccelerationOn;
			gameSettings.sfxVolume = settingsData.SFXVolume;
			gameSettings.masterVolume = settingsData.MasterVolume;
			gameSettings.controlSensitivity = settingsData.ControlSensitivity;
			// The VFXSettings enum is stored as its integer value and cast back in GetSettings, so
			// changing that enum's numbering changes how saved settings are read.
			gameSettings.vfxSetting = (int)settingsData.VFXSetting;
			gameSettings.resetVehicleOnCollision = settingsData.ResetVehicleOnCollision;

			string jsonData = JsonMapper.ToJson (gameSettings);
			// A new Java helper is created for each call. The class name string and the method
			// name passed to Call must match the Java side exactly, or the call fails at runtime.
			AndroidJavaObject settingsDataAccessHelper = new AndroidJavaObject ("com.ralvalix.fastlinedormetec.SettingsDataAccessHelper");
			settingsDataAccessHelper.Call ("saveGameSettings", jsonData);
		}
	}
	
	/// <summary>
	/// Reads the JSON written by SaveSettings and maps it back into a new SettingsData.
	/// </summary>
	public static SettingsData GetSettings ()
	{
		SettingsData settingsData = new SettingsData ();

		AndroidJavaObject settingsDataAccessHelper = new AndroidJavaObject ("com.ralvalix.fastlinedormetec.SettingsDataAccessHelper");
		string jsonData = settingsDataAccessHelper.Call<string> ("getGameSettings");

		FLGameSettings gameSettings = JsonMapper.ToObject<FLGameSettings> (jsonData);

		// FLGameSettings holds volumes and sensitivity as double, so they are narrowed back to
		// float here.
		settingsData.MasterVolume = (float)gameSettings.masterVolume;
		settingsData.SFXVolume = (float)gameSettings.sfxVolume;
		settingsData.ControlSensitivity = (float)gameSettings.controlSensitivity;
		settingsData.IsAutoAccelerationOn = gameSettings.isAutoAccelerationOn;
		// The stored integer is cast to the enum without a range check, so an unknown number
		// yields an unnamed VFXSettings value.
		settingsData.VFXSetting = (SettingsData.VFXSettings)gameSettings.vfxSetting;
		settingsData.ResetVehicleOnCollision = gameSettings.resetVehicleOnCollision;

		return settingsData;
	}

	/// <summary>
	/// Flattens a PlayerData into FLPlayerData and sends its JSON to savePlayerData. A null
	/// argument writes nothing.
	/// </summary>
	public static void SavePlayerData (PlayerData playerData)
	{
		if (playerData != null) {
			FLPlayerData plPlayerData = new FLPlayerData ();
			// An empty Guid is saved as an empty string, which GetPlayerData reads back as
			// Guid.Empty. Any other id uses the "N" format, 32 hex digits with no hyphens, which
			// new Guid(string) parses on load.
			if (playerData.Id != Guid.Empty) {
				plPlayerData.playerId = playerData.Id.ToString ("N");
			} else {
				plPlayerData.playerId = string.Empty;
			}
	
			plPlayerData.playerName = playerData.PlayerName;
			// The nickname is never persisted, and GetPlayerData always resets it to empty.
			plPlayerData.nickName = string.Empty;
			plPlayerData.email = playerData.Email;
			plPlayerData.userName = playerData.UserName;
			plPlayerData.password = playerData.Password;
			plPlayerData.allowCommunication = playerData.AllowCommunication;
			plPlayerData.points = playerData.Points;
			plPlayerData.fastbucks = playerData.FastBucks;
			plPlayerData.speedBoostPowerupCount = playerData.SpeedBoostPowerupCount;
			plPlayerData.stickyWheelsPowerupCount = playerData.StickyWheelsPowerupCount;
			plPlayerData.superStrengthPowerupCount = playerData.SuperStrengthPowerupCount;
			plPlayerData.pointDoublerPowerupCount = playerData.PointDoublerPowerupCount;
			
			// Vehicle lists are stored as comma-separated integer VehicleType values. For example,
			// three vehicles whose types are 2, 4 and 7 become "2,4,7". A null or empty array
			// becomes an empty string.
			plPlayerData.unlockedVehicles = string.Empty;
			if (playerData.UnlockedVehicles != null) {
				if (playerData.UnlockedVehicles.Length > 0) {
					// The first entry is written without a separator and each later one gets a
					// leading comma, so the string never starts or ends with a comma and splits
					// cleanly on load.
					plPlayerData.unlockedVehicles = plPlayerData.unlockedVehicles + ((int)(playerData.UnlockedVehicles [0].VehicleType)).ToString ();
					for (int i = 1; i < playerData.UnlockedVehicles.Length; i++) {
						plPlayerData.unlockedVehicles = plPlayerData.unlockedVehicles + "," + ((int)(playerData.UnlockedVehicles [i].VehicleType)).ToString ();
					}
				}
			}
			// Uses the same encoding as the unlocked list above.
			plPlayerData.purchasedVehicles = string.Empty;
			if (playerData.PurchasedVehicles != null) {
				if (playerData.PurchasedVehicles.Length > 0) {
					plPlayerData.purchasedVehicles = plPlayerData.purchasedVehicles + ((int)(playerData.PurchasedVehicles [0].VehicleType)).ToString ();
					for (int i = 1; i < playerData.PurchasedVehicles.Length; i++) {
						plPlayerData.purchasedVehicles = plPlayerData.purchasedVehicles + "," + ((int)(playerData.PurchasedVehicles [i].VehicleType)).ToString ();
					}
				}
			}
			
			// These are the values saved when CurrentVehicle is null. Only the type and colour of
			// the current vehicle are stored.
			plPlayerData.currentVehicle = (int)VehicleType.GardenTractor;
			plPlayerData.currentVehicleColor = (int)VehicleColor.FirstColor;
			if (playerData.CurrentVehicle != null) {
				plPlayerData.currentVehicle = (int)playerData.CurrentVehicle.VehicleType;
				plPlayerData.currentVehicleColor = (int)playerData.CurrentVehicle.SelectedColor;
			}

			plPlayerData.lastSyncedPoints = playerData.LastSyncedPoints;
			// The date is passed through as the string it already is, with no parsing in either
			// direction.
			plPlayerData.lastInAppTransactionDate = playerData.LastInAppTransactionDate;
			// Age group, gender and camera view are stored as integers and cast straight back in
			// GetPlayerData, so their enum numbering must stay stable.
			plPlayerData.ageGroup = (int)playerData.AgeGroup;
			plPlayerData.gender = (int)playerData.Gender;
			plPlayerData.zipCode = playerData.ZipCode;
			plPlayerData.currentCameraView = (int)playerData.CurrentCameraView;

			string jsonData = JsonMapper.ToJson (plPlayerData);
			AndroidJavaObject playerDataAccessHelper = new AndroidJavaObject ("com.ralvalix.fastlinedormetec.PlayerDataAccessHelper");
			playerDataAccessHelper.Call ("savePlayerData", jsonData);
		}
	}

	/// <summary>
	/// Builds a PlayerData with default values, then overwrites it from the JSON returned by
	/// getPlayerData.
	/// </summary>
	public static PlayerData GetPlayerData ()
	{
		PlayerData playerData = new PlayerData ();

		// Guid.Empty remains the id whenever the stored playerId is null or empty.
		playerData.Id = Guid.Empty;
		playerData.CurrentVehicle = new VehicleData (VehicleType.GardenTractor);
		playerData.CurrentVehicle.SelectedColor = VehicleColor.FirstColor;
		playerData.CurrentCameraView = CameraViewType.ThirdPerson;

		playerData.PurchasedVehicles = new VehicleData[1];
		playerData.PurchasedVehicles [0] = new VehicleData (VehicleType.GardenTractor);

		playerData.UnlockedVehicles = new VehicleData[1];
		playerData.UnlockedVehicles [0] = new VehicleData (VehicleType.GardenTractor);

		AndroidJavaObject playerDataAccessHelper = new AndroidJavaObject ("com.ralvalix.fastlinedormetec.PlayerDataAccessHelper");
		string jsonData = playerDataAccessHelper.Call<string> ("getPlayerData");
		FLPlayerData plPlayerData = JsonMapper.ToObject<FLPlayerData> (jsonData);

		if (!string.IsNullOrEmpty (plPlayerData.playerId)) {
			// Parses the 32-digit "N" form written by SavePlayerData. The Guid constructor throws
			// on text it cannot parse.
			playerData.Id = new Guid (plPlayerData.playerId);
		} 	
		playerData.PlayerName = plPlayerData.playerName;
		// NickName is not part of the stored data, so it always comes back empty.
		playerData.NickName = string.Empty;
		playerData.Email = plPlayerData.email;
		playerData.UserName = plPlayerData.userName;
		playerData.Password = plPlayerData.password;
		playerData.AllowCommunication = plPlayerData.allowCommunication;
		playerData.Points = plPlayerData.points;
		// fastbucks is stored as double and narrowed to float here.
		playerData.FastBucks = (float)plPlayerData.fastbucks;
		playerData.SpeedBoostPowerupCount = plPlayerData.speedBoostPowerupCount;
		playerData.StickyWheelsPowerupCount = plPlayerData.stickyWheelsPowerupCount;
		playerData.SuperStrengthPowerupCount = plPlayerData.superStrengthPowerupCount;
		playerData.PointDoublerPowerupCount = plPlayerData.pointDoublerPowerupCount;
		playerData.LastSyncedPoints = plPlayerData.lastSyncedPoints;
		
		// Rebuilds the list by splitting the comma string from SavePlayerData and casting each
		// integer back to VehicleType. For example, "2,4" gives two VehicleData entries. Only the
		// type is restored, and int.Parse throws on any non-numeric item.
		if (!string.IsNullOrEmpty (plPlayerData.unlockedVehicles)) {
			string[] unlockedVehicleTypes = plPlayerData.unlockedVehicles.Split (new Char[]{','});
			VehicleData[] unlockedVehicles = new VehicleData[unlockedVehicleTypes.Length];
			for (int i = 0; i < unlockedVehicleTypes.Length; i++) {
				unlockedVehicles [i] = new VehicleData ((VehicleType)(int.Parse (unlockedVehicleTypes [i])));	
			}
			playerData.UnlockedVehicles = unlockedVehicles;
		} else {
			// A missing or empty list string gives an empty array, not null.
			playerData.UnlockedVehicles = new VehicleData[0];
		}
		if (!string.IsNullOrEmpty (plPlayerData.purchasedVehicles)) {
			string[] purchasedVehicleTypes = plPlayerData.purchasedVehicles.Split (new Char[]{','});
			VehicleData[] purchasedVehicles = new VehicleData[purchasedVehicleTypes.Length];
			for (int i = 0; i < purchasedVehicleTypes.Length; i++) {
				purchasedVehicles [i] = new VehicleData ((VehicleType)(int.Parse (purchasedVehicleTypes [i])));	
			}
			playerData.PurchasedVehicles = purchasedVehicles;
		} else {
			playerData.PurchasedVehicles = new VehicleData[0];
		}
		// A stored value of 0 is treated as no selection, and the colour then falls back to
		// FirstColor as well.
		if (plPlayerData.currentVehicle != 0) {
			playerData.CurrentVehicle = new VehicleData ((VehicleType)plPlayerData.currentVehicle);
			playerData.CurrentVehicle.SelectedColor = (VehicleColor)plPlayerData.currentVehicleColor;
		} else {
			playerData.CurrentVehicle = new VehicleData (VehicleType.GardenTractor);
			playerData.CurrentVehicle.SelectedColor = VehicleColor.FirstColor;
		}
		// These integers are cast back without range checks, mirroring the casts in
		// SavePlayerData.
		playerData.AgeGroup = (Age)plPlayerData.ageGroup;
		playerData.Gender = (Gender)plPlayerData.gender;
		playerData.ZipCode = plPlayerData.zipCode;
		playerData.CurrentCameraView = (CameraViewType)plPlayerData.currentCameraView;

		playerData.LastInAppTransactionDate = plPlayerData.lastInAppTransactionDate;

		return playerData;
	}

	/// <summary>
	/// Returns the flag straight from the Java helper, with no JSON involved.
	/// </summary>
	public static bool UserNeedsToProvideEmail ()
	{
		AndroidJavaObject playerDataAccessHelper = new AndroidJavaObject ("com.ralvalix.fastlinedormetec.PlayerDataAccessHelper");
		return playerDataAccessHelper.Call<bool> ("isUserNeedsToProvideEmail");
	}

	/// <summary>
	/// Passes the bool directly to the helper, with no JSON wrapping.
	/// </summary>
	public static void SetPromptedForEmail (bool isPrompted)
	{
		AndroidJavaObject playerDataAccessHelper = new AndroidJavaObject ("com.ralvalix.fastlinedormetec.PlayerDataAccessHelper");
		playerDataAccessHelper.Call ("setPromptedForEmailInDb", isPrompted);
	}

	/// <summary>
	/// Returns null, not an empty array, when the helper returns a null or empty string, so callers
	/// must check for null. An empty JSON array gives a zero-length result.
	/// </summary>
	public static FastbucksPaymentStatusData[] GetFastbucksPaymentStatus ()
	{
		FastbucksPaymentStatusData[] fastbucksPaymentStatus = null;

		AndroidJavaObject fastbucksPaymentStatusDataAccessHelper = new AndroidJavaObject ("com.ralvalix.fastlinedormetec.FastbucksPaymentStatusDataAccessHelper");

		string jsonData = fastbucksPaymentStatusDataAccessHelper.Call<string> ("getFastbucksPaymentStatus");
		if (!string.IsNullOrEmpty (jsonData)) {
			FLFastbucksPaymentStatus[] plFastbucksPaymentStatusData = JsonMapper.ToObject<FLFastbucksPaymentStatus[]> (jsonData);

			fastbucksPaymentStatus = new FastbucksPaymentStatusData[plFastbucksPaymentStatusData.Length];
			for (int i = 0; i < plFastbucksPaymentStatusData.Length; i++) {
				fastbucksPaymentStatus [i] = new FastbucksPaymentStatusData ();
				fastbucksPaymentStatus [i].ProductIdentifier = plFastbucksPaymentStatusData [i].productIdentifier;
				fastbucksPaymentStatus [i].PaymentInProgress = plFastbucksPaymentStatusData [i].paymentInProgress;
			}
		}

		return fastbucksPaymentStatus;
	}

	/// <summary>
	/// Sends a single product's status as one JSON object. A null argument sends nothing.
	/// </summary>
	public static void UpdateFastbucksPaymentStatusForProduct (FastbucksPaymentStatusData fastbucksPaymentStatusData)
	{
		if (fastbucksPaymentStatusData != null) {
			FLFastbucksPaymentStatus plFastbucksPaymentStatus = new FLFastbucksPaymentStatus ();
			plFastbucksPaymentStatus.productIdentifier = fastbucksPaymentStatusData.ProductIdentifier;
			plFastbucksPaymentStatus.paymentInProgress = fastbucksPaymentStatusData.PaymentInProgress;

			AndroidJavaObject fastbucksPaymentStatusDataAccessHelper = new AndroidJavaObject ("com.ralvalix.fastlinedormetec.FastbucksPaymentStatusDataAccessHelper");

			string jsonData = JsonMapper.ToJson (plFastbucksPaymentStatus);
			fastbucksPaymentStatusDataAccessHelper.Call ("updateFastbucksPaymentStatusForProduct", jsonData);
		}
	}

	private static string GetStringBuffer (int bufferSize)
	{
		System.Text.StringBuilder buffer = new System.Text.StringBuilder (" ", bufferSize);
		buffer.Append ('\0');
		buffer.Append ('*', buffer.Capacity - 2); // fill the buffer with stars
		return buffer.ToString ();
	}

	/// <summary>
	/// Returns null when the helper gives no JSON or an empty JSON array. Otherwise it returns one
	/// InAppTransactionData per stored entry, in the order the helper gives them.
	/// </summary>
	public static InAppTransactionData[] GetInAppTransactionData ()
	{
		InAppTransactionData[] inAppTransactionData = null;

		AndroidJavaObject inAppTransactionDataAccessHelper = new AndroidJavaObject ("com.ralvalix.fastlinedormetec.InAppTransactionDataAccessHelper");

		string jsonData = string.Empty;
		jsonData = inAppTransactionDataAccessHelper.Call<string> ("loadInAppTransactionsData");
		if (!string.IsNullOrEmpty (jsonData)) {
			FLInAppTransactionData[] plInAppTransactionData = JsonMapper.ToObject<FLInAppTransactionData[]> (jsonData);
			if (plInAppTransactionData.Length > 0) {
				inAppTransactionData = new InAppTransactionData[plInAppTransactionData.Length];
				for (int i = 0; i < plInAppTransactionData.Length; i++) {
					inAppTransactionData [i] = new InAppTransactionData ();
					inAppTransactionData [i].OrderIdentifier = plInAppTransactionData [i].orderIdentifier;
					inAppTransactionData [i].ProductIdentifier = plInAppTransactionData [i].productIdentifier;
					inAppTransactionData [i].PurchaseTime = plInAppTransactionData [i].purchaseTime;
					inAppTransactionData [i].PurchaseState = plInAppTransactionData [i].purchaseState;
					inAppTransactionData [i].DeveloperPayload = plInAppTransactionData [i].developerPayload;
				}
			}
		}

		return inAppTransactionData;
	}

	/// <summary>
	/// The argument must not be null, because its properties are read directly before any call is
	/// made.
	/// </summary>
	public static void SaveInAppTransactionData (InAppTransactionData inAppTransactionData)
	{
		FLInAppTransactionData plInAppTransactionData = new FLInAppTransactionData ();
		plInAppTransactionData.orderIdentifier = inAppTransactionData.OrderIdentifier;
		plInAppTransactionData.productIdentifier = inAppTransactionData.ProductIdentifier;
		plInAppTransactionData.purchaseTime = inAppTransactionData.PurchaseTime;
		plInAppTransactionData.purchaseState = inAppTransactionData.PurchaseState;
		plInAppTransactionData.developerPayload = inAppTransactionData.DeveloperPayload;

		AndroidJavaObject inAppTransactionDataAccessHelper = new AndroidJavaObject ("com.ralvalix.fastlinedormetec.InAppTransactionDataAccessHelper");
		string jsonData = JsonMapper.ToJson (plInAppTransactionData);
		inAppTransactionDataAccessHelper.Call ("saveInAppTransaction", jsonData);
	}

	/// <summary>
	/// Asks for the count first and fetches the coupons only when the count is positive. A count of
	/// zero costs one call and yields an empty array, never null.
	/// </summary>
	public static CouponData[] GetUnclaimedCoupons ()
	{
		CouponData[] unclaimedCoupons = new CouponData[0];

		int unclaimedCouponsCount = 0;
		AndroidJavaObject couponDataAccessHelper = new AndroidJavaObject ("com.ralvalix.fastlinedormetec.CouponDataAccessHelper");
		string jsonCouponsCountData = couponDataAccessHelper.Call<string> ("getUnclaimedCouponsCount");
		// The count arrives as text, and int.Parse throws if it is null or not a whole number.
		unclaimedCouponsCount = int.Parse (jsonCouponsCountData);

		if (unclaimedCouponsCount > 0) {
			unclaimedCoupons = new CouponData[unclaimedCouponsCount];

			string jsonCouponsData = couponDataAccessHelper.Call<string> ("getUnclaimedCoupons");

			FLCouponData[] plCouponData = JsonMapper.ToObject<FLCouponData[]> (jsonCouponsData);
			// The loop runs to the separately fetched count, so the JSON array must hold at least
			// that many entries. For example, a count of 2 reads entries 0 and 1.
			for (int i = 0; i < unclaimedCouponsCount; i++) {
				unclaimedCoupons [i] = new CouponData ();
				unclaimedCoupons [i].CouponCode = plCouponData [i].couponCode;
				unclaimedCoupons [i].CouponFastbucksValue = plCouponData [i].couponFastbucksValue;
				unclaimedCoupons [i].CouponClaimed = plCouponData [i].couponClaimed;
			}
		}

		return unclaimedCoupons;
	}

	/// <summary>
	/// Passes the code unchanged and returns nothing, so the outcome of the claim is not reported
	/// back to the caller.
	/// </summary>
	public static void ClaimCouponWithCode (string couponCode)
	{
		AndroidJavaObject couponDataAccessHelper = new AndroidJavaObject ("com.ralvalix.fastlinedormetec.CouponDataAccessHelper");
		couponDataAccessHelper.Call ("claimCouponWithCode", couponCode);
	}

	/// <summary>
	/// Takes no arguments and returns nothing; all of its work happens inside the Java helper.
	/// </summary>
	public static void UpdateLastSynchedTransaction ()
	{
		AndroidJavaObject inAppTransactionDataAccessHelper = new AndroidJavaObject ("com.ralvalix.fastlinedormetec.InAppTransactionDataAccessHelper");
		inAppTransactionDataAccessHelper.Call ("updateLastSynchedTransaction");
	}

	/// <summary>
	/// Returns an empty array, never null, when the helper gives no JSON.
	/// </summary>
	public static MessageData[] GetMessages ()
	{
		MessageData[] messages = new MessageData[0];

		AndroidJavaObject messageDataAccessHelper = new AndroidJavaObject ("com.ralvalix.fastlinedormetec.MessageDataAccessHelper");
	
		string jsonMessageData = messageDataAccessHelper.Call<string> ("getMessages");
		if (!string.IsNullOrEmpty (jsonMessageData)) {
			FLMessageData[] plMessageData = JsonMapper.ToObject<FLMessageData[]> (jsonMessageData);
			messages = new MessageData[plMessageData.Length];
			for (int i = 0; i < plMessageData.Length; i++) {
				messages [i] = new MessageData ();
				messages [i].MessageId = plMessageData [i].messageId;
				messages [i].Title = plMessageData [i].title;
				messages [i].Message = plMessageData [i].message;
				messages [i].IsRead = plMessageData [i].isRead;
				messages [i].SerialNumber = plMessageData [i].serialNumber;
			}
		}
		return messages;
	}

	public static void SaveMessages (MessageData[] messages)
	{
		// A null or empty input still calls saveMessages, with the JSON for an empty array ("[]").
		FLMessageData[] plMessages = new FLMessageData[0];
		if (messages != null) {
			int count = messages.Length;
			if (count > 0) {
				plMessages = new FLMessageData[count];
				for (int i = 0; i < count; i++) {
					plMessages [i] = new FLMessageData ();
					plMessages [i].messageId = messages [i].MessageId;
					plMessages [i].title = messages [i].Title;
					plMessages [i].message = messages [i].Message;
					plMessages [i].isRead = messages [i].IsRead;
					plMessages [i].serialNumber = messages [i].SerialNumber;
				}
			}
		}

		AndroidJavaObject messageDataAccessHelper = new AndroidJavaObject ("com.ralvalix.fastlinedormetec.MessageDataAccessHelper");
		string jsonMessages = JsonMapper.ToJson (plMessages);
		messageDataAccessHelper.Call ("saveMessages", jsonMessages);
	}

	/// <summary>
	/// Sends one message as a JSON object. A null argument sends nothing.
	/// </summary>
	public static void UpdateMessage (MessageData message)
	{
		if (message != null) {
			FLMessageData plMessage = new FLMessageData ();
			plMessage.messageId = message.MessageId;
			plMessage.title = message.Title;
			plMessage.message = message.Message;
			plMessage.isRead = message.IsRead;
			plMessage.serialNumber = message.SerialNumber;
	
			string jsonMessage = JsonMapper.ToJson (plMessage);
			AndroidJavaObject messageDataAccessHelper = new AndroidJavaObject ("com.ralvalix.fastlinedormetec.MessageDataAccessHelper");
			messageDataAccessHelper.Call ("updateMessage", jsonMessage);
		}
	}

	/// <summary>
	/// Returns an empty array, never null, when the helper gives no JSON. Each record is copied
	/// field by field.
	/// </summary>
	public static Advertisement[] GetAllAdvertisements ()
	{
		Advertisement[] advertisements = new Advertisement[0];
		
		AndroidJavaObject advertisementDataAccessHelper = new AndroidJavaObject ("com.ralvalix.fastlinedormetec.AdvertisementDataAccessHelper");
	
		string jsonAdvertisementData = advertisementDataAccessHelper.Call<string> ("getAllAdvertisements");
		if (!string.IsNullOrEmpty (jsonAdvertisementData)) {
			FLAdvertisement[] plAdvertisements = JsonMapper.ToObject<FLAdvertisement[]> (jsonAdvertisementData);
			advertisements = new Advertisement[plAdvertisements.Length];
			for (int i = 0; i < plAdvertisements.Length; i++) {
				advertisements [i] = new Advertisement ();
				advertisements [i].AdvertisementId = plAdvertisements [i].advertisementId;
				advertisements [i].Title = plAdvertisements [i].title;
				advertisements [i].Customer = plAdvertisements [i].customer;
				advertisements [i].GameLevel = plAdvertisements [i].gameLevel;
				advertisements [i].Location = plAdvertisements [i].location;
				advertisements [i].ActiveFrom = plAdvertisements [i].activeFrom;
				advertisements [i].ActiveTo = plAdvertisements [i].activeTo;
				// imageData is decoded from Base64 into bytes. An empty string decodes to a
				// zero-length array, while null or malformed text makes Convert.FromBase64String
				// throw.
				advertisements [i].ImageData = Convert.FromBase64String (plAdvertisements [i].imageData);
				advertisements [i].LastModified = plAdvertisements [i].lastModified;
				advertisements [i].LastDisplayed = plAdvertisements [i].lastDisplayed;
			}
		}

		return advertisements;
	}
	/// <summary>
	/// Uses the same mapping as GetAllAdvertisements, but asks the helper only for ads matching the
	/// given game level. SyncAdvertisements upper-cases game levels before storing them, which
	/// matters when choosing this argument.
	/// </summary>
	public static Advertisement[] GetActiveAdvertisements (string gameLevel)
	{
		Advertisement[] advertisements = new Advertisement[0];
		
		AndroidJavaObject advertisementDataAccessHelper = new AndroidJavaObject ("com.ralvalix.fastlinedormetec.AdvertisementDataAccessHelper");
	
		string jsonAdvertisementData = advertisementDataAccessHelper.Call<string> ("getActiveAdvertisements", gameLevel);
		if (!string.IsNullOrEmpty (jsonAdvertisementData)) {
			FLAdvertisement[] plAdvertisements = JsonMapper.ToObject<FLAdvertisement[]> (jsonAdvertisementData);
			advertisements = new Advertisement[plAdvertisements.Length];
			for (int i = 0; i < plAdvertisements.Length; i++) {
				advertisements [i] = new Advertisement ();
				advertisements [i].AdvertisementId = plAdvertisements [i].advertisementId;
				advertisements [i].Title = plAdvertisements [i].title;
				advertisements [i].Customer = plAdvertisements [i].customer;
				advertisements [i].GameLevel = plAdvertisements [i].gameLevel;
				advertisements [i].Location = plAdvertisements [i].location;
				advertisements [i].ActiveFrom = plAdvertisements [i].activeFrom;
				advertisements [i].ActiveTo = plAdvertisements [i].activeTo;
				advertisements [i].ImageData = Convert.FromBase64String (plAdvertisements [i].imageData);
				advertisements [i].LastModified = plAdvertisements [i].lastModified;
				advertisements [i].LastDisplayed = plAdvertisements [i].lastDisplayed;
			}
		}

		return advertisements;
	}

	/// <summary>
	/// Sends the ids as one JSON array; for example, ids 3 and 8 become "[3,8]".
	/// </summary>
	public static void UpdateAdvertisementDisplayTime (long[] advertisementIds)
	{
		AndroidJavaObject advertisementDataAccessHelper = new AndroidJavaObject ("com.ralvalix.fastlinedormetec.AdvertisementDataAccessHelper");
		string jsonAdvertisementIds = JsonMapper.ToJson (advertisementIds);
		advertisementDataAccessHelper.Call ("updateAdvertisementDisplayTime", jsonAdvertisementIds);
	}

	/// <summary>
	/// Sends all four change sets to syncAdvertisements in a single call. None of the four arrays
	/// may be null, because their lengths are read first.
	/// </summary>
	public static void SyncAdvertisements (long[] localDeletedAdvertisementIds, long[] localExpiredAdvertisementIds, Advertisement[] modifiedAdvertisements, Advertisement[] addedAdvertisements)
	{
		int localDeletedAdvertisementIdCount = localDeletedAdvertisementIds.Length;
		int localExpiredAdvertisementIdCount = localExpiredAdvertisementIds.Length;
		int modifiedAdvertisementCount = modifiedAdvertisements.Length;
		int addedAdvertisementCount = addedAdvertisements.Length;
	
		AndroidJavaObject advertisementDataAccessHelper = new AndroidJavaObject ("com.ralvalix.fastlinedormetec.AdvertisementDataAccessHelper");

		FLAdvertisement[] plModifiedAdvertisements = new FLAdvertisement[modifiedAdvertisementCount];
		for (int i = 0; i < modifiedAdvertisementCount; i++) {
			plModifiedAdvertisements [i] = new FLAdvertisement ();
			plModifiedAdvertisements [i].advertisementId = modifiedAdvertisements [i].AdvertisementId;
			plModifiedAdvertisements [i].title = modifiedAdvertisements [i].Title;
			plModifiedAdvertisements [i].customer = modifiedAdvertisements [i].Customer;
			// Game level and location are upper-cased before storing, and ToUpper throws if either
			// is null.
			plModifiedAdvertisements [i].gameLevel = modifiedAdvertisements [i].GameLevel.ToUpper ();
			plModifiedAdvertisements [i].location = modifiedAdvertisements [i].Location.ToUpper ();
			plModifiedAdvertisements [i].activeFrom = modifiedAdvertisements [i].ActiveFrom;;
			plModifiedAdvertisements [i].activeTo = modifiedAdvertisements [i].ActiveTo;
			// Image data and last-displayed time are sent empty here. UpdateImageForAdvertisement
			// is the method that sends image text.
			plModifiedAdvertisements [i].imageData = string.Empty;
			plModifiedAdvertisements [i].lastModified = modifiedAdvertisements [i].LastModified;
			plModifiedAdvertisements [i].lastDisplayed = string.Empty;
		}

		FLAdvertisement[] plAddedAdvertisements = new FLAdvertisement[addedAdvertisementCount];
		for (int i = 0; i < addedAdvertisementCount; i++) {
			plAddedAdvertisements [i] = new FLAdvertisement ();
			plAddedAdvertisements [i].advertisementId = addedAdvertisements [i].AdvertisementId;
			plAddedAdvertisements [i].title = addedAdvertisements [i].Title;
			plAddedAdvertisements [i].customer = addedAdvertisements [i].Customer;
			plAddedAdvertisements [i].gameLevel = addedAdvertisements [i].GameLevel.ToUpper ();
			plAddedAdvertisements [i].location = addedAdvertisements [i].Location.ToUpper ();
			plAddedAdvertisements [i].activeFrom = addedAdvertisements [i].ActiveFrom;
			plAddedAdvertisements [i].activeTo = addedAdvertisements [i].ActiveTo;
			plAddedAdvertisements [i].imageData = string.Empty;
			plAddedAdvertisements [i].lastModified = addedAdvertisements [i].LastModified;
			plAddedAdvertisements [i].lastDisplayed = string.Empty;
		}

		string jsonLocalDeletedAdvertisementIds = JsonMapper.ToJson (localDeletedAdvertisementIds);
		string jsonLocalExpiredAdvertisementIds = JsonMapper.ToJson (localExpiredAdvertisementIds);
		string jsonPlModifiedAdvertisements = JsonMapper.ToJson (plModifiedAdvertisements);
		// Each FL array is dropped as soon as it is serialized, so only the JSON strings stay
		// referenced during the native call.
		plModifiedAdvertisements = null;
		string jsonPlAddedAdvertisements = JsonMapper.ToJson (plAddedAdvertisements);
		plAddedAdvertisements = null;
		advertisementDataAccessHelper.Call ("syncAdvertisements", jsonLocalDeletedAdvertisementIds, jsonLocalExpiredAdvertisementIds, jsonPlModifiedAdvertisements, jsonPlAddedAdvertisements);
	}

	/// <summary>
	/// Returns an empty array, never null, when the helper gives no JSON.
	/// </summary>
	public static long[] GetIdsOfAdvertisementsWithoutImage ()
	{
		long[] advertisementIds = new long[0];

		AndroidJavaObject advertisementDataAccessHelper = new AndroidJavaObject ("com.ralvalix.fastlinedormetec.AdvertisementDataAccessHelper");
	
		string jsonAdvertisementData = advertisementDataAccessHelper.Call<string> ("getIdsOfAdvertisementsWithoutImage");
		if (!string.IsNullOrEmpty (jsonAdvertisementData)) {
			advertisementIds = JsonMapper.ToObject<long[]> (jsonAdvertisementData);
		}

		return advertisementIds;
	}

	/// <summary>
	/// Passes the id and image text unconverted. The advertisement getters later decode this text
	/// as Base64, so it must be valid Base64.
	/// </summary>
	public static void UpdateImageForAdvertisement (long advertisementId, string imageData)
	{
		AndroidJavaObject advertisementDataAccessHelper = new AndroidJavaObject ("com.ralvalix.fastlinedormetec.AdvertisementDataAccessHelper");
		advertisementDataAccessHelper.Call ("updateImageForAdvertisement", advertisementId, imageData);
	}
	#endregion
	
	#region Internal classes
	
	/// <summary>
	/// Properties in this class should match the attributes in the FLGameSetting class in the Android Persistence logic.
	/// </summary>
	public class FLGameSettings
	{
		/// <summary>
		/// LitJson writes these field names as JSON keys, so renaming a field changes the stored
		/// format.
		/// </summary>
		public double masterVolume;
		public double sfxVolume;
		public double controlSensitivity;
		public bool isAutoAccelerationOn;
		public int vfxSetting;
		public bool resetVehicleOnCollision;
	}
	
	/// <summary>
	/// Properties of this class should match the attributes of the FLPlayerData class in the Android Persistence layer.
	/// </summary>
	public class FLPlayerData
	{
		/// <summary>
		/// Holds either the "N" Guid form or an empty string, as written by SavePlayerData.
		/// </summary>
		public string playerId;
		public string playerName;
		public string nickName;
		public string email;
		public bool allowCommunication;
		public long points;
		public double fastbucks;
		public int speedBoostPowerupCount;
		public int stickyWheelsPowerupCount;
		public int superStrengthPowerupCount;
		public int pointDoublerPowerupCount;
		/// <summary>
		/// Both vehicle lists hold comma-separated integer VehicleType values, such as "2,4,7".
		/// </summary>
		public string unlockedVehicles;
		public string purchasedVehicles;
		public int currentVehicle;
		public int currentVehicleColor;
		public long lastSyncedPoints;
		public int ageGroup;
		public int gender;
		public string zipCode;
		public int currentCameraView;
		public string lastInAppTransactionDate;
		public string userName;
		public string password;
	}

	/// <summary>
	/// JSON shape of one product's payment flag. It is read as an array by
	/// GetFastbucksPaymentStatus and written one at a time by
	/// UpdateFastbucksPaymentStatusForProduct.
	/// </summary>
	public class FLFastbucksPaymentStatus
	{
		public string productIdentifier;
		public bool paymentInProgress;
	}

	/// <summary>
	/// JSON shape of one in-app transaction. purchaseTime stays a string and purchaseState an int
	/// on both sides.
	/// </summary>
	public class FLInAppTransactionData
	{
		public string orderIdentifier;
		public string productIdentifier;
		public string purchaseTime;
		public int purchaseState;
		public string developerPayload;
	}

	/// <summary>
	/// JSON shape of one coupon, as returned by getUnclaimedCoupons.
	/// </summary>
	public class FLCouponData
	{
		public string couponCode;
		public int couponFastbucksValue;
		public bool couponClaimed;
	}

	/// <summary>
	/// JSON shape of one message. It is used for the array in SaveMessages and GetMessages and for
	/// the single object in UpdateMessage.
	/// </summary>
	public class FLMessageData
	{
		public long messageId;
		public string title;
		public string message;
		public bool isRead;
		public int serialNumber;
	}

	/// <summary>
	/// JSON shape of one advertisement. Dates stay strings and imageData holds Base64 text.
	/// </summary>
	public class FLAdvertisement
	{
		public long advertisementId;
		public string title;
		public string customer;
		public string gameLevel;
		public string location;
		public string activeFrom;
		public string activeTo;
		public string imageData;
		public string lastModified;
		public string lastDisplayed;
	}
	#endregion
}
