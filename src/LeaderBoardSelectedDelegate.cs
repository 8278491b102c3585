/*
 * Handler signature for leaderboard selection, with only a sender and plain EventArgs.
 */
using System;

public delegate void LeaderBoardSelectedDelegate(object sender, EventArgs eventArgs);
