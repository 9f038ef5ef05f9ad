// Stand-in for the NGUI widgets that the game's scripts use: state only, no drawing. Written from
// the scripts' calls (and the few statics the host, play/, needs to press, release and tap).
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

/// <summary>Base of the drawn widgets: draw order and tint. Nothing is drawn.</summary>
public class UIWidget : MonoBehaviour
{
	public int depth;
	public Color color = new Color(1.0f, 1.0f, 1.0f, 1.0f);
}

/// <summary>A sprite out of an atlas, named by spriteName. There is no atlas here.</summary>
public class UISprite : UIWidget
{
	public string spriteName = "";

	/// <summary>
	/// With no atlas there is no pixel size: rounds localPosition to whole units and localScale
	/// x and y to whole numbers of at least 1 (z is kept).
	/// </summary>
	public void MakePixelPerfect()
	{
		Transform t = transform;

		Vector3 pos = t.localPosition;
		pos.x = Mathf.Round(pos.x);
		pos.y = Mathf.Round(pos.y);
		pos.z = Mathf.Round(pos.z);
		t.localPosition = pos;

		Vector3 scale = t.localScale;
		scale.x = Mathf.Max(1.0f, Mathf.Round(scale.x));
		scale.y = Mathf.Max(1.0f, Mathf.Round(scale.y));
		t.localScale = scale;
	}
}

/// <summary>A sprite drawn only in part: fillAmount (0..1) along fillDirection.</summary>
public class UIFilledSprite : UISprite
{
	public enum FillDirection
	{
		Horizontal,
		Vertical,
		Radial90,
		Radial180,
		Radial360,
	}

	public FillDirection fillDirection = FillDirection.Radial360;

	float mFillAmount = 1.0f;

	/// <summary>Kept within 0..1.</summary>
	public float fillAmount
	{
		get { return mFillAmount; }
		set { mFillAmount = Mathf.Clamp01(value); }
	}
}

/// <summary>A text widget. text is never null.</summary>
public class UILabel : UIWidget
{
	string mText = "";

	public string text
	{
		get { return mText; }
		set { mText = value ?? ""; }
	}
}

/// <summary>Pins a widget to a screen edge in NGUI; here it is only enabled or not (no layout).</summary>
public class UIAnchor : MonoBehaviour
{
}

/// <summary>
/// Base for behaviours that keep going while Time.timeScale is 0: UpdateRealTimeDelta() measures
/// the real (unscaled) seconds since its previous call, from Time.realtimeSinceStartup, and
/// realTimeDelta holds it. The first call after the component is enabled gives 0.
/// </summary>
public class IgnoreTimeScale : MonoBehaviour
{
	float mRealTimeDelta;
	float mLastRealTime;
	bool mTimeStarted;

	protected float realTimeDelta
	{
		get { return mRealTimeDelta; }
	}

	protected virtual void OnEnable()
	{
		mTimeStarted = false;
		mRealTimeDelta = 0.0f;
	}

	protected float UpdateRealTimeDelta()
	{
		float now = Time.realtimeSinceStartup;

		if (!mTimeStarted)
		{
			mTimeStarted = true;
			mRealTimeDelta = 0.0f;
		}
		else
		{
			// Never negative, should the clock have been reset in between.
			mRealTimeDelta = Mathf.Max(0.0f, now - mLastRealTime);
		}

		mLastRealTime = now;
		return mRealTimeDelta;
	}
}

/// <summary>
/// A typed text field. While selected, each frame's typed characters (Input.inputString) go to
/// text, shown on label; '\b' removes the last one; Enter ('\n' or '\r') sends OnSubmit(text) to
/// this object. Becoming selected starts an empty text.
/// </summary>
public class UIInput : MonoBehaviour
{
	public UILabel label;

	string mText = "";
	bool mSelected;

	public bool selected
	{
		get { return mSelected; }
		set
		{
			if (value && !mSelected)
			{
				mText = "";
				ShowText();
			}
			mSelected = value;
		}
	}

	public string text
	{
		get { return mText; }
		set
		{
			mText = value ?? "";
			ShowText();
		}
	}

