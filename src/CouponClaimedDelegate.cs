/// <summary>
/// VehicleSelectionController handles this by adding the coupon's FastBucks value and saving.
/// </summary>
public delegate void CouponClaimedDelegate(object sender, CouponClaimedEventArgs eventArgs);
