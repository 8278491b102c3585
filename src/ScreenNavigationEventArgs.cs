/// <summary>
/// Event payloads: the player record sent with registration and profile events, and the source and
/// target screens sent with screen-dismissal events.
/// </summary>
public class PlayerRegistrationEventArgs {

	private PlayerData _player;

	public PlayerData Player { 
		
		get { return _player; }
		set { _player = value; }
	}
}

public class ScreenNavigationEventArgs {

	private ScreenItem _fromScreen;
	private ScreenItem _toScreen;

	public ScreenItem FromScreen { 
		
		get { return _fromScreen; }
		set { _fromScreen = value; }
	}

	public ScreenItem ToScreen { 
		
		get { return _toScreen; }
		set { _toScreen = value; }
	}
}