	void Update()
	{
		if (!mSelected)
		{
			return;
		}

		string typed = Input.inputString;
		if (string.IsNullOrEmpty(typed))
		{
			return;
		}

		foreach (char c in typed)
		{
			if (c == '\b')
			{
				if (mText.Length > 0)
				{
					mText = mText.Substring(0, mText.Length - 1);
					ShowText();
				}
			}
			else if (c == '\n' || c == '\r')
			{
				// One submit per frame; the rest of this frame's typing is dropped.
				NGUIMessage.Send(gameObject, "OnSubmit", mText);
				return;
			}
			else if (!char.IsControl(c))
			{
				mText += c;
				ShowText();
			}
		}
	}

	void ShowText()
	{
		if (label != null)
		{
			label.text = mText;
		}
	}
}

/// <summary>
/// NGUI's event source. No rays are cast here: the host presses, releases, clicks and taps
/// objects through the static Press/Release/Click/Tap. A press sends OnPress(true) to the object,
/// a release OnPress(false) then OnClick. lastHit, currentTouchID and the held touches are
/// statics; ResetAll() clears them.
/// </summary>
public class UICamera : MonoBehaviour
{
	/// <summary>A held press: where it is on screen and which object it pressed.</summary>
	public class MouseOrTouch
	{
		public Vector2 pos;
		public Vector2 delta;
		public GameObject pressed;
	}

	public bool useMouse = true;
	public bool useTouch = true;

	/// <summary>Where the last press hit (the object's position, or the tapped world point).</summary>
	public static RaycastHit lastHit = new RaycastHit();

	/// <summary>The id of the touch of the latest press or release event.</summary>
	public static int currentTouchID = -1;

	static readonly Dictionary<int, MouseOrTouch> sTouches = new Dictionary<int, MouseOrTouch>();
	static int sNextTouchID;

	/// <summary>The camera of the first enabled UICamera on an active object, or null.</summary>
	public static Camera mainCamera
	{
		get
		{
			foreach (UICamera uiCamera in ActiveCameras())
			{
				if (!uiCamera.enabled)
				{
					continue;
				}
				Camera cam = uiCamera.GetComponent<Camera>();
				if (cam != null)
				{
					return cam;
				}
			}
			return null;
		}
	}

	/// <summary>The held touch with that id, or null when there is none.</summary>
	public MouseOrTouch GetTouchByID(int id)
	{
		MouseOrTouch touch;
		return sTouches.TryGetValue(id, out touch) ? touch : null;
	}

	// ---- For the host (play/) ----

	/// <summary>
	/// A press held on go at screenPos: records a touch with a new id, sets currentTouchID and
	/// lastHit (go's position and collider), and sends OnPress(true) to go. Ignored (returns
	/// false) when go is missing or inactive, its collider is disabled, or every UICamera on an
	/// active object has both useMouse and useTouch off.
	/// </summary>
	public static bool Press(GameObject go, Vector2 screenPos)
	{
		if (go == null)
		{
			return false;
		}
		RaycastHit hit = new RaycastHit();
		hit.point = go.transform.position;
		hit.collider = go.GetComponent<Collider>();
		return BeginPress(go, screenPos, hit);
	}

	/// <summary>
	/// Ends the touches held on go and sends OnPress(false) then OnClick to it (OnClick only if go
	/// is still active). With no touch held on go it still sends both, if a press on go would be
	/// accepted now.
	/// </summary>
	public static void Release(GameObject go)
	{
		if (ReferenceEquals(go, null))
		{
			return;
		}

		List<int> ids = new List<int>();
		foreach (KeyValuePair<int, MouseOrTouch> pair in sTouches)
		{
			if (ReferenceEquals(pair.Value.pressed, go))
			{
				ids.Add(pair.Key);
			}
		}

		if (ids.Count == 0)
		{
			if (!CanPress(go))
			{
				return;
			}
		}
		else
		{
			foreach (int id in ids)
			{
				sTouches.Remove(id);
			}
			currentTouchID = ids[ids.Count - 1];
		}

		if (go == null)
		{
			return;
		}
		NGUIMessage.Send(go, "OnPress", false);
		if (go != null && go.activeInHierarchy)
		{
			NGUIMessage.Send(go, "OnClick");
		}
	}

	/// <summary>Press then Release on go, at go's screen point through mainCamera (else 0,0).</summary>
	public static bool Click(GameObject go)
	{
		if (go == null)
		{
			return false;
		}
		Vector2 screenPos = ScreenPointOf(mainCamera, go.transform.position);
		if (!Press(go, screenPos))
		{
			return false;
		}
		Release(go);
		return true;
	}

