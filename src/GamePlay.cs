using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

using DG.Tweening;

using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The match-3 board screen: the cells, the level's score, moves and objectives, and the tutorials shown on it.
/// </summary>
public partial class GamePlay : MonoBehaviour {
    public static GamePlay instance;
    /// <summary>"Regular" when a map level is started (LevelTournament_Boost).</summary>
    public static string LevelType;

    // Board: the cells [i][j], and what a match or blast collects on its way.
    public List<List<BlockManager>> _BlockList = new List<List<BlockManager>>();
    public GameProcess gameProcess;
    public Transform ObjectiveRootContainer;
    public List<BlockManager> PlusPowerBlocks = new List<BlockManager>(), objectDList = new List<BlockManager>(), matchedBlocks = new List<BlockManager>();
    public List<GameObject> destroyedObject = new List<GameObject>(), colorBlastContainer = new List<GameObject>(), LockContainer = new List<GameObject>(), DartContainer = new List<GameObject>(),
        TNTContainer = new List<GameObject>(), allBombCounter = new List<GameObject>(), objAList = new List<GameObject>(), generateSurprisePower = new List<GameObject>(), locksReadyToBlast = new List<GameObject>();
    public List<int> affectedColumns = new List<int>(), orderNo = new List<int>(), ColorForBossHit = new List<int>();
    public bool[] objectives = new bool[8];
    public Dictionary<string, int> candyCounter = new Dictionary<string, int>(), newCandyCounter = new Dictionary<string, int>();

    // Level state: score, mode ("Move" or "Time"), counters, and how the level ended.
    public int levelScore, moveCounter, timeCounter, bossMode, TournamentBlastCounter;
    public int stripeCounter, wrapCounter, chocolateCounter, keyCounter, objACounter, objBCounter, fishCollectCombo = 1;
    public string mode = "Move", extraTime = "0";
    public float aspectDiff = 1f;
    public bool powerGenerated, IsEpisodeAvailable, gameOver, gameComplete, askedOnce, sugerCrushComplete, isRescueDone, doShowRescueVideo;
    public GameObject joker;

    // Tutorials: one is showing, its step, and the Skip button.
    public bool helpIsOn, helpTouch, skipHelp, helpNewRainbowCombBool;
    public int helpNewBombStage, helpNewCombinationsStage, helpNewGiftStage, helpNewStripeStage, helpNewRainbowCombStage, helpPowerBreakerStage;
    // Board input: swipes are taken only while gameInput is on and the board is not busy (canBeSwiped).
    public bool gameInput = true, boardBusy;
    public void EnableGameInput() { gameInput = true; } public void DisableGameInput() { gameInput = false; } public bool canBeSwiped() { return !boardBusy; } public void StartHint() { }

    public AudioClip ButterflyAnimClip, StripeBlastClip5, WrapBlastClip, plusArrowBlast, tntDiffuse, mysteryObjBlast, wobbleCollect, smilyCollect, BirdGoingUp, surprisePowerReducedCount, surprisePowerReducedCountC;

    void Awake()
    {
        instance = this;
        gameProcess = GetComponent<GameProcess>();
    }

    /// <summary>Adds to the level score (colourId "-1" and a zero pos: no score popup).</summary>
    void AddScore(int score, Vector3 pos, string colourId)
    {
        levelScore += score;
    }

    /// <summary>Plays the clip once after the delay, if sound is on.</summary>
    IEnumerator PlayClip(AudioClip clip, float delay = 0f)
    {
        yield return new WaitForSeconds(delay);
        transform.audio_playOneShot(clip);
    }

    /// <summary>Counts a collected candy by colour ("Candy_3"); false takes it back (a special piece).</summary>
    void UpdateCandyCounter(BlockManager b, bool add)
    {
        string key = b._Candy.name.Substring(0, 7);
        candyCounter[key] = (candyCounter.ContainsKey(key) ? candyCounter[key] : 0) + (add ? 1 : -1);
    }

    /// <summary>Counts a collected special piece by its tag.</summary>
    void UpdateNewCandyCounter(BlockManager b, bool add)
    {
        string key = b._Candy.tag;
        newCandyCounter[key] = (newCandyCounter.ContainsKey(key) ? newCandyCounter[key] : 0) + (add ? 1 : -1);
    }

