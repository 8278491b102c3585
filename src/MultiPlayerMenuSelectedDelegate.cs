/*
 * Handler signature for choosing the multiplayer menu, with sender and EventArgs.
 */
using System;

public delegate void MultiPlayerMenuSelectedDelegate(object sender, EventArgs eventArgs);
