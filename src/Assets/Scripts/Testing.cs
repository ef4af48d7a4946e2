using UnityEngine;

public class Testing : MonoBehaviour
{

    /* Prefabs used to build the map: a cube for cover and walls, and a plane for the ground.
    */
    [Header("Generating from:")]
    public GameObject mesh;
    public GameObject plane;

    public Material mat;

    /* Method Variables - These variables are essential to the map generating algorithm */
    public int width = 10;
    public int seed = 1;

    // Base chance for a tile to stay clear of cover
    public float noisePct = 0.3f;




    [Header("Parameters")]
    public GameObject parent;

    /* Refine - Removes lone pillars of cover that have no neighbouring cover.
     * */
    [Space(15)]
    public bool useRefine;

    /* Radial gradation - This decreases the cover percentage as the units are closer to the center.
    * This is the primary design method for map generation.
    * The variable "gradationFactor" controls how steep the slope is for it. Treated as a multiplier of the distance.
    */
    public bool useGradation;

    /* Grid - This forms a grid of all units occupied by the tiles in the map.
     */
    GameObject[,] grid;
    
    bool[,] noiseMap;

    float wallOffset = 10;

    void Start()
    {
        grid = new GameObject[width, width];

        noiseMap = GetNoiseMap(width, noisePct, seed);
        if (useRefine) Refine();
        GameObject realPlane = Instantiate(plane, new Vector3(0, -0.5f, 0), Quaternion.identity, parent.transform);
        // A plane 10 units across scaled by width/10 spans width units; width 30 gives scale 3.
        realPlane.transform.localScale = new Vector3(1, 1, 1) * (float)width/10;
        realPlane.name = "Ground";
        realPlane.tag = "Ground";
        for (int row = 0; row < width; row++)
        {
            // Cell centres are offset by 0.5-width/2 to centre the grid on the origin. With width
            // 10, columns 0 to 9 map to -4.5 to 4.5.
            for (int col = 0; col < width; col++)
            {

                /* To store in the grid, there is a small conversion algorithm that will add
                 * a unit of offset as to avoid negative indices and basically match the dimensions of the tile with the dimensions of the array to
                 * avoid gaps of a location or needless conversions of how the path was supposed to be determined. This also reduces the amount of overlaps
                 * of potential placements into the same location.
                 */

                GameObject imprint = Instantiate(mesh, new Vector3(col + 0.5f - width/2f, 0, row + 0.5f - width/2f), Quaternion.identity, parent.transform);

                imprint.GetComponent<MeshRenderer>().material = this.mat;

                // Empty cells are deactivated rather than destroyed, so RegenerateMap can toggle
                // them.
                imprint.SetActive(noiseMap[row, col]);

                imprint.name = "Cube_" + row + "_" + col;
                imprint.tag = "Wall";
                grid[row, col] = imprint;
            }
        }
        // Each wall is wallOffset*2+1 thick and centred at width/2+0.5+wallOffset, so its inner
        // face sits at width/2, flush with the grid edge. For example, width 10 and offset 10 give
        // a centre at 15.5, a depth of 21 and a face at 5.
        GameObject wallNorth = Instantiate(mesh, new Vector3(0, 0, width / 2f + 0.5f + wallOffset), Quaternion.identity, parent.transform);
        // The length width+2*depth lets the north and south walls cover the corners, so the east
        // and west walls only need to span width.
        wallNorth.transform.localScale = new Vector3(width + (wallOffset*2 + 1) * 2, 1, wallOffset * 2 + 1);
        wallNorth.GetComponent<MeshRenderer>().material = this.mat;
        wallNorth.name = "Wall_N";
        wallNorth.tag = "Wall";

        GameObject wallSouth = Instantiate(mesh, new Vector3(0, 0, -(width / 2f + 0.5f + wallOffset)), Quaternion.identity, parent.transform);
        wallSouth.transform.localScale = new Vector3(width + (wallOffset * 2 + 1) * 2, 1, wallOffset * 2 + 1);
        wallSouth.GetComponent<MeshRenderer>().material = this.mat;
        wallSouth.name = "Wall_S";
        wallSouth.tag = "Wall";

        GameObject wallEast = Instantiate(mesh, new Vector3(width/2f + 0.5f + wallOffset, 0, 0), Quaternion.identity, parent.transform);
        wallEast.transform.localScale = new Vector3(wallOffset*2 + 1, 1, width);
        wallEast.GetComponent<MeshRenderer>().material = this.mat;
        wallEast.name = "Wall_E";
        wallEast.tag = "Wall";

        GameObject wallWest = Instantiate(mesh, new Vector3(-(width / 2f + 0.5f + wallOffset), 0, 0), Quaternion.identity, parent.transform);
        wallWest.transform.localScale = new Vector3(wallOffset * 2 + 1, 1, width);
        wallWest.GetComponent<MeshRenderer>().material = this.mat;
        wallWest.name = "Wall_W";
        wallWest.tag = "Wall";
    }

