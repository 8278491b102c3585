/*
 * Handler signature for the quit-to-menu button, with sender and EventArgs.
 */
using System;

public delegate void QuitToMenuButtonSelectedDelegate(object sender, EventArgs eventArgs);
