// PLACEHOLDER
public class TransitionSceneController : UnityEngine.MonoBehaviour { public event SceneDismissedDelegate SceneDismissed; }
