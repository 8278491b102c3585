/*
 * Handler signature for a multiplayer race-again choice, with sender and EventArgs.
 */
using System;

public delegate void MultiPlayerRaceAgainSelectedDelegate(object sender, EventArgs eventArgs);
