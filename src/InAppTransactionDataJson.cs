using UnityEngine;

//This class is used to create the Json Object on sucessful purchase
//which is then used to call out the StartServerValidate method in AndroidSceneManager object
//(established on the class IAPListener.cs). 

//Currently this is used for userValidation but can also be used for validating purchase on the server.
public class InAppTransactionDataJson
{   
    //The Identifier or the number of the In App transaction purchase
    public string OrderIdentifier;

    //The name of the product that was purchased e.g com.ralvalix.editor.fastbucks.10000
    public string ProductIdentifier;

    //The time the purchase was made
    public string PurchaseTime;

    //The state of the purchase made.
    // 0 - purchased
    // 1 - Canceled
    public int PurchaseState;

    //A string that was initially passed in as a developerPayload parameter
    //when the purchase was made. This can serve as a playerID depending
    //on developer's need
    public string DeveloperPayload;

    //This can serve as a token ID that can be passed on Android Market
    public string NotificationIdentifier;

    //Id to identify the service more specific
    public int StartId;

    //boolean informing as good data
    public bool IsSuccess;
}
