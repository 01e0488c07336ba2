/*
 * Shows floating score texts next to the player's car (drift, hang time, overtake and crash) plus
 * a speed readout and map coordinates. Start caches the point-text renderers and runs Init, which
 * waits for the game's car, builds the holder objects, lays out the texts and applies the current
 * camera layout. After that, each Update moves the holder onto the car, refreshes the readouts and
 * calls the four Show methods. Each Show method toggles its texts from the Game values and its own
 * countdown. MoveTexts can be called at any time, and its index is kept until the holder exists.
 */
using System.Collections;
using UnityEngine;

public class GuiGameInfo : MonoBehaviour
{
    [SerializeField]
    private TextMesh _textVelocity;
    [SerializeField]
    private TextMesh _textDrift;
    [SerializeField]
    private TextMesh _textDriftPoints;
    [SerializeField]
    private TextMesh _textHangTime;
    [SerializeField]
    private TextMesh _textHangTimePoints;
    [SerializeField]
    private TextMesh _textOvertake;
    [SerializeField]
    private TextMesh _textOvertakePoints;
    [SerializeField]
    private TextMesh _textCrash;
    [SerializeField]
    private TextMesh _textCrashPoints;
    [SerializeField]
    private Transform _inCarTexts;
    /// <summary>
    /// Null until Init finds the game's car; Update restarts Init when this becomes null again
    /// (including a destroyed Unity object).
    /// </summary>
    private CarController _car;
    private float _lastHangTimeShowTimer;
    /// <summary>
    /// Seconds an overtake, hang-time or crash text stays up after its last trigger.
    /// </summary>
    private float _maxShowTimer = 2f;
    private float _lastOvertakesTimer;
    /// <summary>
    /// CollidedFactor already shown, so ShowCrash only reports the increase since the last popup.
    /// </summary>
    private float _crash;
    private float _crashShowTimer;
    private Transform _cameraTransform;
    private CarCamerasController _carCamera;
    private GameObject _textPosition;
    private GameObject _textParent;
    private bool _initiated;
    [Header("Coordenadas")]
    [SerializeField]
    private TextMesh _textCoords;
    private MeshRenderer _textDriftPointsRenderer;
    private MeshRenderer _textHangTimePointsRenderer;
    private MeshRenderer _textOvertakePointsRenderer;
    /// <summary>
    /// Kept so a layout requested before Init, or a replacement car, gets the same camera layout.
    /// </summary>
    private int _camIndex;

    private void Start()
    {
        // Reading material gives each text its own material instance, so the red and green tints
        // below only affect that one text.
        this._textDriftPointsRenderer = this._textDriftPoints.GetComponent<MeshRenderer>();
        this._textDriftPointsRenderer.material.color = Color.white;
        this._textHangTimePointsRenderer = this._textHangTimePoints.GetComponent<MeshRenderer>();
        this._textHangTimePointsRenderer.material.color = Color.white;
        this._textOvertakePointsRenderer = this._textOvertakePoints.GetComponent<MeshRenderer>();
        this._textOvertakePointsRenderer.material.color = Color.white;
        base.StartCoroutine(this.Init());
    }

    private IEnumerator Init()
    {
        // Polls once per frame until the game has a car to follow.
        while (Game.Instance.CarController == null)
        {
            yield return null;
        }

        this._car = Game.Instance.CarController;
        this._cameraTransform = GameObject.FindWithTag("MainCamera").transform;
        this._carCamera = Game.Instance.CarCamerasController;
        // Two levels of holder: "TextsParent" follows the car, and "Texts" below it takes the
        // per-camera offset and scale from MoveTexts. This way the camera settings never get
        // overwritten by the per-frame follow. The holders of an earlier car are destroyed; their
        // texts move to the new holders below before the end of the frame.
        if (this._textPosition != null)
        {
            Destroy(this._textPosition);
        }
        this._textPosition = new GameObject("TextsParent");
        this._textPosition.transform.parent = base.transform;
        this._textPosition.transform.localPosition = Vector3.zero;
        this._textPosition.transform.localRotation = Quaternion.identity;
        this._textParent = new GameObject("Texts");
        this._textParent.transform.parent = this._textPosition.transform;
        this._textParent.transform.localPosition = Vector3.zero;
        this._textParent.transform.localRotation = Quaternion.identity;
        // Layout must be in place before MoveTexts scales and offsets the holder, and _initiated
        // is set last so Update never runs against a half-built holder.
        this.setTexts();
        this.MoveTexts(this._camIndex);
        this._initiated = true;
        yield break;
    }

