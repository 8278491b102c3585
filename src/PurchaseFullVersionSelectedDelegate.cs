/*
 * Handler signature for choosing the full-version purchase, with sender and EventArgs.
 */
using System;

public delegate void PurchaseFullVersionSelectedDelegate(object sender, EventArgs eventArgs);
