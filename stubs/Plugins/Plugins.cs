using System.Collections;
// EZ GUI
public interface IUIObject {} public interface IEZDragDrop {} public interface IUIListObject { UnityEngine.GameObject gameObject {get;} UnityEngine.Transform transform{get;} }
public enum POINTER_EVT { TAP } 
public struct POINTER_INFO { public POINTER_EVT evt; }
public enum ControlCopyFlags { All, Settings }
public enum CONTROL_STATE { ACTIVE }
public class UIManager { public static UIManager instance; public enum RAY_ACTIVE_STATE { None, Momentary, Repeat } public RAY_ACTIVE_STATE RayActive; }
public class EZScreenPlacement : UnityEngine.MonoBehaviour { public class RelativeRect { public UnityEngine.Rect relativeRectangle; } public RelativeRect rectRelativeTo = new RelativeRect(); public void PositionOnScreen(){} }
public class SpriteRoot : UnityEngine.MonoBehaviour { public float width, height; public void SetSize(float w,float h){} public void Hide(bool b){} public bool IsHidden(){return false;} }
public class PackedSprite : SpriteRoot { public void PlayAnim(int i){} public void PlayAnim(string s){} public void StopAnim(){} }
public class SpriteText : UnityEngine.MonoBehaviour { public string Text; public void SetCharacterSize(float f){} public UnityEngine.Color Color; public void SetColor(UnityEngine.Color c){} public void Hide(bool b){} }
public class UIButton : PackedSprite { public bool controlIsEnabled, m_controlIsEnabled, deleted, repeat; public float delay; public POINTER_EVT whenToInvoke; public CONTROL_STATE controlState; public void SetState(int i){} public virtual void OnInput(ref POINTER_INFO p){} public virtual void Copy(SpriteRoot s){} public virtual void Copy(SpriteRoot s, ControlCopyFlags f){} }
public class UIPanel : UnityEngine.MonoBehaviour { public int index; }
public class UIPanelManager : UnityEngine.MonoBehaviour { public void BringIn(int i){} public void BringInImmediate(int i){} public UIPanel CurrentPanel; public bool MoveBack(){return true;} public bool MoveForward(){return true;} }
public class UIRadioBtn : UnityEngine.MonoBehaviour { public bool Value, controlIsEnabled; }
public class UISlider : UnityEngine.MonoBehaviour { public float Value; }
public class UIScrollList : UnityEngine.MonoBehaviour { public void AddItem(UnityEngine.GameObject g){} public void ClearList(bool b){} public IUIListObject CreateItem(UnityEngine.GameObject g){return null;} public void DisableMover(){} public void ScrollListTo(float f){} public IUIListObject SelectedItem; public UISlider slider; }
public class UIStateToggleBtn : UnityEngine.MonoBehaviour { public void SetState(int i){} public void SetToggleState(int i){} public int StateNum; }
public class UITextField : UnityEngine.MonoBehaviour { public void Clear(){} public string Text, text; public bool controlIsEnabled; }
public class iTweenEvent : UnityEngine.MonoBehaviour { public static iTweenEvent GetEvent(UnityEngine.GameObject g, string n){return null;} public void Play(){} public Hashtable Values; public float delay; }
public static class iTween { public static Hashtable Hash(params object[] a){return null;} public static void FadeTo(UnityEngine.GameObject g, Hashtable h){} public static void MoveBy(UnityEngine.GameObject g, Hashtable h){} public static void MoveTo(UnityEngine.GameObject g, Hashtable h){} public static void ScaleTo(UnityEngine.GameObject g, UnityEngine.Vector3 v, float t){} public static void StopByName(UnityEngine.GameObject g, string n, bool includeChildren){} }
// vehicle physics
public class CarController : UnityEngine.MonoBehaviour { public bool CanTakeInput, IsActive, IsAutoAccelerationOn, steerAssistance; public float CurrentBrake, CurrentSteering, CurrentThrottle; public event RespawnVehicleDelegate RespawnVehicle; public void SetupInitialParameters(){} }
public class MobileCarController : CarController { public float AccelerometerSensitivity; } public class MouseCarController : CarController {} public class AxisCarController : CarController {}
public class CarDynamics : UnityEngine.MonoBehaviour { public enum Controller { Axis, Mouse, Mobile } public Controller controller; public float GripFactor; public bool IsActive, arcadeMode, beckman; public Skidmarks skidmarks; public void SetupInitialParameters(){} }
public class Drivetrain : UnityEngine.MonoBehaviour { public bool IsActive; public float disengageRPM, engageRPM, finalDriveRatio, maxPower, maxPowerRPM, maxRPM, minRPM, shiftDownRPM, velo; public int gear; public void SetupInitialParameters(){} }
public class SoundController : UnityEngine.MonoBehaviour { public float SettingsVolume; }
public class Skidmarks : UnityEngine.MonoBehaviour {}
public class WheelCollider : UnityEngine.Collider { public float steerAngle; }
// AI driver
public class AIDriver : UnityEngine.MonoBehaviour { public bool useObstacleAvoidance; }
public class AIDriverController : AIDriver { public bool CanTakeInput, IsActive; public float WayPointSpeedFactor, steeringSpeed; public int currentWaypoint; public void SetupInitialParameters(){} }
public class AIDriverMotor : UnityEngine.MonoBehaviour { public float CurrentSpeed, aiBrakePedal, aiSpeedPedal; public bool IsActive; public WheelCollider flWheelCollider; public void SetupInitialParameters(){} }
public class AIMotorMapping : UnityEngine.MonoBehaviour { public bool IsActive; public void SetupInitialParameters(){} }
public class AIRespawnController : UnityEngine.MonoBehaviour { public bool IsActive; public VehicleController Vehicle; public float lastTimeToReachNextWP; public void SetupInitialParameters(){} }
public class AIWaypoint : UnityEngine.MonoBehaviour { public float speed; }
