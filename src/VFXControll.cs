/*
 * Spawns and times the game's visual effects and plays the matching sounds through GameControll.
 * Each frame, Move slides anchorVFX, the parent for world-anchored effects. While tempTransform
 * holds an object, Update projects it and the first playable character onto the gameplay canvas as
 * tempPoint and leadPoint, then tests the segment between them against the four canvas edges. On a
 * crossing, a burst plays there and the object is destroyed. Obstacle, power-up and jump effects
 * are created on demand, several with their scale divided by the parent's.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.SceneManagement;
using UnityEngine.Analytics;
using MoreMountains.InfiniteRunnerEngine;
using MoreMountains.Tools;
using DG.Tweening;

public class VFXControll: MonoBehaviour
{
	[Space(10)]
	[Header("Hazards:")]
	public GameObject explosion_fire_mine;
	public GameObject explosion_die;


	[Space(10)]
	[Header("Matchers:")]
	public bool enableCollectMatch;
	public GameObject collectMatch;
	public bool enableIdleMatch;
	public GameObject[] idleMatch;

	[Header("PowerUps:")]
	public bool enableCollectPowerUp;
	public GameObject[] collectPowerUp;
	public bool enableIdlePowerUp;
	public GameObject[] idlePowerUp;

	[Header("Coins:")]
	public bool enableCollectCoin;
	public GameObject collectCoin;

	[Space(10)]
	[Header("Minions:")]
	public GameObject characterGrows;
	public GameObject characterShrinks;
	public GameObject characterSpawnedAppear;
	public GameObject characterJump;
	public GameObject characterGrounded;
	public GameObject characterAirJump;
	public bool enableCharacterGetHit;
	public GameObject characterGetHit;

	[Space(10)]
	[Header("Others:")]
	public GameObject checkPoint;
	public GameObject allCharactersDie;



    [SerializeField]
    private GameObject powerUpTrail;


    [SerializeField]
    private GameObject explosionBrick;

    [SerializeField]
    private GameObject explosionConcrete;

    [SerializeField]
    private GameObject explosionConcreteBig;

    [SerializeField]
    private GameObject explosionMetal;

    [SerializeField]
    private GameObject explosionRedMetal;

    [SerializeField]
    private GameObject eplosionPlayer;

    [SerializeField]
    private GameObject smokeTrailPlayer;


    /// <summary>
    /// Effects spawned with world anchoring become children of this transform, which Move shifts
    /// every frame, so they drift with it instead of staying in place.
    /// </summary>
    public Transform anchorVFX;

    /// <summary>
    /// Grows by acceleration each second and is divided by 10 in Move.
    /// </summary>
    [SerializeField]
    private float speed;
    public float acceleration;

    public Vector3 Direction = Vector3.left;

    protected Vector3 _movement;

    /// <summary>
    /// UI marker for the tracked object; bursts are parented to it, and DestroyPlayerSmash returns
    /// it to its local origin.
    /// </summary>
    public GameObject tempPoint;
    public GameObject leadPoint;

    private RectTransform canvas;

    public Canvas gameplayCanvas;


    /// <summary>
    /// A non-null value turns on the edge test in Update; it is cleared after the object is
    /// destroyed there.
    /// </summary>
    public Transform tempTransform;


    private Vector2 intersection;

    void Awake()
	{
		// When a flag is off, its paired prefab or array is set to null for the session, whatever
		// the Inspector held.
		if (!enableCollectMatch){
			collectMatch = null;
		}
		if (!enableIdleMatch)
		{
			idleMatch = null;
		}
		if (!enableCollectPowerUp)
		{
			collectPowerUp = null;
		}
		if (!enableIdlePowerUp)
		{
			idlePowerUp = null;
		}
		if (!enableCollectCoin)
		{
			collectCoin = null;
		}
		if (!enableCharacterGetHit)
		{
			characterGetHit = null;
		}

        // gameplayCanvas must be assigned, because its rect supplies the edge coordinates used in
        // Update and PlayExplosionDeathZone.
        canvas = gameplayCanvas.GetComponent<RectTransform> ();
    }

    void Update()
    {
        Move();

        // The count check guards the read of the first playable character below.
        if (tempTransform != null && GameControll.instance._levelManager.CurrentPlayableCharacters.Count > 0)
        {
            // Edges are measured from the canvas centre: a 1080 by 1920 canvas gives corners at x
            // = ±540 and y = ±960 in local units.
            Vector2 cornerCanvasTop_Left = new Vector2(-canvas.rect.width / 2, canvas.rect.height / 2);
            Vector2 cornerCanvasTop_Right = new Vector2(canvas.rect.width / 2, canvas.rect.height / 2);
            Vector2 cornerCanvasBottom_Left = new Vector2(-canvas.rect.width / 2, -canvas.rect.height / 2);
            Vector2 cornerCanvasBottom_Right = new Vector2(canvas.rect.width / 2, -canvas.rect.height / 2);

            leadPoint.GetComponent<RectTransform>().position = WorldToUISpace(gameplayCanvas,GameControll.instance._levelManager.CurrentPlayableCharacters[0].transform.position);


            // Edges are tried in the order top, left, bottom, right and the first hit wins, so a
            // segment through a corner counts for the earlier of its two edges.
            bool takeSecond = false;

            //top
            if(LineSegmentsIntersection(tempPoint.GetComponent<RectTransform>().localPosition, leadPoint.GetComponent<RectTransform>().localPosition, cornerCanvasTop_Left, cornerCanvasTop_Right, out intersection))
            {
                takeSecond = true;
            }
            //left
            else if(LineSegmentsIntersection(tempPoint.GetComponent<RectTransform>().localPosition, leadPoint.GetComponent<RectTransform>().localPosition, cornerCanvasTop_Left, cornerCanvasBottom_Left, out intersection))
			{
                takeSecond = true;
            }
            //bottom
            else if (LineSegmentsIntersection(tempPoint.GetComponent<RectTransform>().localPosition, leadPoint.GetComponent<RectTransform>().localPosition, cornerCanvasBottom_Left, cornerCanvasBottom_Right, out intersection))
			{
                takeSecond = true;
            }

            //right
            else if(LineSegmentsIntersection(tempPoint.GetComponent<RectTransform>().localPosition, leadPoint.GetComponent<RectTransform>().localPosition, cornerCanvasTop_Right, cornerCanvasBottom_Right, out intersection))
			{
                takeSecond = true;
            }


            // The test uses tempPoint from the previous frame, so the segment runs from the
            // object's last tracked point to the character.
            if (!takeSecond)
            {
                // With no crossing yet, tempPoint follows the object's current projection, ready
                // for the next frame's test.
                tempPoint.GetComponent<RectTransform>().position = WorldToUISpace(gameplayCanvas,tempTransform.position);
            }
            else
            {
                // The burst plays at the edge crossing before the destroy, because
                // PlayExplosionPlayer reads tempPoint's current position.
                tempPoint.GetComponent<RectTransform>().localPosition = intersection;
                PlayExplosionPlayer();
                Destroy(tempTransform.gameObject);
                tempTransform = null;
                takeSecond = false;
            }
        }
    }

    public virtual void Move()
    {
        // With speed 20, a level speed of 3 and a 0.02 s frame, anchorVFX moves 20 / 10 × 3 × 0.02
        // = 0.12 units along Direction, which is left by default.
        _movement = Direction * (speed/10) * Singleton<LevelManager>.Instance.Speed * Time.deltaTime;
        anchorVFX.transform.Translate(_movement, Space.World);
        speed += acceleration * Time.deltaTime;
    }

    /// <summary>
    /// anchorWorld picks anchorVFX, so the effect drifts with Move; otherwise the effect follows
    /// anchorObject. Unlike the jump effects, its scale is not adjusted for the parent.
    /// </summary>
    public void PlayCharacterGrows(bool anchorWorld, Vector3 position, Transform anchorObject)
    {
        if (anchorWorld)
        {
            Instantiate(characterGrows, position, Quaternion.identity, anchorVFX);
        }
        else
        {
            Instantiate(characterGrows, position, Quaternion.identity, anchorObject);
        }
    }

    /// <summary>
    /// Parented to the minion, so the trail travels with it and is destroyed with it.
    /// </summary>
    public void PlaySmokeTrailPlayer(Transform minion)
    {
        Instantiate(smokeTrailPlayer, minion.position, Quaternion.identity, minion);
    }

    /// <summary>
    /// Projects with Camera.main but unprojects with the canvas's worldCamera, so the result is a
    /// world position on the canvas plane that can be assigned to a RectTransform's position.
    /// </summary>
    public Vector3 WorldToUISpace(Canvas parentCanvas, Vector3 worldPos)
    {
        //Convert the world for screen point so that it can be used with ScreenPointToLocalPointInRectangle function
        Vector3 screenPos = Camera.main.WorldToScreenPoint(worldPos);
        Vector2 movePos;

        //Convert the screenpoint to ui rectangle local point
        RectTransformUtility.ScreenPointToLocalPointInRectangle(parentCanvas.transform as RectTransform, screenPos, parentCanvas.worldCamera, out movePos);
        //Convert the local point to world point
        return parentCanvas.transform.TransformPoint(movePos);
    }

    /// <summary>
    /// Places a burst on a screen edge for the given minion, using tempPoint as the anchor and
    /// resetting it after 1 s.
    /// </summary>
    public void PlayExplosionDeathZone(Transform minion)
    {
        GameControll.instance._sfxControll.PlaySmash();
        tempPoint.GetComponent<RectTransform>().position = WorldToUISpace(gameplayCanvas, minion.position);
        leadPoint.GetComponent<RectTransform>().position = WorldToUISpace(gameplayCanvas, GameControll.instance._levelManager.CurrentPlayableCharacters[0].transform.position);
        GameObject vfxSmash = null;
		tempPoint.transform.eulerAngles = new Vector3(0,0,0);

        // Uses the left edge if the minion is more than 10 units left of the starting position,
        // otherwise the bottom edge. With the start at x 0, x −12 takes the left branch and x −5
        // the bottom one.
        if (minion.transform.position.x < GameControll.instance._levelManager.StartingPosition.transform.position.x - 10)
        {
            tempPoint.GetComponent < RectTransform>().anchoredPosition = new Vector2(-canvas.rect.width / 2, 0);
            vfxSmash = Instantiate(eplosionPlayer, Camera.main.transform.position, Quaternion.identity, tempPoint.transform);
            // The effect is already a child of tempPoint, so this −90° turn rotates it together
            // with the marker.
            tempPoint.transform.Rotate(0, 0, -90);

            vfxSmash.transform.position = tempPoint.transform.position;
            vfxSmash.transform.localScale = new Vector3(30, 30, 30);
            StartCoroutine(DestroyPlayerSmash(vfxSmash));
        }
        else
        {
            // Places the marker on the bottom edge at the character's horizontal position, which
            // is why leadPoint is updated above.
            tempPoint.GetComponent<RectTransform>().anchoredPosition = new Vector2(leadPoint.GetComponent<RectTransform>().anchoredPosition.x, -canvas.rect.height / 2);
            vfxSmash = Instantiate(eplosionPlayer, Camera.main.transform.position, Quaternion.identity, tempPoint.transform);

            vfxSmash.transform.position = tempPoint.transform.position;
            vfxSmash.transform.localScale = new Vector3(30, 30, 30);
            StartCoroutine(DestroyPlayerSmash(vfxSmash));
        }
    }

    /// <summary>
    /// Intersects segment p1–p2 with segment p3–p4 using only x and y. d is the cross product of
    /// the two directions, and u and v are the fractions along each segment, which must both lie in
    /// 0 to 1 with the ends included. Example: p1 (0,0), p2 (2,0), p3 (1,−1) and p4 (1,1) give d =
    /// 4, u = 0.5 and v = 0.5, so the result is (1,0).
    /// </summary>
    public bool LineSegmentsIntersection(Vector2 p1, Vector2 p2, Vector2 p3, Vector3 p4, out Vector2 _intersection)
    {
        _intersection = Vector2.zero;

        var d = (p2.x - p1.x) * (p4.y - p3.y) - (p2.y - p1.y) * (p4.x - p3.x);

        // Parallel or zero-length segments, including overlapping collinear ones, give zero and
        // report no intersection.
        if (d == 0.0f)
        {
            return false;
        }

        var u = ((p3.x - p1.x) * (p4.y - p3.y) - (p3.y - p1.y) * (p4.x - p3.x)) / d;
        var v = ((p3.x - p1.x) * (p2.y - p1.y) - (p3.y - p1.y) * (p2.x - p1.x)) / d;

        if (u < 0.0f || u > 1.0f || v < 0.0f || v > 1.0f)
        {
            return false;
        }

        _intersection.x = p1.x + u * (p2.x - p1.x);
        _intersection.y = p1.y + u * (p2.y - p1.y);

        return true;
    }

    public void PlayExplosionPlayer()
    {
        GameControll.instance._sfxControll.PlaySmash();
        GameObject vfxSmash = null;
        tempPoint.transform.eulerAngles = new Vector3(0, 0, 0);

        vfxSmash = Instantiate(eplosionPlayer, Camera.main.transform.position, Quaternion.identity, tempPoint.transform);

        vfxSmash.transform.position = tempPoint.transform.position;
        vfxSmash.transform.localScale = new Vector3(30, 30, 30);

        // LookAt with Vector3.back as the up vector, followed by a 90° turn about x, orients the
        // marker relative to leadPoint, and the child effect turns with it.
        tempPoint.transform.LookAt(leadPoint.GetComponent<RectTransform>(), Vector3.back);
        tempPoint.transform.Rotate(90f, 0,0);


        StartCoroutine(DestroyPlayerSmash(vfxSmash));
        
    }

    /// <summary>
    /// Runs 1 s after each burst and moves tempPoint back to its local origin even if another burst
    /// has moved it since.
    /// </summary>
    IEnumerator DestroyPlayerSmash(GameObject vfxSmash)
	{
		yield return new WaitForSeconds (1f);
		tempPoint.transform.localPosition = Vector2.zero;
		Destroy (vfxSmash);
    }

    /// <summary>
    /// An unknown type string spawns nothing and plays no sound.
    /// </summary>
    public void DestroyObstacle(string type, Vector3 pos)
    {
        GameObject vfxExplosion = null;
        switch (type)
        {
            case "Brick":
                vfxExplosion = Instantiate(explosionBrick, pos, Quaternion.identity, anchorVFX);
                GameControll.instance._sfxControll.Destruction();
                break;
            case "Concrete":
                vfxExplosion = Instantiate(explosionConcrete, pos, Quaternion.identity, anchorVFX);
                GameControll.instance._sfxControll.Destruction();
                break;
            case "ConcreteBig":
                vfxExplosion = Instantiate(explosionConcreteBig, pos, Quaternion.identity, anchorVFX);
                GameControll.instance._sfxControll.Destruction();
                break;
            case "Metal":
                vfxExplosion = Instantiate(explosionMetal, pos, Quaternion.identity, anchorVFX);
                GameControll.instance._sfxControll.Destruction();
                break;
            case "RedMetal":
                vfxExplosion = Instantiate(explosionRedMetal, pos, Quaternion.identity, anchorVFX);
                GameControll.instance._sfxControll.Destruction();
                break;
        }

        // Dividing by the parent's local scale keeps the prefab's own size: under a parent scaled
        // 2, a prefab scale of 1 becomes 0.5. Only the direct parent is compensated.
        if (vfxExplosion != null)
        {
            Vector3 parentScale = vfxExplosion.transform.parent.transform.localScale;
            vfxExplosion.transform.localScale = new Vector3(vfxExplosion.transform.localScale.x / parentScale.x, vfxExplosion.transform.localScale.y / parentScale.y, vfxExplosion.transform.localScale.z / parentScale.z);
        }
    }

    /// <summary>
    /// "Jump" selects the jump look; any other string, including null, selects invulnerability.
    /// </summary>
    public void PowerUpTrail(Transform parent, float duration, string type) {
        GameObject vfxTrail = Instantiate(powerUpTrail, parent.transform.position, Quaternion.identity, parent);

        if (type == "Jump")
        {
            vfxTrail.GetComponent<EffectVisualController>().powupType = EffectVisualController.TypeofPowup.Jump;
        }
        else
        {
            vfxTrail.GetComponent<EffectVisualController>().powupType = EffectVisualController.TypeofPowup.Invulnerability;
        }
           
        StartCoroutine(DestroyPowTrail(vfxTrail, duration));
    }

    IEnumerator DestroyPowTrail(GameObject vfx, float duration)
    {
        yield return new WaitForSeconds(duration);
        // Skips the exit if the trail was already destroyed, for example together with its parent.
        if(vfx != null)
        {
            vfx.GetComponent<Animator>().SetTrigger("Exit");

            yield return new WaitForSeconds(1.5f);
            Destroy(vfx);
        }
        
    }

    public void PlayCharacterJump(bool anchorWorld, Vector3 position, Transform anchorObject)
    {
        // Moves the effect down by half the anchor's local y-scale, so a scale of 2 moves it 1
        // unit down. anchorObject is read even when anchorWorld is set, so it must not be null.
        var pos = position + Vector3.down * anchorObject.localScale.y / 2;
        if (anchorWorld)
        {
            GameObject charJump = Instantiate(characterJump, pos, Quaternion.identity, anchorVFX);
            Vector3 parentScale = charJump.transform.parent.transform.localScale;
            charJump.transform.localScale = new Vector3(charJump.transform.localScale.x / parentScale.x, charJump.transform.localScale.y / parentScale.y, charJump.transform.localScale.z / parentScale.z);
            
        }
        else
        {
            GameObject charJump = Instantiate(characterJump, pos, Quaternion.identity, anchorObject);
            Vector3 parentScale = charJump.transform.parent.transform.localScale;
            charJump.transform.localScale = new Vector3(charJump.transform.localScale.x / parentScale.x, charJump.transform.localScale.y / parentScale.y, charJump.transform.localScale.z / parentScale.z);
            
        }
    }

    /// <summary>
    /// Uses the same placement and scale compensation as PlayCharacterJump, with the air-jump
    /// prefab.
    /// </summary>
    public void PlayCharacterAirJump(bool anchorWorld, Vector3 position, Transform anchorObject)
    {
        var pos = position + Vector3.down * anchorObject.localScale.y / 2;
        if (anchorWorld)
        {
            GameObject charAirJump = Instantiate(characterAirJump, pos, Quaternion.identity, anchorVFX);
            Vector3 parentScale = charAirJump.transform.parent.transform.localScale;
            charAirJump.transform.localScale = new Vector3(charAirJump.transform.localScale.x / parentScale.x, charAirJump.transform.localScale.y / parentScale.y, charAirJump.transform.localScale.z / parentScale.z);
        }
        else
        {
            GameObject charAirJump = Instantiate(characterAirJump, pos, Quaternion.identity, anchorObject);
            Vector3 parentScale = charAirJump.transform.parent.transform.localScale;
            charAirJump.transform.localScale = new Vector3(charAirJump.transform.localScale.x / parentScale.x, charAirJump.transform.localScale.y / parentScale.y, charAirJump.transform.localScale.z / parentScale.z);
            
        }
    }
}