    private void setTexts()
    {
        // Offsets are local to the Texts holder; the truck set sits about 1.2 units higher and 1
        // unit further back than the car set.
        if (!this._car.IsTruck)
        {
            this.setTextToCar(this._textDrift, new Vector3(0.2f, 2.5f, 0f));
            this.setTextToCar(this._textDriftPoints, new Vector3(0.2f, 2.2f, 0f));
            this.setTextToCar(this._textHangTime, new Vector3(-1.9f, 2f, 0f));
            this.setTextToCar(this._textHangTimePoints, new Vector3(-1.9f, 1.7f, 0f));
            this.setTextToCar(this._textOvertake, new Vector3(1f, 2f, 0f));
            this.setTextToCar(this._textOvertakePoints, new Vector3(1f, 1.7f, 0f));
            this.setTextToCar(this._textCrash, new Vector3(1.5f, 1.2f, 0f));
            this.setTextToCar(this._textCrashPoints, new Vector3(1.5f, 0.9f, 0f));
        }
        else
        {
            this.setTextToCar(this._textDrift, new Vector3(0.4f, 3.7f, -1f));
            this.setTextToCar(this._textDriftPoints, new Vector3(0.4f, 3.4f, -1f));
            this.setTextToCar(this._textHangTime, new Vector3(-2.1f, 3.2f, -1f));
            this.setTextToCar(this._textHangTimePoints, new Vector3(-2.1f, 2.9f, -1f));
            this.setTextToCar(this._textOvertake, new Vector3(1.2f, 3.2f, -1f));
            this.setTextToCar(this._textOvertakePoints, new Vector3(1.2f, 2.9f, -1f));
            this.setTextToCar(this._textCrash, new Vector3(1.7f, 2.4f, -1f));
            this.setTextToCar(this._textCrashPoints, new Vector3(1.7f, 2.1f, -1f));
        }
        // Every score text starts hidden; only the Show methods turn them on.
        this._inCarTexts.gameObject.SetActive(true);
    }

    private void setTextToCar(TextMesh text, Vector3 pos)
    {
        // The layer is changed together with the parent so every popup renders on the same layer
        // as the car.
        text.gameObject.layer = LayerMask.NameToLayer("Car");
        text.gameObject.transform.parent = this._textParent.transform;
        text.transform.localPosition = pos;
        text.transform.localRotation = Quaternion.identity;
        text.gameObject.SetActive(false);
    }

    private void Update()
    {
        if (!this._initiated)
        {
            return;
        }
        // Reached when the followed car was destroyed or replaced; holders are rebuilt for
        // whatever car the game reports next.
        if (this._car == null)
        {
            this._initiated = false;
            base.StartCoroutine(this.Init());
            return;
        }
        // World position and rotation are copied each frame rather than parenting to the car, so
        // the holder keeps the GUI object as its parent.
        this._textPosition.transform.position = this._car.transform.position;
        this._textPosition.transform.rotation = this._car.transform.rotation;
        // "n0" rounds to a whole number with group separators, e.g. 1234.6 becomes "1,235" in a
        // culture that uses commas.
        this._textVelocity.text = this._car.VeloKmh.ToString("n0") + " Km/h";

        //verifica se ja terminou a missao para desligar/mover a hud.
        if (Game.Instance.MissionManager.MissionInstance != null)
        {

            if (!Game.Instance.MissionManager.MissionInstance.Finished)
            {
                this.ShowOvertakes();
                this.ShowDrift();
                this.ShowCrash();
                this.ShowHangTime();
            }
            else {
                // Hides the whole holder, so the score texts disappear together while the speed
                // and coordinate texts keep updating.
                this._textPosition.SetActive(false);
            }
        }
        else
        {
            this.ShowOvertakes();
            this.ShowDrift();
            this.ShowCrash();
            this.ShowHangTime();
        }
        // The int casts truncate toward zero, e.g. x = -3.7 and z = 12.9 give "(-3; 12)".
        this._textCoords.text = "(" + (int)this._car.transform.position.x + "; " + (int)this._car.transform.position.z + ")";
    }

