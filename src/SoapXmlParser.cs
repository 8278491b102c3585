/*
 * Turns SOAP response strings from a web service into game data objects and numeric response
 * codes. Every public Parse method first calls SetupParser, which loads the string into a
 * navigator held in static fields. It then runs namespace-qualified XPath queries against that
 * navigator, and because the fields are replaced on each call, each method reads only the document
 * it was just given. Each method checks for its operation's result or response element, then reads
 * the first ResponseCode in the document. It fills its return value only when that code equals
 * CORRECT_RESPONSE_CODE, and the code goes back through an out parameter that stays -1 when the
 * expected elements are missing.
 */
using UnityEngine;
using System;
using System.Xml;
using System.Xml.XPath;
using System.IO;


public class SoapXmlParser {
	
	/// <summary>
	/// Bound to the prefix soap in SetupParser; this is the standard SOAP 1.1 envelope namespace.
	/// </summary>
	const string SOAP_ENVELOPE_URI = "http://schemas.xmlsoap.org/soap/envelope/";
	/// <summary>
	/// Bound to the prefix wsuri. A query such as //wsuri:ResponseCode matches on this namespace
	/// URI plus the local name, not on the prefix the response itself uses, so every element read
	/// here must be in this namespace.
	/// </summary>
	const string WS_URI = "http://tempuri.org/";
	/// <summary>
	/// ResponseCode value that marks success. Any other value, including the -1 set locally when
	/// elements are missing, makes the methods return their empty default.
	/// </summary>
	private const int CORRECT_RESPONSE_CODE = 0;
	
	/// <summary>
	/// Parser state shared by all methods and rebuilt by every SetupParser call; the Parse methods
	/// read only the navigator and the namespace manager.
	/// </summary>
	private static StringReader _stringReader;
	private static XPathDocument _xPathDocument;
	private static XPathNavigator _xPathNavigator;
	private static XmlNamespaceManager _xmlNamespaceManager;
	
	/// <summary>
	/// Loads the whole string into a read-only XPathDocument and binds the two prefixes. A null
	/// string, text that is not well-formed XML, or a document holding a DTD throws here, and every
	/// Parse method makes this call outside any try block.
	/// </summary>
	private static void SetupParser (string soapXml)
	{
		_stringReader = new StringReader (soapXml);
		XmlReaderSettings readerSettings = new XmlReaderSettings ();
		readerSettings.ProhibitDtd = true;
		// With no resolver, nothing outside the given string is fetched while reading.
		readerSettings.XmlResolver = null;
		_xPathDocument = new XPathDocument (XmlReader.Create (_stringReader, readerSettings));
		_xPathNavigator = _xPathDocument.CreateNavigator ();
		
		// The manager uses the document's own NameTable, so prefixes resolve against the same
		// atomized names the navigator holds.
		_xmlNamespaceManager = new XmlNamespaceManager (_xPathNavigator.NameTable);
		_xmlNamespaceManager.AddNamespace ("soap", SOAP_ENVELOPE_URI);
		_xmlNamespaceManager.AddNamespace ("wsuri", WS_URI);
	}

	/// <summary>
	/// Returns a PlayerData carrying only the decrypted player Guid when the code is 0. A nonzero
	/// code gives null with that code, and a missing AuthenticatePlayerResult or ResponseCode gives
	/// null with -1. Any exception inside the try, such as a non-numeric code or a decrypted value
	/// that is not a Guid string, also gives null and -1.
	/// </summary>
	public static PlayerData ParseAuthenticatePlayerResponse(string soapXml, out int responseCode)
	{
		SetupParser(soapXml);
		PlayerData playerData = null;
		responseCode = -1;
		
		try 
		{
			XPathNavigator xPathNavigator = _xPathNavigator.SelectSingleNode ("//wsuri:AuthenticatePlayerResult", _xmlNamespaceManager);
			if (xPathNavigator != null) 
			{				
				// The search starts from the document root, not from the result node, so the first
				// ResponseCode anywhere in the response is used.
				xPathNavigator = _xPathNavigator.SelectSingleNode ("//wsuri:ResponseCode", _xmlNamespaceManager);
				if (xPathNavigator != null) 
				{
					// Convert.ToInt32 parses the node text, e.g. "0" to 0 and "3" to 3; text such
					// as "abc" throws FormatException into the catch.
					responseCode = Convert.ToInt32(xPathNavigator.Value);
					if(responseCode == CORRECT_RESPONSE_CODE)
					{
						playerData = new PlayerData();
											
						xPathNavigator = _xPathNavigator.SelectSingleNode ("//wsuri:PlayerId", _xmlNamespaceManager);
						// With no PlayerId node this throws; the catch below then returns null
						// and sets responseCode back to -1.
						playerData.Id = new System.Guid(Encryption.Decrypt(xPathNavigator.Value));					
					}
				}					
				
				// Returns here on success and also when ResponseCode is missing, when playerData
				// is still null. The final return is reached only when the result node is absent
				// or after the catch.
				return playerData;
			}
		} catch (Exception ex) 
		{
			// no exception expected, will just return "null" object
			playerData = null;
			responseCode = -1;
		}
		
		return playerData;	
	}
	
