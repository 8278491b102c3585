/*
 * Handler signature for a race-again choice, with sender and EventArgs.
 */
using System;

public delegate void RaceAgainSelectedDelegate(object sender, EventArgs eventArgs);
