/// <summary>
/// Handler signature for player registration, carrying PlayerRegistrationEventArgs.
/// </summary>
public delegate void PlayerRegisteredDelegate(object sender, PlayerRegistrationEventArgs eventArgs);