	/// <summary>
	/// A touch on go at worldPoint: lastHit.point becomes worldPoint (and lastHit.collider go's
	/// collider, if any), then press and release on go. The touch's screen point comes from
	/// Camera.main (else 0,0).
	/// </summary>
	public static bool Tap(GameObject go, Vector3 worldPoint)
	{
		if (go == null)
		{
			return false;
		}
		RaycastHit hit = new RaycastHit();
		hit.point = worldPoint;
		hit.collider = go.GetComponent<Collider>();
		if (!BeginPress(go, ScreenPointOf(Camera.main, worldPoint), hit))
		{
			return false;
		}
		Release(go);
		return true;
	}

	/// <summary>Forgets every held touch, lastHit and currentTouchID (for the engine's per-test reset).</summary>
	public static void ResetAll()
	{
		sTouches.Clear();
		sNextTouchID = 0;
		currentTouchID = -1;
		lastHit = new RaycastHit();
	}

	// ---- Inner workings ----

	static bool BeginPress(GameObject go, Vector2 screenPos, RaycastHit hit)
	{
		if (!CanPress(go))
		{
			return false;
		}

		lastHit = hit;

		int id = sNextTouchID++;
		MouseOrTouch touch = new MouseOrTouch();
		touch.pos = screenPos;
		touch.pressed = go;
		sTouches[id] = touch;
		currentTouchID = id;

		NGUIMessage.Send(go, "OnPress", true);
		return true;
	}

	/// <summary>As a ray would: go active, its collider (if it has one) enabled, and input on.</summary>
	static bool CanPress(GameObject go)
	{
		if (go == null || !go.activeInHierarchy)
		{
			return false;
		}
		Collider col = go.GetComponent<Collider>();
		if (col != null && !col.enabled)
		{
			return false;
		}
		return InputAllowed();
	}

	/// <summary>False when a UICamera is on an active object and every such one has mouse and touch off.</summary>
	static bool InputAllowed()
	{
		bool anyCamera = false;
		foreach (UICamera uiCamera in ActiveCameras())
		{
			anyCamera = true;
			if (uiCamera.useMouse || uiCamera.useTouch)
			{
				return true;
			}
		}
		return !anyCamera;
	}

	static List<UICamera> ActiveCameras()
	{
		List<UICamera> list = new List<UICamera>();
		UnityEngine.Object[] found = FindObjectsOfType(typeof(UICamera));
		if (found == null)
		{
			return list;
		}
		foreach (UnityEngine.Object o in found)
		{
			UICamera uiCamera = o as UICamera;
			if (uiCamera != null && uiCamera.gameObject != null && uiCamera.gameObject.activeInHierarchy)
			{
				list.Add(uiCamera);
			}
		}
		return list;
	}

	static Vector2 ScreenPointOf(Camera cam, Vector3 worldPoint)
	{
		if (cam == null)
		{
			return new Vector2(0.0f, 0.0f);
		}
		Vector3 screen = cam.WorldToScreenPoint(worldPoint);
		return new Vector2(screen.x, screen.y);
	}
}

/// <summary>
/// Flip-book animation of the UISprite on this object: Index steps at framesPerSecond (game time)
/// over frameCount frames, setting Sprite.spriteName to namePrefix + Index. At the end it takes
/// the next prefix from qNames if there is one, else loops, else stops on the last frame.
/// </summary>
public class UISpriteAnimation : MonoBehaviour
{
	public float framesPerSecond = 30.0f;
	public bool loop = true;
	public int frameCount = 6;
	public List<string> qNames = new List<string>();

	string mPrefix = "";
	int mIndex;
	float mDelta;
	bool mPlaying = true;
	UISprite mSprite;

	/// <summary>Changing it restarts the animation at frame 0.</summary>
	public string namePrefix
	{
		get { return mPrefix; }
		set
		{
			string prefix = value ?? "";
			if (prefix != mPrefix)
			{
				mPrefix = prefix;
				Reset();
			}
		}
	}

	/// <summary>The frame shown now.</summary>
	public int Index
	{
		get { return mIndex; }
	}

