/*
 * Handler signature for the restart-race button, with sender and EventArgs.
 */
using System;

public delegate void RestartRaceButtonSelectedDelegate(object sender, EventArgs eventArgs);