	/// <summary>
	/// Follows the same flow as ParseAuthenticatePlayerResponse, but a missing PlayerId node is
	/// tolerated. With code 0 the caller still gets a PlayerData whose Id is whatever the
	/// PlayerData constructor leaves.
	/// </summary>
	public static PlayerData ParseRegistrationResponse(string soapXml, out int responseCode)
	{
		SetupParser(soapXml);
		PlayerData playerData = null;
		responseCode = -1;
		
		try 
		{
			XPathNavigator xPathNavigator = _xPathNavigator.SelectSingleNode ("//wsuri:RegisterPlayerResult", _xmlNamespaceManager);
			if (xPathNavigator != null) 
			{				
				xPathNavigator = _xPathNavigator.SelectSingleNode ("//wsuri:ResponseCode", _xmlNamespaceManager);
				if (xPathNavigator != null) 
				{
					responseCode = Convert.ToInt32(xPathNavigator.Value);
					if(responseCode == CORRECT_RESPONSE_CODE)
					{
						playerData = new PlayerData();
											
						xPathNavigator = _xPathNavigator.SelectSingleNode ("//wsuri:PlayerId", _xmlNamespaceManager);
						if(xPathNavigator != null)
						{
							// The node text is decrypted first, and the result must be a Guid
							// string; otherwise the catch returns null and -1.
							playerData.Id = new System.Guid(Encryption.Decrypt(xPathNavigator.Value));				
						}
					}
				}					
				
				return playerData;
			}
		} catch (Exception ex) 
		{
			// no exception expected, will just return "null" object
			playerData = null;
			responseCode = -1;
		}
		
		return playerData;
	}	
	
	/// <summary>
	/// Only reports the code. It gives -1 when EditPlayerResult or ResponseCode is missing or the
	/// code text does not parse, and otherwise the parsed value, which the caller must compare
	/// itself.
	/// </summary>
	public static void ParseEditProfileResponse(string soapXml, out int responseCode)
	{		
		SetupParser(soapXml);
		responseCode = -1;
		
		try 
		{
			XPathNavigator xPathNavigator = _xPathNavigator.SelectSingleNode ("//wsuri:EditPlayerResult", _xmlNamespaceManager);
			if (xPathNavigator != null) 
			{				
				xPathNavigator = _xPathNavigator.SelectSingleNode ("//wsuri:ResponseCode", _xmlNamespaceManager);
				if (xPathNavigator != null) 
				{
					// If the conversion throws, the assignment never happens, so responseCode
					// remains -1 after the catch.
					responseCode = Convert.ToInt32(xPathNavigator.Value);
				}					
			}
		} catch (Exception ex) 
		{
			// no exception expected, will just return with no edit
		}		
	}
	
	/// <summary>
	/// Returns true only when PostScoreResult exists and the first ResponseCode is 0. No try
	/// surrounds these steps, so a non-numeric code throws FormatException out to the caller.
	/// </summary>
	public static bool ParsePostScoreResponse(string soapXml, out int responseCode)
	{
		SetupParser(soapXml);
		bool isOperationSuccessful = false;		
		responseCode = -1;
		
		XPathNavigator xPathNavigator = _xPathNavigator.SelectSingleNode ("//wsuri:PostScoreResult", _xmlNamespaceManager);
		if (xPathNavigator != null) 
		{							
			xPathNavigator = _xPathNavigator.SelectSingleNode ("//wsuri:ResponseCode", _xmlNamespaceManager);
			if (xPathNavigator != null) 
			{
				responseCode = Convert.ToInt32(xPathNavigator.Value);
				if(responseCode == CORRECT_RESPONSE_CODE)
				{
					isOperationSuccessful = true;
				}
			}					
		}
	
		return isOperationSuccessful;
	}
	