	/// <summary>The UISprite on this object.</summary>
	public UISprite Sprite
	{
		get
		{
			if (mSprite == null)
			{
				mSprite = GetComponent<UISprite>();
			}
			return mSprite;
		}
	}

	/// <summary>Back to frame 0, playing.</summary>
	public void Reset()
	{
		mIndex = 0;
		mDelta = 0.0f;
		mPlaying = true;
		ShowFrame();
	}

	void Awake()
	{
		// Each animation keeps its own queue, even if its fields were copied from another.
		qNames = qNames != null ? new List<string>(qNames) : new List<string>();
		mSprite = GetComponent<UISprite>();
	}

	void Start()
	{
		ShowFrame();
	}

	void Update()
	{
		if (!mPlaying || framesPerSecond <= 0.0f || frameCount <= 0)
		{
			return;
		}

		mDelta += Time.deltaTime;
		float frameTime = 1.0f / framesPerSecond;

		int steps = 0;
		while (mPlaying && mDelta >= frameTime && steps < 1000)
		{
			mDelta -= frameTime;
			Step();
			steps++;
		}
	}

	void Step()
	{
		if (mIndex + 1 < frameCount)
		{
			mIndex++;
			ShowFrame();
			return;
		}

		if (qNames == null)
		{
			qNames = new List<string>();
		}

		if (qNames.Count > 0)
		{
			string next = qNames[0];
			qNames.RemoveAt(0);
			mPrefix = next ?? "";
			mIndex = 0;
			ShowFrame();
		}
		else if (loop)
		{
			mIndex = 0;
			ShowFrame();
		}
		else
		{
			mIndex = frameCount - 1;
			mPlaying = false;
			mDelta = 0.0f;
		}
	}

	void ShowFrame()
	{
		if (string.IsNullOrEmpty(mPrefix))
		{
			return;
		}
		UISprite sprite = Sprite;
		if (sprite != null)
		{
			sprite.spriteName = mPrefix + mIndex;
		}
	}
}

/// <summary>
/// On OnClick sends functionName to target (this object if target is null), with this object as
/// the value. How a scene's buttons reach MutePressed, CreditsPressed, ReturnPressed, PausePressed.
/// </summary>
public class UIButtonMessage : MonoBehaviour
{
	public GameObject target;
	public string functionName;

	void OnClick()
	{
		if (!enabled || string.IsNullOrEmpty(functionName))
		{
			return;
		}
		GameObject receiver = target != null ? target : gameObject;
		NGUIMessage.Send(receiver, functionName, gameObject);
	}
}

/// <summary>
/// Sends NGUI's messages with GameObject.SendMessage only where a component of the object has a
/// method of that name (no receiver is not an error, as in NGUI), and passes the value only when
/// such a method takes one.
/// </summary>
internal static class NGUIMessage
{
	const BindingFlags Flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

	public static void Send(GameObject go, string name)
	{
		if (go == null)
		{
			return;
		}
		bool takesNone;
		bool takesOne;
		FindReceivers(go, name, out takesNone, out takesOne);
		if (takesNone)
		{
			go.SendMessage(name);
		}
	}

	public static void Send(GameObject go, string name, object value)
	{
		if (go == null)
		{
			return;
		}
		bool takesNone;
		bool takesOne;
		FindReceivers(go, name, out takesNone, out takesOne);
		if (takesOne)
		{
			go.SendMessage(name, value);
		}
		else if (takesNone)
		{
			go.SendMessage(name);
		}
	}

	static void FindReceivers(GameObject go, string name, out bool takesNone, out bool takesOne)
	{
		takesNone = false;
		takesOne = false;
		MonoBehaviour[] behaviours = go.GetComponents<MonoBehaviour>();
		if (behaviours == null)
		{
			return;
		}
		foreach (MonoBehaviour behaviour in behaviours)
		{
			if (behaviour == null)
			{
				continue;
			}
			for (System.Type t = behaviour.GetType(); t != null && t != typeof(MonoBehaviour); t = t.BaseType)
			{
				foreach (MethodInfo method in t.GetMethods(Flags))
				{
					if (method.Name != name)
					{
						continue;
					}
					int count = method.GetParameters().Length;
					if (count == 0)
					{
						takesNone = true;
					}
					else if (count == 1)
					{
						takesOne = true;
					}
				}
			}
		}
	}
}
