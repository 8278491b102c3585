/// <summary>
/// Handler signature for a menu item choice, carrying MenuItemSelectedEventArgs.
/// </summary>
public delegate void MenuItemSelectedDelegate(object sender, MenuItemSelectedEventArgs menuEventArgs);