	/// <summary>
	/// Uses the same check as ParsePostScoreResponse, keyed on AndroidInAppTransactionResult.
	/// </summary>
	public static bool ParseInAppTransactionsSyncResponse(string soapXml, out int responseCode)
	{
		SetupParser(soapXml);
		bool isOperationSuccessful = false;		
		responseCode = -1;
		
		XPathNavigator xPathNavigator = _xPathNavigator.SelectSingleNode ("//wsuri:AndroidInAppTransactionResult", _xmlNamespaceManager);
		if (xPathNavigator != null) 
		{							
			xPathNavigator = _xPathNavigator.SelectSingleNode ("//wsuri:ResponseCode", _xmlNamespaceManager);
			if (xPathNavigator != null) 
			{
				responseCode = Convert.ToInt32(xPathNavigator.Value);
				if(responseCode == CORRECT_RESPONSE_CODE)
				{
					isOperationSuccessful = true;
				}
			}					
		}
	
		return isOperationSuccessful;
	}
	
	/// <summary>
	/// With code 0, builds a LeaderboardData from PlayerRanking, PlayerPoints and one
	/// LeaderboardEntry per LeaderboardEntryV2 element; otherwise returns null. The two player
	/// fields are read with no null check, so the service has to send both as numeric text whenever
	/// the code is 0.
	/// </summary>
	public static LeaderboardData ParseGetLeaderBoardResponse(string soapXml, out int responseCode)
	{
		SetupParser(soapXml);
		LeaderboardData leaderBoardData = null;
		responseCode = -1;
		
		XPathNavigator xPathNavigator = _xPathNavigator.SelectSingleNode ("//wsuri:GetLeaderBoardResponse", _xmlNamespaceManager);
		if (xPathNavigator != null) 
		{							
			xPathNavigator = _xPathNavigator.SelectSingleNode ("//wsuri:ResponseCode", _xmlNamespaceManager);
			if (xPathNavigator != null) 
			{
				responseCode = Convert.ToInt32(xPathNavigator.Value);
				if(responseCode == CORRECT_RESPONSE_CODE)
				{
					leaderBoardData = new LeaderboardData();				
				
					xPathNavigator = _xPathNavigator.SelectSingleNode("//wsuri:PlayerRanking", _xmlNamespaceManager);
					leaderBoardData.PlayerRanking = Convert.ToInt32(xPathNavigator.Value);
					
					xPathNavigator = _xPathNavigator.SelectSingleNode("//wsuri:PlayerPoints", _xmlNamespaceManager);
					leaderBoardData.PlayerPoints = Convert.ToInt64(xPathNavigator.Value);
					
					// This lookup only decides whether to count. With no entry elements the count
					// stays 0 and the array is empty rather than null.
					xPathNavigator = _xPathNavigator.SelectSingleNode("//wsuri:LeaderboardEntryV2", _xmlNamespaceManager);
					double leaderboardEntryCount = 0;
					if(xPathNavigator != null)
					{
                        // XPath count() returns a number, which Evaluate hands back as a double;
                        // that is why the cast and the double loop bound are needed.
                        leaderboardEntryCount = (double)_xPathNavigator.Evaluate(@"count(//wsuri:LeaderboardEntryV2)", _xmlNamespaceManager);
					}
					
					// Example: three entries give a count of 3.0 and an array of length 3.
					LeaderboardEntry[] leaderboardEntries = new LeaderboardEntry[Convert.ToInt32(leaderboardEntryCount)];
					
					xPathNavigator = null;
					// XPath positions start at 1, so entry i goes to slot i-1; for a count of 3
					// the loop runs i = 1, 2, 3 into slots 0, 1, 2.
					for (int i = 1; i <= leaderboardEntryCount; i++)
					{
						// The [i] predicate counts siblings under one parent, so
						// //wsuri:LeaderboardEntryV2[2] is the second entry of its parent. The
						// index matches document order only while all entries share one parent.
						string LeaderboardEntryXmlPath = "//wsuri:LeaderboardEntryV2[" + i + "]/wsuri:";
						xPathNavigator = _xPathNavigator.SelectSingleNode (LeaderboardEntryXmlPath + "PlayerUsername", _xmlNamespaceManager);
						
						// An entry without PlayerUsername leaves its slot null in the returned
						// array.
						if (xPathNavigator != null) 
						{
							leaderboardEntries[(i-1)] = new LeaderboardEntry();
							
							leaderboardEntries[(i-1)].PlayerNickName = xPathNavigator.Value;
							
							
							xPathNavigator= null;
							xPathNavigator = _xPathNavigator.SelectSingleNode (LeaderboardEntryXmlPath + "Points", _xmlNamespaceManager);
							if(xPathNavigator != null)
							{
								// A missing Points node leaves Points at its default value.
								leaderboardEntries[(i-1)].Points = Convert.ToInt64(xPathNavigator.Value);
							}
						}
					}				
					
					leaderBoardData.LeaderboardEntries = leaderboardEntries;
				}
			}			
		}
	
		return leaderBoardData;
	}
	
