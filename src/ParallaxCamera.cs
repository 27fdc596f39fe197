/*
 * Builds and scrolls a layered background. Awake loads Plan_1 to Plan_8 from Resources. Through an
 * internal event it fills five layer pivots with randomly chosen tiles, records each pivot's
 * position and raises onAllPrefabsLoaded. Update then slides every pivot left at its own speed,
 * and LateUpdate keeps this object at a scaled copy of the camera position with the sun above it.
 * A restart returns the pivots to their recorded positions.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

public class ParallaxCamera : MonoBehaviour
{
    [SerializeField] private float parallaxScale = 0.5f;
    [SerializeField] private Transform mainCamera;
    [SerializeField] private List<BackgroundParallax> backgrounds = new List<BackgroundParallax>();

    private Vector3 defaultParallaxPosition;

    private Vector3 cameraPosition;
    private Vector3 defaultCameraPosition;

    private Transform sun;
    private List<GameObject> backgroundPrefabs = new List<GameObject>();

    private UnityEvent onBackgroundPrefabsLoaded = new UnityEvent();
    public UnityEvent onAllPrefabsLoaded = new UnityEvent();

    private List<Vector3> defaultValues = new List<Vector3>();

    private bool areAllPrefabsLoaded;


    public void DisableBackgrounds()
    {
        foreach (BackgroundParallax b in backgrounds)
        {
            b.pivot.gameObject.SetActive(false);
        }

        // Turns off the first seven children, including child 0, which Awake takes as the sun.
        for (int i = 0; i < 7; i++)
        {
            transform.GetChild(i).gameObject.SetActive(false);
        }
    }

    public void EnableBackgrounds()
    {
        foreach (BackgroundParallax b in backgrounds)
        {
            b.pivot.gameObject.SetActive(true);
        }
    }

    public void SwapColors(List<Material> materials)
    {
        for(int i = 0; i < backgrounds.Count; i++)
        {
            foreach(Transform child in backgrounds[i].pivot)
            {
                // Materials are applied in reverse: with five layers and five materials, layer 0
                // gets materials[4] and layer 4 gets materials[0]. The list needs at least as many
                // entries as there are layers.
                child.GetComponent<MeshRenderer>().sharedMaterial = materials[materials.Count - 1 - i];
            }
        }
    }

    private void Awake()
    {
        sun = transform.GetChild(0);
        onBackgroundPrefabsLoaded.AddListener(InitializeBackgrounds);

        LoadBackgroundPrefabs();
        GameManager.Instance.onGameLostAndRestarted.AddListener(LevelRestarted);
    }

    private void LevelRestarted()
    {
        for(int i = 0; i < defaultValues.Count; i++)
        {
            // Bounded by defaultValues, so a restart before the tiles are built moves nothing.
            backgrounds[i].pivot.localPosition = defaultValues[i];
        }
    }

    private void LoadBackgroundPrefabs()
    {
        string baseName = "Plan_";

        for (int i = 1; i <= 8; i++)
        {
            string loadedPlan = baseName + i;
            GameObject background = (GameObject)Resources.Load(loadedPlan);

            backgroundPrefabs.Add(background);
        }

        // The event runs its listener at once, so the tiles are built inside Awake; the listener
        // must be added before this call.
        onBackgroundPrefabsLoaded.Invoke();
    }

    private void InitializeBackgrounds()
    {
        float[] startPositions = { 0f, 0.1f, 0.2f, 0.4f, 0.6f};
        int[] amountOfPlans = {32, 34, 36, 42, 44};

        float newXValue = 0f;

        // wylosuj index dla startowego
        int previousBackground = Random.Range(2, 4);

        // k advances once per tile and wraps after five, so it is back at 0 whenever the condition
        // is checked. The loop therefore always makes 32 columns, 160 tiles in all.
        for (int i = 0, k = 0; i < amountOfPlans[k]; i++)
        {
            for (int j = 0; j < 5; j++)
            {
                int prefabToCreate = previousBackground;
                // A draw of 0 picks from prefabs 0–3 and a draw of 1 from prefabs 4–7. The middle
                // layers 2 and 3 may use the whole group; the other layers use only its upper two
                // prefabs.
                int randomSelect = Random.Range(0, 2);

                // Redraws until the tile differs from the previous one, which carries across
                // layers and columns. For example, with a previous tile of 3, group 0 on layer 0
                // can only end at 2.
                do
                {
                    if (randomSelect == 0)
                    {
                        if (j > 1 && j < 4)
                        {
                            prefabToCreate = Random.Range(0, 4);
                        }
                        else
                        {
                            prefabToCreate = Random.Range(2, 4);
                        }
                    }
                    else if(randomSelect == 1)
                    {
                        if (j > 1 && j < 4)
                        {
                            prefabToCreate = Random.Range(4, 8); // wylosuje
                        }
                        else
                        {
                            prefabToCreate = Random.Range(6, 8); // wylosuje
                        }
                    }
                }
                while (prefabToCreate == previousBackground);

                previousBackground = prefabToCreate;

                GameObject tmpBackground = Instantiate(backgroundPrefabs[prefabToCreate], Vector3.zero, Quaternion.identity,
                                                    backgrounds[j].pivot);
                tmpBackground.transform.localPosition = new Vector3(startPositions[j] + newXValue, 0f, 0f);
                tmpBackground.GetComponent<MeshRenderer>().sharedMaterial = backgrounds[j].material;
                tmpBackground.layer = 9;

                k++;
                if (k >= amountOfPlans.Length)
                {
                    k = 0;
                }
            }
            newXValue += 5f;
        }

        foreach(BackgroundParallax b in backgrounds)
        {
            defaultValues.Add(b.pivot.localPosition);
        }

        areAllPrefabsLoaded = true;

        onAllPrefabsLoaded.Invoke();

        defaultParallaxPosition = transform.position;
        defaultCameraPosition = mainCamera.position;
    }

    void LateUpdate()
    {
        UpdateCameraPosition();
    }

    private void UpdateCameraPosition()
    {
        if (GameManager.Instance.isPreparingNextLevel) return;

        cameraPosition = mainCamera.position;

        // With scale 0.5, a camera at (10, 4, -10) puts this object at (5, 2, -5) and the sun at y
        // 4, keeping the sun's own z.
        Vector3 parallaxPosition = cameraPosition * parallaxScale;
        transform.position = parallaxPosition;
        sun.position = new Vector3(transform.position.x, transform.position.y + 2f, sun.position.z);
    }

    private void Update()
    {
        MoveTheBackgrounds();
    }

    private void MoveTheBackgrounds()
    {
        if (!areAllPrefabsLoaded || GameManager.Instance.isPreparingNextLevel) return;

        foreach (BackgroundParallax background in backgrounds)
        {
            Vector3 oldPosition = background.pivot.position;
            // A Lerp toward a point 0.5 to the left at t = deltaTime × speed moves the pivot 0.5 ×
            // speed units per second. With speed 2 that is 1 unit a second, and t is clamped at 1.
            Vector3 newPosition = new Vector3(oldPosition.x - 0.5f, oldPosition.y, oldPosition.z);
            float speed = background.speed;
            background.pivot.position = Vector3.Lerp(oldPosition, newPosition, Time.deltaTime * speed);
        }
    }
}
