/*
 * Pans and zooms the navigation map layer. While enabled it becomes the zoom listener and clears
 * the move and fall-through listeners, then restores the saved ones on disable. A static reference
 * lets markers forward drags to it. Zoom and scroll move a clamped target scale that Update eases
 * toward, and each scale step re-clamps the last pan target. Drags are ignored for dragMuteTime
 * seconds after a zoom, or until the scale settles.
 */
using UnityEngine;

public class NavigateMap_DragLayer : MonoBehaviour
{
	public float zoomSensitive = 1f;

	public float scroolSensitive = 1f;

	public float minScale = 0.3f;

	public float maxScale = 2f;

	public float defaultScale = 0.6f;

	public float zoomStrength = 2f;

	public float dragMuteTime = 0.5f;

	public float mInitHeight;

	public float mInitWidth;

	private SpringPosition mSpringer;

	private GameObject preZoomListener;

	private GameObject preFallThrough;

	private GameObject preMoveListener;

	private float mfScale = 1f;

	private float tarScale = 1f;

	private bool mScaleChanging;

	/// <summary>
	/// The last clamped pan target, reused by FixPosition while the scale changes.
	/// </summary>
	private Vector2 mLastTarPos = default(Vector2);

	/// <summary>
	/// Seconds left during which drags are ignored; it is set on each zoom or scroll and counted
	/// down in Update.
	/// </summary>
	private float mDragMuteTime;


	private void Start()
	{
		this.mSpringer = base.GetComponent<SpringPosition>();
		this.InitScaler();
		// InitScaler runs first, so the tracked scale matches the transform's starting scale.
		base.transform.localScale = new Vector3(this.defaultScale, this.defaultScale, 1f);
	}


	private void OnEnable()
	{
		NavigateMap_DragLayer.mSelf = this;
		this.preMoveListener = GameInputEx.moveListener;
		this.preZoomListener = GameInputEx.zoomListener;
		// The previous listeners are saved here so that OnDisable can restore them.
		this.preFallThrough = GameInput.fallThrough;
		GameInputEx.zoomListener = base.gameObject;
		GameInput.fallThrough = null;
		GameInputEx.moveListener = null;
	}


	private void OnDisable()
	{
		NavigateMap_DragLayer.mSelf = null;
		GameInputEx.zoomListener = this.preZoomListener;
		GameInputEx.moveListener = this.preMoveListener;
		GameInput.fallThrough = this.preFallThrough;
	}


	private void Update()
	{
		if (0f < this.mDragMuteTime)
		{
			this.mDragMuteTime -= Time.deltaTime;
			if (this.mDragMuteTime < 0f)
			{
				this.mDragMuteTime = 0f;
			}
		}
		if (this.mScaleChanging)
		{
			this.UpdateScale();
		}
	}


	private void OnDrag(Vector2 delta)
	{
		if (this.mDragMuteTime <= 0f)
		{
			this.Move(delta);
		}
	}


	private void OnZoom(float wheel)
	{
		this.mDragMuteTime = this.dragMuteTime;
		this.CalculateScale(wheel * this.zoomSensitive);
	}


	private void OnScrollWheel(float wheel)
	{
		this.mDragMuteTime = this.dragMuteTime;
		this.CalculateScale(wheel * this.scroolSensitive);
	}


	private void InitScaler()
	{
		this.mfScale = this.defaultScale;
		this.tarScale = this.defaultScale;
	}


	private void CalculateScale(float dScale)
	{
		this.mScaleChanging = true;
		this.tarScale += dScale;
		// For example, with the defaults a scale of 0.6 plus a step of 2 gives 2.6, which clamps
		// to maxScale 2.
		this.tarScale = Mathf.Clamp(this.tarScale, this.minScale, this.maxScale);
	}


	private void UpdateScale()
	{
		// Eases the current scale toward the target with NGUI's spring lerp, once per frame while
		// a change is pending.
		this.mfScale = NGUIMath.SpringLerp(this.mfScale, this.tarScale, this.zoomStrength, Time.deltaTime);
		base.transform.localScale = new Vector3(this.mfScale, this.mfScale, 1f);
		this.FixPosition();
		// Within 0.01 of the target, the change stops and drags are allowed again at once.
		if (Mathf.Abs(this.mfScale - this.tarScale) < 0.01f)
		{
			this.mScaleChanging = false;
			this.mDragMuteTime = 0f;
		}
	}


	private void Move(Vector2 delta)
	{
		Vector3 localPosition = base.gameObject.transform.localPosition;
		Vector3 vector = new Vector3(localPosition.x + delta.x, localPosition.y + delta.y, localPosition.z);
		this.LockInScreen(ref vector);
		this.mLastTarPos = vector;
		// The SpringPosition eases the layer toward the clamped target rather than moving it in
		// one step.
		this.mSpringer.target = vector;
		this.mSpringer.enabled = true;
	}


	private void FixPosition()
	{
		Vector3 vector = this.mLastTarPos;
		this.LockInScreen(ref vector);
		this.mLastTarPos = vector;
		this.mSpringer.target = vector;
		this.mSpringer.enabled = true;
	}


	private void LockInScreen(ref Vector3 tarPos)
	{
		// The largest offset is half of how far the scaled map exceeds the screen. Height 2000 at
		// scale 0.6 on a 720 high screen gives (1200 - 720) / 2 = 240, so y stays in [-240, 240].
		// A map no larger than the screen gets 0 and stays centred, and width works the same way.
		int maxY = (int)(this.mInitHeight * this.mfScale - Game.UIScreen.y) / 2;
		if (maxY < 0)
		{
			maxY = 0;
		}
		int minY = -maxY;
		int maxX = (int)(this.mInitWidth * this.mfScale - Game.UIScreen.x) / 2;
		if (maxX < 0)
		{
			maxX = 0;
		}
		int minX = -maxX;
		tarPos.y = Mathf.Clamp(tarPos.y, (float)minY, (float)maxY);
		tarPos.x = Mathf.Clamp(tarPos.x, (float)minX, (float)maxX);
	}


	public static void DragEvent(Vector2 delta)
	{
		if (NavigateMap_DragLayer.mSelf != null)
		{
			NavigateMap_DragLayer.mSelf.OnDrag(delta);
		}
	}


	public static void DragToMainShip(Vector2 delta)
	{
		if (NavigateMap_DragLayer.mSelf != null)
		{
			float x = NavigateMap_DragLayer.mSelf.transform.localScale.x;
			// Negates the delta and multiplies it by the current x scale before passing it on as a
			// drag.
			NavigateMap_DragLayer.mSelf.OnDrag(-delta * x);
		}
	}


	/// <summary>
	/// Set while the layer is enabled; the static methods do nothing when it is null.
	/// </summary>
	private static NavigateMap_DragLayer mSelf = null;
}
