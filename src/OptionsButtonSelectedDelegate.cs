/*
 * Handler signature for an options button press, with sender and EventArgs.
 */
using System;

public delegate void OptionsButtonSelectedDelegate(object sender, EventArgs eventArgs);
