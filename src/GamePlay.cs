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

    // Tutorials: one is showing (its end, last step or skip, is logged as it goes off, whatever follows), its step, and the Skip button.
    public bool helpIsOn { get { return helpOn; } set { if (helpOn && !value) FirebaseController.analytics.EndTutorial(); helpOn = value; } }
    bool helpOn;
    public bool helpTouch, skipHelp, helpNewRainbowCombBool;
    public int helpNewBombStage, helpNewCombinationsStage, helpNewGiftStage, helpNewStripeStage, helpNewRainbowCombStage, helpPowerBreakerStage;
    // Board input: swipes are taken only while gameInput is on and the board is not busy (canBeSwiped).
    public bool gameInput = true, boardBusy;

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
        transform.Find("GamePlayUI/StarBar/txt-Score").GetComponent<TextMesh>().text = levelScore.ToString();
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

    // The board's own state: the order counts, the cell size, input and the swap under way.
    public List<int> orderCount = new List<int>();
    const float CellSize = 0.75f;
    Transform board;
    BlockManager selected, touched;
    Vector2 touchPos;

    void OnEnable()
    {
        Gesture.onTouchDownE += OnTouchDown;
        Gesture.onTouchUpE += OnTouchUp;
        BuildBoard();
    }

    void OnDisable()
    {
        Gesture.onTouchDownE -= OnTouchDown;
        Gesture.onTouchUpE -= OnTouchUp;
        CancelInvoke();
    }

    /// <summary>The level file: Xmls/Levels/Level-n for a map level, the tournament's folder for an event level.</summary>
    string LevelPath()
    {
        if (EpisodeScreenManager.instance == null || !EpisodeScreenManager.instance.isEventLevel)
            return "Xmls/Levels/Level-" + Constants.LevelNo;
        int levelId = Constants.CurrentEventLevelNo.TryParseInt(1);
        if (Singleton<TournamentManager>.Instance.RandomlevelDetails.ContainsKey(levelId))
            levelId = Singleton<TournamentManager>.Instance.RandomlevelDetails[levelId];
        return "Xmls/Levels/" + (GameDataManager.instance.GetCurrentRunningSpecialTheme() == TournamentTypes.Level_5.ToString() ? "Level5" : "Level10") + "_" + Singleton<LevelTournamentManager>.Instance.CurrentTournamentDetails.levelSlot + "/Level-" + levelId;
    }

    /// <summary>
    /// Builds the board of the level: mode, moves or time, colours, objectives (orders: collect a
    /// colour), one cell a BlockTag entry with its tile, collider and candy (the file's Candy rows fix
    /// a start, "colour" or "colour-tag"; 0 or none is a random colour that makes no run).
    /// </summary>
    void BuildBoard()
    {
        XElement level = XDocument.Parse(Resources.Load(LevelPath()).ToString()).Root;
        if (board != null) Destroy(board.gameObject);
        board = new GameObject("Board").transform;
        board.SetParent(transform, false);
        _BlockList.Clear(); matchedBlocks.Clear(); affectedColumns.Clear(); destroyedObject.Clear(); candyCounter.Clear(); newCandyCounter.Clear();
        levelScore = TournamentBlastCounter = 0;
        gameOver = gameComplete = askedOnce = sugerCrushComplete = boardBusy = false;
        gameInput = true;
        selected = null;
        IsEpisodeAvailable = EpisodeScreenManager.instance != null;
        ObjectiveRootContainer = transform.Find("GamePlayUI/ObjectiveContainer");
        mode = level.Element("Mode").Value;
        moveCounter = (int)level.Element("Moves");
        timeCounter = level.Element("Time") == null ? 0 : (int)level.Element("Time");
        gameProcess.ColorComb = level.Element("ColorComb").Value.Split(',').Select(int.Parse).ToList();
        objectives = level.Element("Objectives").Value.Split(',').Select(bool.Parse).ToArray();
        orderNo = objectives[2] ? level.Element("Orders").Element("No").Value.Split(',').Select(int.Parse).ToList() : new List<int>();
        orderCount = objectives[2] ? level.Element("Orders").Element("Counts").Value.Split(',').Select(int.Parse).ToList() : new List<int>();
        for (int i = 0; i < ObjectiveRootContainer.childCount; i++)
        {
            Transform obj = ObjectiveRootContainer.GetChild(i);
            obj.gameObject.SetActive(i < orderNo.Count);
            if (i < orderNo.Count)
            {
                obj.name = "img-gameobjective-" + orderNo[i];
                obj.Find("img-objective").GetComponent<tk2dSprite>().SetSprite("Candy_" + (orderNo[i] + 1));
            }
        }
        List<XElement> rows = level.Elements("BlockTag").ToList(), candies = level.Elements("Candy").ToList();
        for (int i = 0; i < rows.Count; i++)
        {
            string[] tags = rows[i].Value.Split(',');
            _BlockList.Add(new List<BlockManager>());
            for (int j = 0; j < tags.Length; j++)
            {
                GameObject cell = new GameObject("Block-" + i + "-" + j);
                cell.layer = 8;
                cell.transform.SetParent(board, false);
                cell.transform.localPosition = new Vector3((j - (tags.Length - 1) / 2f) * CellSize, ((rows.Count - 1) / 2f - i) * CellSize, 0f);
                cell.AddComponent<BoxCollider2D>().size = new Vector2(CellSize, CellSize);
                GameObject tile = new GameObject("root");
                tile.transform.SetParent(cell.transform, false);
                tile.AddComponent<tk2dSprite>().SetSprite("tile");
                _BlockList[i].Add(new BlockManager { _Block = cell.transform, _BlockOuterSprite = tile, _BlockType = int.Parse(tags[j]), _ColumnID = j });
            }
        }
        for (int i = 0; i < rows.Count; i++)
            for (int j = 0; j < _BlockList[i].Count; j++)
            {
                string[] piece = (i < candies.Count ? candies[i].Value.Split(',')[j] : "0").Split('-');
                int colour = int.Parse(piece[0]);
                while (colour == 0 || piece[0] == "0" && (j > 1 && Colour(_BlockList[i][j - 1]) == colour && Colour(_BlockList[i][j - 2]) == colour || i > 1 && Colour(_BlockList[i - 1][j]) == colour && Colour(_BlockList[i - 2][j]) == colour))
                    colour = RandomColour();
                Place(_BlockList[i][j], NewCandy(colour));
                if (piece.Length > 1) StartCoroutine(AddPowerEffectToCandy(_BlockList[i][j], int.Parse(piece[1]), false, false, false, false, 0, null, false));
            }
        updateMovesCountText(mode == "Time" ? timeCounter : moveCounter, false);
        AddScore(0, Vector3.zero, "-1");
        UpdateObjectives();
        transform.Find("GamePlayUI/StarBar/turn activate effect Loop").gameObject.SetActive(false);
        StopHighlightingPower();
        StartCoroutine(UseBoosts());
        if (mode == "Time") startTimer();
        StartHint();
        StartHelp(level.Element("Help"));
    }

    /// <summary>
    /// The boosters the boost screen hands on as it closes, the frame after the board is built:
    /// LevelTournament_Boost.powerDataToSend (a video's s_watchVideo.powerIdToSend among them). Movesplus adds the
    /// moves a rescue gives (5) on a move level, OnFire as many seconds on a time level; Bombstripe turns one plain
    /// candy into a stripe and another into a wrapper, Plusbomb one into a wrapper. Power 10 (boss mode only) does
    /// nothing here. Each is used once: the list is then empty for the next level.
    /// </summary>
    IEnumerator UseBoosts()
    {
        yield return null;
        List<int> pieces = new List<int>();
        foreach (int power in LevelTournament_Boost.powerDataToSend)
            if (power == (int)GameRewardType.Movesplus && mode == "Move" || power == (int)GameRewardType.OnFire && mode == "Time")
                StartCoroutine(MoveIncrease(5));
            else if (power == (int)GameRewardType.Bombstripe)
                pieces.AddRange(new[] { UnityEngine.Random.Range(1, 3), 3 });
            else if (power == (int)GameRewardType.Plusbomb)
                pieces.Add(3);
        LevelTournament_Boost.powerDataToSend.Clear();
        List<BlockManager> plain = _BlockList.SelectMany(l => l).Where(b => b._Candy != null && b._Candy.tag == "0").ToList();
        ShuffleGenericList(plain);
        for (int i = 0; i < pieces.Count && i < plain.Count; i++)
            StartCoroutine(AddPowerEffectToCandy(plain[i], pieces[i], false, false, false, false, 0, null, false));
    }

    int RandomColour()
    {
        return gameProcess.ColorComb[UnityEngine.Random.Range(0, gameProcess.ColorComb.Count)];
    }

    /// <summary>A plain candy of that colour: named and drawn "Candy_n", tag "0".</summary>
    GameObject NewCandy(int colour)
    {
        GameObject candy = new GameObject("Candy_" + colour);
        candy.tag = "0";
        candy.layer = 8;
        candy.AddComponent<tk2dSprite>().SetSprite(candy.name);
        return candy;
    }

    /// <summary>Puts the candy on the cell.</summary>
    void Place(BlockManager b, GameObject candy)
    {
        b._Candy = candy;
        candy.transform.SetParent(b._Block, false);
        candy.transform.localPosition = new Vector3(0f, 0f, -0.1f);
    }

    /// <summary>The colour a run matches on (0: an empty cell or a rainbow, which match no run).</summary>
    int Colour(BlockManager b)
    {
        return b._Candy == null || b._Candy.tag == "4" ? 0 : b._Candy.name[6] - '0';
    }

    int Row(BlockManager b)
    {
        return _BlockList.FindIndex(l => l.Contains(b));
    }

    BlockManager Neighbour(BlockManager b, int dRow, int dCol)
    {
        int i = Row(b) + dRow, j = b._ColumnID + dCol;
        return i >= 0 && i < _BlockList.Count && j >= 0 && j < _BlockList[i].Count ? _BlockList[i][j] : null;
    }

    /// <summary>
    /// The cell whose collider is hit at that point (layer 8: the board). A tutorial's dim sheet in front
    /// takes the touch, unless the cell is lifted out of it (z below 0, under the sheet's hole).
    /// </summary>
    BlockManager CellAt(Vector2 pos)
    {
        Collider2D hit = Physics2D.Raycast(pos, Vector2.zero, float.PositiveInfinity, 1 << 8).collider, front = Physics2D.Raycast(pos, Vector2.zero, float.PositiveInfinity, ~0).collider;
        return hit == null || hit != front && hit.transform.localPosition.z >= 0f ? null : _BlockList.SelectMany(l => l).FirstOrDefault(b => b._Block == hit.transform && b._Candy != null);
    }

    void OnTouchDown(Vector2 pos)
    {
        touched = CellAt(pos);
        touchPos = pos;
    }

    /// <summary>
    /// A finger lifted: moved half a cell or more, it swaps the touched candy with the neighbour that
    /// way; else it is a tap, which selects the candy or swaps it with the selected neighbour. A
    /// neighbour without its collider (taken by a tutorial) cannot be swapped.
    /// </summary>
    void OnTouchUp(Vector2 pos)
    {
        BlockManager from = touched, to;
        touched = null;
        if (HelpTapped(pos, pos - touchPos)) return;
        if (from == null || !gameInput || !canBeSwiped() || GameController.instance.isGamePaused || !GameController.instance.isTouchAvailable())
            return;
        Vector2 d = pos - touchPos;
        if (Math.Max(Mathf.Abs(d.x), Mathf.Abs(d.y)) >= CellSize / 2f)
            to = Mathf.Abs(d.x) > Mathf.Abs(d.y) ? Neighbour(from, 0, Math.Sign(d.x)) : Neighbour(from, -Math.Sign(d.y), 0);
        else if (selected != null && Math.Abs(Row(selected) - Row(from)) + Math.Abs(selected._ColumnID - from._ColumnID) == 1)
        {
            to = from;
            from = selected;
        }
        else
        {
            selected = from;
            return;
        }
        selected = null;
        if (to != null && to._Candy != null && to._Block.GetComponent<BoxCollider2D>() != null)
            StartCoroutine(SwapCandies(from, to));
    }

    void Exchange(BlockManager a, BlockManager b)
    {
        GameObject candy = a._Candy;
        Place(a, b._Candy);
        Place(b, candy);
    }

    /// <summary>
    /// One swap: a rainbow with any piece runs rainbowMatching; else the swap must make a run or it is
    /// swapped back and spends no move. A valid swap spends a move, clears, refills and cascades, then
    /// the board settles.
    /// </summary>
    IEnumerator SwapCandies(BlockManager a, BlockManager b)
    {
        boardBusy = true;
        CancelInvoke("ShowHint");
        Exchange(a, b);
        yield return new WaitForSeconds(0.2f);
        if (a._Candy.tag == "4" || b._Candy.tag == "4")
        {
            SpendMove();
            BlockManager partner = a._Candy.tag == "4" ? b : a;
            GameObject rainbow = a._Candy.tag == "4" ? a._Candy : b._Candy;
            addToMatchedBlock(new List<BlockManager> { partner });
            yield return StartCoroutine(rainbowMatching(new List<BlockManager> { a, b }, partner._Candy.tag == "3" ? 2 : 1));
            // The rainbow may have fallen from its cell while its colour cleared: it goes where it is.
            addToMatchedBlock(_BlockList.SelectMany(l => l).Where(c => c._Candy == rainbow).ToList());
        }
        else if (MatchRuns(new List<BlockManager> { a, b }))
            SpendMove();
        else
        {
            Exchange(a, b);
            yield return new WaitForSeconds(0.2f);
            boardBusy = false;
            StartHint();
            yield break;
        }
        yield return StartCoroutine(UpdateMatchBlocks());
        boardBusy = false;
        StartHint();
        OnBoardSettled();
    }

    /// <summary>The runs of three or more of one colour in the rows and the columns.</summary>
    List<List<BlockManager>> FindRuns()
    {
        List<List<BlockManager>> runs = new List<List<BlockManager>>();
        List<List<BlockManager>> columns = Enumerable.Range(0, _BlockList[0].Count).Select(j => _BlockList.Select(l => l[j]).ToList()).ToList();
        foreach (List<BlockManager> line in _BlockList.Concat(columns))
            for (int start = 0, end; start < line.Count; start = end)
            {
                for (end = start + 1; end < line.Count && Colour(line[start]) != 0 && Colour(line[end]) == Colour(line[start]); end++) ;
                if (end - start >= 3) runs.Add(line.GetRange(start, end - start));
            }
        return runs;
    }

    /// <summary>
    /// Queues the board's runs for clearing and makes their special piece: runs sharing a cell (an L
    /// or T) a wrapper, five in a line a rainbow, four a stripe (a row's stripe clears a column, tag 1;
    /// a column's a row, tag 2), on the swapped cell when it is in the run. False when there is no run.
    /// </summary>
    bool MatchRuns(List<BlockManager> swapped)
    {
        List<List<BlockManager>> runs = FindRuns();
        while (runs.Count > 0)
        {
            List<List<BlockManager>> shape = new List<List<BlockManager>> { runs[0] };
            runs.RemoveAt(0);
            for (int k = 0; k < runs.Count; k++)
                if (shape.Any(r => r.Intersect(runs[k]).Any()))
                {
                    shape.Add(runs[k]);
                    runs.RemoveAt(k);
                    k = -1;
                }
            List<BlockManager> cells = shape.SelectMany(r => r).Distinct().ToList();
            List<BlockManager> longest = shape.OrderByDescending(r => r.Count).First();
            int power = longest.Count >= 5 ? 4 : shape.Count > 1 ? 3 : longest.Count == 4 ? (Row(longest[0]) == Row(longest[1]) ? 1 : 2) : 0;
            BlockManager at = cells.FirstOrDefault(swapped.Contains) ?? (shape.Count > 1 ? cells.FirstOrDefault(c => shape.Count(r => r.Contains(c)) > 1) : longest[longest.Count / 2]);
            if (power > 0 && at._Candy.tag != "0") at = cells.FirstOrDefault(c => c._Candy.tag == "0");
            addToMatchedBlock(cells.Where(c => power == 0 || c != at).ToList());
            if (power > 0 && at != null)
                StartCoroutine(AddPowerEffectToCandy(at, power, false, false, false, false, 0, null, false));
        }
        return matchedBlocks.Count > 0;
    }

    void SpendMove()
    {
        if (mode != "Move") return;
        moveCounter--;
        updateMovesCountText(moveCounter, true);
        if (moveCounter == 5)
        {
            transform.Find("GamePlayUI/StarBar/turn activate effect Loop").gameObject.SetActive(true);
            iTween.ScaleTo(transform.Find("GamePlayUI/Moves-Container").GetChild(0).gameObject, iTween.Hash("x", 1.2f, "y", 1.2f, "time", 0.5f, "looptype", "pingPong"));
            StartHighlightingPower();
        }
    }

    /// <summary>The candies fall down the affected columns into the emptied cells; new ones fill the top.</summary>
    void Refill()
    {
        foreach (int j in affectedColumns)
        {
            List<BlockManager> column = _BlockList.Select(l => l[j]).ToList();
            int free = column.Count;
            for (int i = column.Count - 1; i >= 0; i--)
                if (column[i]._Candy != null)
                {
                    GameObject candy = column[i]._Candy;
                    column[i]._Candy = null;
                    Place(column[--free], candy);
                }
            while (free > 0)
                Place(column[--free], NewCandy(RandomColour()));
        }
        affectedColumns.Clear();
    }

    /// <summary>Each order shows what is left to collect, and its tick once done.</summary>
    void UpdateObjectives()
    {
        for (int i = 0; i < orderNo.Count; i++)
        {
            int collected;
            candyCounter.TryGetValue("Candy_" + (orderNo[i] + 1), out collected);
            Transform obj = ObjectiveRootContainer.GetChild(i);
            obj.Find("txt-Count").GetComponent<EasyFontTextMesh>().text = Math.Max(0, orderCount[i] - collected).ToString();
            obj.Find("img-status").gameObject.SetActive(collected >= orderCount[i]);
        }
    }

    /// <summary>True when every objective shown is done.</summary>
    public bool ObjectivesComplete()
    {
        foreach (Transform obj in ObjectiveRootContainer)
            if (obj.gameObject.activeSelf && !obj.Find("img-status").gameObject.activeSelf) return false;
        return true;
    }

    /// <summary>
    /// The settle point: a swap's cascade has fully resolved (canBeSwiped() is true again), or the time
    /// ran out. The end of the level and the tutorials' steps are joined here.
    /// </summary>
    void OnBoardSettled()
    {
        NextHelpStep(null);
        CheckLevelEnd();
    }

    // ---- The end of the level (from OnBoardSettled): won, or out of moves (or time). Quit: GamePlayController. ----

    /// <summary>After the board has settled: won when the objectives are met, else out of moves (or time) at 0.</summary>
    void CheckLevelEnd()
    {
        if (gameOver) return;
        if (ObjectivesComplete()) LevelWon();
        else if ((mode == "Time" ? timeCounter : moveCounter) <= 0) LevelOutOfMoves();
    }

    /// <summary>
    /// The level is won: on a main map level its best score and stars are recorded (GameDataManager.Update_Level_Data),
    /// the next level is unlocked and saved (the map then runs the unlock animation), and a gift box on it is won
    /// (the map then opens its winner popup); its blasts go to a running blast tournament; then the result.
    /// </summary>
    void LevelWon()
    {
        gameOver = gameComplete = gameProcess.levelResultCalled = true;
        int level = Constants.LevelNo.TryParseInt();
        int stars = Mathf.Max(1, GameDataManager.instance.CalculateRatings(level, levelScore));
        if (GamePlayController.IsMainLevel())
            RecordWin(level, stars);
        TournamentController.Instance.IncreamentTournamentScore(TournamentBlastCounter);
        GamePlayController.instance.OnLevelComplete(new LevelCompleteData(level, levelScore, stars));
    }

    void RecordWin(int level, int stars)
    {
        XElement node = GameDataManager.instance.getlevelNode(level);
        GameDataManager.instance.Update_Level_Data(level, Math.Max(levelScore, node.Attribute("score").Value.TryParseInt()), Math.Max(stars, node.Attribute("ratings").Value.TryParseInt()));
        if (level == GameController.LastUnlockedLevel)
        {
            GameDataManager.instance.CreateNode(level + 1, 1);
            GameController.LastUnlockedLevel = level + 1;
            if (EpisodeScreenManager.instance != null) EpisodeScreenManager.instance.EpisodeData._unlockLevel = true;
        }
        GameDataManager.instance.CommitLevelManagerXML();
        if (LevelGiftEventController.Instance.CheckIfGiftLevel(level)) LevelGiftEventController.Instance.CheckIfGiftLevelCompleted(level);
    }

    /// <summary>
    /// No moves (or time) left: the rescue offer of an event level (once; it resets askedOnce when taken), while
    /// the blast tournament runs the tournament's rescue screen (unless ticked off), else the level fails.
    /// </summary>
    void LevelOutOfMoves()
    {
        gameOver = gameProcess.levelResultCalled = true;
        string remaining = GamePlayController.instance.ReadObjectives();
        if (GamePlayController.IsEventLevel() && !askedOnce)
        {
            askedOnce = true;
            GamePlayController.instance.OnLevelRescue();
        }
        else if (!askedOnce && TournamentController.Instance.isTournamentStarted && PlayerPrefs.GetInt("TournamentShowRescue", 0) == 0)
        {
            askedOnce = true;
            GameController.instance.SpawnPrefabFromResources("TournamentRescueScreen", false, true);
        }
        else
            GamePlayController.instance.OnLevelFailed(new LevelFailedData(Constants.LevelNo.TryParseInt(), levelScore, mode, 0, GameController.instance.objList, remaining));
    }

    /// <summary>A rescue's extra moves (seconds on a time level); play goes on.</summary>
    IEnumerator MoveIncrease(int count)
    {
        if (mode == "Time") timeCounter += count; else moveCounter += count;
        updateMovesCountText(mode == "Time" ? timeCounter : moveCounter, true);
        yield break;
    }

    // Tutorials: the finish method of each step, called once its guided swap has settled or, as
    // "method@target", once the target is tapped (a lit cell "row-column", or a button by its name).
    static readonly Dictionary<string, string[]> helpSteps = new Dictionary<string, string[]>
    {
        { "helpNewStripe", new[] { "finish1Start2", "finish2Start3@2-3" } },
        { "helpNewBomb", new[] { "finish1Start2", "finish2Start3@3-5" } },
        { "helpNewRainbow", new[] { "finish1Start2", "finish3Start4@3-3", "finish4End" } },
        { "helpNewRainbowCombination", new[] { "startOld@1-3", "finish1Start2" } },
        { "helpNewGift", new[] { "finish2Start3" } },
        { "helpNewCombinations", new[] { "finish1Start2" } },
        { "helpNewDiscoMode", new[] { "finish1Start2", "finish3Start4@Dragon", "finishThisHelp" } },
        { "helpPowerBreaker", new[] { "finish1Start2", "finish2End@3-4" } },
        { "HelpColorGenerator", new[] { "finish1End" } },
        { "HelpPositiveArea", new[] { "finish1End" } },
        { "HelpSpreadJam", new[] { "finish1End" } },
        { "HelpRobot", new[] { "finish1Start2", "finish2Start3", "finish3End" } },
        { "HelpDart", new[] { "finish2End@btn1" } },
    };
    MonoBehaviour help;
    string[] steps;
    int helpStep;

    /// <summary>Adds the tutorial the level's file names beside GamePlay, with helpIsOn and its first stage.</summary>
    void StartHelp(XElement name)
    {
        if (name == null) return;
        help = (MonoBehaviour)gameObject.AddComponent(Type.GetType(name.Value));
        steps = helpSteps[name.Value];
        helpStep = 0;
        helpIsOn = true;
        skipHelp = false;
        SetHelpStage();
        FirebaseController.analytics.BeginTutorial();
    }

    /// <summary>Calls the tutorial's next step if it waits for a swap (target null) or for this tap.</summary>
    void NextHelpStep(string target)
    {
        if (help == null || !helpIsOn || helpStep >= steps.Length) return;
        string[] step = steps[helpStep].Split('@');
        if ((step.Length > 1 ? step[1] : null) != target) return;
        helpStep++;
        help.SendMessage(step[0]);
        SetHelpStage();
    }

    /// <summary>The stage field of the tutorials that have one: the number its next finish method names.</summary>
    void SetHelpStage()
    {
        if (helpStep >= steps.Length) return;
        char digit = steps[helpStep].FirstOrDefault(char.IsDigit);
        int stage = digit == default(char) ? helpStep + 1 : digit - '0';
        switch (help.GetType().Name)
        {
            case "helpNewBomb": helpNewBombStage = stage; break;
            case "helpNewCombinations": helpNewCombinationsStage = stage; break;
            case "helpNewGift": helpNewGiftStage = stage; break;
            case "helpNewStripe": helpNewStripeStage = stage; break;
            case "helpNewRainbowCombination": helpNewRainbowCombStage = stage; break;
            case "helpPowerBreaker": helpPowerBreakerStage = stage; break;
        }
    }

    /// <summary>
    /// A touch during a tutorial: it starts time again (helpNewDiscoMode stops it for its last guided
    /// swap); a tap on the target the tutorial's step waits for calls that step.
    /// </summary>
    bool HelpTapped(Vector2 pos, Vector2 moved)
    {
        if (help == null || !helpIsOn) return false;
        Time.timeScale = 1f;
        if (helpStep >= steps.Length || !steps[helpStep].Contains("@") || !gameInput || !canBeSwiped() || Math.Max(Mathf.Abs(moved.x), Mathf.Abs(moved.y)) >= CellSize / 2f)
            return false;
        BlockManager cell = CellAt(pos);
        Collider2D hit = Physics2D.Raycast(pos, Vector2.zero, float.PositiveInfinity, ~0).collider;
        string target = steps[helpStep].Split('@')[1];
        if ((cell != null ? Row(cell) + "-" + cell._ColumnID : hit != null ? hit.name : null) != target) return false;
        NextHelpStep(target);
        return true;
    }

    /// <summary>True when the board has settled: no swap, clearing or cascade is under way.</summary>
    public bool canBeSwiped()
    {
        return !boardBusy;
    }

    public void EnableGameInput()
    {
        gameInput = true;
    }

    public void DisableGameInput()
    {
        gameInput = false;
    }

    /// <summary>Restarts the idle timer: after 5 s without a swap a possible move is shown.</summary>
    public void StartHint()
    {
        CancelInvoke("ShowHint");
        Invoke("ShowHint", 5f);
    }

    void ShowHint()
    {
        if (!canBeSwiped() || helpIsOn) return;
        foreach (BlockManager a in _BlockList.SelectMany(l => l))
            foreach (BlockManager b in new[] { Neighbour(a, 0, 1), Neighbour(a, 1, 0) })
            {
                if (b == null || a._Candy == null || b._Candy == null) continue;
                Exchange(a, b);
                bool run = FindRuns().Count > 0;
                Exchange(a, b);
                if (!run) continue;
                iTween.PunchScale(a._Candy, iTween.Hash("x", 0.2f, "y", 0.2f, "time", 1f));
                iTween.PunchScale(b._Candy, iTween.Hash("x", 0.2f, "y", 0.2f, "time", 1f));
                StartHint();
                return;
            }
    }

    /// <summary>Counts the time down a second at a time ("Time" levels; a rescue calls it on any level).</summary>
    public void startTimer()
    {
        CancelInvoke("TimerTick");
        if (mode == "Time") InvokeRepeating("TimerTick", 1f, 1f);
    }

    void TimerTick()
    {
        timeCounter--;
        updateMovesCountText(timeCounter, false);
        if (timeCounter > 0) return;
        CancelInvoke("TimerTick");
        if (canBeSwiped()) OnBoardSettled();
    }

    /// <summary>The low-moves pulse on the power buttons.</summary>
    public void StartHighlightingPower()
    {
        foreach (Transform power in transform.Find("GamePlayUI/BottomUI"))
            iTween.ScaleTo(power.gameObject, iTween.Hash("x", 1.1f, "y", 1.1f, "time", 0.5f, "looptype", "pingPong"));
    }

    /// <summary>Stops the low-moves pulse on the power buttons.</summary>
    public void StopHighlightingPower()
    {
        foreach (Transform power in transform.Find("GamePlayUI/BottomUI"))
        {
            iTween.Stop(power.gameObject);
            power.localScale = Vector3.one;
        }
    }

    /// <summary>The cells a line blast from b clears, b excluded (1 vertical, 2 horizontal, 3 both, 6 the tag-20 shape).</summary>
    List<BlockManager> GetEntireLineByBlock(BlockManager b, int direction)
    {
        int row = Row(b);
        return _BlockList.SelectMany(l => l).Where(c => c != b && (direction != 2 && c._ColumnID == b._ColumnID || direction != 1 && Row(c) == row)).ToList();
    }

    /// <summary>The cells of the size x size square around b, b excluded.</summary>
    List<BlockManager> GetSquareMatrix(BlockManager b, int size, bool a, bool c)
    {
        int row = Row(b);
        return _BlockList.SelectMany(l => l).Where(x => x != b && Math.Abs(Row(x) - row) <= size / 2 && Math.Abs(x._ColumnID - b._ColumnID) <= size / 2).ToList();
    }

    /// <summary>
    /// Turns the candy into a special piece (power 1/2 stripe, 3 wrapper, 4 rainbow): its tag, a name
    /// "Candy_n,power" and its sprite. c: it is also queued for the next UpdateMatchBlocks.
    /// </summary>
    IEnumerator AddPowerEffectToCandy(BlockManager b, int power, bool a, bool c, bool d, bool e, int f, GameObject g, bool h)
    {
        if (b._Candy == null) yield break;
        string colour = b._Candy.name.Substring(6, 1);
        b._Candy.tag = power.ToString();
        b._Candy.name = "Candy_" + colour + "," + power;
        b._Candy.GetComponent<tk2dSprite>().SetSprite(power == 4 ? "butterflyMain" : "Candy_" + colour + new[] { "", "_Stripe_Up", "_Stripe_Side", "_Wrapper" }[power]);
        powerGenerated = true;
        if (c) addToMatchedBlock(new List<BlockManager> { b });
    }

    /// <summary>
    /// Clears the matched cells (DestroyThisCandy; the special pieces, whose effect leaves them on the
    /// cell, are then taken off), refills the affected columns, and repeats while new runs form.
    /// </summary>
    IEnumerator UpdateMatchBlocks()
    {
        while (matchedBlocks.Count > 0)
        {
            foreach (BlockManager b in matchedBlocks.ToList())
                StartCoroutine(DestroyThisCandy(b));
            matchedBlocks.Clear();
            yield return new WaitForSeconds(0.3f);
            foreach (BlockManager b in _BlockList.SelectMany(l => l))
                if (b._Candy != null && destroyedObject.Contains(b._Candy) && new[] { "1", "2", "3", "4", "20", "27" }.Contains(b._Candy.tag))
                    ClearAsPlain(b, b._Candy);
            destroyedObject.Clear();
            Refill();
            UpdateObjectives();
            yield return new WaitForSeconds(0.2f);
            MatchRuns(new List<BlockManager>());
        }
    }

    /// <summary>Dims the board behind the rainbow's butterflies (twice as long for two colours).</summary>
    IEnumerator BlackBgAnimForButterfly(bool twoColours)
    {
        GameObject dim = new GameObject("BlackBg");
        dim.transform.SetParent(board, false);
        dim.transform.localPosition = new Vector3(0f, 0f, -1f);
        dim.AddComponent<SpriteRenderer>().color = new Color(0f, 0f, 0f, 0.6f);
        yield return new WaitForSeconds(twoColours ? 2f : 1f);
        Destroy(dim);
    }

    /// <summary>Ends a butterfly's flight at its target and returns it.</summary>
    IEnumerator butterEndAnim(Transform butterfly, string colourId)
    {
        yield return new WaitForSeconds(1f);
        if (butterfly != null) Destroy(butterfly.gameObject);
    }

    /// <summary>Plays a plain candy's collect effect: one of an ordered colour flies to its objective.</summary>
    IEnumerator collectAnim(BlockManager b)
    {
        int no = b._Candy.name[6] - '1';
        if (!orderNo.Contains(no)) yield break;
        Transform ordObj = ObjectiveRootContainer.Find("img-gameobjective-" + no + "/img-objective");
        GameObject fly = ParticleSpawner.ParticlePool.Spawn("Candy_1").gameObject;
        fly.transform.position = b._Candy.transform.position;
        iTween.MoveTo(fly, iTween.Hash("x", ordObj.position.x, "y", ordObj.position.y, "time", 0.5f, "easeType", iTween.EaseType.linear));
    }

    /// <summary>The rainbow was used by a swap rather than a tap.</summary>
    void rainbowUsedWithoutTap()
    {
        if (Constants.LevelNo == "4" && (IsEpisodeAvailable == false || !EpisodeScreenManager.instance.EpisodeData._isSpecialEpisode && !EpisodeScreenManager.instance.isEventLevel))
            GameController.instance.LogFlurryEvent("Game_Play_Rainbow_Power_Behave_Tap", "1_Level_4_Rainbow_Without_Tap_Use", "Without_Tap_Count");
    }

    /// <summary>Blasts the bonus balloons for a special piece: the blasts a blast tournament counts.</summary>
    void BlastBonusBalloons(int count)
    {
        TournamentBlastCounter += count;
    }

    /// <summary>Plays the disco ball's collect effect.</summary>
    void CollectDiscoBallAnim(BlockManager b)
    {
        ParticleSpawner.ParticlePool.Spawn("discoBallCollect").position = b._Block.position;
    }

    /// <summary>Puts a new piece on the cell as the level's odds say (the tag named).</summary>
    void generateAsPerPro(BlockManager b, string tag)
    {
        StartCoroutine(AddPowerEffectToCandy(b, int.Parse(tag), false, false, false, false, 0, null, false));
    }

    /// <summary>Takes the piece off its cell as a plain one and marks its column for refill.</summary>
    void ClearAsPlain(BlockManager b, GameObject candy)
    {
        b._Candy = null;
        if (b._BlockType == 42) b._BlockType = 44;
        else if (b._BlockType == 43) b._BlockType = 45;
        else if (b._BlockType == 46) b._BlockType = 47;
        if (candy != null) StartCoroutine(RecycleThisCandy(candy));
        if (!affectedColumns.Contains(b._ColumnID)) affectedColumns.Add(b._ColumnID);
    }

    /// <summary>Clear the piece of that tag (8, 18, 19, 24, 25, 29, 34) from its cell.</summary>
    void case8(BlockManager b, GameObject candy) { ClearAsPlain(b, candy); }
    void case18(BlockManager b, GameObject candy) { ClearAsPlain(b, candy); }
    void case19(BlockManager b, GameObject candy) { ClearAsPlain(b, candy); }
    void case24(BlockManager b, GameObject candy) { ClearAsPlain(b, candy); }
    void case25(BlockManager b, GameObject candy) { ClearAsPlain(b, candy); }
    IEnumerator case29(BlockManager b, GameObject candy) { ClearAsPlain(b, candy); yield break; }
    IEnumerator case34(BlockManager b, GameObject candy) { ClearAsPlain(b, candy); yield break; }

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
                // Shows the hidden candies again, those the refill moved into the cleared
                // targets' cells too.
                if (b._Candy != null)
                {
                    b._Candy.SetActive(true);
                }
            }
        }
    }
}
