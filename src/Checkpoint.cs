/*
 * Component that tags a checkpoint object with its integer index.
 */
using UnityEngine;

public class Checkpoint : MonoBehaviour
{
    #region Attributes (1) 

    public int CheckPointIndex;

    #endregion Attributes
}
