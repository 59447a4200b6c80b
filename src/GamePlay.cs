using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

using DG.Tweening;

using UnityEngine;
using UnityEngine.UI;

public partial class GamePlay : MonoBehaviour {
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
