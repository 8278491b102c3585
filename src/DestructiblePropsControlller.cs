// PLACEHOLDER
public class DestructiblePropsControlller : UnityEngine.MonoBehaviour { public void ResetPosition(){} }
