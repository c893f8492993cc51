/*
 * Drives one falling item in a sorting game. SetType makes it one of four sortable kinds, a brick
 * that takes three taps, or a watermelon that splits on the first tap. LateUpdate moves and spins
 * it down each frame. The item is resolved by a drag onto a building, by taps, or by falling past
 * the miss lines. The GloopNinja in game supplies the level, freeze and round-end flags and the
 * type queue, and receives each outcome. A drop starts with Fall or FallWatermelonPiece, and most
 * outcomes end in Reset, which hides every shape and parks the item at the top. _destroyingBrick
 * is a shared busy flag that stops motion and input while an effect or a shrink runs.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using LiquidVolumeFX;

public class GloopObject : MonoBehaviour
{

    /// <summary>
    /// CheckBuilding compares 0–3 with the building the item is dropped on. 4 and 5 are set only by
    /// SetType and StartFallWatermelon, and they make the item tap-only in TapCheck, CheckIfCanDrag
    /// and BottleCheck.
    /// </summary>
    public int _type;  // 0 bottle    1 tape     2 tape & doc     3 box   4 brick   5 watermelon

    public GloopNinja game;

    public LiquidVolume Liquid;

    public GameObject Parent;

    // Type Shapes
    public GameObject Bottle;
    public GameObject Cap;

    public GameObject Box;
    public GameObject Tape;
    public GameObject Document;

    public GameObject Brick1a;
    public GameObject Brick1b;
    public GameObject Brick1c;
    public GameObject Brick2a;
    public GameObject Brick2b;
    public GameObject Brick2c;

    public GameObject Watermelon;
    public GameObject WatermelonPiece;
    /// <summary>
    /// Set by FallWatermelonPiece. The piece copies this item's x and y, so it starts where the
    /// whole melon was.
    /// </summary>
    public GloopObject _watermelonParent;

    // Sounds and Effects
    public GameObject Hit;
    public GameObject Explosion;
    public GameObject SplatSmall;
    public GameObject SplatLarge;
    public GameObject Splash;

    public GameObject Tip_First;
    public GameObject Tip_Brick;
    public GameObject Tip_Watermelon;

    public GameObject TipCanvas;

    private Coroutine falling;

    /// <summary>
    /// A snapshot taken once in Start. ValidXValue scans only the items that existed at that
    /// moment.
    /// </summary>
    private GloopObject[] objects;

    /// <summary>
    /// Units per second, multiplied by Time.deltaTime in LateUpdate. ClickWatermelon raises it to
    /// 0.9 for the half melon, and Reset does not restore it.
    /// </summary>
    public float _speed = 0.8f;
    /// <summary>
    /// Set only at the end of StartFall or StartFallWatermelon, after placement. Reset clears it.
    /// </summary>
    private bool _falling;
    /// <summary>
    /// While true, LateUpdate stops moving the item, but the miss checks still run.
    /// </summary>
    private bool _grabbed;

    /// <summary>
    /// Remaining taps: 3 at spawn. Each ClickBrick subtracts one, showing a cracked mesh at 2 and 1
    /// and destroying the brick at 0.
    /// </summary>
    private int _brickLife;
    /// <summary>
    /// 0 or 1 selects the Brick1 or the Brick2 set of meshes: a is intact, b and c are the cracked
    /// stages.
    /// </summary>
    private int _brickType;
    /// <summary>
    /// Busy flag set by DestroyingBrick, DestroyingWatermelon and Removing. While it is set,
    /// LateUpdate skips falling and miss checks, and TapCheck and CheckIfCanDrag refuse input.
    /// </summary>
    private bool _destroyingBrick;

    /// <summary>
    /// 2 for a whole melon and 1 for a piece. Each tap lowers it.
    /// </summary>
    private int _watermelonLife;
    /// <summary>
    /// 1 or 2, from FallWatermelonPiece. It picks the split animation trigger, and 2 also fixes the
    /// rotation at 180 degrees.
    /// </summary>
    private int _watermelonIndex;

    public GameObject FX_Good;
    public GameObject FX_Excellent;
    public GameObject FX_Awesome;

    /// <summary>
    /// Each flag is held for 2 seconds by its coroutine, so PlayFX cannot restart an effect that is
    /// still playing.
    /// </summary>
    private bool _playingFX_Good;
    private bool _playingFX_Excellent;
    private bool _playingFX_Awesome;

    // drag
    private Vector3 screenSpace;
    private Vector3 offset;
    private Vector3 oldPostion;
    private Vector3 startPosition;
    /// <summary>
    /// Captured in Start. Reset(true) moves Parent back here after firing the Reset trigger.
    /// </summary>
    private Vector3 ParentOriginalpos;

    // Reset

    private Vector3 originalBoxCollider;
    private Vector3 originalScale;
    private float originalBoxColliderTransform;

    private bool _clicked;

    /// <summary>
    /// While true, LateUpdate shrinks the item every frame until DoneScaling.
    /// </summary>
    private bool _scaler;

    /// <summary>
    /// Set once the item passes local y -1 and the miss has been reported. Until Reset, it blocks
    /// further reports, taps and drags.
    /// </summary>
    private bool _buzzerPlayed;

    /// <summary>
    /// Name of the Building-tagged collider hit by the release ray in ManualOnMouseUp.
    /// </summary>
    private string gotoBuilding;

    /// <summary>
    /// Exposed as a context-menu command in the Inspector. It destroys this GameObject.
    /// </summary>
    [ContextMenu("Unload")]
    public void Unload()
    {
        Destroy(gameObject);
    }

    /// <summary>
    /// Scale, collider and parent position are captured before Reset, because Reset writes the
    /// collider back from these saved values.
    /// </summary>
    private void Start()
    {
        originalScale = transform.localScale;

        BoxCollider b = GetComponent<Collider>() as BoxCollider;
        originalBoxCollider = b.size;
        originalBoxColliderTransform = b.center.x;

        ParentOriginalpos = Parent.transform.localPosition;

        Reset();
        RandomizeLiquidColor();

        GetAllObjects();

        // The parent's collider starts disabled; ManualOnMouseUp re-enables it after a release.
        gameObject.transform.parent.gameObject.GetComponent<BoxCollider>().enabled = false;
    }

    private void LateUpdate()
    {
        // The tip canvas follows the item's local x and y, with z fixed at -0.26.
        Vector3 p = TipCanvas.transform.localPosition;

        Vector3 o = transform.localPosition;
        p.x = o.x;
        p.y = o.y;
        p.z = -0.26f;

        TipCanvas.transform.localPosition = p;

        // Shrinks by 0.04 per frame on each axis, independent of frame time. From scale 1, the
        // 24th frame reaches 0.04, which is at most 0.05, so it ends.
        if (_scaler)
        {
            float s = 0.04f;
            Vector3 l = transform.localScale;
            l.x -= s;
            l.y -= s;
            l.z -= s;
            transform.localScale = l;

            if (l.x <= 0.05)
            {
                DoneScaling();
            }
        }

        // This freezes position while an effect or a shrink plays; the shrink above still runs.
        if (_destroyingBrick)
        {
            return;
        }

        if (_falling && !game._freeze)
        {
            // In level 1, an item below local y 0 holds there until the round ends, so it cannot
            // reach the miss lines mid-round.
            if (game._level == 1)
            {
                if (transform.localPosition.y < 0f && !game._endedRound)
                {
                    return;
                }
            }

            if (!_grabbed)
            {
                transform.position += Vector3.down * Time.deltaTime * _speed;
                transform.rotation *= Quaternion.AngleAxis(25f * Time.deltaTime, Vector3.forward);
            }

            // Watermelons skip the miss report; below -1.8 they simply reset.
            if (_type == 5)
            {
                if (transform.localPosition.y < -1.8)
                {
                    MissedWatermelon();
                }
            }

            // The miss is reported once at local y -1, before the -1.2 reset line below. Within
            // one frame the report still comes first because of this order.
            if (!_buzzerPlayed && _type != 5)
            {

                if (transform.localPosition.y < -1f)
                {
                    if (_type == 4)
                    {
                        MissedBrick();
                    }
                    else
                    {
                        Missed();
                    }
                    _buzzerPlayed = true;
                }
            }

            // more time off the screen to damage plant / add new gloop object ///
            if (_type != 5)
            {
                // Reset(true) clears _falling, so this branch runs only once per drop.
                if (transform.localPosition.y < -1.2)
                {
                    if (_type == 4)
                    {
                        MissedBrickRemove();
                    }
                    else
                    {
                        MissedRemove();
                    }
                }
            }
        }
    }

    /// <summary>
    /// Priority: a pending watermelon (game._makeWatermelon == 1) wins, then a brick if
    /// game.MakeBrick() agrees, otherwise kind i. In level 1, i is replaced by a draw without
    /// replacement from game.typesLeft, refilled with 0–3 when empty. For example, [2,0] with index
    /// 1 gives 0 and leaves [2]. The drawn kind is used up even if a watermelon or brick replaces
    /// it.
    /// </summary>
    public void SetType(int i)
    {
        // Reset hides every shape first, so only the parts enabled below are visible.
        Reset();
        if (game._level == 1)
        {
            int index = UnityEngine.Random.Range(0, game.typesLeft.Count);
            int randomNumber = game.typesLeft[index];
            game.typesLeft.RemoveAt(index);
            i = randomNumber;

            if (game.typesLeft.Count == 0)
            {
                game.typesLeft.Add(0);
                game.typesLeft.Add(1);
                game.typesLeft.Add(2);
                game.typesLeft.Add(3);
            }
        }

        Debug.Log("SetType: " + i);
        if (game._makeWatermelon == 1)
        {
            Tip_Watermelon.SetActive(true);
            Watermelon.SetActive(true);
            Bottle.SetActive(false);
            Cap.SetActive(false);
            _type = 5;
            // 2 marks the request as served, so the next item does not also become a watermelon.
            game._makeWatermelon = 2;
            _watermelonLife = 2;

            SetXValueWatermelon();

            return;
        }

        if (MakeBrick())
        {
            // The tip appears only while brickCount is 0, 1 or 2, before the increment below,
            // which covers the first three bricks.
            if (game.brickCount < 3)
            {
                Tip_Brick.SetActive(true);
            }
            Bottle.SetActive(false);
            Cap.SetActive(false);

            _brickType = UnityEngine.Random.Range(0, 2);

            if (_brickType == 0)
            {
                Brick1a.SetActive(true);
            }
            else
            {
                Brick2a.SetActive(true);
            }

            _type = 4; // Brick

            // A brick zeroes the non-brick streak, and a non-brick zeroes the brick streak below.
            game.consecutiveBrickCount++;
            game.consecutiveNonBrickCount = 0;

            game.brickCount++;
            _brickLife = 3;

            return;
        }

        Bottle.SetActive(true);
        Cap.SetActive(true);

        // Kind 0 keeps only the bottle and the cap shown above.
        if (i == 0)
        {
        }
        else if (i == 1) // Tape
        {
            Tape.SetActive(true);
        }
        else if (i == 2) // Tape & Doc
        {
            Tape.SetActive(true);
            Document.SetActive(true);
        }
        else if (i == 3)
        {
            // The box hides the bottle, and the collider is enlarged and recentred to x 0. Reset
            // restores the saved size and center.
            Box.SetActive(true);

            Bottle.SetActive(false);
            Cap.SetActive(false);

            // change the box colider
            BoxCollider b = GetComponent<Collider>() as BoxCollider;
            b.size = new Vector3(2.9f, 3.2f, 2.6f);
            Vector3 center = b.center;
            center.x = 0f;
            b.center = center;
        }

        game.consecutiveNonBrickCount++;
        game.consecutiveBrickCount = 0;

        _type = i;

        RandomizeLiquidColor();

        if (game._level == 1)
        {
            if (game.fallenObjects == 0)
            {
                Tip_First.SetActive(true);
            }
        }
    }

    /// <summary>
    /// StartFall has no yield before its end, so all of its setup runs inside this call. The item
    /// moves from the next LateUpdate on.
    /// </summary>
    public void Fall()
    {
        game._levelOneCount++;
        falling = StartCoroutine(StartFall());
    }

    /// <summary>
    /// Starts a half-melon drop at o's position; index picks the animation and the rotation.
    /// </summary>
    public void FallWatermelonPiece(GloopObject o, int index)
    {
        _watermelonParent = o;
        _watermelonIndex = index;
        falling = StartCoroutine(StartFallWatermelon());
    }

    public bool GetFalling()
    {
        return _falling;
    }

    public void SetSpeed(float f)
    {
        _speed = f;
    }

    /// <summary>
    /// Places the item at y 1.9 with a random x and spin. It then re-rolls x, at most 201 times,
    /// until ValidXValue finds no falling item within 0.35; otherwise it keeps the last x.
    /// SetXValue reads _type before SetType runs, so its range follows the previous type.
    /// </summary>
    IEnumerator StartFall()
    {
        SetYValue();
        SetXValue();
        SetZRotation();

        int g = 0;

        while (!ValidXValue())
        {
            SetXValue();
            
            g = g + 1;
            if (g > 200)
            {
                break;
            }
        }

        SetType(UnityEngine.Random.Range(0, 4));

        _falling = true;

        yield break;
    }

    IEnumerator StartFallWatermelon()
    {
        // Reset(false) clears state without firing the Reset trigger or moving Parent back, and
        // the split trigger is then set.
        Reset(false);

        if (_watermelonIndex == 1)
        {
            Parent.GetComponent<Animator>().SetTrigger("SplitRight1");
        }
        else
        {
            Parent.GetComponent<Animator>().SetTrigger("SplitRight2");
        }

        Vector3 p = transform.localPosition;
        p.y = _watermelonParent.gameObject.transform.localPosition.y;
        p.x = _watermelonParent.gameObject.transform.localPosition.x;
        transform.localPosition = p;

        Vector3 l = transform.localEulerAngles;
        // Random.Range with ints excludes the maximum, so this gives whole degrees from 0 to 359.
        // Index 2 overrides it with 180.
        l.z = UnityEngine.Random.Range(0, 360);
        if (_watermelonIndex == 2)
        {
            l.z = 180f;
        }
        transform.localEulerAngles = l;

        WatermelonPiece.SetActive(true);

        Bottle.SetActive(false);
        Cap.SetActive(false);

        _type = 5;

        // One more tap destroys the piece.
        _watermelonLife = 1;

        _falling = true;

        yield break;
    }

    /// <summary>
    /// Building_1 takes tape (1), Building_2 the bottle (0), Building_3_DoorsOpen tape and document
    /// (2), and Building_4_Garage the box (3). A wrong kind passes building id 1–4 to Incorrect.
    /// Any other name does nothing, and a brick always counts as BrickMistake.
    /// </summary>
    private void CheckBuilding(string building)
    {
        if (_type == 4)
        {
            BrickMistake();
            return;
        }

        if (building == "Building_1")
        {
            if (_type == 1) // tape
            {
                Correct();
            }
            else
            {
                Incorrect(1);
            }
        }
        else if (building == "Building_2")
        {
            if (_type == 0) // glass
            {
                Correct();
            }
            else
            {
                Incorrect(2);
            }
        }
        else if (building == "Building_3_DoorsOpen")
        {
            if (_type == 2) // doc
            {
                Correct();
            }
            else
            {
                Incorrect(3);
            }
        }
        else if (building == "Building_4_Garage")
        {
            if (_type == 3) // cabinet
            {
                Correct();
            }
            else
            {
                Incorrect(4);
            }
        }
    }

    /// <summary>
    /// Every fifth correct sort plays effect 2 and zeroes the counter, for example counter 4
    /// becomes 5, the effect plays, and the counter is set to 0. The item then shrinks out through
    /// Removing.
    /// </summary>
    private void Correct()
    {
        game.effectCounter++;

        if (game.effectCounter >= 5)
        {
            PlayFX(2);
            game.effectCounter = 0;
        }

        game._objectOnScreen = false;
        game.Correct();
        Tip_First.SetActive(false);
        StartCoroutine(Removing());
    }

    private void Incorrect(int buildingID)
    {
        game._objectOnScreen = false;
        game.Incorrect(_type, buildingID);
        StartCoroutine(Removing());
    }

    /// <summary>
    /// _objectOnScreen is cleared even after the round ended, but game.Missed runs only during the
    /// round.
    /// </summary>
    private void Missed()
    {
        game._objectOnScreen = false;
        
        if (game._endedRound)
        {
            return;
        }

        game.Missed();
    }

    private void MissedBrick()
    {
        game._objectOnScreen = false;

        if (game._endedRound)
        {
            return;
        }

        game.MissedBrick();
    }

    /// <summary>
    /// Both removes only reset with animation; the brick and non-brick difference lay in the report
    /// at y -1.
    /// </summary>
    private void MissedRemove()
    {
        Reset(true);
    }

    private void MissedBrickRemove()
    {
        Reset(true);
    }

    private void MissedWatermelon()
    {
        Reset();
    }

    /// <summary>
    /// Resets at once, without the shrink used by Correct and Incorrect.
    /// </summary>
    private void BrickMistake()
    {
        game.BrickMistake();
        Reset();
    }

    /// <summary>
    /// Plays the explosion and effect 0 and hides all brick meshes. The item then stays busy for
    /// 1.5 seconds before Reset.
    /// </summary>
    private void DestroyedBrick()
    {
        AudioManager.Instance.PlayAudio(AudioManager.Instance.brickDestroy);
        Tip_Brick.SetActive(false);

        game.DestroyedBrick();
        PlayFX(0);

        Explosion.SetActive(true);
        Explosion.GetComponent<ParticleSystem>().Play();

        Brick1a.SetActive(false);
        Brick1b.SetActive(false);
        Brick1c.SetActive(false);
        Brick2a.SetActive(false);
        Brick2b.SetActive(false);
        Brick2c.SetActive(false);

        StartCoroutine(DestroyingBrick());
    }

    IEnumerator DestroyingBrick()
    {
        _destroyingBrick = true;
        
        yield return new WaitForSeconds(1.5f);

        _destroyingBrick = false;
        Reset();
    }

    private void HitBrick()
    {
        AudioManager.Instance.PlayAudio(AudioManager.Instance.brickHit);
        Hit.SetActive(true);
        Hit.GetComponent<ParticleSystem>().Play();
    }

    private void HitWatermelon()
    {
        AudioManager.Instance.PlayAudio(AudioManager.Instance.brickHit);
        SplatLarge.SetActive(true);
        SplatLarge.GetComponent<ParticleSystem>().Play();
        Splash.SetActive(true);
        Splash.GetComponent<ParticleSystem>().Play();
    }

    /// <summary>
    /// game.CompletedWatermelon and effect 1 fire only when game._watermelonCount has reached 0.
    /// ClickWatermelon lowers that count on each tap.
    /// </summary>
    private void DestroyWatermelon()
    {
        AudioManager.Instance.PlayAudio(AudioManager.Instance.brickHit);
        SplatSmall.SetActive(true);
        SplatSmall.GetComponent<ParticleSystem>().Play();
        Splash.SetActive(true);
        Splash.GetComponent<ParticleSystem>().Play();

        if (game._watermelonCount == 0)
        {
            game.CompletedWatermelon();
            PlayFX(1);
        }

        StartCoroutine(DestroyingWatermelon());
    }

    IEnumerator DestroyingWatermelon()
    {
        _destroyingBrick = true;

        yield return new WaitForSeconds(2.5f);

        _destroyingBrick = false;
        Reset();
    }

    /// <summary>
    /// Starts the shrink in LateUpdate; the busy flag is cleared later in DoneScaling.
    /// </summary>
    IEnumerator Removing()
    {
        _destroyingBrick = true;

        _scaler = true;

        yield break;
    }

    private void DoneScaling()
    {
        _scaler = false;
        _destroyingBrick = false;

        // The shrink changed the scale, so it is restored before the item can drop again.
        transform.localScale = originalScale;

        Reset();
    }

    /// <summary>
    /// Returns the item to idle: not falling, at y 1.9 and z 0, with shapes and tips hidden and the
    /// collider restored from Start's values. With animation true, it also fires Parent's Reset
    /// trigger and moves Parent back. It leaves _type, _speed, x and rotation as they are.
    /// </summary>
    private void Reset(bool animation = true)
    {
        _buzzerPlayed = false;

        _falling = false;

        SetYValue();
        SetZValue();

        Box.SetActive(false);
        Tape.SetActive(false);
        Document.SetActive(false);

        Brick1a.SetActive(false);
        Brick1b.SetActive(false);
        Brick1c.SetActive(false);
        Brick2a.SetActive(false);
        Brick2b.SetActive(false);
        Brick2c.SetActive(false);

        Watermelon.SetActive(false);
        WatermelonPiece.SetActive(false);

        Bottle.SetActive(true);
        Cap.SetActive(true);

        // Reset Boxcollder Back to normal
        BoxCollider b = GetComponent<Collider>() as BoxCollider;
        b.size = originalBoxCollider;
        Vector3 center = b.center;
        center.x = originalBoxColliderTransform;
        b.center = center;

        // Bottle and cap end hidden; SetType shows them again for kinds 0–2.
        Bottle.SetActive(false);
        Cap.SetActive(false);

        Tip_First.SetActive(false);
        Tip_Brick.SetActive(false);
        Tip_Watermelon.SetActive(false);

        if (animation)
        {
            Parent.GetComponent<Animator>().SetTrigger("Reset");
            Parent.transform.localPosition = ParentOriginalpos;
        }
    }

    private bool MakeBrick() // decides if next object will be a brick
    {
        return game.MakeBrick();
    }

    private void RandomizeLiquidColor()
    {
    }

    /// <summary>
    /// Includes this item; ValidXValue skips it by comparing GameObject names.
    /// </summary>
    private void GetAllObjects()
    {
        objects = FindObjectsOfType(typeof(GloopObject)) as GloopObject[];
    }

    /// <summary>
    /// Returns false if another falling item lies within 0.35 in local x. For example, 0.2 against
    /// 0.5 differs by 0.3 and fails. Items sharing this item's name are treated as itself.
    /// </summary>
    private bool ValidXValue()
    {
        float x = transform.localPosition.x;

        foreach (var t in objects)
        {
            float tx = t.gameObject.transform.localPosition.x;
            float c = x - tx;

            if (gameObject.name != t.gameObject.name)
            {
                if (Mathf.Abs(c) < 0.35)
                {
                    if (t._falling)
                    {
                        return false;
                    }
                }
            }
        }
        return true;
    }

    private void SetYValue()
    {
        Vector3 p = transform.localPosition;
        p.y = 1.9f;
        transform.localPosition = p;
    }

    private void SetZValue()
    {
        Vector3 p = transform.localPosition;
        p.z = 0f;
        transform.localPosition = p;
    }

    /// <summary>
    /// Random.value is in [0,1], so x falls in [-0.5,0.4] for a watermelon, [-1,0] for the first
    /// level-1 drop, and [-1.1,1.0] otherwise.
    /// </summary>
    private void SetXValue()
    {
        if (_type == 5)
        {
            SetXValueWatermelon();
        }
        else
        {
            if (game._level == 1 && game.fallenObjects == 0)
            {
                Vector3 p = transform.localPosition;
                p.x = -1f + UnityEngine.Random.value * 1f;
                transform.localPosition = p;
            }
            else
            {
                float a = -1.1f + UnityEngine.Random.value * 2.1f;
                Vector3 p = transform.localPosition;
                p.x = a;
                transform.localPosition = p;
            }
        }
    }

    private void SetXValueWatermelon()
    {
        float a = -0.5f + UnityEngine.Random.value * 0.9f;
        Vector3 p = transform.localPosition;
        p.x = a;
        transform.localPosition = p;
    }

    private void SetZRotation()
    {
        Vector3 r = transform.localEulerAngles;
        r.z = UnityEngine.Random.Range(0, 360);
        transform.localEulerAngles = r;
    }

    /// <summary>
    /// Hides all six meshes, then shows the stage for the new life: 2 shows b, 1 shows c, and 0
    /// destroys the brick. A type-1 brick shows Brick2b, then Brick2c, then explodes.
    /// </summary>
    private void ClickBrick()
    {
        Brick1a.SetActive(false);
        Brick1b.SetActive(false);
        Brick1c.SetActive(false);
        Brick2a.SetActive(false);
        Brick2b.SetActive(false);
        Brick2c.SetActive(false);

        _brickLife = _brickLife - 1;

        if (_brickType == 0)
        {
            if (_brickLife == 2)
            {
                HitBrick();
                Brick1b.SetActive(true);
            }
            else if (_brickLife == 1)
            {
                HitBrick();
                Brick1c.SetActive(true);
            }
            else if (_brickLife == 0)
            {
                DestroyedBrick();
            }
        }
        else if (_brickType == 1)
        {
            if (_brickLife == 2)
            {
                HitBrick();
                Brick2b.SetActive(true);
            }
            else if (_brickLife == 1)
            {
                HitBrick();
                Brick2c.SetActive(true);
            }
            else if (_brickLife == 0)
            {
                DestroyedBrick();
            }
        }
        else
        {
            Debug.Log("This shouldn't happen!");
        }
    }

    /// <summary>
    /// Each tap lowers game._watermelonCount. The first tap (2 to 1) splits the melon: it shows the
    /// piece, fires SplitLeft, calls game.SplitWatermelon and speeds up. The next tap destroys it.
    /// </summary>
    private void ClickWatermelon()
    {
        _watermelonLife = _watermelonLife - 1;
        game._watermelonCount--;
        if (_watermelonLife == 1)
        {
            Tip_Watermelon.SetActive(false);
            game.SplitWatermelon();

            Parent.GetComponent<Animator>().SetTrigger("SplitLeft");

            Watermelon.SetActive(false);
            WatermelonPiece.SetActive(true);

            HitWatermelon();

            _speed = 0.9f;
        }
        else
        {
            Watermelon.SetActive(false);
            WatermelonPiece.SetActive(false);
            DestroyWatermelon();
        }

    }

    /// <summary>
    /// 0 plays Good, 1 Excellent and 2 Awesome, placed at the item's local position; Excellent and
    /// Awesome keep their own z. A request is ignored while that effect's 2-second guard runs.
    /// </summary>
    public void PlayFX(int i)
    {
        Vector3 p;
        p = transform.localPosition;

        if (i == 0 && !_playingFX_Good)
        {
            FX_Good.transform.localPosition = p;
            FX_Good.SetActive(true);
            FX_Good.GetComponent<ParticleSystem>().Play();
            FX_Good.GetComponent<AudioSource>().Play();
            StartCoroutine(PlayingFX_Good());
        }
        else if (i == 1 && !_playingFX_Excellent)
        {
            p.z = FX_Excellent.transform.localPosition.z;
            FX_Excellent.transform.localPosition = p;
            FX_Excellent.SetActive(true);
            FX_Excellent.GetComponent<ParticleSystem>().Play();
            FX_Excellent.GetComponent<AudioSource>().Play();
            StartCoroutine(PlayingFX_Excellent());
        }
        else if (i == 2 && !_playingFX_Awesome)
        {
            p.z = FX_Awesome.transform.localPosition.z;
            FX_Awesome.transform.localPosition = p;
            FX_Awesome.SetActive(true);
            FX_Awesome.GetComponent<ParticleSystem>().Play();
            FX_Awesome.GetComponent<AudioSource>().Play();
            StartCoroutine(PlayingFX_Awesome());
        }
    }

    IEnumerator PlayingFX_Good()
    {
        _playingFX_Good = true;
        yield return new WaitForSeconds(2f);
        _playingFX_Good = false;
    }

    IEnumerator PlayingFX_Excellent()
    {
        _playingFX_Excellent = true;
        yield return new WaitForSeconds(2f);
        _playingFX_Excellent = false;
    }

    IEnumerator PlayingFX_Awesome()
    {
        _playingFX_Awesome = true;
        yield return new WaitForSeconds(2f);
        _playingFX_Awesome = false;
    }


    /// <summary>
    /// Only bricks and watermelons react to taps, and only while the game is not frozen, no miss
    /// has been reported, the item is not busy and the round is still on.
    /// </summary>
    public void TapCheck()
    {
        if (game._freeze)
        {
            return;
        }

        if (_buzzerPlayed)
        {
            return;
        }

        if (_destroyingBrick)
        {
            return;
        }

        if (game._endedRound)
        {
            return;
        }

        if (_type == 4)
        {
            ClickBrick();
            return;
        }

        if (_type == 5)
        {
            ClickWatermelon();
            return;
        }
    }

    //Checks if the object can be dragged or not
    public bool CheckIfCanDrag()
    {
        // When the game is frozen or the round has ended, a held item is released and the cursor
        // is shown. In level 2, a round end also resets the item, before the type checks run.
        if (game._freeze)
        {
            if (_clicked == true)
            {
                _clicked = false;

                Cursor.visible = true;

                _grabbed = false;
            }
            return false;
        }

        if (_buzzerPlayed)
        {
            return false;
        }

        if (game._endedRound)
        {
            if (_clicked == true)
            {
                _clicked = false;

                Cursor.visible = true;

                _grabbed = false;

                if (game._level == 2)
                {
                    Reset();
                }
            }
            return false;
        }

        if (_type == 4 || _type == 5)
        {
            return false;
        }

        if (_destroyingBrick)
        {
            return false;
        }
        return true;
    }

    //Checks if the object is neither a brick nor a watermelon
    public bool BottleCheck()
    {
        if (_type == 4 || _type == 5)
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// Disables every collider, including this item's and its parent's, so the ray from the release
    /// point passes the dragged item and hits what lies beneath, up to 100 units away. Only a hit
    /// tagged Building is sorted, and the colliders are re-enabled on every path at the end.
    /// </summary>
    public void ManualOnMouseUp(Vector3 pos)
    {
        game.SetAllColliders(false);

        gameObject.GetComponent<BoxCollider>().enabled = false;
        gameObject.transform.parent.gameObject.GetComponent<BoxCollider>().enabled = false;

        Ray ray = Camera.main.ScreenPointToRay(pos);

        RaycastHit hit;   
        if (Physics.Raycast(ray, out hit, 100f))
        {
            string building = hit.collider.gameObject.name;

            Debug.Log("Dragged the gloop onto: " + building);
            
            if (hit.transform.tag == "Building")
            {
                gotoBuilding = hit.collider.gameObject.name;
                Debug.Log(gameObject.name + " OnMouseUp() - " + gotoBuilding);

            // Re-enable box collider for dragging Glop
                gameObject.GetComponent<BoxCollider>().enabled = true;
                gameObject.transform.parent.gameObject.GetComponent<BoxCollider>().enabled = true;

                // See if it was the correct building
                CheckBuilding(gotoBuilding);    
            } else {
                Debug.Log(gameObject.name + " OnMouseUp() - NO BUILDING");
            }
              
        }

        // Re-enable box collider for dragging Glop
        gameObject.GetComponent<BoxCollider>().enabled = true;
        gameObject.transform.parent.gameObject.GetComponent<BoxCollider>().enabled = true;
        game.SetAllColliders(true);
    }   
}
