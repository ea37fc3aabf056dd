/*
 * Holds one house's state: gold, soldiers, tension toward each rival, and a leader deck whose top
 * card is the current leader. It mirrors that state into spawned 3D objects and a portrait. Update
 * compares each value with the one last drawn and rebuilds the coins, soldiers, tension tokens or
 * portrait only when something changed, so game code can simply set the public fields. AddTension
 * and ClearAllTension redraw tension at once. Awake must build the anchor map before
 * InitializeTension, because drawing tension tokens looks up anchors there.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using TMPro;

public class HouseController : MonoBehaviour
{
    [Header("Setup")]
    public HouseType houseType;

    [Header("Visual Configuration")]
    public GameObject soldierPrefab;
    public Transform soldierSpawnPoint;
    public GameObject coinPrefab;
    public Transform coinSpawnPoint;

    [Header("Tension Visuals")]
    public GameObject tensionTokenPrefab;

    [Tooltip("Assign an anchor point for each rival house here.")]
    public List<TensionAnchor> tensionAnchors;

    // --- Layout Settings ---
    public float soldierSpacing = 0.6f;

    public float coinSpread = 0.4f;

    public float coinStackHeight = 0.1f;

    [Tooltip("How much coins randomly slide off center to look natural")]
    public float coinJitter = 0.08f;

    public float tensionSpacing = 0.3f;

    [Header("UI Configuration")]
    [Tooltip("World Space Image component to display current leader")]
    public Image leaderPortraitUI;

    [Tooltip("Reference to the global UI Popup Manager in the scene")]
    public HouseDetailPopup popupManager; // Optional: Auto-find if null

    public List<LeaderCardData> leaderDeck = new List<LeaderCardData>();

    [Header("Current State")]
    public int currentGold;
    public int currentSoldiers;
    public bool isVanquished;

    // --- Runtime Variables ---
    [SerializeField]
    private List<TensionEntry> tensionDebugView;

    /// <summary>
    /// The keys are every HouseType except this house's own, filled in InitializeTension;
    /// AddTension never adds new keys.
    /// </summary>
    public Dictionary<HouseType, int> tensionMap = new Dictionary<HouseType, int>();

    private List<GameObject> _spawnedCoins = new List<GameObject>();
    private List<GameObject> _spawnedSoldiers = new List<GameObject>();
    private Dictionary<HouseType, List<GameObject>> _spawnedTensionTokens = new Dictionary<HouseType, List<GameObject>>();

    private Dictionary<HouseType, Transform> _anchorMap = new Dictionary<HouseType, Transform>();

    // Change Detection
    private int _lastGoldCount = -1;
    /// <summary>
    /// Starting these at -1 makes them differ from any count of zero or more, so the first Update
    /// always draws the initial visuals.
    /// </summary>
    private int _lastSoldierCount = -1;
    private int _lastTotalTension = -1;

    // Cache to detect leader changes for UI update
    private LeaderCardData _currentLeaderCache = null;

    // --- Initialization ---

    private void Awake()
    {
        foreach (TensionAnchor entry in tensionAnchors)
        {
            // When several anchors name the same rival, the first one listed is kept.
            if (!_anchorMap.ContainsKey(entry.targetHouse))
            {
                _anchorMap.Add(entry.targetHouse, entry.anchorPoint);
            }
        }

        // Auto-find popup manager if forgotten
        if (popupManager == null)
        {
            popupManager = FindObjectOfType<HouseDetailPopup>();
        }

        // This runs after the anchor map is built, because drawing tension tokens reads that map.
        InitializeTension();
    }

    // --- Update Loop (Visuals & UI Sync) ---

    private void Update()
    {
        if (currentGold != _lastGoldCount)
        {
            // A negative value is clamped to 0 in the field itself before drawing, so a negative
            // write is corrected on the next frame.
            if (currentGold < 0) currentGold = 0;
            UpdateCoinVisuals();
            _lastGoldCount = currentGold;
        }

        if (currentSoldiers != _lastSoldierCount)
        {
            if (currentSoldiers < 0) currentSoldiers = 0;
            UpdateSoldierVisuals();
            _lastSoldierCount = currentSoldiers;
        }

        // Calculate total tension for change detection
        int totalTension = 0;
        // Only the sum is compared. A direct tensionMap edit that keeps the total equal, such as
        // +1 toward one rival and -1 toward another, is drawn only when something calls
        // UpdateTensionVisuals.
        foreach (int val in tensionMap.Values)
        {
            totalTension += val;
        }

        if (totalTension != _lastTotalTension)
        {
            UpdateTensionVisuals();
            _lastTotalTension = totalTension;
        }

        // Check for Leader Portrait updates
        LeaderCardData currentLeader = GetCurrentLeader();
        // This compares references, so a different card on top of the deck, or an emptied deck
        // that gives null, updates the portrait.
        if (currentLeader != _currentLeaderCache)
        {
            UpdateLeaderPortrait(currentLeader);
            _currentLeaderCache = currentLeader;
        }
    }

    // --- Logic ---

    public void SetupHouse()
    {
        isVanquished = false;
        // The shuffle comes first, so both the Empire's single kept card and each house's leader
        // order are random.
        ShuffleDeck();

        if (houseType == HouseType.Empire)
        {
            if (leaderDeck.Count > 0)
            {
                LeaderCardData emperor = leaderDeck[0];
                leaderDeck.Clear();
                // The Empire keeps only the first shuffled card as its emperor and starts with no
                // gold or soldiers.
                leaderDeck.Add(emperor);
                Debug.Log($"The Emperor for this game is: {emperor.characterName}");
            }
            currentGold = 0;
            currentSoldiers = 0;
        }
        else
        {
            currentGold = 10;
            currentSoldiers = 10;
            // The log reads indexes 0 to 2, so a non-Empire house needs at least three leader
            // cards at setup.
            Debug.Log($"{houseType} Leader Order: 1.{leaderDeck[0].characterName}, 2.{leaderDeck[1].characterName}, 3.{leaderDeck[2].characterName}");
        }

        // Initial load
        UpdateLeaderPortrait(GetCurrentLeader());
    }

    private void UpdateLeaderPortrait(LeaderCardData leader)
    {
        if (leaderPortraitUI != null)
        {
            if (leader != null)
            {
                leaderPortraitUI.sprite = leader.portrait;
                leaderPortraitUI.enabled = true;
            }
            else
            {
                // A null leader hides the image rather than leaving an old sprite on screen.
                leaderPortraitUI.enabled = false;
            }
        }
    }

    private void UpdateCoinVisuals()
    {
        if (coinPrefab == null || coinSpawnPoint == null) return;

        // Coins are added and removed only at the end of the list, so existing coins keep their
        // index and therefore their jitter and rotation.
        while (_spawnedCoins.Count < currentGold)
        {
            GameObject newObj = Instantiate(coinPrefab, coinSpawnPoint);
            _spawnedCoins.Add(newObj);
        }

        while (_spawnedCoins.Count > currentGold)
        {
            int lastIndex = _spawnedCoins.Count - 1;
            GameObject obj = _spawnedCoins[lastIndex];
            _spawnedCoins.RemoveAt(lastIndex);
            Destroy(obj);
        }

        // Layout: piles of coins arranged in a grid
        int coinsPerStack = 5;
        int stacksPerRow = 4;

        for (int i = 0; i < _spawnedCoins.Count; i++)
        {
            // Calculate Piles
            int stackIndex = i / coinsPerStack;         // Which pile (0, 1, 2...)
            // With the defaults, coin 13 is in pile 2, layer 3, at row 0 and column 2, so it sits
            // at x 0.8, y 0.3, z 0 before jitter. Coin 20 starts pile 4, which wraps to row 1,
            // column 0, at z -0.4.
            int heightInStack = i % coinsPerStack;      // Layer within the pile (0-4)

            int rowIndex = stackIndex / stacksPerRow;   // Grid row of the pile
            int colIndex = stackIndex % stacksPerRow;   // Grid column of the pile (0-3)

            // Grid Placement
            // X: Column of the pile
            float x = (colIndex * coinSpread);

            // Z: Row of the pile
            float z = -(rowIndex * coinSpread);

            // Y: Height within the pile
            float y = heightInStack * coinStackHeight;

            // Jitter for natural look
            float jitterX = (Mathf.Sin(i * 132.5f) * coinJitter);
            // The jitter comes from the sine and cosine of the index, not from Random, so a coin
            // gets the same offset on every relayout, within plus or minus coinJitter.
            float jitterZ = (Mathf.Cos(i * 45.2f) * coinJitter);

            _spawnedCoins[i].transform.localPosition = new Vector3(x + jitterX, y, z + jitterZ);

            // Random rotation
            float randomRot = (i * 33f) % 360f;
            // For example, coin 12 gets 396 mod 360, which is a 36 degree turn about Y.
            _spawnedCoins[i].transform.localRotation = Quaternion.Euler(0, randomRot, 0);
        }
    }

    private void UpdateSoldierVisuals()
    {
        if (soldierPrefab == null || soldierSpawnPoint == null) return;

        while (_spawnedSoldiers.Count < currentSoldiers)
        {
            GameObject newObj = Instantiate(soldierPrefab, soldierSpawnPoint);
            _spawnedSoldiers.Add(newObj);
        }

        while (_spawnedSoldiers.Count > currentSoldiers)
        {
            int lastIndex = _spawnedSoldiers.Count - 1;
            GameObject obj = _spawnedSoldiers[lastIndex];
            _spawnedSoldiers.RemoveAt(lastIndex);
            Destroy(obj);
        }

        int soldiersPerRow = 10;
        for (int i = 0; i < _spawnedSoldiers.Count; i++)
        {
            int rowIndex = i / soldiersPerRow;
            int colIndex = i % soldiersPerRow;

            // Soldiers fill rows of ten along X, and each new row steps back along negative Z by
            // soldierSpacing; soldier 23 sits at column 3 of row 2.
            Vector3 offset = new Vector3(colIndex * soldierSpacing, 0, -rowIndex * soldierSpacing);
            _spawnedSoldiers[i].transform.localPosition = offset;
            _spawnedSoldiers[i].transform.localRotation = Quaternion.identity;
        }
    }

    private void UpdateTensionVisuals()
    {
        if (tensionTokenPrefab == null) return;

        foreach (KeyValuePair<HouseType, int> entry in tensionMap)
        {
            HouseType rivalType = entry.Key;
            int amount = entry.Value;

            if (!_spawnedTensionTokens.ContainsKey(rivalType))
            {
                // The list is created before the anchor check, so a rival with no anchor gets an
                // empty entry and no tokens.
                _spawnedTensionTokens[rivalType] = new List<GameObject>();
            }

            List<GameObject> activeTokens = _spawnedTensionTokens[rivalType];
            if (!_anchorMap.ContainsKey(rivalType) || _anchorMap[rivalType] == null) continue;

            Transform anchor = _anchorMap[rivalType];

            while (activeTokens.Count < amount)
            {
                // Tokens are parented to the rival's anchor and laid out five per row from its
                // local origin.
                GameObject newObj = Instantiate(tensionTokenPrefab, anchor);
                activeTokens.Add(newObj);
            }

            while (activeTokens.Count > amount)
            {
                int lastIdx = activeTokens.Count - 1;
                GameObject obj = activeTokens[lastIdx];
                activeTokens.RemoveAt(lastIdx);
                Destroy(obj);
            }

            int tokensPerRow = 5;
            for (int i = 0; i < activeTokens.Count; i++)
            {
                int row = i / tokensPerRow;
                int col = i % tokensPerRow;

                Vector3 offset = new Vector3(col * tensionSpacing, 0, -row * tensionSpacing);
                activeTokens[i].transform.localPosition = offset;
                activeTokens[i].transform.localRotation = Quaternion.identity;
            }
        }
    }

    private void ShuffleDeck()
    {
        for (int i = 0; i < leaderDeck.Count; i++)
        {
            LeaderCardData temp = leaderDeck[i];
            // Random.Range with int arguments excludes the upper bound, so slot i takes a card
            // from positions i to the end. This is a Fisher–Yates shuffle, which gives every order
            // equal odds.
            int randomIndex = Random.Range(i, leaderDeck.Count);
            leaderDeck[i] = leaderDeck[randomIndex];
            leaderDeck[randomIndex] = temp;
        }
    }

    private void InitializeTension()
    {
        foreach (HouseType type in System.Enum.GetValues(typeof(HouseType)))
        {
            if (type != houseType)
            {
                // For a non-Empire house this also adds Empire as a rival key, because every enum
                // value except the house's own is included.
                tensionMap[type] = 0;
            }
        }
        UpdateDebugView();
        UpdateTensionVisuals();
    }

    public LeaderCardData GetCurrentLeader()
    {
        if (leaderDeck.Count > 0) return leaderDeck[0];
        return null;
    }

    public void AddTension(HouseType target, int amount)
    {
        // Tension toward itself, or toward a type missing from the map, is ignored, and results
        // below zero are clamped to 0; both the debug view and the tokens are still refreshed.
        if (target == houseType) return;
        if (tensionMap.ContainsKey(target))
        {
            tensionMap[target] += amount;
            if (tensionMap[target] < 0) tensionMap[target] = 0;
        }
        UpdateDebugView();
        UpdateTensionVisuals();
    }

    public void ClearAllTension()
    {
        // The keys are copied to a list so the loop doesn't enumerate the dictionary it is
        // changing.
        List<HouseType> keys = new List<HouseType>(tensionMap.Keys);
        foreach (HouseType key in keys)
        {
            tensionMap[key] = 0;
        }
        UpdateDebugView();
        UpdateTensionVisuals();
    }

    public void ForceTensionVisuals()
    {
        UpdateTensionVisuals();
    }

    public bool HasAbility(LeaderAbility abilityToCheck)
    {
        LeaderCardData leader = GetCurrentLeader();
        if (leader == null) return false;
        // With an empty deck, no ability is reported.
        return leader.ability == abilityToCheck;
    }

    private void UpdateDebugView()
    {
        // This rebuilds a serialized list that mirrors tensionMap, so the Inspector can show
        // tension values, since Unity does not serialize Dictionary fields.
        tensionDebugView = new List<TensionEntry>();
        foreach (KeyValuePair<HouseType, int> entry in tensionMap)
        {
            tensionDebugView.Add(new TensionEntry
            {
                target = entry.Key,
                amount = entry.Value
            });
        }
    }
}
