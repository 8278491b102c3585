/// <summary>
/// Handler signature for a track choice, carrying TrackSelectionEventArgs.
/// </summary>
public delegate void TrackSelectedDelegate(object sender, TrackSelectionEventArgs trackEventArgs);