    /// <summary>The cells whose candy's name starts with that prefix ("Candy_3").</summary>
    List<BlockManager> GetAllSameTypedObject(string prefix)
    {
        return _BlockList.SelectMany(l => l).Where(b => prefix != "" && b._Candy != null && b._Candy.name.StartsWith(prefix)).ToList();
    }

    List<BlockManager> GetAllSameTypedObject(BlockManager block)
    {
        return GetAllSameTypedObject(block._Candy.name.Substring(0, 7));
    }

    /// <summary>Adds the cells to the ones the next UpdateMatchBlocks clears.</summary>
    void addToMatchedBlock(List<BlockManager> blocks)
    {
        foreach (BlockManager b in blocks)
            if (!matchedBlocks.Contains(b)) matchedBlocks.Add(b);
    }

    void ShuffleGenericList<T>(List<T> list)
    {
        for (int i = list.Count - 1; i > 0; i--)
        {
            int j = UnityEngine.Random.Range(0, i + 1);
            T t = list[i]; list[i] = list[j]; list[j] = t;
        }
    }

    /// <summary>Shows the moves (or seconds) left.</summary>
    void updateMovesCountText(int count, bool animate)
    {
        gameProcess.moveortimeCounter.text = count.ToString();
    }

    /// <summary>Takes a cleared candy off the board.</summary>
    IEnumerator RecycleThisCandy(GameObject candy)
    {
        candy.SetActive(false);
        Destroy(candy);
        yield break;
    }

    /// <summary>The cells a line blast from b clears, b excluded (1 vertical, 2 horizontal, 3 both, 6 the tag-20 shape).</summary>
    List<BlockManager> GetEntireLineByBlock(BlockManager b, int direction) { return new List<BlockManager>(); }
    /// <summary>The cells of the size x size square around b, b excluded.</summary>
    List<BlockManager> GetSquareMatrix(BlockManager b, int size, bool a, bool c) { return new List<BlockManager>(); }
    /// <summary>Turns the candy into a special piece (power 1/2 stripe, 3 wrapper).</summary>
    IEnumerator AddPowerEffectToCandy(BlockManager b, int power, bool a, bool c, bool d, bool e, int f, GameObject g, bool h) { yield break; }
    /// <summary>Clears the matched cells (DestroyThisCandy), then refills the affected columns and cascades.</summary>
    IEnumerator UpdateMatchBlocks() { yield break; }
    /// <summary>Dims the board behind the rainbow's butterflies (twice as long for two colours).</summary>
    IEnumerator BlackBgAnimForButterfly(bool twoColours) { yield break; }
    /// <summary>Ends a butterfly's flight at its target and returns it.</summary>
    IEnumerator butterEndAnim(Transform butterfly, string colourId) { yield break; }
    /// <summary>Plays a plain candy's collect effect.</summary>
    IEnumerator collectAnim(BlockManager b) { yield break; }
    /// <summary>The rainbow was used by a swap rather than a tap.</summary>
    void rainbowUsedWithoutTap() { }
    /// <summary>Blasts the bonus balloons for a special piece.</summary>
    void BlastBonusBalloons(int count) { }
    /// <summary>Plays the disco ball's collect effect.</summary>
    void CollectDiscoBallAnim(BlockManager b) { }
    /// <summary>Puts a new piece on the cell as the level's odds say.</summary>
    void generateAsPerPro(BlockManager b, string tag) { }
    /// <summary>Stops (starts) the low-moves pulse on the power buttons.</summary>
    public void StopHighlightingPower() { }
    public void StartHighlightingPower() { }
    /// <summary>Runs the time level's countdown again (after a rescue).</summary>
    public void startTimer() { }
    /// <summary>Clear the piece of that tag (8, 18, 19, 24, 25, 29, 34) from its cell.</summary>
    void case8(BlockManager b, GameObject candy) { }
    void case18(BlockManager b, GameObject candy) { }
    void case19(BlockManager b, GameObject candy) { }
    void case24(BlockManager b, GameObject candy) { }
    void case25(BlockManager b, GameObject candy) { }
    IEnumerator case29(BlockManager b, GameObject candy) { yield break; }
    IEnumerator case34(BlockManager b, GameObject candy) { yield break; }

    /// <summary>
    /// Coroutine for a rainbow candy matched with others. UpdatedBlocks holds the matched blocks,
    /// and the rainbow candy is the one tagged "4". matchType 1 turns each target into a random
    /// power (1 or 2) worth 250 points, and any other value gives power 3 worth 500.
    /// </summary>
    private IEnumerator rainbowMatching(List<BlockManager> UpdatedBlocks, int matchType = 1)

