/*
 * Handler signature for a dismissed message screen, with sender and EventArgs.
 */
using System;

public delegate void MessageScreenDismissedDelegate(object sender, EventArgs eventArgs);
