/*
 * Carries the outcome of one web-service call to event subscribers: the operation name, a response
 * type, a response code, the parsed response object and any exception. Every property is a plain
 * read-write wrapper over its field, with no validation.
 */
using UnityEngine;
using System;

public class WebServiceResponseEventArgs : EventArgs
{
	private Exception _exception;	
	private WebServiceResponseType _webServiceResponseType;
	private object _webServiceResponse;
	private string _operation;
	private OperationResponseCode _responseCode;		
	
	public OperationResponseCode ResponseCode
	{
		get 
		{
			return _responseCode;
		}
		set
		{
			_responseCode = value;
		}
	}
	
	public object Response
	{
		get 
		{
			return _webServiceResponse;
		}
		set
		{
			_webServiceResponse = value;
		}
	}
	
	public WebServiceResponseType ResponseType
	{
		get 
		{
			return _webServiceResponseType;
		}
		set
		{
			_webServiceResponseType = value;
		}
	}
	
	
	public Exception Exception
	{
		get 
		{
			return _exception;
		}
		set
		{
			_exception = value;
		}
	}
	
	public string Operation
	{
		get 
		{
			return _operation;
		}
		set
		{
			_operation = value;
		}
	}	
}
