/*
 * Runs the in-app currency purchase screen through a chain of purchase-helper callbacks.
 * BringInFastBucksScreen registers three handlers, asks whether payments are possible and starts a
 * timeout coroutine. A "true" answer requests the product list, and a successful list is matched
 * against the pre-placed scene items and laid out in scroll-list rows. Status messages and product
 * rows share one scroll list, which is cleared before each change. A buy tap disables its button
 * and persists an in-progress flag, a completed transaction re-enables the button, and
 * DismissFastBucksScreen removes the three handlers.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic; 

public class FastBucksController : MonoBehaviour
{
    /// <summary>
    /// Seconds TimeOutCheck waits for the can-make-payments callback before it shows the timeout
    /// message.
    /// </summary>
    private const float ANDROID_MARKET_CALL_WAITING_TIME = 10;

    /// <summary>
    /// Root of the screen; BringInFastBucksScreen and DismissFastBucksScreen activate and
    /// deactivate it recursively.
    /// </summary>
    public GameObject FastBucksScreen;

    /// <summary>
    /// One list serves both status messages and product rows, so each path clears it and resets its
    /// position before adding content.
    /// </summary>
    public UIScrollList FastBucksScrollList;

    /// <summary>
    /// Row container prefab; ShowFastBucks creates one or two of these and reparents up to three
    /// scene items into the first.
    /// </summary>
    public GameObject FastbucksListItemPrefab;

    /// <summary>
    /// This prefab and the message prefabs below are each instantiated once in Start;
    /// SetMessageText reuses those instances.
    /// </summary>
    public GameObject ErrorConnectionPrefab;

    public GameObject EnableRestrictionPrefab;

    public GameObject LoginTextPrefab;

    public GameObject GetProductsTextPrefab;

    public GameObject TimeoutTextPrefab;

    public GameObject NoFBPrefab;

    public GameObject ComingSoonPrefab;

	/// <summary>
	/// Pre-placed product displays, each expected to carry a FastBucksDisplayDataController.
	/// ShowFastBucks matches them to store products by ProductIdentifier, and
	/// OnInAppProductTransactionCompleted pairs them with _fastBucksPackItems by index.
	/// </summary>
	public GameObject[] FastBuckSceneItems;
	
    private AppController _appController;
    
    private InAppPurchaseHelper _inAppPurchaseHelper;
    
    /// <summary>
    /// Snapshot of persisted in-progress flags, reloaded by each ShowFastBucks call and read by
    /// GetFastbuckPaymentStatus; while it is null, no button is disabled by it.
    /// </summary>
    private FastbucksPaymentStatusData[] _fastbucksPaymentStatusData;
	
	/// <summary>
	/// The buy handlers index this directly from 0 to 5, for the 5,000 to 400,000 packs, so it
	/// needs at least six entries.
	/// </summary>
	public UIButton[] BuyButtons;

    /// <summary>
    /// Products returned by the store, in store order. SetupAvailableFastBucks builds it, leaving
    /// an empty array when nothing came back, and it stays null until the first successful product
    /// fetch.
    /// </summary>
    private FastBucksPack[] _fastBucksPackItems;
    
    /// <summary>
    /// This and the following list items are the instances made in Start; they stay inactive and
    /// are added to the list only by SetMessageText.
    /// </summary>
    private GameObject LoginMessageListItem;
    
    private GameObject GetProductsMessageListItem;
    
    private GameObject TimeoutMessageListItem;
    
    private GameObject EnableRestrictionMessageListItem;
    
    private GameObject ErrorConnectionListItem;
    
    private GameObject NoFBListItem;
    
    private GameObject ComingSoonListItem;
    
    /// <summary>
    /// Cleared when the screen opens and read by TimeOutCheck; the timeout is avoided by
    /// OnCanMakePaymentsCompleted stopping the coroutine.
    /// </summary>
    private bool gotCallbackFromAndroidMarket;

    /// <summary>
    /// Raised by CloseButtonSelected with FastBucks as the source screen and VehicleSelection as
    /// the target screen.
    /// </summary>
    public event ScreenDismissedDelegate ScreenDismissed;
    
    public CardInfoController _cardInfoController;
    
    #region Start of Game Logic
    /// <summary>
    /// Finds the purchase helper, builds the hidden message items and rewrites the scene items'
    /// identifiers. BringInFastBucksScreen and the buy handlers depend on _inAppPurchaseHelper, so
    /// this must have run first.
    /// </summary>
    private void Start()
    {
        //Set up the in app purchase helper object.
        _appController = (AppController)GameObject.FindObjectOfType(typeof(AppController));
        
        _inAppPurchaseHelper = (InAppPurchaseHelper)GameObject.FindObjectOfType(typeof(InAppPurchaseHelper));
        
        //instantiate prefabs for messages and ready them for use.
        LoginMessageListItem = (GameObject)Instantiate(LoginTextPrefab);
        GetProductsMessageListItem = (GameObject)Instantiate(GetProductsTextPrefab);
        TimeoutMessageListItem = (GameObject)Instantiate(TimeoutTextPrefab);
        EnableRestrictionMessageListItem = (GameObject)Instantiate(EnableRestrictionPrefab);
        ErrorConnectionListItem = (GameObject)Instantiate(ErrorConnectionPrefab);
        NoFBListItem = (GameObject)Instantiate(NoFBPrefab);
        ComingSoonListItem = (GameObject)Instantiate(ComingSoonPrefab);
        
        // Deactivated right away so the new instances do not appear in the scene before
        // SetMessageText places one in the list.
        LoginMessageListItem.SetActiveRecursively(false);
        GetProductsMessageListItem.SetActiveRecursively(false);
        TimeoutMessageListItem.SetActiveRecursively(false);
        EnableRestrictionMessageListItem.SetActiveRecursively(false);
        ErrorConnectionListItem.SetActiveRecursively(false);
        NoFBListItem.SetActiveRecursively(false);
        ComingSoonListItem.SetActiveRecursively(false);
        
        //need to prepend the package name to the product identifier in order to be handled by the broadcast receiver.
        for(int index = 0; index < FastBuckSceneItems.Length; index++)
        {
            // The cast result is used without a null check, so every entry in FastBuckSceneItems
            // must carry the controller.
            FastBucksDisplayDataController controller = (FastBucksDisplayDataController)FastBuckSceneItems[index].GetComponent(typeof(FastBucksDisplayDataController));
            // Old-package identifiers on the scene items are rewritten. The store's identifiers,
            // which the buy handlers use, match no case and are left unchanged.
            switch(controller.ProductIdentifier)
            {
                case "com.ralvalix.fastlinedormetec.fastbucks.5000":
                    controller.ProductIdentifier = "com.ralvalix.fastlinedormetecandroid.fastbucks.5000";
                    break;
                    
                case "com.ralvalix.fastlinedormetec.fastbucks.15000":
                    controller.ProductIdentifier = "com.ralvalix.fastlinedormetecandroid.fastbucks.15000";
                    break;

                case "com.ralvalix.fastlinedormetec.fastbucks.50000":
                    controller.ProductIdentifier = "com.ralvalix.fastlinedormetecandroid.fastbucks.50000";
                    break;

                case "com.ralvalix.fastlinedormetec.fastbucks.100000":
                    controller.ProductIdentifier = "com.ralvalix.fastlinedormetecandroid.fastbucks.100000";
                    break;

                case "com.ralvalix.fastlinedormetec.fastbucks.250000":
                    controller.ProductIdentifier = "com.ralvalix.fastlinedormetecandroid.fastbucks.250000";
                    break;

                case "com.ralvalix.fastlinedormetec.fastbucks.400000":
                    controller.ProductIdentifier = "com.ralvalix.fastlinedormetecandroid.fastbucks.400000";
                    break;
            } 
        }
    }
    
    /// <summary>
    /// Replaces the list contents with one prebuilt message item chosen by key, and an unknown key
    /// leaves the list empty. For example, "Timeout" clears the list, moves it to (-35, -12, -2)
    /// and adds TimeoutMessageListItem.
    /// </summary>
    private void SetMessageText(string message){
        FastBucksScrollList.ClearList(false);
        // Default offset for message items; the ComingSoon case overrides it with its own
        // position.
        FastBucksScrollList.transform.localPosition = new Vector3(-35f, -12f, -2f);      
        switch(message){
            case "Login":
                FastBucksScrollList.AddItem(LoginMessageListItem);
                break;
            
            case "GetProd":
                FastBucksScrollList.AddItem(GetProductsMessageListItem);
                break;
            
            case "Timeout":
                FastBucksScrollList.AddItem(TimeoutMessageListItem);
                break;
            
            case "Restriction":
                FastBucksScrollList.AddItem(EnableRestrictionMessageListItem);
                break;
            
            case "ErrorConnection":
                FastBucksScrollList.AddItem(ErrorConnectionListItem);
                break;
            
            case "NoFB":
                FastBucksScrollList.AddItem(NoFBListItem);
                break;
            
            case "ComingSoon":
                FastBucksScrollList.transform.localPosition = new Vector3(14, -45f, -2f);
                FastBucksScrollList.AddItem(ComingSoonListItem);
                break;
        }
    }

    /// <summary>
    /// Shared entry point for all six buy handlers, which forward the pack identifier to
    /// PurchaseFastBucksPack.
    /// </summary>
    private void PurchaseFastBucksPackSelected(string productIdentifier)
    {
        PurchaseFastBucksPack(productIdentifier);       
    }
    
    /// <summary>
    /// Starts the process for making an in-app purchase.
    /// </summary>
    /// <param name="productIdentifier">
    /// A <see cref="System.String"/>: an identifier specific to the product and that is used to identify the desired product the player wishes to purchase.
    /// </param>
    private void PurchaseFastBucksPack(string productIdentifier)
    {   
        //Update persisted store for payment progress.
        PersistenceManager.UpdateFastbucksPaymentStatusForProduct(new FastbucksPaymentStatusData{ProductIdentifier = productIdentifier, PaymentInProgress = true});

        //Call purchase through the in app helper.
        _inAppPurchaseHelper.PurchaseFastBucksPack(productIdentifier);
    }

    //Buy 5,000 button clicked.
    private void FastBucksListItemButton1ASelected()
    {
        // The button is disabled before the purchase starts to block repeat taps while it is
        // pending. OnInAppProductTransactionCompleted, or a later ShowFastBucks that finds no
        // in-progress flag, enables it again.
        BuyButtons[0].SetState(HelpController.DISABLED);
		BuyButtons[0].controlIsEnabled = false;
        // This identifier is persisted as in progress and sent to the helper.
        // GetFastbuckPaymentStatus and the transaction handler compare it with store identifiers
        // by exact string equality.
        PurchaseFastBucksPackSelected("com.dormetecllc.fastlinedormetecandroid.fastbucks.5000");
    }
    
    //Buy 15,000 button clicked.
    private void FastBucksListItemButton1BSelected()
    {
        // Same pattern as the first handler, using BuyButtons index 1 for the 15,000 pack.
        BuyButtons[1].SetState(HelpController.DISABLED);
		BuyButtons[1].controlIsEnabled = false;
        PurchaseFastBucksPackSelected("com.dormetecllc.fastlinedormetecandroid.fastbucks.15000");
    }
    
    //Buy 50,000 button clicked.
    private void FastBucksListItemButton2ASelected()
    {
        // BuyButtons index 2 pairs with the 50,000 pack.
        BuyButtons[2].SetState(HelpController.DISABLED);
		BuyButtons[2].controlIsEnabled = false;
        PurchaseFastBucksPackSelected("com.dormetecllc.fastlinedormetecandroid.fastbucks.50000");
    }
    
    //Buy 100,000 button clicked.
    private void FastBucksListItemButton2BSelected()
    {
        // BuyButtons index 3 pairs with the 100,000 pack.
        BuyButtons[3].SetState(HelpController.DISABLED);
		BuyButtons[3].controlIsEnabled = false;
        PurchaseFastBucksPackSelected("com.dormetecllc.fastlinedormetecandroid.fastbucks.100000");
    }
    
    //Buy 250,000 button clicked.
    private void FastBucksListItemButton3ASelected()
    {
        // BuyButtons index 4 pairs with the 250,000 pack.
        BuyButtons[4].SetState(HelpController.DISABLED);
		BuyButtons[4].controlIsEnabled = false;
        PurchaseFastBucksPackSelected("com.dormetecllc.fastlinedormetecandroid.fastbucks.250000");
    }
    
    //Buy 400,000 button clicked.
    private void FastBucksListItemButton4ASelected()
    {
        // BuyButtons index 5 pairs with the 400,000 pack, the last index the handlers use.
        BuyButtons[5].SetState(HelpController.DISABLED);
		BuyButtons[5].controlIsEnabled = false;
        PurchaseFastBucksPackSelected("com.dormetecllc.fastlinedormetecandroid.fastbucks.400000");
    }

/***********************************/
/***     Public Interface       ****/
/*********************************/
    /// <summary>
    /// Brings it the fast bucks screen.
    /// </summary>
    public void BringInFastBucksScreen()
    {
        // The screen is activated, and every product scene item is hidden so none shows until the
        // product list arrives and ShowFastBucks picks the matches.
        FastBucksScreen.SetActiveRecursively(true);
        FastBucksScrollList.ClearList(false);
		for(int index = 0; index < FastBuckSceneItems.Length; index++){
			FastBuckSceneItems[index].SetActiveRecursively(false);
		}
        
        // The three handlers are registered on each opening; DismissFastBucksScreen calls the
        // matching remove methods for the same three methods.
        _inAppPurchaseHelper.AddInAppProductTransactionCompletedEventHandler(new InAppProductTransactionCompletedEventHandler(OnInAppProductTransactionCompleted));
        _inAppPurchaseHelper.AddGetAvailableInAppProductsCompletedEventHandler(new GetAvailableInAppProductsCompletedEventHandler(OnGetAvailableInAppProductsCompleted));
        _inAppPurchaseHelper.AddCanMakePaymentsCompletedEventHandler(new CanMakePaymentsCompletedEventHandler(OnCanMakePaymentsCompleted));
        
        //I need to save time out calls and check the elapsed time to see if something has went wrong
        //On android, there is no timeout callback from CanMakePaymentsCompleted() or GetAvailableInAppProductsCompleted() events and this had to be custom build. 
        gotCallbackFromAndroidMarket = false;
        //This makes the first call to get the ball rolling.
        _inAppPurchaseHelper.CanMakeInAppPayments();
        
        //send time out coroutine so that the elapsed time can be checked if no callback came before 10s
        StartCoroutine("TimeOutCheck");
    }
    
    /// <summary>
    /// This Coroutine is started when CanMakePayments is called and won't stop until it gets a callback from the android market.
    /// If no callback came from Android Market before the time is elapsed then a Timeout Message is displayed. This is the
    /// equivalent of what Apple does to check the time elapsed when calling the CanMakePaymentsCompleted() callback.
    /// </summary>
	/// <returns>
	/// A <see cref="IEnumerator"/>
	/// </returns>
    IEnumerator TimeOutCheck(){
        // Waits the full timeout. Reaching the check means OnCanMakePaymentsCompleted did not stop
        // this coroutine by name within 10 seconds.
        yield return new WaitForSeconds(ANDROID_MARKET_CALL_WAITING_TIME);
        if(!gotCallbackFromAndroidMarket){
            // Replaces whatever the list shows with the timeout message, even if a product fetch
            // started later is still pending.
            SetMessageText("Timeout");
        }    
    }

    /// <summary>
    /// Second step of the chain, reached after GetAvailableInAppProducts. Success builds and shows
    /// the product rows, TimedOut and Failed show a message, and any other status leaves the screen
    /// unchanged.
    /// </summary>
    private void OnGetAvailableInAppProductsCompleted(object sender, GetAvailableInAppProductsEventArgs args)
    {
        switch(args.Result)
        {
            case InAppPurchaseCallStatus.Success:
                //clear the in-app purchase loading indicator message.
                FastBucksScrollList.ClearList(false);
                
                //Move back the list
                FastBucksScrollList.transform.localPosition = new Vector3(0, 0 ,0);
                // A null or empty product array is accepted here; SetupAvailableFastBucks turns it
                // into an empty pack list, and ShowFastBucks then shows the NoFB message.
                SetupAvailableFastBucks(args.InAppProducts);
                break;
                
            case InAppPurchaseCallStatus.TimedOut:
                //clear the in-app purchase loading indicator message.
                SetMessageText("Timeout");
                break;
    
            case InAppPurchaseCallStatus.Failed:
                //clear the in-app purchase loading indicator message.
                SetMessageText("ErrorConnection");
                break;
        }
    }
    
    /// <summary>
    /// Finds the finished transaction's pack by identifier, then re-enables the buy button on the
    /// scene item at that same index. Only the first matching pack is handled.
    /// </summary>
    private void OnInAppProductTransactionCompleted(object sender, InAppTransactionEventArgs args)
    {
        for(int i = 0; i < _fastBucksPackItems.Length; i++)
        {

            // Reads _fastBucksPackItems, so this relies on a product fetch having filled it before
            // any transaction completes.
            if(_fastBucksPackItems[i].ProductIdentifier == args.InAppTransaction.ProductIdentifier)
            {
                FastBucksDisplayDataController controller = (FastBucksDisplayDataController)FastBuckSceneItems[i].GetComponent(typeof(FastBucksDisplayDataController));
                controller.BuyButton.SetState(HelpController.NORMAL);
                controller.BuyButton.controlIsEnabled = true;
                break;
            }
        }     
    }
    
    /// <summary>
    /// First callback of the chain; stopping the coroutine here is what keeps the timeout message
    /// from appearing.
    /// </summary>
    private void OnCanMakePaymentsCompleted(object sender, CanMakePaymentEventArgs args)
    {
        //Stop the coroutine because we got a call from the android market.
        StopCoroutine("TimeOutCheck");
 
        // The answer is a string, so only an exact lowercase "true" proceeds to the product
        // request; any other value, including the "false" default, shows the restriction message.
        if(args.CanMakePayments == "true")
            _inAppPurchaseHelper.GetAvailableInAppProducts();
        else
            SetMessageText("Restriction");
    }
    
    /// <summary>
    /// Copies description, price and identifier from each store product into a new FastBucksPack,
    /// keeping store order. A null or zero-length input gives an empty array, so ShowFastBucks can
    /// always read its Length.
    /// </summary>
    private void SetupAvailableFastBucks(InAppProduct[] inAppProducts)
    {      
        //Sometimes inAppProducts is null in the case of reinstalling the apk.
        if(inAppProducts != null && inAppProducts.Length > 0)
        {
            _fastBucksPackItems = new FastBucksPack[inAppProducts.Length];
            
            for(int i = 0; i < inAppProducts.Length; i++)
            {
                _fastBucksPackItems[i] = new FastBucksPack();
                _fastBucksPackItems[i].Description = inAppProducts[i].LocalizedDescription;
                _fastBucksPackItems[i].Price = inAppProducts[i].Price; //in the form of x.xx according to https://market.android.com/publish/billing
                _fastBucksPackItems[i].ProductIdentifier = inAppProducts[i].ProductIdentifier;
            }
        }
        else
        {
           // An empty array rather than null, so ShowFastBucks reaches its NoFB branch instead of
           // failing on Length.
           _fastBucksPackItems = new FastBucksPack[0];
        }

        // Display always follows a rebuild of the pack list, so the rows reflect only the latest
        // store response.
        ShowFastBucks();
    }
    
    /// <summary>
    /// For each store product, scans every scene item and shows and prices those with the same
    /// identifier. It sets each shown buy button from the persisted flags, then lays the matches
    /// out in rows of up to three.
    /// </summary>
    private void ShowFastBucks()
    {
        // Reloaded on every display so in-progress flags persisted by PurchaseFastBucksPack since
        // the last show are taken into account.
        _fastbucksPaymentStatusData = PersistenceManager.GetFastbucksPaymentStatus();
        
        FastBucksScrollList.ClearList(false);
        FastBucksScrollList.transform.localPosition = new Vector3(0, 0 ,0);
        ArrayList itemsToLoad = new ArrayList();
        
        // All items are hidden first, so a scene item whose identifier matches no store product
        // stays hidden.
        for(int index = 0; index < FastBuckSceneItems.Length; index++){
            FastBuckSceneItems[index].SetActiveRecursively(false);
        }
        
        int numberOfInAppProducts = _fastBucksPackItems.Length;
        
        if(numberOfInAppProducts > 0)
        {
            for(int i = 0; i < _fastBucksPackItems.Length; i++)
            {
                var productIdentifier = _fastBucksPackItems[i].ProductIdentifier;

                // Every scene item is checked for each product, so two scene items sharing an
                // identifier would both be shown and both added to the rows.
                for(int j = 0; j < FastBuckSceneItems.Length; j++)
                {
                    FastBucksDisplayDataController controller = (FastBucksDisplayDataController)FastBuckSceneItems[j].GetComponent(typeof(FastBucksDisplayDataController));
                    
                    if(controller.ProductIdentifier == productIdentifier)
                    {      
                        // The store price is prefixed with a dollar sign; for example, a price of
                        // 4.99 displays as "$4.99".
                        controller.Price = "$" + _fastBucksPackItems[i].Price.ToString();
                        
                        FastBuckSceneItems[j].SetActiveRecursively(true);
                        
                        // A pack still flagged as in progress keeps its button disabled, so it
                        // cannot be bought again until its flag is cleared.
                        if(GetFastbuckPaymentStatus(controller.ProductIdentifier))
                        {
                            controller.BuyButton.SetState(HelpController.DISABLED);
                            controller.BuyButton.controlIsEnabled = false;
                        }
                        else
                        {
                            controller.BuyButton.SetState(HelpController.NORMAL);
                            controller.BuyButton.controlIsEnabled = true;
                        }

                        // Items are added in store-product order, and that order decides their row
                        // and slot in the layout below.
                        itemsToLoad.Add(FastBuckSceneItems[j]);
                    }
                }
            }
            
            //CREATE SCROLL LIST WITH 3 ITEMS EACH
            float startPosition = -70;
            
            // Items 0 to 2 go in the first row at x -70, -1 and 68, a step of 69, and items from
            // index 3 on go in a second row that restarts at -70. For example, five items give
            // three in row one and two in row two, at -70 and -1.
            int numberOfItemsToLoad = itemsToLoad.Count;
            
            if(numberOfItemsToLoad > 0)
            {
                if(numberOfItemsToLoad <= 3)
                {
                    IUIListObject item = FastBucksScrollList.CreateItem(FastbucksListItemPrefab);
                    for(int i = 0; i < numberOfItemsToLoad; i++)
                    {
                        GameObject gameObjectToLoad = (GameObject)itemsToLoad[i];
                        gameObjectToLoad.SetActiveRecursively(true);
                        // After reparenting, localPosition is relative to the row item, so each
                        // row places its items the same way.
                        gameObjectToLoad.transform.parent = item.transform;
                        gameObjectToLoad.transform.localPosition = new Vector3(startPosition,-35, 0);
                        startPosition += 69;
                    }
                }
                else
                {
                    // The first row always takes exactly three items here, because this branch
                    // runs only when there are more than three.
                    IUIListObject item = FastBucksScrollList.CreateItem(FastbucksListItemPrefab);
                    for(int i = 0; i < 3; i++)
                    {
                        GameObject gameObjectToLoad = (GameObject)itemsToLoad[i];    
                        gameObjectToLoad.SetActiveRecursively(true);
                        gameObjectToLoad.transform.parent = item.transform;
                        gameObjectToLoad.transform.localPosition = new Vector3(startPosition,-35, 0);
                        startPosition += 69;
                    }
                    
                    // Reset so the second row lines up with the first. Every remaining item goes
                    // in this row, so a seventh item would land at x 137.
                    startPosition = -70;
                    IUIListObject item2 = FastBucksScrollList.CreateItem(FastbucksListItemPrefab);
                    for(int i = 3; i < numberOfItemsToLoad; i++)
                    {
                        GameObject gameObjectToLoad = (GameObject)itemsToLoad[i];
                        gameObjectToLoad.SetActiveRecursively(true);
                        gameObjectToLoad.transform.parent = item2.transform;
                        gameObjectToLoad.transform.localPosition = new Vector3(startPosition,-35, 0);
                        startPosition += 69;
                    }
                }
            }
        }
        else if(numberOfInAppProducts == 0)
        {
            SetMessageText("NoFB");
        }
    }

    /// <summary>
    /// Dismisses the fast bucks screen.
    /// </summary>
    public void DismissFastBucksScreen()
    {
        // Removes the three handlers registered in BringInFastBucksScreen, passing new delegates
        // built from the same methods.
        _inAppPurchaseHelper.RemoveGetAvailableInAppProductsCompletedEventHandler(new GetAvailableInAppProductsCompletedEventHandler(OnGetAvailableInAppProductsCompleted));
        _inAppPurchaseHelper.RemoveInAppProductTransactionCompletedEventHandler(new InAppProductTransactionCompletedEventHandler(OnInAppProductTransactionCompleted));
        _inAppPurchaseHelper.RemoveCanMakePaymentsCompletedEventHandler(new CanMakePaymentsCompletedEventHandler(OnCanMakePaymentsCompleted));
        
        FastBucksScreen.SetActiveRecursively(false);
    }
    
    /// <summary>
    /// Raises ScreenDismissed only when a listener is attached, but always tears the screen down
    /// afterwards.
    /// </summary>
    private void CloseButtonSelected()
    {
        //Raise out the screen dismissed event.
        if(ScreenDismissed != null)
        {
            ScreenNavigationEventArgs args = new ScreenNavigationEventArgs();
            args.FromScreen = ScreenItem.FastBucks;
            args.ToScreen = ScreenItem.VehicleSelection;
            ScreenDismissed(this, args);
        }
        
        DismissFastBucksScreen();
    }
    #endregion
    
    #region Helper Methods
    /// <summary>
    /// Returns the flag of the first stored record whose identifier matches exactly, or false when
    /// there is no snapshot or no match.
    /// </summary>
    private bool GetFastbuckPaymentStatus(string productIdentifier)
    {
        bool paymentInProgress = false;
        if(_fastbucksPaymentStatusData != null)
        {
            for(int i = 0; i < _fastbucksPaymentStatusData.Length; i++)
            {
                if(_fastbucksPaymentStatusData[i].ProductIdentifier == productIdentifier)
                {
                    paymentInProgress = _fastbucksPaymentStatusData[i].PaymentInProgress;
                    break;
                }
            }
        }
        
        return paymentInProgress;
    }
    #endregion
}
