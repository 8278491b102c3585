/*
 * Holds one advertisement record as plain settable fields with no logic, so whatever reads or
 * writes it decides what the values mean and keeps them consistent.
 */
using UnityEngine;

public class Advertisement 
{
	#region Private Variables
	private long _advertisementId;
	private string _title;
	private string _customer;
	private string _gameLevel;
	private string _location;
	/// <summary>
	/// The active window and both timestamps are kept as strings; nothing here parses or compares
	/// them, so any date handling or format check happens wherever they are read.
	/// </summary>
	private string _activeFrom;
	private string _activeTo;
	private byte[] _imageData;
	private string _lastModified;
	private string _lastDisplayed;
	#endregion
	
	#region Properties
	public long AdvertisementId
	{
		get { return this._advertisementId; }
		set { this._advertisementId = value; }
	}
	
	public string Title
	{
		get { return this._title; }
		set { this._title = value; }
	}
	
	public string Customer
	{
		get { return this._customer; }
		set { this._customer = value; }
	}
	
	public string GameLevel
	{
		get { return this._gameLevel; }
		set { this._gameLevel = value; }
	}
	
	public string Location
	{
		get { return this._location; }
		set { this._location = value; }
	}
	
	public string ActiveFrom
	{
		get { return this._activeFrom; }
		set { this._activeFrom = value; }
	}
	
	public string ActiveTo
	{
		get { return this._activeTo; }
		set { this._activeTo = value; }
	}
	
	/// <summary>
	/// The getter returns the stored array itself, so a caller that changes its bytes also changes
	/// this advertisement's image.
	/// </summary>
	public byte[] ImageData
	{
		get { return this._imageData; }
		set { this._imageData = value; }
	}
	
	public string LastModified
	{
		get { return this._lastModified; }
		set { this._lastModified = value; }
	}
	
	public string LastDisplayed
	{
		get { return this._lastDisplayed; }
		set { this._lastDisplayed = value; }
	}
	#endregion
}
