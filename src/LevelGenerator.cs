/*
 * Builds levels out of prefabs loaded from Resources: a start chunk, a shuffled run of easy chunks
 * and a finish chunk, laid end to end along x under an inactive holder carrying a LevelInfo. Awake
 * loads the prefabs, builds one level right away, and then builds another each time GameManager
 * raises onNextLevelSetting. GenerateLevelOnLoad builds a level for a given number and asks
 * GameManager to activate it. The chunk count lives in a field, so growth from one level carries
 * over to every later one.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using Object = UnityEngine.Object;
using Random = UnityEngine.Random;
using CodeUtils.Utilities;
using UnityEngine.Events;

public class LevelGenerator : MonoBehaviour
{
    private GameObject startingChunk;
    private GameObject finishingChunk;

    [SerializeField] private List<GameObject> easyChunks = new List<GameObject>();
    private List<GameObject> mediumChunks = new List<GameObject>();
    private List<GameObject> hardChunks = new List<GameObject>();

    private readonly Vector3 startingVector = new Vector3(-2, 0, -8);

    private int platformCount = 3;

    private void Awake()
    {
        InitializeChunks();

        GameManager.Instance.onNextLevelSetting.AddListener(GenerateLevel);
    }

    private void InitializeChunks()
    {
        string chunksPath = "Chunks/";
        string chunksEasyPath = "Easy/";
        string chunksMediumPath = "Medium/";
        string chunksHardPath = "Hard/";

        string chunkName = "Chunk";
        string startName = "Start";
        string finishName = "Finish";

        // Appends Easy/Chunk1 through Easy/Chunk17 after any entries already set in the inspector.
        for (int i = 1; i <= 17; i++)
        {
            easyChunks.Add(Resources.Load<GameObject>(chunksPath + chunksEasyPath + chunkName + i));
        }

        startingChunk = Resources.Load<GameObject>(chunksPath + startName);
        finishingChunk = Resources.Load<GameObject>(chunksPath + finishName);

        GenerateLevel();
    }

    public void GenerateLevelOnLoad(int level)
    {
        GameObject holder = new GameObject();
        // The level stays hidden until something activates the holder.
        holder.gameObject.SetActive(false);
        holder.transform.parent = transform;
        holder.transform.localPosition = startingVector;
        holder.name = "Level" + level;
        LevelInfo levelInfo = holder.AddComponent<LevelInfo>();
        levelInfo.ID = level;

        SpawnChunks(levelInfo, true);
    }

    private void GenerateLevel()
    {
        GameObject holder = new GameObject();
        holder.gameObject.SetActive(false);
        holder.transform.parent = transform;
        holder.transform.localPosition = startingVector;
        // The new level follows the current one; with no current level it gets ID 2.
        int id = GameManager.Instance.currentLevel != null ? GameManager.Instance.currentLevel.ID + 1 : 2;
        holder.name = "Level" + id;
        LevelInfo levelInfo = holder.AddComponent<LevelInfo>();
        levelInfo.ID = id;

        SpawnChunks(levelInfo);
    }

    private void SpawnChunks(LevelInfo levelInfo, bool isActivatingLevel = false)
    {
        GameObject startingChunk = Instantiate(this.startingChunk);
        startingChunk.transform.parent = levelInfo.transform;
        startingChunk.transform.localPosition = Vector3.zero;
        // The start prefab's layout is relied on: child 0 marks the spawn point, child 1 goes into
        // levelHolder, and its last child is where the first easy chunk attaches.
        levelInfo.startPoint = startingChunk.transform.GetChild(0);
        levelInfo.levelHolder.Add(startingChunk.transform.GetChild(1));

        easyChunks.Shuffle();
        Transform lastChunk = null;

        // Each level whose ID is a multiple of 15 adds one chunk, capped at the easy pool size;
        // from the starting 3, level 15 gets 4 and level 30 gets 5.
        if (levelInfo.ID % 15 == 0 && platformCount < easyChunks.Count)
        {
            platformCount++;
        }
        var chunks = new GameObject[platformCount];
        Debug.Log("Platform count: " + platformCount);
        for (int i = 0; i < platformCount; i++)
        {
            chunks[i] = Instantiate(easyChunks[i]);
            var chunk = chunks[i].transform;
            chunk.parent = levelInfo.transform;
            chunk.localPosition = Vector3.zero;
            Vector3 thisPosition;
            Transform lastPoint;
            if (i == 0)
            {
                lastPoint = startingChunk.transform.GetChild(startingChunk.transform.childCount - 1);
            }
            else
            {
                lastPoint = chunks[i - 1].transform.GetChild(chunks[i - 1].transform.childCount - 1);
            }

            levelInfo.levelHolder.Add(chunk.GetChild(0));
            // Each chunk starts 2 units right of the previous piece's last child in world x,
            // keeping the holder's y and z; its child 0 goes into levelHolder.
            thisPosition = new Vector3(lastPoint.position.x + 2, chunk.position.y, chunk.position.z);
            chunk.position = thisPosition;

            lastChunk = chunks[i].transform.GetChild(chunks[i].transform.childCount - 1);
        }
        
        GameObject finishTile = Instantiate(finishingChunk);
        finishTile.transform.parent = levelInfo.transform;
        finishTile.transform.localPosition = Vector3.zero;
        levelInfo.levelHolder.Add(finishTile.transform.GetChild(0));
        // The finish sits 3 units past the last easy chunk's final child, and the finish's last
        // child becomes the level's end point.
        finishTile.transform.position = new Vector3(lastChunk.position.x + 3, finishTile.transform.position.y,
            finishTile.transform.position.z);
        levelInfo.endPoint = finishTile.transform.GetChild(finishTile.transform.childCount - 1);

        if (isActivatingLevel)
        {
            GameManager.Instance.ActivateLevelOnStart();
        }
    }
}