    private void ShowOvertakes()
    {
        // While scoring is cancelled the points turn red and no new overtake is picked up, but the
        // countdown keeps running so an existing popup still expires.
        if (Game.Instance.CancelledScoreTimer > 0f)
        {
            this._textOvertakePointsRenderer.material.color = Color.red;
            this._lastOvertakesTimer -= Time.deltaTime;
        }
        else
        {
            this._textOvertakePointsRenderer.material.color = Color.green;
            if (Game.Instance.LastOvertakeScore > 0f)
            {
                this._textOvertake.gameObject.SetActive(true);
                this._textOvertakePoints.gameObject.SetActive(true);
                // Any positive score restarts the 2-second window; with a score of 0 on the
                // following frames the texts hide about 2 seconds later.
                this._lastOvertakesTimer = this._maxShowTimer;
                this._textOvertakePoints.text = Configuration.Instance.NumberToString(Game.Instance.LastOvertakeScore, 0);
            }
            else
            {
                this._lastOvertakesTimer -= Time.deltaTime;
            }
        }
        // Below zero only after the countdown has run past it, so hiding happens on the first
        // frame after the window ends.
        if (this._lastOvertakesTimer < 0f)
        {
            this._textOvertake.gameObject.SetActive(false);
            this._textOvertakePoints.gameObject.SetActive(false);
            this._lastOvertakesTimer = 0f;
            this._textOvertakePoints.text = string.Empty;
        }
        this._textOvertake.transform.rotation = this._cameraTransform.rotation;
        this._textOvertakePoints.transform.rotation = this._cameraTransform.rotation;
    }

    private void ShowHangTime()
    {
        if (Game.Instance.CancelledScoreTimer > 0f)
        {
            this._textHangTimePointsRenderer.material.color = Color.red;
            this._lastHangTimeShowTimer -= Time.deltaTime;
        }
        else
        {
            this._textHangTimePointsRenderer.material.color = Color.green;
            // Hang times of 0.5 seconds or less are ignored; e.g. 1.2 s with a HangTimeScore of
            // 100 shows 120 before NumberToString formats it.
            if (Game.Instance.LastHangTime > 0.5f)
            {
                this._textHangTime.gameObject.SetActive(true);
                this._textHangTimePoints.gameObject.SetActive(true);
                this._textHangTimePoints.text = Configuration.Instance.NumberToString(Game.Instance.LastHangTime * Game.Instance.HangTimeScore, 0);
                this._lastHangTimeShowTimer = this._maxShowTimer;
                this._textHangTime.transform.rotation = this._cameraTransform.rotation;
                this._textHangTimePoints.transform.rotation = this._cameraTransform.rotation;
            }
            else
            {
                this._lastHangTimeShowTimer -= Time.deltaTime;
            }
        }
        if (this._lastHangTimeShowTimer < 0f)
        {
            this._lastHangTimeShowTimer = 0f;
            this._textHangTimePoints.text = string.Empty;
            this._textHangTime.gameObject.SetActive(false);
            this._textHangTimePoints.gameObject.SetActive(false);
        }
        // Runs every frame, so the rotation set inside the show branch above is repeated here
        // anyway.
        this._textHangTime.transform.rotation = this._cameraTransform.rotation;
        this._textHangTimePoints.transform.rotation = this._cameraTransform.rotation;
    }

