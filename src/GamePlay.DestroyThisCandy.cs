/*
 * Runs as a coroutine that removes one candy from a board block, adds its score and then runs the
 * effect chosen by the candy's numeric tag. Special candies start a new DestroyThisCandy coroutine
 * for every block they hit, so a chain reaction spreads as many coroutines running side by side.
 * The shared destroyedObject list keeps any candy from being handled twice, and affectedColumns
 * gathers every column touched. Most branches end the same way: they detach the candy from the
 * block, move block types 42, 43 and 46 to 44, 45 and 47, and hand the GameObject to
 * RecycleThisCandy.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public partial class GamePlay : MonoBehaviour
{
    /// <summary>
    /// Destroys the candy on b and runs its tag-specific effect; specialCase is only tested for the
    /// value 1, which shrinks a wrapped blast from 5 to 3, and cases 3, 20 and 27 pass it on to the
    /// candies they destroy.
    /// </summary>
    private IEnumerator DestroyThisCandy(BlockManager b, int specialCase = 0)
    {
        // A chain blast can reach the same candy more than once, for example a stripe whose line
        // crosses a wrap's square. The first call records the candy in destroyedObject, and any
        // later call for it stops here.
        if (b == null || b._Candy == null || destroyedObject.Contains(b._Candy)) yield break;

        // The candy is recorded before any other work, so recursive calls started further down
        // that come back to this block return at once.
        destroyedObject.Add(b._Candy);
        // Every destroyed candy earns 25 points before its type adds anything, even types that the
        // switch below does not handle.
        AddScore(25, new Vector3(), "-1");
        // Keeps a reference to the candy GameObject, because most branches clear b._Candy before
        // recycling it.
        GameObject candyToRecycle = b._Candy;
        // The colour number is the character at index 6 of the name, so a name beginning "Candy_3"
        // gives 3. Names must be at least 7 characters long, and that character must be a digit.
        int candyNo = int.Parse(b._Candy.name.Substring(6, 1));

        // The morph particle is only considered for tags outside this list and outside 1..4. Tag
        // "0" gives Clamp(0,1,4) = 1, which differs from 0, so it qualifies. Tag "3" clamps to
        // itself and is skipped. Listed tags are matched as strings before int.Parse runs, but the
        // switch below also parses the tag, so every tag must be numeric.
        if (!new[] { "29","34","24","23","17","35","16","18","19","8","12","13","15","25","10" }.Contains(b._Candy.tag)
            && int.Parse(b._Candy.tag) != Mathf.Clamp(int.Parse(b._Candy.tag), 1, 4))
        {
            // The particle plays directly when the colour is neither an order entry (checked as
            // candyNo - 1) nor in ColorForBossHit. Otherwise it plays only if the sprite currently
            // shown differs from the object's name.
            if (!orderNo.Contains(candyNo - 1) && !ColorForBossHit.Contains(candyNo))
            {
                // The pool key is built from the first 7 characters of the candy name, so colour 3
                // looks up "morph-final-Candy_3" when the name starts that way.
                string poolName = "morph-final-" + b._Candy.name.Substring(0, 7);
                var particle = ParticleSpawner.ParticlePool.Spawn(poolName);
                if (particle != null)
                {
                    // Sets the particle's layer and places it 0.5 in front of the block on z, so
                    // it draws over the board. A pool that returns null for the key simply shows
                    // no particle.
                    particle.gameObject.SetLayerRecursively(8);
                    particle.transform.position = new Vector3(b._Block.transform.position.x, b._Block.transform.position.y, b._Block.transform.position.z - 0.5f);
                }
            }
            else if (b._Candy.GetComponent<tk2dSprite>().CurrentSprite.name != b._Candy.name)
            {
                string poolName = "morph-final-" + b._Candy.name.Substring(0, 7);
                var particle = ParticleSpawner.ParticlePool.Spawn(poolName);
                if (particle != null)
                {
                    particle.gameObject.SetLayerRecursively(8);
                    particle.transform.position = new Vector3(b._Block.transform.position.x, b._Block.transform.position.y, b._Block.transform.position.z - 0.5f);
                }
            }
        }

        if (b._Candy != null)
        {
            // Each candy is counted once here. Special types call UpdateCandyCounter again with
            // false, together with UpdateNewCandyCounter.
            UpdateCandyCounter(b, true);
            // fromTearGift can only become true for tags 1, 2, 3, 4 and 7 that carry a
            // "fromGiftTear" child. Where it applies, the branch score is tripled: 150 becomes
            // 450, 250 becomes 750 and 750 becomes 2250.
            bool fromTearGift = false;
            var canBeFromTear = new List<string> { "1", "2", "3", "4", "7" };
            if (canBeFromTear.Contains(b._Candy.tag) && b._Candy.transform.Find("fromGiftTear") != null)
            {
                fromTearGift = true;
            }

            // Tags with no case here, such as 9, 10, 13 or 15, get only the base score and counter
            // update. In that case the candy stays on the block and is not recycled.
            switch (int.Parse(b._Candy.tag))
            {
                case 0:
                    // StartCoroutine runs collectAnim until its first yield before the next line
                    // clears b._Candy, so the animation still finds the candy on the block.
                    StartCoroutine(collectAnim(b));
                    b._Candy = null;
                    // Once the candy is gone, block types 42, 43 and 46 become 44, 45 and 47, and
                    // any other type is left unchanged. The same remap follows every branch that
                    // clears b._Candy.
                    if (b._BlockType == 42) b._BlockType = 44;
                    else if (b._BlockType == 43) b._BlockType = 45;
                    else if (b._BlockType == 46) b._BlockType = 47;
                    // Recycling uses the reference kept before b._Candy was cleared. The recycle
                    // coroutine works on that object and not on the block.
                    if (candyToRecycle != null)
                    {
                        StartCoroutine(RecycleThisCandy(candyToRecycle));
                    }
                    // affectedColumns holds each column ID once, and every branch adds to it only
                    // after checking that the ID is not already there.
                    if (!affectedColumns.Contains(b._ColumnID))
                    {
                        affectedColumns.Add(b._ColumnID);
                    }
                    break;

                case 1:
                    // Tags 1 and 2 are handled identically except for the value passed to
                    // GetEntireLineByBlock. That value is the tag itself, so each of the two
                    // stripe kinds gets its own line.
                    stripeCounter++;
                    BlastBonusBalloons(1);
                    // A stripe from a tear gift scores 450 in place of 150. The colour digit from
                    // the name is passed along with the block position.
                    if (fromTearGift)
                        AddScore(450, b._Block.position, b._Candy.name.Substring(6, 1));
                    else
                        AddScore(150, b._Block.position, b._Candy.name.Substring(6, 1));
                    UpdateCandyCounter(b, false);
                    UpdateNewCandyCounter(b, true);
                    StartCoroutine(PlayClip(StripeBlastClip5));
                    // Each block on the line gets its own DestroyThisCandy coroutine with
                    // specialCase left at 0. A block that is empty or already in destroyedObject
                    // returns immediately, and b._Candy is not cleared in this branch.
                    foreach (var block in GetEntireLineByBlock(b, int.Parse(b._Candy.tag)))
                    {
                        StartCoroutine(DestroyThisCandy(block));
                        if (!affectedColumns.Contains(block._ColumnID))
                            affectedColumns.Add(block._ColumnID);
                    }
                    break;

                case 2:
                    stripeCounter++;
                    BlastBonusBalloons(1);
                    if (fromTearGift)
                        AddScore(450, b._Block.position, b._Candy.name.Substring(6, 1));
                    else
                        AddScore(150, b._Block.position, b._Candy.name.Substring(6, 1));
                    UpdateCandyCounter(b, false);
                    UpdateNewCandyCounter(b, true);
                    StartCoroutine(PlayClip(StripeBlastClip5));
                    // Same flow as tag 1, with the line chosen by the value 2.
                    foreach (var block in GetEntireLineByBlock(b, int.Parse(b._Candy.tag)))
                    {
                        StartCoroutine(DestroyThisCandy(block));
                        if (!affectedColumns.Contains(block._ColumnID))
                            affectedColumns.Add(block._ColumnID);
                    }
                    break;

                case 3:
                    // A wrapped candy scores 250, or 750 from a tear gift, and destroys a square
                    // of blocks around b.
                    wrapCounter++;
                    BlastBonusBalloons(1);
                    if (fromTearGift)
                        AddScore(750, b._Block.position, b._Candy.name.Substring(6, 1));
                    else
                        AddScore(250, b._Block.position, b._Candy.name.Substring(6, 1));
                    UpdateCandyCounter(b, false);
                    UpdateNewCandyCounter(b, true);
                    // The square is 5 wide by default and 3 when specialCase is 1. Because
                    // specialCase is passed to every nested call, wrapped candies hit by this
                    // blast also use the 3-wide square.
                    int matrixSize = 5;
                    if (specialCase == 1) matrixSize = 3;
                    StartCoroutine(PlayClip(WrapBlastClip));
                    foreach (var block in GetSquareMatrix(b, matrixSize, true, true))
                    {
                        StartCoroutine(DestroyThisCandy(block, specialCase));
                        if (!affectedColumns.Contains(block._ColumnID))
                            affectedColumns.Add(block._ColumnID);
                    }
                    break;

                case 4:
                    // Clears every block of this candy's type plus every block of one other colour
                    // taken from gameProcess.ColorComb.
                    chocolateCounter++;
                    BlastBonusBalloons(1);
                    // ColorComb must have at least one entry, since element 0 is read after the
                    // shuffle.
                    List<int> twoColor = gameProcess.ColorComb.ToList();
                    ShuffleGenericList(twoColor);
                    int newOne = twoColor[0];
                    // newOne ends as the last entry in the shuffled list that differs from this
                    // candy's colour. With a shuffled list [2, 5, 3] and colour 3, the result is
                    // 5. If every entry equals the colour, newOne stays at element 0.
                    foreach (int col in twoColor)
                    {
                        if (!col.Equals(int.Parse(b._Candy.name.Substring(6, 1))))
                        {
                            newOne = col;
                        }
                    }
                    // The two lookups can return overlapping blocks, and b itself may be among
                    // them. The destroyedObject guard makes any repeat a no-op.
                    List<BlockManager> bList = new List<BlockManager>();
                    foreach (var bl in GetAllSameTypedObject(b))
                    {
                        bList.Add(bl);
                    }
                    foreach (var bl in GetAllSameTypedObject("Candy_" + newOne))
                    {
                        bList.Add(bl);
                    }
                    // Scores 100 per collected block, so 12 blocks give 1200, or 3600 from a tear
                    // gift. This branch calls UpdateCandyCounter with false but does not call
                    // UpdateNewCandyCounter.
                    if (fromTearGift)
                        AddScore(100 * bList.Count * 3, b._Block.position, b._Candy.name.Substring(6, 1));
                    else
                        AddScore(100 * bList.Count, b._Block.position, b._Candy.name.Substring(6, 1));
                    UpdateCandyCounter(b, false);
                    foreach (BlockManager bl in bList)
                    {
                        StartCoroutine(DestroyThisCandy(bl));
                        if (!affectedColumns.Contains(bl._ColumnID))
                        {
                            affectedColumns.Add(bl._ColumnID);
                        }
                    }
                    // Runs after every destroy coroutine in bList has been started.
                    rainbowUsedWithoutTap();
                    break;

                case 5:
                    // The candy must have at least one child, because its first child is taken as
                    // the counter object. That object is removed from allBombCounter before it is
                    // destroyed.
                    GameObject counter = b._Candy.transform.GetChild(0).transform.gameObject;
                    allBombCounter.Remove(counter);
                    Destroy(counter);
                    b._Candy = null;
                    if (b._BlockType == 42) b._BlockType = 44;
                    else if (b._BlockType == 43) b._BlockType = 45;
                    else if (b._BlockType == 46) b._BlockType = 47;
                    if (candyToRecycle != null)
                    {
                        StartCoroutine(RecycleThisCandy(candyToRecycle));
                    }
                    if (!affectedColumns.Contains(b._ColumnID))
                    {
                        affectedColumns.Add(b._ColumnID);
                    }
                    break;

                case 8:
                    // Tag 8 is handled entirely by case8, which receives the block and the kept
                    // candy reference.
                    case8(b, candyToRecycle);
                    break;

                case 29:
                    // Waits for case29 to finish, so this coroutine only completes after it does.
                    // The same holds for case 34 below.
                    yield return StartCoroutine(case29(b, candyToRecycle));
                    break;

                case 6:
                    // Destroys the first child of the candy and adds extraTime, parsed as an
                    // integer, to timeCounter before the counter text is refreshed.
                    GameObject counter1 = b._Candy.transform.GetChild(0).transform.gameObject;
                    Destroy(counter1);
                    timeCounter = timeCounter + int.Parse(extraTime);
                    updateMovesCountText(timeCounter, false);
                    b._Candy = null;
                    if (b._BlockType == 42) b._BlockType = 44;
                    else if (b._BlockType == 43) b._BlockType = 45;
                    else if (b._BlockType == 46) b._BlockType = 47;
                    if (candyToRecycle != null)
                    {
                        StartCoroutine(RecycleThisCandy(candyToRecycle));
                    }
                    if (!affectedColumns.Contains(b._ColumnID))
                    {
                        affectedColumns.Add(b._ColumnID);
                    }
                    break;

                case 7:
                    // Drops the first character of the candy's "counter" text, so a text of "+3"
                    // leaves "3". What remains must parse as an integer, which is used both as the
                    // tag of the flying image and as the moves to add.
                    string cont = b._Candy.transform.Find("counter").GetComponent<TextMesh>().text;
                    cont = cont.Substring(1);
                    // The pooled "Candy_1" object is reused as a flying image. Its sprite is
                    // chosen by the first 6 characters of its own name, then the colour, then
                    // "_Fish_Moves".
                    GameObject moveAddImg = ParticleSpawner.ParticlePool.Spawn("Candy_1").gameObject;
                    moveAddImg.tag = cont;
                    tk2dSprite CandySprite = moveAddImg.GetComponent<tk2dSprite>();
                    CandySprite.spriteId = CandySprite.GetSpriteIdByName(CandySprite.name.Substring(0, 6) + candyNo.ToString() + "_Fish_Moves");
                    moveAddImg.SetLayerRecursively(9);
                    // The start position is scaled by aspectDiff and set at z -7.5 on layer 9, so
                    // it draws above the board.
                    moveAddImg.transform.position = new Vector3(b._Candy.transform.position.x * aspectDiff, b._Candy.transform.position.y * aspectDiff, -7.5f);
                    GameObject moveImage = gameProcess.moveortimeCounter.gameObject;
                    // Moves are only added while the game is neither over nor complete and
                    // askedOnce is false. The flying image and the score below are produced in
                    // every case.
                    if (!gameOver && !gameComplete && !askedOnce)
                    {
                        moveCounter = moveCounter + int.Parse(cont);
                        updateMovesCountText(moveCounter, false);
                        // With more than 5 moves, the loop effect on the star bar is switched off,
                        // the tween on the first child of the moves container is stopped, its
                        // scale is reset to one, and highlighting of powers ends.
                        if (moveCounter > 5)
                        {
                            transform.Find("GamePlayUI/StarBar/turn activate effect Loop").gameObject.SetActive(false);
                            Transform t = transform.Find("GamePlayUI/Moves-Container");
                            iTween.Stop(t.GetChild(0).gameObject);
                            t.GetChild(0).localScale = Vector3.one;
                            StopHighlightingPower();
                        }
                    }
                    // The image flies for 0.5 s, ignoring time scale, to the move or time counter.
                    // When it arrives, destroyCandiesForMove is called with the image.
                    iTween.MoveTo(moveAddImg, iTween.Hash("x", moveImage.transform.position.x, "y", moveImage.transform.position.y, "time", 0.5f, "easeType", iTween.EaseType.linear, "ignoretimescale", true, "oncompletetarget", gameObject, "oncomplete", "destroyCandiesForMove", "oncompleteparams", moveAddImg));
                    if (fromTearGift)
                    {
                        AddScore(2250, b._Block.position, b._Candy.name.Substring(6, 1));
                    }
                    else
                    {
                        AddScore(750, b._Block.position, b._Candy.name.Substring(6, 1));
                    }
                    b._Candy = null;
                    if (b._BlockType == 42) b._BlockType = 44;
                    else if (b._BlockType == 43) b._BlockType = 45;
                    else if (b._BlockType == 46) b._BlockType = 47;
                    if (candyToRecycle != null)
                    {
                        StartCoroutine(RecycleThisCandy(candyToRecycle));
                    }
                    if (!affectedColumns.Contains(b._ColumnID))
                    {
                        affectedColumns.Add(b._ColumnID);
                    }
                    break;

                case 12:
                    // The candy's "main" text holds a count that drops by one on each hit, so "3"
                    // becomes "2". The candy stays on the block, unrecycled, in this branch.
                    if (b._Candy.transform.Find("main") != null)
                    {
                        GameObject t_count = b._Candy.transform.Find("main").transform.gameObject;
                        TextMesh t_count_text = t_count.GetComponent<TextMesh>();
                        t_count_text.text = (int.Parse(t_count_text.text) - 1).ToString();
                        GameObject newCollectFX = ParticleSpawner.ParticlePool.Spawn("giftCollect" + candyNo).gameObject;
                        newCollectFX.transform.position = new Vector3(b._Candy.transform.position.x, b._Candy.transform.position.y, b._Candy.transform.position.z - 1);
                        // The special-episode sound is used only when an episode is available and
                        // marked special; otherwise the regular sound plays.
                        if (IsEpisodeAvailable && EpisodeScreenManager.instance.EpisodeData._isSpecialEpisode)
                        {
                            StartCoroutine(PlayClip(surprisePowerReducedCountC));
                        }
                        else
                        {
                            StartCoroutine(PlayClip(surprisePowerReducedCount));
                        }
                        // The two tweens grow the candy to 1.5 over 0.2 s and then, after a 0.2 s
                        // delay, bring it back to 1.
                        iTween.ScaleTo(b._Candy, iTween.Hash("x", 1.5f, "y", 1.5f, "time", 0.2f, "easeType", iTween.EaseType.linear));
                        iTween.ScaleTo(b._Candy, iTween.Hash("delay", 0.2f, "x", 1, "y", 1, "time", 0.2f, "easeType", iTween.EaseType.linear));
                        // When the count reaches 0 or less, the counter object is destroyed and
                        // the candy is queued once in generateSurprisePower. A candy with no
                        // "main" child is queued straight away.
                        if (int.Parse(t_count_text.text) <= 0)
                        {
                            Destroy(t_count);
                            if (!generateSurprisePower.Contains(b._Candy))
                            {
                                generateSurprisePower.Add(b._Candy);
                            }
                        }
                    }
                    else if (!generateSurprisePower.Contains(b._Candy))
                    {
                        generateSurprisePower.Add(b._Candy);
                    }
                    break;

                case 14:
                    keyCounter++;
                    AddScore(500, b._Block.position, b._Candy.name.Substring(6, 1));
                    // When objectives[2] is set, each orderNo entry equal to 23 sends one key
                    // image flying to the "img-gameobjective-23" slot, and that slot gets a
                    // punch-scale animation.
                    if (objectives[2])
                    {
                        for (int i = 0; i < orderNo.Count; i++)
                        {
                            if (orderNo[i] == 23)
                            {
                                Transform ordObj = ObjectiveRootContainer.Find("img-gameobjective-23").Find("img-objective");
                                GameObject Candy = ParticleSpawner.ParticlePool.Spawn("Candy_1").gameObject;
                                tk2dSprite CandySprite1 = Candy.GetComponent<tk2dSprite>();
                                CandySprite1.spriteId = CandySprite1.GetSpriteIdByName(CandySprite1.name.Substring(0, 6) + candyNo.ToString() + "_key");
                                Candy.SetLayerRecursively(9);
                                Candy.transform.position = new Vector3(b._Candy.transform.position.x, b._Candy.transform.position.y, -7.5f);
                                // The flight takes 0.5 s, ignoring time scale, and calls
                                // destroyCandiesForKey. The slot's punch starts at 0.45 s and
                                // calls resetTransforms.
                                iTween.MoveTo(Candy, iTween.Hash("x", ordObj.position.x, "y", ordObj.position.y, "time", 0.5f, "easeType", iTween.EaseType.linear, "oncompletetarget", gameObject, "oncomplete", "destroyCandiesForKey", "oncompleteparams", Candy, "ignoretimescale", true));
                                iTween.PunchScale(ordObj.gameObject, iTween.Hash("x", 1.1f, "y", 1.1f, "time", 0.5f, "delay", 0.45f, "oncompletetarget", gameObject, "oncomplete", "resetTransforms", "oncompleteparams", ordObj.gameObject));
                            }
                        }
                    }
                    GameObject lockk = null;
                    // 9999 is the starting minimum, so a lock whose count is 9999 or more is never
                    // chosen.
                    int finalCount = 9999;
                    // Among locks whose first 7 name characters match the key's, picks the one
                    // with the smallest positive "hide" count. Counts of 3, 1 and 0 pick the 1. On
                    // a tie the first lock found wins, because the comparison is strict.
                    foreach (GameObject tempCandy in LockContainer)
                    {
                        if (b._Candy.name.Substring(0, 7).Equals(tempCandy.name.Substring(0, 7)))
                        {
                            TextMesh t_count_text = tempCandy.transform.Find("hide").GetComponent<TextMesh>();
                            if (t_count_text != null && int.Parse(t_count_text.text) > 0)
                            {
                                int count = int.Parse(t_count_text.text);
                                if (count < finalCount)
                                {
                                    finalCount = count;
                                    lockk = tempCandy;
                                }
                            }
                        }
                    }
                    // The key is spent only when the chosen lock's full name equals the candy's
                    // full name. Otherwise the key is removed without touching any lock.
                    if (lockk != null && lockk.name.Equals(b._Candy.name))
                    {
                        GameObject keyy3 = ParticleSpawner.ParticlePool.Spawn("Candy_1").gameObject;
                        tk2dSprite keySprite = keyy3.GetComponent<tk2dSprite>();
                        keySprite.spriteId = keySprite.GetSpriteIdByName(keySprite.name.Substring(0, 6) + candyNo.ToString() + "_key");
                        GameObject mainn3 = lockk.transform.Find("main").gameObject;
                        keyy3.transform.position = new Vector3(b._Candy.transform.position.x, b._Candy.transform.position.y, -7.5f);
                        // The key flies for 0.5 s to the lock and calls destroyCandiesForLock,
                        // passing the key, the lock's "main" transform and null.
                        iTween.MoveTo(keyy3, iTween.Hash("x", lockk.transform.position.x, "y", lockk.transform.position.y, "time", 0.5f, "easeType", iTween.EaseType.linear, "oncompletetarget", gameObject, "oncomplete", "destroyCandiesForLock", "oncompleteparams", new collectCandyComplete(keyy3, mainn3.transform, null), "ignoretimescale", true));
                        TextMesh t_count_text2 = lockk.transform.Find("hide").GetComponent<TextMesh>();
                        if (t_count_text2 != null)
                        {
                            // Lowers the lock's count by one. At 0 or less, the lock's "main"
                            // child is destroyed and the lock is queued once in locksReadyToBlast.
                            t_count_text2.text = (int.Parse(t_count_text2.text) - 1).ToString();
                            if (int.Parse(t_count_text2.text) <= 0)
                            {
                                Destroy(mainn3);
                                if (!locksReadyToBlast.Contains(lockk))
                                {
                                    locksReadyToBlast.Add(lockk);
                                }
                            }
                        }
                    }
                    b._Candy = null;
                    if (b._BlockType == 42) b._BlockType = 44;
                    else if (b._BlockType == 43) b._BlockType = 45;
                    else if (b._BlockType == 46) b._BlockType = 47;
                    if (candyToRecycle != null)
                    {
                        StartCoroutine(RecycleThisCandy(candyToRecycle));
                    }
                    if (!affectedColumns.Contains(b._ColumnID))
                    {
                        affectedColumns.Add(b._ColumnID);
                    }
                    break;

                case 16:
                    // Each collection scores 2000 times the current fishCollectCombo, and the
                    // combo then increases by one. Starting from 1, successive collections give
                    // 2000, then 4000, then 6000.
                    AddScore(2000 * fishCollectCombo, b._Block.position, "-1");
                    fishCollectCombo++;
                    if (b._Candy != null)
                    {
                        // The renderer is switched back on before the object is recycled. b._Candy
                        // and candyToRecycle refer to the same object at this point.
                        b._Candy.GetComponent<Renderer>().enabled = true;
                    }
                    if (candyToRecycle != null)
                    {
                        candyToRecycle.GetComponent<Renderer>().enabled = true;
                    }
                    b._Candy = null;
                    if (b._BlockType == 42) b._BlockType = 44;
                    else if (b._BlockType == 43) b._BlockType = 45;
                    else if (b._BlockType == 46) b._BlockType = 47;
                    if (candyToRecycle != null)
                    {
                        StartCoroutine(RecycleThisCandy(candyToRecycle));
                    }
                    if (!affectedColumns.Contains(b._ColumnID))
                    {
                        affectedColumns.Add(b._ColumnID);
                    }
                    break;

                case 17:
                    AddScore(750, b._Block.position, "-1");
                    // Scores 750 and starts the collect animation while the candy is still on the
                    // block. After that the usual clear, remap and recycle follow.
                    CollectDiscoBallAnim(b);
                    b._Candy = null;
                    if (b._BlockType == 42) b._BlockType = 44;
                    else if (b._BlockType == 43) b._BlockType = 45;
                    else if (b._BlockType == 46) b._BlockType = 47;
                    if (candyToRecycle != null)
                    {
                        StartCoroutine(RecycleThisCandy(candyToRecycle));
                    }
                    if (!affectedColumns.Contains(b._ColumnID))
                    {
                        affectedColumns.Add(b._ColumnID);
                    }
                    break;

                case 18:
                    // Tags 18 and 19 are handled entirely by case18 and case19, which receive the
                    // block and the kept candy reference.
                    case18(b, candyToRecycle);
                    break;

                case 19:
                    case19(b, candyToRecycle);
                    break;

                case 20:
                    AddScore(250, b._Block.position, b._Candy.name.Substring(6, 1));
                    UpdateCandyCounter(b, false);
                    UpdateNewCandyCounter(b, true);
                    // Works like a stripe but uses line value 6, scores 250 and passes specialCase
                    // to every block it destroys.
                    foreach (var block in GetEntireLineByBlock(b, 6))
                    {
                        StartCoroutine(DestroyThisCandy(block, specialCase));
                        if (!affectedColumns.Contains(block._ColumnID))
                            affectedColumns.Add(block._ColumnID);
                    }
                    break;

                case 21:
                    // When objectives[2] is set, each orderNo entry equal to 30 sends a copy of
                    // the candy to the "img-gameobjective-30" slot, offset by the board-to-camera
                    // difference.
                    objBCounter++;
                    AddScore(1000, b._Block.position, b._Candy.name.Substring(6, 1));
                    if (objectives[2])
                    {
                        for (int x = 0; x < orderNo.Count; x++)
                        {
                            if (orderNo[x] == 30)
                            {
                                Transform ordObj = ObjectiveRootContainer.Find("img-gameobjective-30").Find("img-objective");
                                GameObject Candy = ParticleSpawner.ParticlePool.Spawn("Candy_1").gameObject;
                                tk2dSprite CandySprite1 = Candy.GetComponent<tk2dSprite>();
                                CandySprite1.spriteId = CandySprite1.GetSpriteIdByName(CandySprite1.name.Substring(0, 6) + candyNo.ToString() + "_ObjB");
                                Candy.SetLayerRecursively(9);
                                Candy.transform.position = new Vector3(b._Candy.transform.position.x - gameProcess.boardCamDiffX, b._Candy.transform.position.y - gameProcess.boardCamDiffY, -7.5f);
                                Transform wobb = ParticleSpawner.ParticlePool.Spawn("wobbleCollect" + candyNo);
                                wobb.transform.position = new Vector3(b._Block.position.x - gameProcess.boardCamDiffX, b._Block.position.y - gameProcess.boardCamDiffY, b._Candy.transform.position.z + 0.01f);
                                iTween.ScaleTo(Candy, iTween.Hash("x", 1.3f, "y", 1.3f, "time", 0.2f, "easeType", iTween.EaseType.linear));
                                StartCoroutine(PlayClip(wobbleCollect));
                                // Pauses this coroutine for 0.6 s inside the loop, so b._Candy is
                                // cleared only after every matching entry has waited. Until then
                                // the candy stays on its block.
                                yield return new WaitForSeconds(0.6f);
                                StartCoroutine(PlayClip(BirdGoingUp, 0.6f));
                                // After a 0.3 s delay the image flies for 0.8 s and shrinks back
                                // to 1. The slot's punch begins at 1 s, close to the arrival time.
                                iTween.MoveTo(Candy, iTween.Hash("delay", 0.3f, "x", ordObj.position.x, "y", ordObj.position.y, "time", 0.8f, "easeType", iTween.EaseType.linear, "oncompletetarget", gameObject, "oncomplete", "destroyCandiesForKey", "oncompleteparams", Candy));
                                iTween.ScaleTo(Candy, iTween.Hash("delay", 0.3f, "x", 1, "y", 1, "time", 0.8f, "easeType", iTween.EaseType.linear));
                                iTween.PunchScale(ordObj.gameObject, iTween.Hash("x", 1.1f, "y", 1.1f, "time", 0.5f, "delay", 1f, "oncompletetarget", gameObject, "oncomplete", "resetTransforms", "oncompleteparams", ordObj.gameObject));
                            }
                        }
                    }
                    b._Candy = null;
                    if (b._BlockType == 42) b._BlockType = 44;
                    else if (b._BlockType == 43) b._BlockType = 45;
                    else if (b._BlockType == 46) b._BlockType = 47;
                    if (candyToRecycle != null)
                    {
                        // The candy's Animator is destroyed before the object goes back to the
                        // pool.
                        Destroy(candyToRecycle.GetComponent<Animator>());
                        StartCoroutine(RecycleThisCandy(candyToRecycle));
                    }
                    if (!affectedColumns.Contains(b._ColumnID))
                    {
                        affectedColumns.Add(b._ColumnID);
                    }
                    break;

                case 22:
                    objACounter++;
                    // The candy is taken out of objAList before the list is scanned below, so the
                    // scan covers only the remaining objects.
                    objAList.Remove(candyToRecycle);
                    // A name of exactly 7 characters scores 300, and any other length scores 500.
                    if (candyToRecycle.name.Length == 7)
                    {
                        AddScore(300, new Vector3(), "-1");
                    }
                    else
                    {
                        AddScore(500, new Vector3(), "-1");
                    }
                    if (objectives[2])
                    {
                        for (int x = 0; x < orderNo.Count; x++)
                        {
                            if (orderNo[x] == 31)
                            {
                                Transform ordObj = ObjectiveRootContainer.Find("img-gameobjective-31").Find("img-objective");
                                GameObject Candy = ParticleSpawner.ParticlePool.Spawn("Candy_1").gameObject;
                                tk2dSprite CandySprite1 = Candy.GetComponent<tk2dSprite>();
                                CandySprite1.spriteId = CandySprite1.GetSpriteIdByName(CandySprite1.name.Substring(0, 6) + candyNo.ToString() + "_ObjA");
                                Candy.SetLayerRecursively(9);
                                Candy.transform.position = new Vector3(b._Candy.transform.position.x - gameProcess.boardCamDiffX, b._Candy.transform.position.y - gameProcess.boardCamDiffY, -7.5f);
                                Transform wobb = ParticleSpawner.ParticlePool.Spawn("wobbleCollect" + candyNo);
                                wobb.transform.position = new Vector3(b._Block.position.x - gameProcess.boardCamDiffX, b._Block.position.y - gameProcess.boardCamDiffY, b._Candy.transform.position.z + 0.01f);
                                iTween.ScaleTo(Candy, iTween.Hash("x", 1.3f, "y", 1.3f, "time", 0.2f, "easeType", iTween.EaseType.linear));
                                StartCoroutine(PlayClip(smilyCollect));
                                yield return new WaitForSeconds(0.6f);
                                StartCoroutine(PlayClip(BirdGoingUp, 0.6f));
                                iTween.MoveTo(Candy, iTween.Hash("delay", 0.3f, "x", ordObj.position.x, "y", ordObj.position.y, "time", 0.8f, "easeType", iTween.EaseType.linear, "oncompletetarget", gameObject, "oncomplete", "destroyCandiesForKey", "oncompleteparams", Candy));
                                iTween.ScaleTo(Candy, iTween.Hash("delay", 0.3f, "x", 1, "y", 1, "time", 0.8f, "easeType", iTween.EaseType.linear));
                                iTween.PunchScale(ordObj.gameObject, iTween.Hash("x", 1.1f, "y", 1.1f, "time", 0.5f, "delay", 1f, "oncompletetarget", gameObject, "oncomplete", "resetTransforms", "oncompleteparams", ordObj.gameObject));
                            }
                        }
                    }
                    b._Candy = null;
                    if (b._BlockType == 42) b._BlockType = 44;
                    else if (b._BlockType == 43) b._BlockType = 45;
                    else if (b._BlockType == 46) b._BlockType = 47;
                    if (candyToRecycle != null)
                    {
                        StartCoroutine(RecycleThisCandy(candyToRecycle));
                    }
                    if (!affectedColumns.Contains(b._ColumnID))
                    {
                        affectedColumns.Add(b._ColumnID);
                    }
                    // Each remaining object whose "doneChange" text is "0" is set to "1". The only
                    // exception is an object whose current sprite is named "teddy" and whose name
                    // contains "teddy".
                    foreach (GameObject obj in objAList)
                    {
                        TextMesh objAText = obj.transform.Find("doneChange").GetComponent<TextMesh>();
                        if (objAText.text == "0")
                        {
                            tk2dSprite objASprite = obj.GetComponent<tk2dSprite>();
                            if (!objASprite.CurrentSprite.name.Equals("teddy") || !obj.name.Contains("teddy"))
                            {
                                objAText.text = "1";
                            }
                        }
                    }
                    break;

                case 23:
                    // Only queues the block once in objectDList. The candy stays on the block and
                    // is neither scored further here nor recycled.
                    if (!objectDList.Contains(b))
                    {
                        objectDList.Add(b);
                    }
                    break;

                case 24:
                    // Tags 24 and 25 are handled entirely by case24 and case25, which receive the
                    // block and the kept candy reference.
                    case24(b, candyToRecycle);
                    break;

                case 25:
                    case25(b, candyToRecycle);
                    break;

                case 27:
                    // Tag 27 is not in canBeFromTear, so fromTearGift is false here and this
                    // branch scores 500.
                    if (fromTearGift)
                    {
                        AddScore(750, b._Block.position, b._Candy.name.Substring(6, 1));
                    }
                    else
                    {
                        AddScore(500, b._Block.position, b._Candy.name.Substring(6, 1));
                    }
                    UpdateCandyCounter(b, false);
                    UpdateNewCandyCounter(b, true);
                    // The blast sound depends on whether the candy's renderer is enabled. The
                    // blast itself always covers the line for value 3 and passes specialCase on.
                    if (b._Candy.GetComponent<Renderer>().enabled)
                    {
                        StartCoroutine(PlayClip(StripeBlastClip5));
                    }
                    else
                    {
                        StartCoroutine(PlayClip(plusArrowBlast));
                    }
                    foreach (BlockManager block in GetEntireLineByBlock(b, 3))
                    {
                        StartCoroutine(DestroyThisCandy(block, specialCase));
                        if (!affectedColumns.Contains(block._ColumnID))
                            affectedColumns.Add(block._ColumnID);
                    }
                    break;

                case 34:
                    yield return StartCoroutine(case34(b, candyToRecycle));
                    break;

                case 35:
                    AddScore(2500, b._Block.position, "-1");
                    // The candy is removed from TNTContainer and scores 2500 before it is cleared
                    // from the block.
                    TNTContainer.Remove(candyToRecycle);
                    b._Candy = null;
                    if (b._BlockType == 42) b._BlockType = 44;
                    else if (b._BlockType == 43) b._BlockType = 45;
                    else if (b._BlockType == 46) b._BlockType = 47;
                    if (candyToRecycle != null)
                    {
                        Transform counterObject = candyToRecycle.transform.Find("counterObject");
                        if (counterObject != null)
                        {
                            // The "counterObject" child is reparented to this GameObject before
                            // the candy is recycled, so it stays alive for its own animation. Its
                            // z is set 0.1 in front of the block's outer sprite.
                            counterObject.SetParent(transform);
                            counterObject.position = new Vector3(counterObject.position.x, counterObject.position.y, b._BlockOuterSprite.transform.position.z - 0.1f);
                            counterObject.Find("counter_sparks").gameObject.SetActive(false);
                            counterObject.Find("counter_smoke").gameObject.SetActive(true);
                            Transform bottomUI = transform.Find("GamePlayUI/BottomUI");
                            Transform dragon = bottomUI.Find("Dragon");
                            StartCoroutine(PlayClip(tntDiffuse));
                            // The counter follows a two-point path over 2 s: first up and right by
                            // 0.5, then to x + 0.6 at 2 below the bottom UI's "Dragon" y. It
                            // rotates to -125 degrees from 0.5 s onward, and destroyCollectTNT
                            // receives it at the end.
                            iTween.MoveTo(counterObject.gameObject, iTween.Hash("path", new Vector3[] { new Vector3(counterObject.position.x + 0.5f, counterObject.position.y + 0.5f, counterObject.position.z), new Vector3(counterObject.position.x + 0.6f, dragon.position.y - 2f, counterObject.position.z) }, "time", 2, "easeType", iTween.EaseType.easeOutSine, "oncompletetarget", gameObject, "oncomplete", "destroyCollectTNT", "oncompleteparams", counterObject.gameObject));
                            iTween.RotateTo(counterObject.gameObject, iTween.Hash("delay", 0.5f, "z", -125f, "time", 1.5f, "easeType", iTween.EaseType.linear));
                        }
                        StartCoroutine(RecycleThisCandy(candyToRecycle));
                    }
                    if (!affectedColumns.Contains(b._ColumnID))
                    {
                        affectedColumns.Add(b._ColumnID);
                    }
                    break;

                case 37:
                    // A mystery candy is not recycled or cleared. After a spinner effect and a 0.3
                    // s wait, it is turned into a tag "0" candy in place, its "Mystery" child is
                    // removed and its renderer is shown.
                    if (candyToRecycle != null)
                    {
                        AddScore(1000, new Vector3(), "-1");
                        StartCoroutine(PlayClip(mysteryObjBlast));
                        Transform mysteryBlast = ParticleSpawner.ParticlePool.Spawn("Surprise Spinner_" + candyNo);
                        mysteryBlast.position = new Vector3(b._Block.position.x, b._Block.position.y, b._Candy.transform.position.z - 1);
                        yield return new WaitForSeconds(0.3f);
                        candyToRecycle.tag = "0";
                        Destroy(candyToRecycle.transform.Find("Mystery").gameObject);
                        candyToRecycle.GetComponent<Renderer>().enabled = true;
                        // generateAsPerPro then acts on the same block with "4" once the candy has
                        // been re-tagged.
                        generateAsPerPro(b, "4");
                    }
                    break;
            }
        }
    }
}
