/*
 * Connects the game to an Android billing helper reached through AndroidJavaObject, and reports
 * results back through C# events. The product list is not fetched from the store:
 * GetAvailableInAppProducts builds a fixed JSON list and hands it to OnLoadInAppProducts. That
 * method keeps only whitelisted identifiers, sorts them by price, caches them and raises
 * GetAvailableInAppProductsCompleted. Purchases and payment checks go out to the Java helper, and
 * OnInAppTransactionComplete and OnCanMakePaymentsComplete turn the string replies into events.
 * GetAvailableInAppProductsStatus is the shared state that gates repeated product requests and the
 * timeout coroutine. Successful transactions are stored locally and then pushed for server sync,
 * and the sync reply is handled in the web service response handler.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine;
using LitJson; 

/// <summary>
/// WebServiceManager must be assigned before Start runs, because Start subscribes to its response
/// event.
/// </summary>
public class InAppPurchaseHelper : MonoBehaviour {

	/*
	 * Fields
	 * */
	
	/* Constants */
	public const int kInAppCallTimeout = 20;

	/* Members */
	public WebServicesManager WebServiceManager;

	private InAppProduct[] _inAppProducts;
	
    /// <summary>
    /// Whitelist used by IsSupportedInAppProduct. Any product in a loaded list whose identifier is
    /// not an exact, case-sensitive match for one of these is dropped.
    /// </summary>
    private string[] _supportedInAppProducts = { 	
											"com.dormetecllc.fastlinedormetecandroid.fastbucks.5000", 
											"com.dormetecllc.fastlinedormetecandroid.fastbucks.15000", 
											"com.dormetecllc.fastlinedormetecandroid.fastbucks.50000",
											"com.dormetecllc.fastlinedormetecandroid.fastbucks.100000",
											"com.dormetecllc.fastlinedormetecandroid.fastbucks.250000",
											"com.dormetecllc.fastlinedormetecandroid.fastbucks.400000"
										};

	/// <summary>
	/// Shared state for the product-list request. InProgress blocks a second request, and Success
	/// makes later requests answer from the cache. Any other value, Failed or TimedOut included,
	/// lets the request run again.
	/// </summary>
	public InAppPurchaseCallStatus GetAvailableInAppProductsStatus;

	
	/*
	 * Events
	 * */
	 public event GetAvailableInAppProductsCompletedEventHandler GetAvailableInAppProductsCompleted;
	 public event InAppProductTransactionCompletedEventHandler InAppProductTransactionCompleted;
	 public event CanMakePaymentsCompletedEventHandler CanMakePaymentsCompleted;
	 public event GetPendingTransactionsCompletedEventHandler GetPendingTransactionCompleted;


	/*
	 * Methods
	 * */
	private void Start () {
		//Start listening for network events
		WebServiceManager.WebServiceResponseObtained += new WebServicesManager.WebServiceResponseObtainedDelegate ( WebServicesManager_WebServiceResponseObtained );


        // Registers the transaction callback with the Java side at start-up. A new Java helper
        // object is created here and at every other call site, so no Java instance is kept between
        // calls.
        AndroidJavaObject inAppBillingHelper = new AndroidJavaObject("com.dormetecllc.fastlinedormetec.inappbilling.InAppBillingHelper");
        inAppBillingHelper.Call("registerInAppTransactionCallback");

	}
	
	private void Awake(){
		// Keeps this object across scene loads, so the cached product list, the status field and
		// the event subscribers outlive the scene that created them.
		DontDestroyOnLoad(this);
	}

	/// <summary>
	/// Starts a purchase and returns at once. This class reports the outcome only from
	/// OnInAppTransactionComplete.
	/// </summary>
	public void PurchaseFastBucksPack ( string productIdentifier ){
		//Call the AppController to deal with the transactions
		PurchaseInAppProductFromAppStore ( productIdentifier );
	}

	private void PurchaseInAppProductFromAppStore ( string productIdentifier ){
		
		// A null identifier is ignored without notice: no Java call is made and no event is
		// raised.
		if ( productIdentifier != null ){
            AndroidJavaObject inAppBillingHelper = new AndroidJavaObject("com.dormetecllc.fastlinedormetec.inappbilling.InAppBillingHelper");
            
            inAppBillingHelper.Call("purchaseInAppProductsFromStore", productIdentifier);
		}
	}

	/// <summary>
	/// The answer is not returned here; this class raises CanMakePaymentsCompleted only from
	/// OnCanMakePaymentsComplete.
	/// </summary>
	public void CanMakeInAppPayments(){
        AndroidJavaObject inAppBillingHelper = new AndroidJavaObject("com.dormetecllc.fastlinedormetec.inappbilling.InAppBillingHelper");
        inAppBillingHelper.Call("canMakePayments");
	}


	/// <summary>
	/// Loads the product list and raises GetAvailableInAppProductsCompleted. The list is built
	/// locally and passed straight to OnLoadInAppProducts, so the event fires before this method
	/// returns. The one exception is a call made while another is in progress, which raises
	/// nothing.
	/// </summary>
	public void GetAvailableInAppProducts(){
		// Returns without raising any event, so a caller that asks twice gets only the first
		// call's event.
		if ( GetAvailableInAppProductsStatus == InAppPurchaseCallStatus.InProgress ){
			//Don't fire this call again if it's in progress
			return;
		}

		//Check and return if we've loaded the in app products before
		if ( GetAvailableInAppProductsStatus == InAppPurchaseCallStatus.Success ){
			// Answers from the cache without loading again. The event carries the cached array
			// itself, so a subscriber that changes it changes the cache.
			GetAvailableInAppProductsEventArgs eventArgs = new GetAvailableInAppProductsEventArgs();
			eventArgs.InAppProducts = _inAppProducts;
			eventArgs.Result = InAppPurchaseCallStatus.Success;
			
			OnGetAvailableInAppProductsCompleted(eventArgs);
			return;
		}
		
		// Marks the request as running; OnLoadInAppProducts replaces this with Success or Failed
		// before it raises the event.
		GetAvailableInAppProductsStatus = InAppPurchaseCallStatus.InProgress;

		// Starts the 20-second timeout watcher; see TimeOutCheck for when it reports.
		StartCoroutine ( TimeOutCheck ( InAppPurchaseCallType.GetAvailableInAppProducts ) );

        //Load the product list from local data
        string inAppProductsListJson = "{\"IsSuccess\" : true, \"AvailableProducts\" : [{\"LocalizedDescription\" : \"Fastbucks 5000\",  \"LocalizedTitle\" : \"Fastbucks 5000\", \"Price\" : 0.990000, \"PriceLocale\" : \"en_IN@currency=USD\", \"ProductIdentifier\" : \"com.dormetecllc.fastlinedormetecandroid.fastbucks.5000\" }";
        // The JSON is built in pieces. This and the following pieces add one entry each, and the
        // last piece closes both the product array and the root object. Each entry carries the
        // fields OnLoadInAppProducts copies, and the root sets IsSuccess to true.
        inAppProductsListJson += ",{\"LocalizedDescription\" : \"Fastbucks 15000\",  \"LocalizedTitle\" : \"Fastbucks 15000\", \"Price\" : 1.990000, \"PriceLocale\" : \"en_IN@currency=USD\", \"ProductIdentifier\" : \"com.dormetecllc.fastlinedormetecandroid.fastbucks.15000\" }";
        inAppProductsListJson += ",{\"LocalizedDescription\" : \"Fastbucks 50000\",  \"LocalizedTitle\" : \"Fastbucks 50000\", \"Price\" : 3.990000, \"PriceLocale\" : \"en_IN@currency=USD\", \"ProductIdentifier\" : \"com.dormetecllc.fastlinedormetecandroid.fastbucks.50000\" }";
        inAppProductsListJson += ",{\"LocalizedDescription\" : \"Fastbucks 100000\",  \"LocalizedTitle\" : \"Fastbucks 100000\", \"Price\" : 6.990000, \"PriceLocale\" : \"en_IN@currency=USD\", \"ProductIdentifier\" : \"com.dormetecllc.fastlinedormetecandroid.fastbucks.100000\" }";
        inAppProductsListJson += ",{\"LocalizedDescription\" : \"Fastbucks 250000\",  \"LocalizedTitle\" : \"Fastbucks 250000\", \"Price\" : 14.990000, \"PriceLocale\" : \"en_IN@currency=USD\", \"ProductIdentifier\" : \"com.dormetecllc.fastlinedormetecandroid.fastbucks.250000\" }";
        inAppProductsListJson += ",{\"LocalizedDescription\" : \"Fastbucks 400000\",  \"LocalizedTitle\" : \"Fastbucks 400000\", \"Price\" : 19.990000, \"PriceLocale\" : \"en_IN@currency=USD\", \"ProductIdentifier\" : \"com.dormetecllc.fastlinedormetecandroid.fastbucks.400000\" }]}";

        // Runs synchronously: the status, the cache and the completed event are all set inside
        // this call.
        OnLoadInAppProducts(inAppProductsListJson);
	
	}

	public void AddGetAvailableInAppProductsCompletedEventHandler( GetAvailableInAppProductsCompletedEventHandler handler ){
	   GetAvailableInAppProductsCompleted += handler;
	}

	public void RemoveGetAvailableInAppProductsCompletedEventHandler( GetAvailableInAppProductsCompletedEventHandler handler ){
	   GetAvailableInAppProductsCompleted -= handler;
	}

	/// <summary>
	/// Raises the event only when someone has subscribed; handlers run inside this call.
	/// </summary>
	protected void OnGetAvailableInAppProductsCompleted(GetAvailableInAppProductsEventArgs args){
        if (GetAvailableInAppProductsCompleted != null)
        {
            GetAvailableInAppProductsCompleted(this, args);
        }
	}

	public void AddInAppProductTransactionCompletedEventHandler ( InAppProductTransactionCompletedEventHandler handler ){
	  InAppProductTransactionCompleted += handler;
	}

	public void RemoveInAppProductTransactionCompletedEventHandler ( InAppProductTransactionCompletedEventHandler handler ){
	  InAppProductTransactionCompleted -= handler;
	}

	public void AddCanMakePaymentsCompletedEventHandler ( CanMakePaymentsCompletedEventHandler handler ){
	  CanMakePaymentsCompleted += handler;
	}

	public void RemoveCanMakePaymentsCompletedEventHandler ( CanMakePaymentsCompletedEventHandler handler ){
	  CanMakePaymentsCompleted -= handler;
	}

	protected void OnInAppProductTransactionCompleted(InAppTransactionEventArgs args){
        if (InAppProductTransactionCompleted != null)
        {
            InAppProductTransactionCompleted(this, args);
        }
	}

	/// <summary>
	/// Public, unlike the other raisers, so code outside this class can raise
	/// CanMakePaymentsCompleted directly.
	/// </summary>
	public void OnCanMakePaymentCompleted(CanMakePaymentEventArgs args){
        if (CanMakePaymentsCompleted != null)
        {
            CanMakePaymentsCompleted(this, args);
        }
	}

	/// <summary>
	/// Waits kInAppCallTimeout (20) seconds and then acts only for the product-list call. If it is
	/// still running at that point, any status other than Success, Failed included, becomes
	/// TimedOut, and a completed event with a null product array is raised.
	/// </summary>
	IEnumerator TimeOutCheck ( InAppPurchaseCallType callType ){
		//Start a coroutine that will run for kInAppCallTimeout seconds. If nothing has happened by then, 
		//it means we've timed out. Simulate a timed out response
		yield return new WaitForSeconds (kInAppCallTimeout);
		
	    if ( InAppPurchaseCallType.GetAvailableInAppProducts == callType && GetAvailableInAppProductsStatus != InAppPurchaseCallStatus.Success ){
			//Fake an event with time out
			GetAvailableInAppProductsStatus = InAppPurchaseCallStatus.TimedOut;
			GetAvailableInAppProductsEventArgs eventArgs = new GetAvailableInAppProductsEventArgs();
			// Subscribers must handle a null InAppProducts in this case; the load path always sets
			// an array.
			eventArgs.InAppProducts = null;
			eventArgs.Result = InAppPurchaseCallStatus.TimedOut;
			OnGetAvailableInAppProductsCompleted(eventArgs);
		}
	}
	
	/// <summary>
	/// Checks the list one entry at a time with string ==, so the match is ordinal and
	/// case-sensitive. A null identifier matches nothing and returns false.
	/// </summary>
	bool IsSupportedInAppProduct( string productIdentifier ){
		for ( int i = 0; i < _supportedInAppProducts.Length; i++ ){
			if ( _supportedInAppProducts[i] == productIdentifier ){
				return true;
			}
		}
		return false;
	}


    /// <summary>
    /// Turns a JSON product list into the cached, price-sorted InAppProduct array and raises
    /// GetAvailableInAppProductsCompleted. IsSuccess decides both the status and the event result.
    /// The products are copied either way, so a failed reply can still carry a list.
    /// </summary>
    public void OnLoadInAppProducts(string inAppProductsListJson)
    {
        StopCoroutine("TimeOutCheck");
        // LitJson maps the JSON fields by name onto InAppProductListJson. AvailableProducts must
        // be present, because its Length is read below.
        InAppProductListJson jsonInAppProductList = JsonMapper.ToObject<InAppProductListJson>(inAppProductsListJson);
        FLInAppProduct[] jsonInAppProducts = jsonInAppProductList.AvailableProducts;

        if (jsonInAppProductList.IsSuccess)
        {
            GetAvailableInAppProductsStatus = InAppPurchaseCallStatus.Success;
        }
        else
        {
            GetAvailableInAppProductsStatus = InAppPurchaseCallStatus.Failed;
        }

        if (jsonInAppProducts.Length > 0)
        {

            // The first pass counts whitelisted entries so the array can be allocated at its exact
            // size, and the second pass fills it. Example: six entries of which five are
            // whitelisted give a five-element array, with realProductIndex running 0 to 4 while
            // jsonIndex runs 0 to 5.
            int validInAppProductsCount = 0;

            for (int i = 0; i < jsonInAppProducts.Length; i++)
            {
                if (IsSupportedInAppProduct(jsonInAppProducts[i].ProductIdentifier))
                {
                    validInAppProductsCount++;
                }
            }

            _inAppProducts = new InAppProduct[validInAppProductsCount];

            int jsonIndex = 0;
            int realProductIndex = 0;
            for (; jsonIndex < jsonInAppProducts.Length; jsonIndex++)
            {
                if (IsSupportedInAppProduct(jsonInAppProducts[jsonIndex].ProductIdentifier))
                {
                    _inAppProducts[realProductIndex] = new InAppProduct();

                    _inAppProducts[realProductIndex].LocalizedDescription = jsonInAppProducts[jsonIndex].LocalizedDescription;
                    _inAppProducts[realProductIndex].LocalizedTitle = jsonInAppProducts[jsonIndex].LocalizedTitle;
                    _inAppProducts[realProductIndex].PriceLocale = jsonInAppProducts[jsonIndex].PriceLocale;
                    // The JSON price is cast to float for InAppProduct.
                    _inAppProducts[realProductIndex].Price = (float)(jsonInAppProducts[jsonIndex].Price);
                    _inAppProducts[realProductIndex].ProductIdentifier = jsonInAppProducts[jsonIndex].ProductIdentifier;

                    realProductIndex++;
                }
                
            }

            // Bubble sort the array by price
            int numProducts = _inAppProducts.Length;
            InAppProduct tempInAppProduct;
            // Bubble sort in ascending price order. Pass i moves the largest remaining price to
            // index numProducts - i, so the inner loop stops one place earlier each pass. The
            // strict > keeps equal prices in their JSON order. Example: 3.99, 0.99, 1.99 becomes
            // 0.99, 3.99, 1.99 and then 0.99, 1.99, 3.99 during the first pass, and the second
            // pass swaps nothing.
            for (int i = 1; i < numProducts; i++)
            {
                
                for (int j = 0; j < numProducts - i; j++)
                {
                    if (_inAppProducts[j].Price > _inAppProducts[j+1].Price)
                    {
                        tempInAppProduct = _inAppProducts[j];
                        _inAppProducts[j] = _inAppProducts[j+1];
                        _inAppProducts[j+1] = tempInAppProduct;
                    }
                }
            }
        }
        else
        {
            // An empty list gives a zero-length array rather than null.
            _inAppProducts = new InAppProduct[0];
        }

        //Fire the Event to tell the game this data is available now
        GetAvailableInAppProductsEventArgs eventArgs = new GetAvailableInAppProductsEventArgs();
        // The event carries the cached array itself, the same one that later cache hits return.
        eventArgs.InAppProducts = _inAppProducts;

        if (jsonInAppProductList.IsSuccess )
        {
            eventArgs.Result = InAppPurchaseCallStatus.Success;
        }
        else
        {
            eventArgs.Result = InAppPurchaseCallStatus.Failed;
        }

        OnGetAvailableInAppProductsCompleted(eventArgs);
    }

    /// <summary>
    /// Handles a JSON transaction result. The product's payment-in-progress flag is cleared for
    /// success and failure alike. Only a success is checked against the Java transaction store,
    /// finished on the Java side and queued for server sync.
    /// </summary>
    public void OnInAppTransactionComplete(string inAppTransactionResult)
    {
        InAppTransactionDataJson jsonInAppTransaction = JsonMapper.ToObject<InAppTransactionDataJson>(inAppTransactionResult);

        // A null parse result drops the reply without raising any event.
        if (jsonInAppTransaction != null)
        {

            InAppTransactionData transactionData = new InAppTransactionData();
            transactionData.OrderIdentifier = jsonInAppTransaction.OrderIdentifier;
            transactionData.ProductIdentifier = jsonInAppTransaction.ProductIdentifier;
            transactionData.PurchaseTime = jsonInAppTransaction.PurchaseTime;
            transactionData.PurchaseState = jsonInAppTransaction.PurchaseState;
            transactionData.DeveloperPayload = jsonInAppTransaction.DeveloperPayload;
            transactionData.NotificationIdentifier = jsonInAppTransaction.NotificationIdentifier;
            transactionData.StartId = jsonInAppTransaction.StartId;

            // Cleared before the success check, so a failed purchase also clears the flag.
            PersistenceManager.UpdateFastbucksPaymentStatusForProduct(new FastbucksPaymentStatusData { ProductIdentifier = jsonInAppTransaction.ProductIdentifier, PaymentInProgress = false });

            if (jsonInAppTransaction.IsSuccess)
            {

                AndroidJavaObject inAppTransactionDBHelper = new AndroidJavaObject("com.dormetecllc.fastlinedormetec.InAppTransactionDataAccessHelper");

                // Keyed by OrderIdentifier. The event and the local save run only when the Java
                // store reports the order as not yet present, so a repeated reply for an order it
                // already holds raises no second event.
                bool transactionExists = inAppTransactionDBHelper.Call<bool>("transactionExistsInDb", transactionData.OrderIdentifier);
                

                //Check if the transaction has been processed before
                //Check if the transaction has already been saved in our DB
                if ( !transactionExists ){
                    //Save the transaction locally
                    InAppTransactionEventArgs eventArgs = new InAppTransactionEventArgs();
                    eventArgs.InAppTransaction = transactionData;
		            eventArgs.Success = jsonInAppTransaction.IsSuccess;
                    // Raised before the save, so handlers see the transaction before it is stored.
                    OnInAppProductTransactionCompleted(eventArgs);
								
		            //Once the transaction has completed, save the transaction information	
		            PersistenceManager.SaveInAppTransactionData( transactionData );
                }

                AndroidJavaObject inAppBillingHelper = new AndroidJavaObject("com.dormetecllc.fastlinedormetec.inappbilling.InAppBillingHelper");
                // Called for every successful reply, including orders already stored, with the
                // StartId and NotificationIdentifier taken from the reply.
                inAppBillingHelper.Call("finishTransaction", transactionData.StartId, transactionData.NotificationIdentifier);

                
                //Sync this in the background so the player has a smooth purchase experience
                PlayerData playerData = PersistenceManager.GetPlayerData();
                // An empty Guid means the player has no server identity, so no sync is sent.
                // Otherwise the whole array from GetInAppTransactionData is sent, not only this
                // transaction, and the reply is handled under SYNC_TRANSACTIONS below.
                if (playerData.Id != Guid.Empty)
                {
                    InAppTransactionData[] pendingTransactions = PersistenceManager.GetInAppTransactionData();
                    if (pendingTransactions != null)
                    {
                        WebServiceManager.UpdateInAppTransactionsForSync(pendingTransactions, playerData.Id);
                    }
                }
            }
            else
            {
                //Fire completed event even if transaction failed
                InAppTransactionEventArgs eventArgs = new InAppTransactionEventArgs();
                // A failure raises the event with Success set to false but is neither saved nor
                // finished on the Java side.
                eventArgs.InAppTransaction = transactionData;
		        eventArgs.Success = jsonInAppTransaction.IsSuccess;
                OnInAppProductTransactionCompleted(eventArgs);
            }
        }

    }

    /// <summary>
    /// The reply string goes into the event unchanged; it is not parsed into a bool here.
    /// </summary>
    public void OnCanMakePaymentsComplete(string canMakePayment)
    {
        CanMakePaymentEventArgs eventArgs = new CanMakePaymentEventArgs();
        eventArgs.CanMakePayments = canMakePayment;
        OnCanMakePaymentCompleted(eventArgs);
    }

    /// <summary>
    /// Only a SYNC_TRANSACTIONS reply with Success and OperationSuccess changes anything, by
    /// recording the last synced transaction. Failures, timeouts, other response codes and all
    /// other operations are ignored.
    /// </summary>
    void WebServicesManager_WebServiceResponseObtained(object sender, WebServiceResponseEventArgs eventArgs)
    {
		switch ( eventArgs.Operation ){
			
			case "SYNC_TRANSACTIONS":
			if ( WebServiceResponseType.Success == eventArgs.ResponseType ){
				if ( eventArgs.ResponseCode == OperationResponseCode.OperationSuccess ){
					//Save the transaction to mark that we've synced it
					PersistenceManager.UpdateLastSynchedTransaction();
				}
				else {
				}
			}
			//Unable to save synchronize the latest data, retry later
			else if ( WebServiceResponseType.Failure == eventArgs.ResponseType ){
									
			}
			//Unable to connect, try again later
			else if ( WebServiceResponseType.TimeOut == eventArgs.ResponseType ){
								
			}
			break;
		}
	}

}
