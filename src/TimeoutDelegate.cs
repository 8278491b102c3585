/*
 * Handler signature for a timeout, with sender and plain EventArgs.
 */
using System;

public delegate void TimeoutDelegate(object sender, EventArgs eventArgs);
