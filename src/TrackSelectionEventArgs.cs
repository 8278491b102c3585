/*
 * Event arguments that pass a single TrackData to handlers through the read-write SelectedTrack
 * property.
 */
using System;
using UnityEngine;

public class TrackSelectionEventArgs : EventArgs
{
    private TrackData _selectedTrack;

    public TrackSelectionEventArgs()
    {
    }

    public TrackData SelectedTrack { get { return _selectedTrack; } set { _selectedTrack = value; } }
}
