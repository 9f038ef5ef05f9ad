// Stand-in for the NGUI widgets that the game's scripts use: state only, no drawing. Written from
// the scripts' calls (and the few statics the host, play/, needs to press, release and tap).
using System.Collections.Generic;
using UnityEngine;

/// <summary>Base of the drawn widgets: draw order and tint. Nothing is drawn.</summary>
public class UIWidget : MonoBehaviour
{
	public int depth;
	public Color color = Color.white;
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
		Vector3 pos = transform.localPosition;
		transform.localPosition = new Vector3( Mathf.Round( pos.x ), Mathf.Round( pos.y ), Mathf.Round( pos.z ) );
		Vector3 scale = transform.localScale;
		transform.localScale = new Vector3( Mathf.Max( 1, Mathf.Round( scale.x ) ), Mathf.Max( 1, Mathf.Round( scale.y ) ), scale.z );
	}
}

/// <summary>A sprite drawn only in part: fillAmount (0..1) along fillDirection.</summary>
public class UIFilledSprite : UISprite
{
	public enum FillDirection { Horizontal, Radial180, Radial360 }

	public FillDirection fillDirection = FillDirection.Radial360;

	float mFillAmount = 1;

	public float fillAmount
	{
		get { return mFillAmount; }
		set { mFillAmount = Mathf.Clamp01( value ); }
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
/// the real seconds since its previous call; the first call after the component is enabled gives 0.
/// </summary>
public class IgnoreTimeScale : MonoBehaviour
{
	float mRealTimeDelta;
	float mLastRealTime;
	bool mTimeStarted;

	protected float realTimeDelta { get { return mRealTimeDelta; } }

	protected virtual void OnEnable()
	{
		mTimeStarted = false;
		mRealTimeDelta = 0;
	}

	protected float UpdateRealTimeDelta()
	{
		float now = Time.realtimeSinceStartup;
		mRealTimeDelta = mTimeStarted ? now - mLastRealTime : 0;
		mTimeStarted = true;
		mLastRealTime = now;
		return mRealTimeDelta;
	}
}

/// <summary>
/// A typed text field. While selected, each frame's typed characters (Input.inputString) go to
/// its text, shown on label; '\b' removes the last one; Enter sends OnSubmit(text) to this object.
/// Becoming selected starts an empty text.
/// </summary>
public class UIInput : MonoBehaviour
{
	public UILabel label;

	string mText = "";
	bool mSelected;

	public bool selected
	{
		set
		{
			if ( value && !mSelected )
			{
				mText = "";
				label.text = mText;
			}
			mSelected = value;
		}
	}

	void Update()
	{
		if ( !mSelected )
		{
			return;
		}
		foreach ( char c in Input.inputString )
		{
			if ( c == '\n' || c == '\r' )
			{
				// One submit per frame; the rest of this frame's typing is dropped.
				gameObject.SendMessage( "OnSubmit", mText );
				return;
			}
			if ( c == '\b' )
			{
				mText = mText.Length > 0 ? mText.Substring( 0, mText.Length - 1 ) : mText;
			}
			else if ( !char.IsControl( c ) )
			{
				mText += c;
			}
			label.text = mText;
		}
	}
}

/// <summary>
/// NGUI's event source. No rays are cast here: the host presses, releases, clicks and taps
/// objects through the static Press/Release/Click/Tap. A press sends OnPress(true) to the object,
/// a release OnPress(false) then OnClick. ResetAll() clears the statics.
/// </summary>
public class UICamera : MonoBehaviour
{
	/// <summary>A held press: where it is on screen and which object it pressed.</summary>
	public class MouseOrTouch
	{
		public Vector2 pos;
		public GameObject pressed;
	}

	public bool useMouse = true;
	public bool useTouch = true;

	/// <summary>Where the last press hit (the object's position, or the tapped world point).</summary>
	public static RaycastHit lastHit;

	/// <summary>The id of the touch of the latest press or release.</summary>
	public static int currentTouchID = -1;

	static Dictionary<int, MouseOrTouch> touches = new Dictionary<int, MouseOrTouch>();
	static int nextTouchID;

	/// <summary>The camera of the first enabled UICamera on an active object, or null.</summary>
	public static Camera mainCamera
	{
		get
		{
			foreach ( UICamera uiCamera in (UICamera[])FindObjectsOfType( typeof( UICamera ) ) )
			{
				if ( uiCamera.enabled && uiCamera.camera != null )
				{
					return uiCamera.camera;
				}
			}
			return null;
		}
	}

	/// <summary>The held touch with that id, or null.</summary>
	public MouseOrTouch GetTouchByID( int id )
	{
		MouseOrTouch touch;
		return touches.TryGetValue( id, out touch ) ? touch : null;
	}

	// ---- For the host (play/) ----

	/// <summary>A press held on go at screenPos; false when it can't be pressed (see CanPress).</summary>
	public static bool Press( GameObject go, Vector2 screenPos )
	{
		RaycastHit hit = new RaycastHit();
		if ( go != null )
		{
			hit.point = go.transform.position;
			hit.collider = go.collider;
		}
		return Press( go, screenPos, hit );
	}

	/// <summary>
	/// Ends the touches held on go and sends OnPress(false), then OnClick. With no touch held on go
	/// it still does, if a press on go would be accepted now.
	/// </summary>
	public static void Release( GameObject go )
	{
		if ( ReferenceEquals( go, null ) )
		{
			return;
		}
		List<int> ids = new List<int>();
		foreach ( KeyValuePair<int, MouseOrTouch> pair in touches )
		{
			if ( ReferenceEquals( pair.Value.pressed, go ) )
			{
				ids.Add( pair.Key );
			}
		}
		if ( ids.Count == 0 && !CanPress( go ) )
		{
			return;
		}
		foreach ( int id in ids )
		{
			touches.Remove( id );
			currentTouchID = id;
		}
		go.SendMessage( "OnPress", false );
		go.SendMessage( "OnClick" );
	}

	/// <summary>Press then Release on go, at go's screen point through mainCamera.</summary>
	public static bool Click( GameObject go )
	{
		if ( go == null || !Press( go, ScreenPointOf( mainCamera, go.transform.position ) ) )
		{
			return false;
		}
		Release( go );
		return true;
	}

	/// <summary>A touch on go at worldPoint: lastHit.point becomes worldPoint, then press and release.</summary>
	public static bool Tap( GameObject go, Vector3 worldPoint )
	{
		RaycastHit hit = new RaycastHit();
		hit.point = worldPoint;
		hit.collider = go != null ? go.collider : null;
		if ( !Press( go, ScreenPointOf( Camera.main, worldPoint ), hit ) )
		{
			return false;
		}
		Release( go );
		return true;
	}

	/// <summary>Forgets every held touch, lastHit and currentTouchID (the engine's reset).</summary>
	public static void ResetAll()
	{
		touches.Clear();
		nextTouchID = 0;
		currentTouchID = -1;
		lastHit = new RaycastHit();
	}

	static bool Press( GameObject go, Vector2 screenPos, RaycastHit hit )
	{
		if ( !CanPress( go ) )
		{
			return false;
		}
		lastHit = hit;
		MouseOrTouch touch = new MouseOrTouch();
		touch.pos = screenPos;
		touch.pressed = go;
		currentTouchID = nextTouchID++;
		touches[currentTouchID] = touch;
		go.SendMessage( "OnPress", true );
		return true;
	}

	/// <summary>
	/// As a ray would: go active and its collider (if any) enabled; and input on, unless every
	/// UICamera on an active object has both mouse and touch off.
	/// </summary>
	static bool CanPress( GameObject go )
	{
		if ( go == null || !go.activeInHierarchy || ( go.collider != null && !go.collider.enabled ) )
		{
			return false;
		}
		UICamera[] cameras = (UICamera[])FindObjectsOfType( typeof( UICamera ) );
		foreach ( UICamera uiCamera in cameras )
		{
			if ( uiCamera.useMouse || uiCamera.useTouch )
			{
				return true;
			}
		}
		return cameras.Length == 0;
	}

	static Vector2 ScreenPointOf( Camera cam, Vector3 worldPoint )
	{
		return cam != null ? (Vector2)cam.WorldToScreenPoint( worldPoint ) : Vector2.zero;
	}
}

/// <summary>
/// Flip-book animation of the UISprite on this object: Index steps at framesPerSecond (game time)
/// over frameCount frames, setting Sprite.spriteName to namePrefix + Index. At the end it takes
/// the next prefix from qNames if there is one, else loops, else stops on the last frame.
/// </summary>
public class UISpriteAnimation : MonoBehaviour
{
	public float framesPerSecond = 30;
	public bool loop = true;
	public int frameCount = 6;
	public List<string> qNames = new List<string>();

	string mPrefix = "";
	int mIndex;
	float mDelta;
	bool mPlaying = true;

	/// <summary>Changing it restarts the animation at frame 0.</summary>
	public string namePrefix
	{
		get { return mPrefix; }
		set
		{
			if ( value != mPrefix )
			{
				mPrefix = value;
				Reset();
			}
		}
	}

	public int Index { get { return mIndex; } }

	public UISprite Sprite { get { return GetComponent<UISprite>(); } }

	/// <summary>Back to frame 0, playing.</summary>
	public void Reset()
	{
		mIndex = 0;
		mDelta = 0;
		mPlaying = true;
		ShowFrame();
	}

	void Update()
	{
		if ( !mPlaying || framesPerSecond <= 0 )
		{
			return;
		}
		mDelta += Time.deltaTime;
		while ( mPlaying && mDelta >= 1 / framesPerSecond )
		{
			mDelta -= 1 / framesPerSecond;
			Step();
		}
	}

	void Step()
	{
		if ( mIndex + 1 < frameCount )
		{
			mIndex++;
		}
		else if ( qNames.Count > 0 )
		{
			mPrefix = qNames[0];
			qNames.RemoveAt( 0 );
			mIndex = 0;
		}
		else if ( loop )
		{
			mIndex = 0;
		}
		else
		{
			mPlaying = false;
			return;
		}
		ShowFrame();
	}

	/// <summary>Leaves a sprite name set by the scene alone while there is no prefix.</summary>
	void ShowFrame()
	{
		if ( !string.IsNullOrEmpty( mPrefix ) && Sprite != null )
		{
			Sprite.spriteName = mPrefix + mIndex;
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
		if ( enabled )
		{
			( target != null ? target : gameObject ).SendMessage( functionName, gameObject );
		}
	}
}
