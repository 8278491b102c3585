/// <summary>
/// Callback that maps a GUID string to a path string.
/// </summary>
public delegate string PathFromGUIDDelegate(string guid);
