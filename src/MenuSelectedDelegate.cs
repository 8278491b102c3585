/*
 * Handler signature for menu selection, with only a sender and EventArgs.
 */
using System;

public delegate void MenuSelectedDelegate(object sender, EventArgs eventArgs);
