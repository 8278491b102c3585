/// <summary>
/// Web service outcomes numbered from 1: Success, Failure, then TimeOut at 3.
/// </summary>
public enum WebServiceResponseType
{
	Success = 1,
	Failure,
	TimeOut
}
