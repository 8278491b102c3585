/*
 * Handler signature for a vehicle respawn request, with sender and EventArgs.
 */
using System;

public delegate void RespawnVehicleDelegate(object sender, EventArgs eventArgs);