	/// <summary>
	/// Returns one MessageData slot per MessageEntry. Every failure path returns the initial
	/// zero-length array, never null, so callers test Length and responseCode rather than null.
	/// </summary>
	public static MessageData[] ParseGetAllMessagesResponse(string soapXml, out int responseCode)
	{
		SetupParser(soapXml);
		MessageData[] messages = new MessageData[0];
		responseCode = -1;
		
		XPathNavigator xPathNavigator = _xPathNavigator.SelectSingleNode ("//wsuri:GetAllMessagesResponse", _xmlNamespaceManager);
		if (xPathNavigator != null) 
		{							
			xPathNavigator = _xPathNavigator.SelectSingleNode ("//wsuri:ResponseCode", _xmlNamespaceManager);
			if (xPathNavigator != null) 
			{
				responseCode = Convert.ToInt32(xPathNavigator.Value);
				if(responseCode == CORRECT_RESPONSE_CODE)
				{
					xPathNavigator = _xPathNavigator.SelectSingleNode("//wsuri:MessageEntry", _xmlNamespaceManager);
					double messageEntryCount = 0;
					if(xPathNavigator != null)
					{
						messageEntryCount = (double)_xPathNavigator.Evaluate(@"count(//wsuri:MessageEntry)", _xmlNamespaceManager);
					}
					
					messages = new MessageData[Convert.ToInt32(messageEntryCount)];
					
					xPathNavigator = null;
					// Uses the same 1-based walk as the leaderboard: slot i-1 is filled from
					// MessageEntry[i], and an entry without MessageId leaves a null slot.
					for (int i = 1; i <= messageEntryCount; i++)
					{
						string messageEntryXmlPath = "//wsuri:MessageEntry[" + i + "]/wsuri:";
						xPathNavigator = _xPathNavigator.SelectSingleNode (messageEntryXmlPath + "MessageId", _xmlNamespaceManager);
						
						if (xPathNavigator != null) 
						{
							messages[(i-1)] = new MessageData();
							
							// MessageId and SerialNumber must be numeric text; since no try
							// surrounds them, anything else throws FormatException out of the
							// method.
							messages[(i-1)].MessageId = Convert.ToInt32(xPathNavigator.Value);
							
							xPathNavigator= null;
							xPathNavigator = _xPathNavigator.SelectSingleNode (messageEntryXmlPath + "MessageTitle", _xmlNamespaceManager);
							if(xPathNavigator != null)
							{
								messages[(i-1)].Title = xPathNavigator.Value;
							}
							
							xPathNavigator= null;
							xPathNavigator = _xPathNavigator.SelectSingleNode (messageEntryXmlPath + "Message", _xmlNamespaceManager);
							if(xPathNavigator != null)
							{
								messages[(i-1)].Message = xPathNavigator.Value;;
							}
							
							xPathNavigator= null;
							xPathNavigator = _xPathNavigator.SelectSingleNode (messageEntryXmlPath + "SerialNumber", _xmlNamespaceManager);
							if(xPathNavigator != null)
							{
								messages[(i-1)].SerialNumber = Convert.ToInt32(xPathNavigator.Value);
							}												
						}
					}						
				}				
			}								
		}
	
		return messages;
	}
	