    {
        // Defaults to "1" so that if no rainbow candy is in the list, the colour id still forms a
        // valid name such as "Candy_1".
        string candyNo = "1";
        string candyName = string.Empty;
        List<BlockManager> block1 = new List<BlockManager>(), block2 = new List<BlockManager>();
        List<BlockManager> rainbowBlockList = new List<BlockManager>();
        Vector3 butterfliesGenerarion = Vector3.zero;
        BlockManager butterfly = null;
        bool changedSprite = false;
        foreach (BlockManager b in UpdatedBlocks)
        {
            // A tag of "4" marks the rainbow candy. Every other block supplies the colour being
            // matched through candyName.
            if (b._Candy.tag == "4")
            {
                var particle = ParticleSpawner.ParticlePool.Spawn("butterSpriteAnim_Blast");
                particle.transform.position = new Vector3(b._Candy.transform.position.x, b._Candy.transform.position.y, b._Candy.transform.position.z - 1f);
                butterfliesGenerarion = new Vector3(b._Candy.transform.position.x, b._Candy.transform.position.y, b._Candy.transform.position.z - 1f);
                butterfly = b;
                // Retags the rainbow as a plain candy ("0") before its name is trimmed, so the
                // later filters and counter see it as ordinary.
                b._Candy.tag = "0";
                UpdateCandyCounter(b, false);
                // Drops everything from the first comma onward. IndexOf returns -1 when there is
                // no comma, and Remove then throws, so a rainbow candy's name must contain a
                // comma.
                b._Candy.name = b._Candy.name.Remove(b._Candy.name.IndexOf(','));
                // A sprite other than "butterflyMain" means the rainbow's colour was changed. Both
                // its own colour and the matched colour then become targets.
                if (b._Candy.transform.GetComponent<tk2dSprite>().CurrentSprite.name.Equals("butterflyMain") == false)
                {
                    changedSprite = true;
                    if (Constants.LevelNo == "4")
                    {
                        if (IsEpisodeAvailable == false || (IsEpisodeAvailable && !EpisodeScreenManager.instance.EpisodeData._isSpecialEpisode && !EpisodeScreenManager.instance.isEventLevel))
                        {
                            GameController.instance.LogFlurryEvent("Game_Play_Rainbow_Power_Behave_Tap", "1_Level_4_Rainbow_Color_Change_Use", "Color_Change_Count");
                        }
                    }
                }
                rainbowBlockList.Add(b);
                // Reads the single character at index 6 of the trimmed name. For "Candy_3" this
                // gives "3". The scheme only supports colour ids of one digit.
                candyNo = b._Candy.name.Substring(6, 1);
            }
            else {
                // Keeps the first seven characters, for example "Candy_5". If several non-rainbow
                // blocks are present, the last one wins.
                candyName = b._Candy.name.Substring(0, 7);
            }
        }
        // A changed rainbow that has ended up the same colour as the match has only one colour to
        // target. Treating it as unchanged stops the same candies from being processed twice.
        if (candyName.Equals("Candy_" + candyNo) == true)
        {
            changedSprite = false;
        }
        StartCoroutine(BlackBgAnimForButterfly(changedSprite));
        if (changedSprite == true)
        {
            block1.AddRange(GetAllSameTypedObject("Candy_" + candyNo));
            block2.AddRange(GetAllSameTypedObject(candyName));
        }
        else {
            block1.AddRange(GetAllSameTypedObject(candyName));
        }
        List<BlockManager> removableFrom1 = new List<BlockManager>();
        foreach (BlockManager b in block1)
        {
            // Keeps only plain candies (tag "0") that are not the rainbow itself. Candies that are
            // already special, and empty cells, are excluded.
            if (b._Candy == null || (b._Candy != null && b._Candy.tag != "0") || rainbowBlockList.Contains(b))
            {
                removableFrom1.Add(b);
            }
        }
        foreach (BlockManager b in removableFrom1)
        {
            block1.Remove(b);
        }
        List<BlockManager> removableFrom2 = new List<BlockManager>();
        foreach (BlockManager b in block2)
        {
            if (b._Candy == null || (b._Candy != null && b._Candy.tag != "0") || rainbowBlockList.Contains(b))
            {
                removableFrom2.Add(b);
            }
        }
        foreach (BlockManager b in removableFrom2)
        {
            block2.Remove(b);
        }
        // Distinct guards against the lookup returning the same block more than once, which would
        // power it up twice.
        block1 = block1.Distinct().ToList();
        block2 = block2.Distinct().ToList();
        foreach (List<BlockManager> list in _BlockList)
        {
            foreach (BlockManager b in list)
            {
                if (PlusPowerBlocks.Contains(b) == false)
                {
                    // Dims the board for the butterfly effect. Blocks in PlusPowerBlocks keep
                    // their "root" visible.
                    b._Block.Find("root").gameObject.SetActive(false);
                }
                // Hides every candy that is not involved, so only the targets, the rainbow and
                // candies held by the colour-blast, lock or dart containers stay visible during
                // the effect. The same blocks are shown again at the end.
                if (!rainbowBlockList.Contains(b) && !block1.Contains(b) && !block2.Contains(b)
                    && !colorBlastContainer.Contains(b._Candy)
                    && !LockContainer.Contains(b._Candy) && !DartContainer.Contains(b._Candy)
                    && b._Candy != null)
                {
                    b._Candy.SetActive(false);
                }
            }
        }
        StartCoroutine(PlayClip(ButterflyAnimClip, 0));
        var gDestroyTransform = ParticleSpawner.ParticlePool.Spawn("rainbow blast");
        gDestroyTransform.transform.position = new Vector3(butterfliesGenerarion.x, butterfliesGenerarion.y, butterfliesGenerarion.z);
        string id = "1";
        bool foundId = false;
        foreach (BlockManager b in block1)
        {
            if (b._Candy != null)
            {
                if (b != butterfly)
                {
                    // The colour id is taken once from the first target. Every candy in the list
                    // has the same colour, so one id picks the butterfly sprite for them all.
                    if (foundId == false)
                    {
                        foundId = true;
                        id = b._Candy.name.Substring(6, 1);
                    }
                    Transform trans = null;
                    if (id == "1")
                    {
                        trans = ParticleSpawner.ParticlePool.Spawn("butterSpriteAnim_Blue");
                    }
                    else if (id == "2")
                    {
                        trans = ParticleSpawner.ParticlePool.Spawn("butterSpriteAnim_Orange");
                    }
                    else if (id == "3")
                    {
                        trans = ParticleSpawner.ParticlePool.Spawn("butterSpriteAnim_Purple");
                    }
                    else if (id == "4")
                    {
                        trans = ParticleSpawner.ParticlePool.Spawn("butterSpriteAnim_Yellow");
                    }
                    else if (id == "5")
                    {
                        trans = ParticleSpawner.ParticlePool.Spawn("butterSpriteAnim_Green");
                    }
                    else if (id == "6")
                    {
                        trans = ParticleSpawner.ParticlePool.Spawn("butterSpriteAnim_Red");
                    }
                    else if (id == "7")
                    {
                        trans = ParticleSpawner.ParticlePool.Spawn("butterSpriteAnim_Pink");
                    }
                    // A z of -11 draws the butterflies in front of the board while they fly from
                    // the rainbow to each target.
                    trans.transform.position = new Vector3(butterfliesGenerarion.x, butterfliesGenerarion.y, -11f);
                    trans.gameObject.AddComponent<SlerpTest1>().startAnimation(trans.transform.position, new Vector3(b._Candy.transform.position.x, b._Candy.transform.position.y, trans.transform.position.z));
                    StartCoroutine(butterEndAnim(trans, id));
                }
            }
        }
        // Waits for the butterflies to arrive before the targets change.
        yield return new WaitForSeconds(1f);
        foreach (BlockManager blk in block1)
        {
            // Cleared before each candy, which lets every target receive its own power effect.
            powerGenerated = false;
            if (matchType == 1)
            {
                // Random.Range with int bounds excludes the upper bound, so the power is always 1
                // or 2.
                yield return StartCoroutine(AddPowerEffectToCandy(blk, UnityEngine.Random.Range(1, 3), false, true, false, false, 0, null, false));
                AddScore(250, new Vector3(), "-1");
            }
            else {
                yield return StartCoroutine(AddPowerEffectToCandy(blk, 3, false, true, false, false, 0, null, false));
                AddScore(500, new Vector3(), "-1");
            }
        }
        // Clears the first colour before the second wave starts, so the two waves never overlap.
        yield return StartCoroutine(UpdateMatchBlocks());
        if (changedSprite == true) {
            StartCoroutine(PlayClip(ButterflyAnimClip, 0));
            var gDestroyTransformButter = ParticleSpawner.ParticlePool.Spawn("rainbow blast");
            gDestroyTransformButter.transform.position = new Vector3(butterfliesGenerarion.x, butterfliesGenerarion.y, butterfliesGenerarion.z);
            foundId = false;
            foreach (BlockManager b in block2)
            {
                if (b._Candy != null)
                {
                    if (b != butterfly)
                    {
                        if (foundId == false)
                        {
                            foundId = true;
                            id = b._Candy.name.Substring(6, 1);
                        }
                        Transform trans = null;
                        if (id == "1")
                        {
                            trans = ParticleSpawner.ParticlePool.Spawn("butterSpriteAnim_Blue");
                        }
                        else if (id == "2")
                        {
                            trans = ParticleSpawner.ParticlePool.Spawn("butterSpriteAnim_Orange");
                        }
                        else if (id == "3")
                        {
                            trans = ParticleSpawner.ParticlePool.Spawn("butterSpriteAnim_Purple");
                        }
                        else if (id == "4")
                        {
                            trans = ParticleSpawner.ParticlePool.Spawn("butterSpriteAnim_Yellow");
                        }
                        else if (id == "5")
                        {
                            trans = ParticleSpawner.ParticlePool.Spawn("butterSpriteAnim_Green");
                        }
                        else if (id == "6")
                        {
                            trans = ParticleSpawner.ParticlePool.Spawn("butterSpriteAnim_Red");
                        }
                        else if (id == "7")
                        {
                            trans = ParticleSpawner.ParticlePool.Spawn("butterSpriteAnim_Pink");
                        }
                        // Only this second wave calls iTween.Init on the pooled butterfly before
                        // moving it.
                        iTween.Init(trans.gameObject);
                        trans.transform.position = new Vector3(butterfliesGenerarion.x, butterfliesGenerarion.y, -11f);
                        trans.gameObject.AddComponent<SlerpTest1>().startAnimation(trans.transform.position, new Vector3(b._Candy.transform.position.x, b._Candy.transform.position.y, trans.transform.position.z));
                        StartCoroutine(butterEndAnim(trans, id));
                    }
                }
            }
            yield return new WaitForSeconds(1f);
            foreach (BlockManager blk in block2)
            {
                powerGenerated = false;
                if (matchType == 1)
                {
                    yield return StartCoroutine(AddPowerEffectToCandy(blk, UnityEngine.Random.Range(1, 3), false, true, false, false, 0, null, false));
                    AddScore(250, new Vector3(), "-1");
                }
                else {
                    yield return StartCoroutine(AddPowerEffectToCandy(blk, 3, false, true, false, false, 0, null, false));
                    AddScore(500, new Vector3(), "-1");
                }
            }
            yield return StartCoroutine(UpdateMatchBlocks());
        }
        foreach (var blk in UpdatedBlocks)
        {
            // Tag "1" gets a vertical scale component and tag "2" a horizontal one. GetComponent
            // checks first so that the component is never added twice.
            if (blk._Candy.tag == "1")
            {
                if (blk._Candy.GetComponent<scaleV>() == null)
                {
                    blk._Candy.AddComponent<scaleV>();
                }
            }
            else if (blk._Candy.tag == "2")
            {
                if (blk._Candy.GetComponent<scaleH>() == null)
                {
                    blk._Candy.AddComponent<scaleH>();
                }
            }
        }
        // The rainbow candy is cleared last, after both colour waves have finished.
        addToMatchedBlock(rainbowBlockList);
        yield return StartCoroutine(UpdateMatchBlocks());
        if (changedSprite == false)
        {
            // Only a rainbow whose colour was not changed reports rainbowUsedWithoutTap.
            rainbowUsedWithoutTap();
        }
        foreach (List<BlockManager> list in _BlockList)
        {
            foreach (BlockManager b in list)
            {
                if (PlusPowerBlocks.Contains(b) == false)
                {
                    b._Block.Find("root").gameObject.SetActive(true);
                }
                // Shows the hidden candies again. Targets stay hidden because the match update
                // cleared them.
                if (!block1.Contains(b) && !block2.Contains(b)
                    && b._Candy != null)
                {
                    b._Candy.SetActive(true);
                }
            }
        }
    }
}