    bool[,] GetNoiseMap(int width, float pct, int seed)
    {
        bool[,] tempMap = new bool[width, width];
        
        
        // The same seed always gives the same map. This also resets the global Random state for
        // other users.
        Random.InitState(seed); // Alters Unity.Randon state

        for (int x = 0; x < width; x++)
        {
            for (int y = 0; y < width; y++)
            {
                float curPct;

                



                Vector2 c = new Vector2(x + 0.5f - width / 2f, y + 0.5f - width / 2f);
                // dist is normalised by width. At width 10 a corner cell (4.5, 4.5) gives about
                // 0.64.
                float dist = c.magnitude / width;

                float value = Random.Range(0f, 1f); // Configure the cover percentage ranges

                if (useGradation)
                {
                    // Lerp clamps, so the chance of cover is min(1, dist*gradationFactor), and pct
                    // is ignored. At the centre curPct is 1, so value never exceeds it.
                    curPct = Mathf.Lerp(1f, 0f, dist * gradationFactor); // gradationFactor scales how steep the slope is
                }
                else
                {
                    // Without gradation the chance of cover is 1-pct, so 0.3 gives about 70%
                    // cover.
                    curPct = pct;
                }
                // Cover is placed when the random value exceeds the current percentage
                tempMap[x, y] = (value > curPct) ? true : false;

                // dist*width is the distance in tiles, so threshold is measured in tiles.
                if (useGradation && (dist * width) < threshold)
                {
                    tempMap[x, y] = false;
                }
            }
        }
        return tempMap;
    }

    /// <summary>
    /// Start must have run and width must be unchanged, since grid was sized from it.
    /// </summary>
    public void RegenerateMap()
    {
        noiseMap = GetNoiseMap(width, noisePct, seed);

        if (useRefine) Refine();

        for (int row = 0; row < width; row++)
        {
            for (int col = 0; col < width; col++)
            {
                grid[row, col].SetActive(noiseMap[row, col]);

            }
        }
    }

    /// <summary>
    /// Destroyed tiles remain in grid, so RegenerateMap should not follow this.
    /// </summary>
    public void FinalizeMap()
    {
        for (int row = 0; row < width; row++)
        {
            for (int col = 0; col < width; col++)
            {
                if (!noiseMap[row, col]) Destroy(grid[row, col].gameObject);
            }
        }
    }

    // Creates more spacious field by removing lone pillars.
    void Refine()
    {
        // The border ring is skipped, so edge tiles are never refined.
        for (int x = 1; x < width - 1; x++)
        {
            for (int y = 1; y < width - 1; y++)
            {
                if(noiseMap[x,y] && !noiseMap[x-1,y] && !noiseMap[x+1,y] && !noiseMap[x,y-1] && !noiseMap[x,y+1])
                {
                    noiseMap[x, y] = false; // Cannot add a wall by pillars alone
                }
            }
        }
    }

    // Used primarily for testing to see if all four teams are determined to be able to reach each other
    int CountActive(bool[,] map)
    {
        // Framing accounted for
        int count = 5;
        foreach (bool val in map)
        {
            if (val)
            {
                count++;
            }
        }
        return count;
    }

    /* gradationFactor - Scales the steepness for how Radial gradation applies cover across the map.
     * It multiplies the distance from the center, so a greater gradationFactor increases the overall cover (cover is more dense).
     */
    [Header("Gradation Controls")]
    public float gradationFactor = 1f;

    /* threshold - Radius around the center that is kept clear of cover when Radial gradation is used.
     */
    public float threshold = 1f;
}
