/*
 * Handler signature for a message button press, with sender and EventArgs.
 */
using System;

public delegate void MessageButtonSelectedDelegate(object sender, EventArgs eventArgs);