	/// <summary>
	/// Returns the decrypted credit balance when the code is 0, and 0 otherwise. The caller must
	/// read responseCode to tell a failure from a real balance of 0.
	/// </summary>
	public static long ParseGetCreditPointsResponse(string soapXml, out int responseCode)
	{
		SetupParser(soapXml);
		long creditPoints = 0;
		responseCode = -1;
		
		XPathNavigator xPathNavigator = _xPathNavigator.SelectSingleNode ("//wsuri:GetCreditPointsResponse", _xmlNamespaceManager);
		if (xPathNavigator != null) 
		{							
			xPathNavigator = _xPathNavigator.SelectSingleNode ("//wsuri:ResponseCode", _xmlNamespaceManager);
			if (xPathNavigator != null) 
			{
				responseCode = Convert.ToInt32(xPathNavigator.Value);
				if(responseCode == CORRECT_RESPONSE_CODE)
				{					
					xPathNavigator = _xPathNavigator.SelectSingleNode("//wsuri:PlayerCreditPoints", _xmlNamespaceManager);
					// The node text is decrypted before it is parsed as a 64-bit integer. A
					// missing node or non-numeric plaintext throws out of the method.
					creditPoints = Convert.ToInt64(Encryption.Decrypt(xPathNavigator.Value));
				}
			}			
		}
	
		return creditPoints;
	}
	
	/// <summary>
	/// Uses the same pattern as ParsePostScoreResponse, keyed on NotifyCreditPointsResponse.
	/// </summary>
	public static bool ParseNotifyCreditPointsResponse(string soapXml, out int responseCode)
	{
		SetupParser(soapXml);
		bool isOperationSuccessful = false;
		responseCode = -1;
		
		XPathNavigator xPathNavigator = _xPathNavigator.SelectSingleNode ("//wsuri:NotifyCreditPointsResponse", _xmlNamespaceManager);
		if (xPathNavigator != null) 
		{							
			xPathNavigator = _xPathNavigator.SelectSingleNode ("//wsuri:ResponseCode", _xmlNamespaceManager);
			if (xPathNavigator != null) 
			{
				responseCode = Convert.ToInt32(xPathNavigator.Value);
				if(responseCode == CORRECT_RESPONSE_CODE)
				{					
					isOperationSuccessful = true;
				}
			}			
		}
	
		return isOperationSuccessful;
	}	
	
	/// <summary>
	/// Returns null unless the response element, code 0 and the result element are all present.
	/// When AdvertisementID is missing, the result comes back with default fields and no image.
	/// When it is present, AdvertisementImage is decoded from Base64 into bytes.
	/// </summary>
	public static AdvertisementImageResult ParseGetActiveAdvertisementImageResponse(string soapXml, out int responseCode)
	{
		SetupParser(soapXml);
		AdvertisementImageResult advertisementImageResult = null;
		responseCode = -1;
		
		XPathNavigator xPathNavigator = _xPathNavigator.SelectSingleNode ("//wsuri:GetActiveAdvertisementImageByIDResponse", _xmlNamespaceManager);
		
		if (xPathNavigator != null) 
		{							
			xPathNavigator = _xPathNavigator.SelectSingleNode ("//wsuri:ResponseCode", _xmlNamespaceManager);
			if (xPathNavigator != null) 
			{
				responseCode = Convert.ToInt32(xPathNavigator.Value);
				if(responseCode == CORRECT_RESPONSE_CODE)
				{
					xPathNavigator = _xPathNavigator.SelectSingleNode ("//wsuri:GetActiveAdvertisementImageByIDResult", _xmlNamespaceManager);
					if(xPathNavigator != null)
					{
						advertisementImageResult = new AdvertisementImageResult();
						
						xPathNavigator = null;
						
						xPathNavigator = _xPathNavigator.SelectSingleNode("//wsuri:AdvertisementID", _xmlNamespaceManager);
						if(xPathNavigator != null)
						{
							advertisementImageResult.AdvertisementId = Convert.ToInt64(xPathNavigator.Value);
							
							xPathNavigator = null;
						
							xPathNavigator = _xPathNavigator.SelectSingleNode("//wsuri:AdvertisementImage", _xmlNamespaceManager);
							// An empty image element is skipped, which leaves ImageData at its
							// default instead of a zero-length array. Non-empty text that is not
							// valid Base64 throws FormatException.
							if(xPathNavigator != null && xPathNavigator.Value != string.Empty)
							{
								advertisementImageResult.ImageData = Convert.FromBase64String(xPathNavigator.Value);
							}	
						}					
					}
				}
			}					
		}
	
		return advertisementImageResult;
	}
	
