/// <summary>
/// Holds one advertisement image reply: the advertisement id and its raw image bytes, which
/// AdvertisementManager turns into a Base64 string for storage and then uses the id to take off its
/// download queue.
/// </summary>
public class AdvertisementImageResult 
{
	/// <summary>
	/// The advertisement identifier.
	/// </summary>
	private long _advertisementId;
	/// <summary>
	/// The image data.
	/// </summary>
	private byte[] _imageData;

	#region Properties
	/// <summary>
	/// Gets or sets the advertisement identifier.
	/// </summary>
	/// <value>The advertisement identifier.</value>
	public long AdvertisementId
	{
		get { return _advertisementId; } 
		set { _advertisementId = value; }
	}
	/// <summary>
	/// Gets or sets the image data.
	/// </summary>
	/// <value>The image data.</value>
	public byte[] ImageData
	{
		get { return _imageData; } 
		set { _imageData = value; }
	}
	#endregion

}
