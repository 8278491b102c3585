/// <summary>
/// Handler signature for a penalty collision, carrying PenaltyCollisionEventArgs.
/// </summary>
public delegate void PenaltyCollisionDelegate(object sender, PenaltyCollisionEventArgs eventArgs);