    private void ShowDrift()
    {
        // Unlike the other popups, drift has no timer: visibility follows LastDrift directly, and
        // while scoring is cancelled only the colour changes and visibility is left as it was.
        if (Game.Instance.CancelledScoreTimer > 0f)
        {
            this._textDriftPointsRenderer.material.color = Color.red;
        }
        else
        {
            this._textDriftPointsRenderer.material.color = Color.green;
            if (Game.Instance.LastDrift < 100f)
            {
                this._textDrift.gameObject.SetActive(false);
                this._textDriftPoints.gameObject.SetActive(false);
            }
            else
            {
                this._textDrift.gameObject.SetActive(true);
                this._textDriftPoints.gameObject.SetActive(true);
                // Shows base points and the multiplier separately, e.g. a LastDrift of 150 with
                // DriftBaseScore 2 and multiplier 3 reads "300  X 3".
                this._textDriftPoints.text = Configuration.Instance.NumberToString(Game.Instance.LastDrift * Game.Instance.DriftBaseScore, 0) + "  X " + Game.Instance.DriftMultiplier;
            }
        }
        this._textDrift.transform.rotation = this._cameraTransform.rotation;
        this._textDriftPoints.transform.rotation = this._cameraTransform.rotation;
    }

    private void ShowCrash()
    {
        // Crash penalties are shown only for mission types other than these four.
        if (Game.Instance.MissionManager.MissionInfo.MissionType != eMission.freeride && Game.Instance.MissionManager.MissionInfo.MissionType != eMission.bills && Game.Instance.MissionManager.MissionInfo.MissionType != eMission.velocity && Game.Instance.MissionManager.MissionInfo.MissionType != eMission.drift)
        {
            // A new collision is reported only once the current popup has under 0.5 s left; until
            // then _crash is not updated, so the next popup covers the whole increase.
            if (this._crash != this._car.CollidedFactor && this._crashShowTimer < 0.5f)
            {
                // Negative penalty, e.g. CollidedFactor rising from 0.1 to 0.3 with
                // ValorRewardStandard 1000 shows -200.
                float crashPenalty = (this._car.CollidedFactor - this._crash) * -new MissionBaseReward().ValorRewardStandard;
                this._textCrash.gameObject.SetActive(true);
                this._textCrashPoints.gameObject.SetActive(true);
                this._crash = this._car.CollidedFactor;
                this._crashShowTimer = this._maxShowTimer;
                this._textCrashPoints.text = Configuration.Instance.NumberToString(crashPenalty, 0);
            }
            else if (this._crashShowTimer > 0f)
            {
                this._crashShowTimer -= Time.deltaTime;
                // The crash texts are turned to face the camera only during this countdown, not on
                // the frame they appear.
                this._textCrash.transform.rotation = this._cameraTransform.rotation;
                this._textCrashPoints.transform.rotation = this._cameraTransform.rotation;
            }
            else
            {
                this._textCrash.gameObject.SetActive(false);
                this._textCrashPoints.gameObject.SetActive(false);
                this._crashShowTimer = 0f;
                this._textCrashPoints.text = string.Empty;
            }
        }
    }

    public void MoveTexts(int pCamIndex)
    {
        this._camIndex = pCamIndex;
        // Before Init builds the holder, only the index is stored; Init applies it afterwards.
        if (this._textParent != null)
        {
            if (this._camIndex == 0)
            {
                this._textParent.transform.localScale = Vector3.one;
                this._textParent.transform.localPosition = Vector3.zero;
            }
            if (this._camIndex == 1)
            {
                this._textParent.transform.localScale = Vector3.one * 1.5f;
                this._textParent.transform.localPosition = Vector3.zero;
            }
            if (this._camIndex == 2)
            {
                // Camera 2 pushes the texts forward and shrinks them, further and smaller for the
                // truck; indexes other than 0, 1 and 2 leave the holder unchanged.
                if (!this._car.IsTruck)
                {
                    this._textParent.transform.localPosition = Vector3.forward * 5f + Vector3.up;
                    this._textParent.transform.localScale = Vector3.one * 0.75f;
                }
                else
                {
                    this._textParent.transform.localPosition = Vector3.forward * 6.5f + Vector3.up;
                    this._textParent.transform.localScale = Vector3.one * 0.5f;
                }
            }
        }
    }

    private void OnDestroy()
    {
        // Unity's bool conversion also treats an already destroyed holder as absent.
        if (this._textParent)
        {
            Destroy(this._textParent);
        }
    }

    public void SetParking(bool pValue)
    {
        if (pValue)
        {
            // Children inherit this scale, including the holder that follows the car.
            transform.localScale = new Vector3(2, 2, 2);
        }
        else
        {
            transform.localScale = new Vector3(1, 1, 1);
        }
    }
}
