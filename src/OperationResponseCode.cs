/// <summary>
/// Operation result codes: success is 0, errors run from 101 to 104, and unset is -1.
/// </summary>
public enum OperationResponseCode
{
	OperationSuccess,
	AlreadyExistingMAilId = 101,
	InvalidMailId,
	UserNotFoundInServer,
	AlreadyExistingUserName,
	NotSet = -1
}
