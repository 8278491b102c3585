/// <summary>
/// Handler signature taking the sender and a CheckpointCollisioneventArgs.
/// </summary>
public delegate void CheckpointCollisionDelegate(object sender, CheckpointCollisioneventArgs eventArgs);
