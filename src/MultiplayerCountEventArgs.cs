/*
 * Carries two settable values through events: a maximum player count and an AI flag.
 */
using System;

public class MultiplayerCountEventArgs : EventArgs
{
    private int _maxPlayerCount;
    private bool _includeAI;

    public int MaxPlayerCount { get { return _maxPlayerCount; } set { _maxPlayerCount = value; } }
    public bool IncludeAI { get { return _includeAI; } set { _includeAI = value; } }
}