	/// <summary>
	/// With code 0 and a GetActiveAdvertisementsResult element, builds an AdvertisementResult with
	/// four arrays: the IDs of deleted and expired advertisements, and full records of modified and
	/// added ones. Each array is sized by an XPath count() and filled by 1-based position, so a
	/// section absent from the response yields an empty array, not null. Without the required
	/// elements the method returns null.
	/// </summary>
	public static AdvertisementResult ParseGetActiveAdvertisementsResponse(string soapXml, out int responseCode)
	{
		SetupParser(soapXml);
		AdvertisementResult advertisementResult = null;
		responseCode = -1;
		
		XPathNavigator xPathNavigator = _xPathNavigator.SelectSingleNode ("//wsuri:GetActiveAdvertisementsResponse", _xmlNamespaceManager);
		if (xPathNavigator != null) 
		{							
			xPathNavigator = _xPathNavigator.SelectSingleNode ("//wsuri:ResponseCode", _xmlNamespaceManager);
			if (xPathNavigator != null) 
			{
				responseCode = Convert.ToInt32(xPathNavigator.Value);
				if(responseCode == CORRECT_RESPONSE_CODE)
				{
					xPathNavigator = _xPathNavigator.SelectSingleNode ("//wsuri:GetActiveAdvertisementsResult", _xmlNamespaceManager);
					if(xPathNavigator != null)
					{
						advertisementResult = new AdvertisementResult();
					
						xPathNavigator = null;
					
						xPathNavigator = _xPathNavigator.SelectSingleNode("//wsuri:DeletedAdvertisementIDResult", _xmlNamespaceManager);
						double deletedResultCount = 0;
						if(xPathNavigator != null)
						{
							deletedResultCount = (double)_xPathNavigator.Evaluate(@"count(//wsuri:DeletedAdvertisementIDResult)", _xmlNamespaceManager);
						}
						
						// Example: two DeletedAdvertisementIDResult elements give a length-2
						// array. A result element lacking AdvertisementID leaves 0 in its slot,
						// because new long arrays start zeroed.
						advertisementResult.LocalDeletedAdvertisementIds = new long[Convert.ToInt32(deletedResultCount)];					
						
						xPathNavigator = null;
						for (int i = 1; i <= deletedResultCount; i++)
						{
							xPathNavigator = null;
							// XML names are case-sensitive: these ID lists read AdvertisementID,
							// while the records below read AdvertisementId.
							xPathNavigator = _xPathNavigator.SelectSingleNode ("//wsuri:DeletedAdvertisementIDResult[" + i + "]/wsuri:AdvertisementID", _xmlNamespaceManager);
							if(xPathNavigator != null)
							{
								advertisementResult.LocalDeletedAdvertisementIds[(i-1)] = Convert.ToInt64(xPathNavigator.Value);
							}
						}
					
						xPathNavigator = _xPathNavigator.SelectSingleNode("//wsuri:ExpiredAdvertisementIDResult", _xmlNamespaceManager);
						double expiredResultCount = 0;
						if(xPathNavigator != null)
						{
							expiredResultCount = (double)_xPathNavigator.Evaluate(@"count(//wsuri:ExpiredAdvertisementIDResult)", _xmlNamespaceManager);
						}
						
						advertisementResult.LocalExpiredAdvertisementIds = new long[Convert.ToInt32(expiredResultCount)];					
						
						xPathNavigator = null;
						for (int i = 1; i <= expiredResultCount; i++)
						{
							xPathNavigator = null;
							xPathNavigator = _xPathNavigator.SelectSingleNode ("//wsuri:ExpiredAdvertisementIDResult[" + i + "]/wsuri:AdvertisementID", _xmlNamespaceManager);
							if(xPathNavigator != null)
							{
								advertisementResult.LocalExpiredAdvertisementIds[(i-1)] = Convert.ToInt64(xPathNavigator.Value);
							}
						}				
						
						// A record is created only when its AdvertisementId exists; the other
						// fields are optional and stay at their defaults when absent.
						xPathNavigator = _xPathNavigator.SelectSingleNode("//wsuri:ModifiedAdvertisement", _xmlNamespaceManager);
						double modifiedAdvertisementCount = 0;
						if(xPathNavigator != null)
						{
							modifiedAdvertisementCount = (double)_xPathNavigator.Evaluate(@"count(//wsuri:ModifiedAdvertisement)", _xmlNamespaceManager);
						}
						
						advertisementResult.ModifiedAdvertisements = new Advertisement[Convert.ToInt32(modifiedAdvertisementCount)];
						
						xPathNavigator = null;
						for (int i = 1; i <= modifiedAdvertisementCount; i++)
						{
							string modifiedAdvertisementXmlPath = "//wsuri:ModifiedAdvertisement[" + i + "]/wsuri:";
							xPathNavigator = _xPathNavigator.SelectSingleNode (modifiedAdvertisementXmlPath + "AdvertisementId", _xmlNamespaceManager);
							
							if (xPathNavigator != null) 
							{
								advertisementResult.ModifiedAdvertisements[(i-1)] = new Advertisement();
								
								advertisementResult.ModifiedAdvertisements[(i-1)].AdvertisementId = Convert.ToInt64(xPathNavigator.Value);
								
								xPathNavigator= null;
								xPathNavigator = _xPathNavigator.SelectSingleNode (modifiedAdvertisementXmlPath + "AdvTtitle", _xmlNamespaceManager);
								if(xPathNavigator != null)
								{
									advertisementResult.ModifiedAdvertisements[(i-1)].Title = xPathNavigator.Value;
								}
								
								xPathNavigator= null;
								xPathNavigator = _xPathNavigator.SelectSingleNode (modifiedAdvertisementXmlPath + "AdvCustomer", _xmlNamespaceManager);
								if(xPathNavigator != null)
								{
									advertisementResult.ModifiedAdvertisements[(i-1)].Customer = xPathNavigator.Value;
								}
								
								xPathNavigator= null;
								xPathNavigator = _xPathNavigator.SelectSingleNode (modifiedAdvertisementXmlPath + "AdvGameLevel", _xmlNamespaceManager);
								if(xPathNavigator != null)
								{
									advertisementResult.ModifiedAdvertisements[(i-1)].GameLevel = xPathNavigator.Value;
								}
								
								xPathNavigator= null;
								xPathNavigator = _xPathNavigator.SelectSingleNode (modifiedAdvertisementXmlPath + "AdvLocation", _xmlNamespaceManager);
								if(xPathNavigator != null)
								{
									advertisementResult.ModifiedAdvertisements[(i-1)].Location = xPathNavigator.Value;
								}
								
								xPathNavigator= null;
								xPathNavigator = _xPathNavigator.SelectSingleNode (modifiedAdvertisementXmlPath + "AdvActiveFrom", _xmlNamespaceManager);
								if(xPathNavigator != null)
								{
									// Date-like fields such as AdvActiveFrom are copied as raw
									// strings, with no parsing here.
									advertisementResult.ModifiedAdvertisements[(i-1)].ActiveFrom = xPathNavigator.Value;
								}
								
								xPathNavigator= null;
								xPathNavigator = _xPathNavigator.SelectSingleNode (modifiedAdvertisementXmlPath + "AdvActiveTo", _xmlNamespaceManager);
								if(xPathNavigator != null)
								{
									advertisementResult.ModifiedAdvertisements[(i-1)].ActiveTo = xPathNavigator.Value;
								}
								
								xPathNavigator= null;
								xPathNavigator = _xPathNavigator.SelectSingleNode (modifiedAdvertisementXmlPath + "AdvImageFile", _xmlNamespaceManager);
								// Uses the same empty check as the single-image method: an empty
								// AdvImageFile leaves ImageData unset.
								if(xPathNavigator != null && xPathNavigator.Value != string.Empty)
								{
									advertisementResult.ModifiedAdvertisements[(i-1)].ImageData = Convert.FromBase64String(xPathNavigator.Value);
								}				
								
								xPathNavigator= null;
								xPathNavigator = _xPathNavigator.SelectSingleNode (modifiedAdvertisementXmlPath + "AdvLastModified", _xmlNamespaceManager);
								if(xPathNavigator != null)
								{
									advertisementResult.ModifiedAdvertisements[(i-1)].LastModified = xPathNavigator.Value;
								}
							}
						}		
						
						// Added records are read with the same element names and rules as the
						// modified ones above.
						xPathNavigator = _xPathNavigator.SelectSingleNode("//wsuri:AddedAdvertisement", _xmlNamespaceManager);
						double addedAdvertisementCount = 0;
						if(xPathNavigator != null)
						{
							addedAdvertisementCount = (double)_xPathNavigator.Evaluate(@"count(//wsuri:AddedAdvertisement)", _xmlNamespaceManager);
						}
						
						advertisementResult.AddedAdvertisements = new Advertisement[Convert.ToInt32(addedAdvertisementCount)];
						
						xPathNavigator = null;
						for (int i = 1; i <= addedAdvertisementCount; i++)
						{
							string addedAdvertisementXmlPath = "//wsuri:AddedAdvertisement[" + i + "]/wsuri:";
							xPathNavigator = _xPathNavigator.SelectSingleNode (addedAdvertisementXmlPath + "AdvertisementId", _xmlNamespaceManager);
							
							if (xPathNavigator != null) 
							{
								advertisementResult.AddedAdvertisements[(i-1)] = new Advertisement();
								
								advertisementResult.AddedAdvertisements[(i-1)].AdvertisementId = Convert.ToInt64(xPathNavigator.Value);
								
								xPathNavigator= null;
								xPathNavigator = _xPathNavigator.SelectSingleNode (addedAdvertisementXmlPath + "AdvTtitle", _xmlNamespaceManager);
								if(xPathNavigator != null)
								{
									advertisementResult.AddedAdvertisements[(i-1)].Title = xPathNavigator.Value;
								}
								
								xPathNavigator= null;
								xPathNavigator = _xPathNavigator.SelectSingleNode (addedAdvertisementXmlPath + "AdvCustomer", _xmlNamespaceManager);
								if(xPathNavigator != null)
								{
									advertisementResult.AddedAdvertisements[(i-1)].Customer = xPathNavigator.Value;
								}
								
								xPathNavigator= null;
								xPathNavigator = _xPathNavigator.SelectSingleNode (addedAdvertisementXmlPath + "AdvGameLevel", _xmlNamespaceManager);
								if(xPathNavigator != null)
								{
									advertisementResult.AddedAdvertisements[(i-1)].GameLevel = xPathNavigator.Value;
								}
								
								xPathNavigator= null;
								xPathNavigator = _xPathNavigator.SelectSingleNode (addedAdvertisementXmlPath + "AdvLocation", _xmlNamespaceManager);
								if(xPathNavigator != null)
								{
									advertisementResult.AddedAdvertisements[(i-1)].Location = xPathNavigator.Value;
								}	
								
								xPathNavigator= null;
								xPathNavigator = _xPathNavigator.SelectSingleNode (addedAdvertisementXmlPath + "AdvActiveFrom", _xmlNamespaceManager);
								if(xPathNavigator != null)
								{
									advertisementResult.AddedAdvertisements[(i-1)].ActiveFrom = xPathNavigator.Value;
								}
								
								xPathNavigator= null;
								xPathNavigator = _xPathNavigator.SelectSingleNode (addedAdvertisementXmlPath + "AdvActiveTo", _xmlNamespaceManager);
								if(xPathNavigator != null)
								{
									advertisementResult.AddedAdvertisements[(i-1)].ActiveTo = xPathNavigator.Value;
								}			
								
								xPathNavigator= null;
								xPathNavigator = _xPathNavigator.SelectSingleNode (addedAdvertisementXmlPath + "AdvImageFile", _xmlNamespaceManager);
								if(xPathNavigator != null && xPathNavigator.Value != string.Empty)
								{
									advertisementResult.AddedAdvertisements[(i-1)].ImageData = Convert.FromBase64String(xPathNavigator.Value);
								}
																
								xPathNavigator= null;
								xPathNavigator = _xPathNavigator.SelectSingleNode (addedAdvertisementXmlPath + "AdvLastModified", _xmlNamespaceManager);
								if(xPathNavigator != null)
								{
									advertisementResult.AddedAdvertisements[(i-1)].LastModified = xPathNavigator.Value;
								}
								
							}
						}																									
					}
				}
			}							
		}
	
		return advertisementResult;
	}
	
	/// <summary>
	/// Reads only the first ResponseCode anywhere in the response, with no check for an operation
	/// element. Returns -1 when there is none, and a non-numeric code throws FormatException.
	/// </summary>
	public static int ParseAndGetResponseCode(string soapXml)
	{
		int responseCode = -1;
		SetupParser(soapXml);
		
		XPathNavigator xPathNavigator = _xPathNavigator.SelectSingleNode ("//wsuri:ResponseCode", _xmlNamespaceManager);
		if (xPathNavigator != null) 
		{
			responseCode = Convert.ToInt32(xPathNavigator.Value);
		}
		
		return responseCode;
	}
	
}
