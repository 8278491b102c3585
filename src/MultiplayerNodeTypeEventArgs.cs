/*
 * Carries one settable MultiplayerNodeType value, filled by MultiplayerNodeTypeSelectionController
 * before raising its events.
 */
using System;

public class MultiplayerNodeTypeEventArgs : EventArgs
{
    private MultiplayerNodeType _multiplayerNodeType;

    public MultiplayerNodeType MultiplayerNodeType { get { return _multiplayerNodeType; } set { _multiplayerNodeType = value; } }
}
