/*
 * Bundles four arrays about advertisements: two of ids as longs and two of full Advertisement
 * records. Nothing here links or checks them, and each stays null until set, so a reader must test
 * for null before looping.
 */
using UnityEngine;

public class AdvertisementResult 
{
	#region Provate Variables
	private long[] _localDeletedAdvertisementIds;
	private long[] _localExpiredAdvertisementIds;
	private Advertisement[] _modifiedAdvertisements;
	private Advertisement[] _addedAdvertisements;
	#endregion
	
	#region Properties
	public long[] LocalDeletedAdvertisementIds
	{
		get { return this._localDeletedAdvertisementIds; }
		set { this._localDeletedAdvertisementIds = value; }
	}
	
	public long[] LocalExpiredAdvertisementIds
	{
		get { return this._localExpiredAdvertisementIds; }
		set { this._localExpiredAdvertisementIds = value; }
	}
	
	public Advertisement[] ModifiedAdvertisements
	{
		get { return this._modifiedAdvertisements; }
		set { this._modifiedAdvertisements = value; }
	}
	
	public Advertisement[] AddedAdvertisements
	{
		get { return this._addedAdvertisements; }
		set { this._addedAdvertisements = value; }
	}
	#endregion
}
