/*
 * Handler signature for a pause button click, with sender and EventArgs.
 */
using System;

public delegate void PauseButtonClickedDelegate(object sender, EventArgs eventArgs);
