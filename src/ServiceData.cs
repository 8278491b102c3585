/// <summary>
/// Holds one discovered game service as text: id, host name, IP address, port, track name, and the
/// maximum and connected player counts. The port and counts are strings, so users must parse them.
/// ServiceDiscoveredEventArgs carries an array of these.
/// </summary>
public class ServiceData
{
    private string _serviceId;
    private string _hostName;
    private string _ipAddress;
    private string _portNumber;
    private string _trackName;
    private string _maximumPlayers;
    private string _connectedPlayers;

    public string serviceId
    {
        get { return _serviceId; }
        set { _serviceId = value; }
    }

    public string hostName
    {
        get { return _hostName; }
        set { _hostName = value; }
    }

    public string ipAddress
    {
        get { return _ipAddress; }
        set { _ipAddress = value; }
    }

    public string portNumber
    {
        get { return _portNumber; }
        set { _portNumber = value; }
    }

    public string trackName
    {
        get { return _trackName; }
        set { _trackName = value; }
    }

    public string maximumPlayers
    {
        get { return _maximumPlayers; }
        set { _maximumPlayers = value; }
    }

    public string connectedPlayers
    {
        get { return _connectedPlayers; }
        set { _connectedPlayers = value; }
    }
}
