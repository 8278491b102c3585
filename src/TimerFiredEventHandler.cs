/*
 * Handler signature for a fired timer, with sender and plain EventArgs.
 */
using System;

public delegate void TimerFiredEventHandler(object sender, EventArgs args);
