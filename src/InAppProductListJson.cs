using UnityEngine;

//This class serves as the Json object that is used
//after getting the result from GetAvailableProduct.
//From inAppProductResponse, the Json object
//is built and then eventually used to update the UI for filling in inAppProductList.
//(Establised on the class AndroidIAPHelper)
public class InAppProductListJson {
    
    //Determine if we have successuly retrieved products
    public bool IsSuccess;
    /// <summary>
    /// Empty or null when IsSuccess is false; the list is filled from it only on success.
    /// </summary>
    public FLInAppProduct[] AvailableProducts;
}
