/*
 * One floor tile whose logical colour and sprite colour advance along fixed four-step cycles when
 * touched. The colour fades over lerpTime while a scale tween runs. SetLerpColor records the start
 * and target colours, IncrementColor starts the timer, and Update fades the sprite and swaps the
 * logical colour halfway through.
 */
using UnityEngine;

public class QUALANOR_FloorTile : MonoBehaviour {
    public UISprite mainSprite;
	public UISprite outlineSprite;

    private QUALANOR_Floor floor;
    
    private QUALANOR_Floor.FloorColor tileColor;
    private QUALANOR_Floor.FloorColor tileColorNext;
    
    public float lerpTime = 0.5f;

	private TweenScaleTo scaleTo;

	private Color currentColor;
	private Color lerpColor;
    private float timer;

    public QUALANOR_Floor.FloorColor TileColor {
        get { return tileColor; }
    }
    
    public QUALANOR_Floor Floor {
        get { return floor; }
        set { floor = value; }
    }

	void Awake () {
		outlineSprite.gameObject.SetActive(false);
	}

	void Start () {
		scaleTo = GetComponentInChildren<TweenScaleTo>();
	}

    // Update is called once per frame
    void Update () {
        // The logical colour switches once less than half the fade remains, so an IncrementColor
        // call in the first half still cycles from the old colour.
        if (timer > 0) {
            timer -= Time.deltaTime;
			
			if (lerpTime>0 && timer/lerpTime < 0.5f) {
				tileColor = tileColorNext;
			}
			
			// On expiry the timer is clamped to 0, so the final Lerp lands exactly on the target
			// colour; the tweens on the object are stopped and the scale is reset.
			if (timer < 0) {
                timer = 0;
				iTween.Stop(gameObject);
				transform.localScale = Vector3.one;
			}
			// The fade's weight is the remaining fraction of lerpTime.
			mainSprite.color = Color.Lerp(lerpColor, currentColor, timer / lerpTime);
        }
    }

    public void SetColor (QUALANOR_Floor.FloorColor color) {
        tileColor = color;
        mainSprite.color = floor.tileColors[(int)color];
    }
    
    /// <summary>
    /// Shows the colour and stores it as pending only; TileColor keeps its old value unless a
    /// running fade later copies the pending value over.
    /// </summary>
    public void SetColor (int color) {
        tileColorNext = (QUALANOR_Floor.FloorColor)color;
        mainSprite.color = floor.tileColors[color];
    }

	public void SetLerpColor (QUALANOR_Floor.FloorColor color) {
		currentColor = floor.tileColors[(int)tileColor];
		tileColorNext = color;
		lerpColor = floor.tileColors[(int)color];
	}

    public void SetColor (Color color) {
        mainSprite.color = color;
    }
    
    /// <summary>
    /// Cycles BLACK to PURPLE to BLUE to GREEN and back to BLACK, and WHITE to YELLOW to ORANGE to
    /// RED and back to WHITE, so the two groups never mix. Needs Start to have cached scaleTo.
    /// </summary>
    public void IncrementColor () {
        switch (tileColor) {
        case QUALANOR_Floor.FloorColor.BLACK:
            SetLerpColor(QUALANOR_Floor.FloorColor.PURPLE);
            break;
        case QUALANOR_Floor.FloorColor.WHITE:
            SetLerpColor(QUALANOR_Floor.FloorColor.YELLOW);
            break;
        case QUALANOR_Floor.FloorColor.RED:
            SetLerpColor(QUALANOR_Floor.FloorColor.WHITE);
            break;
        case QUALANOR_Floor.FloorColor.ORANGE:
            SetLerpColor(QUALANOR_Floor.FloorColor.RED);
            break;
        case QUALANOR_Floor.FloorColor.YELLOW:
            SetLerpColor(QUALANOR_Floor.FloorColor.ORANGE);
            break;
        case QUALANOR_Floor.FloorColor.GREEN:
            SetLerpColor(QUALANOR_Floor.FloorColor.BLACK);
            break;
        case QUALANOR_Floor.FloorColor.BLUE:
            SetLerpColor(QUALANOR_Floor.FloorColor.GREEN);
            break;
        case QUALANOR_Floor.FloorColor.PURPLE:
            SetLerpColor(QUALANOR_Floor.FloorColor.BLUE);
            break;
        }
        
        timer = lerpTime;

		scaleTo.Activate();
    }

	public void ActivateOutline() {
		outlineSprite.gameObject.SetActive(true);
		outlineSprite.gameObject.GetComponent<TimedActivation>().Reset();
	}

}
