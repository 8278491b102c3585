/// <summary>
/// Plain data holder carrying one checkpoint number, read and written through a single unchecked
/// property.
/// </summary>
public class CheckpointCollisioneventArgs
{
    #region Attributes (1) 

    private int _checkpointNumber;

    #endregion Attributes

    #region Properties (1) 

    public int CheckpointNumber
    {
        get { return _checkpointNumber; }
        set { _checkpointNumber = value; }
    }

    #endregion Properties
}
