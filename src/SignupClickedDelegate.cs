/*
 * Handler signature for a signup click, with sender and EventArgs.
 */
using System;

public delegate void SignupClickedDelegate(object sender, EventArgs eventArgs);
