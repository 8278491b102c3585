using UnityEngine;

/// <summary>
/// This class is a helper class for showing information pertinent to the Fastbucks sold in IAP
/// which resides in the .unity prefab for data.
/// </summary>
public class FastBucksDisplayDataController : MonoBehaviour {
	//Desription showed on the buy scrollable list
	public SpriteText BucksPriceText;

	//button to select to buy fast bucks, we update its state accordingly when pending or stopping.
	public UIButton BuyButton;

	//the product identifier that was assigned to this in-app product.
	public string ProductIdentifier;

    /// <summary>
    /// This is the Price of the InApp Product for Fast Bucks.
    /// </summary>
    public string Price{get{return BucksPriceText.Text;} set{BucksPriceText.Text = value;}}
}
