/*
 * Builds a dungeon map in a coroutine: scatters physics-driven cube rooms that push apart, keeps
 * only the larger ones, flattens them, drops rooms whose centre lies inside another, links nearby
 * rooms as neighbours and groups them into connected clusters. Clusters are joined by walkways
 * along a spanning tree of closest-room distances, shortest first, plus one extra link, and their
 * mean floor area is stored in averageSpawnableArea for battle grading. During a battle,
 * SetupCluster raises walls round a cluster's bounding box, hides other colliders inside it and
 * shows a floor below; RestoreMap undoes this. Each floor carries a NotifyPlayerEnter that starts
 * the battle.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Generator : MonoBehaviour
{
    /// <summary>
    /// Connected room groups, built once the cluster step runs; each list is shared with its rooms'
    /// NotifyPlayerEnter components.
    /// </summary>
    public List<List<Room>> clusters;

    /// <summary>
    /// Mean x × z floor area per cluster, read by GameManager to grade a battle.
    /// </summary>
    public float averageSpawnableArea;

    /// <summary>
    /// A scene object reused as the floor under whichever cluster is in battle.
    /// </summary>
    public GameObject currentFloor;

    [System.Serializable]
    public class Room
    {
        public GameObject floor;
        public List<Room> neighbours = new List<Room>();

        public Room(GameObject prim)
        {
            floor = prim;
            floor.tag = "Ground";
        }

        /// <summary>
        /// Destroy takes effect at frame end, so floor only reads as null later; GenerateMap waits
        /// before filtering on that.
        /// </summary>
        public void DestroyRoom()
        {
            Destroy(floor);
            neighbours.Clear();
        }

        /// <summary>
        /// Approximates the gap between two rooms: each collider's bounds point nearest the other
        /// room's centre, then the distance between those points, about 0 for touching rooms.
        /// </summary>
        public float CheckDist(Room room)
        {
            Vector3 c1 = floor.GetComponent<Collider>().ClosestPointOnBounds(room.floor.transform.position);
            Vector3 c2 = room.floor.GetComponent<Collider>().ClosestPointOnBounds(floor.transform.position);

            return Vector3.Distance(c1, c2);
        }
    }

    public int roomSpawns = 50;

    public List<Room> rooms = new List<Room>();

    void Start()
    {
        StartCoroutine(GenerateMap());
    }

    IEnumerator GenerateMap()
    {
        GameObject map = GameObject.Find("Map");

        for (int i = 0; i < roomSpawns; i++)
        {
            Room r = new Room(GameObject.CreatePrimitive(PrimitiveType.Cube));
            r.floor.transform.SetParent(map.transform);
            r.floor.transform.name = "Room " + i;
            // Centres fall uniformly within 100 units of the origin; the integer Random.Range(1,
            // 41) gives widths and depths from 1 to 40.
            Vector2 posRand = Random.insideUnitCircle * 100;
            r.floor.transform.position = new Vector3(posRand.x, 0, posRand.y);
            r.floor.transform.localScale = new Vector3(Random.Range(1, 41), 20, Random.Range(1, 41));
            // A light, heavily damped rigidbody locked to the ground plane without rotation lets
            // overlapping cubes push each other apart sideways during the next wait.
            Rigidbody rigid = r.floor.AddComponent<Rigidbody>();
            rigid.mass = 0.1f;
            rigid.drag = 10f;
            rigid.constraints = RigidbodyConstraints.FreezePositionY | RigidbodyConstraints.FreezeRotation;
            rigid.collisionDetectionMode = CollisionDetectionMode.ContinuousDynamic;
            rigid.useGravity = false;

            rooms.Add(r);
        }

        yield return new WaitForSecondsRealtime(2);
        Debug.Log("Random generation done");

        foreach (Room r in rooms)
        {
            // Rooms over 35 on both sides are kept yellow, over 15 on both kept red, and the rest
            // destroyed; e.g. 40 × 20 stays red while 40 × 10 goes.
            if(r.floor.transform.localScale.x > 35 && r.floor.transform.localScale.z > 35)
            {
                r.floor.GetComponent<Renderer>().material.color = new Color(1, 1, 0, 0);
                continue;
            }
            if(r.floor.transform.localScale.x > 15 && r.floor.transform.localScale.z > 15)
            {
                r.floor.GetComponent<Renderer>().material.color = new Color(1, 0, 0, 0);
                continue;
            }
            r.floor.GetComponent<Renderer>().material.color = new Color(.5f, .5f, .5f, 0);
            r.DestroyRoom();
        }
        yield return new WaitForSecondsRealtime(2);
        // Floors destroyed above read as null after the wait, so this drops their rooms.
        rooms.RemoveAll(delegate (Room room) { return room.floor == null; });
        Debug.Log("Selection done");

        //flatten
        foreach (Room r in rooms)
        {
            //set floor height
            Destroy(r.floor.GetComponent<Rigidbody>());
            // With the rigidbodies gone the rooms stop moving, and their height drops from 20 to
            // 0.2.
            r.floor.transform.localScale = new Vector3(r.floor.transform.localScale.x, 0.2f, r.floor.transform.localScale.z);
        }

        yield return new WaitForSecondsRealtime(2);
        Debug.Log("Flatten done");

        List<Room> toRemove = new List<Room>();

        //Overlap resolution
        foreach (Room r in rooms)
        {
            foreach (Room other in rooms)
            {
                if (!r.Equals(other))
                {
                    // When r's bounds contain other's centre, other is lifted 10 units and queued;
                    // it is removed and destroyed after the loops, since changing rooms inside a
                    // foreach over it throws.
                    if (r.floor.GetComponent<Collider>().bounds.Contains(other.floor.transform.position))
                    {
                        other.floor.transform.Translate(new Vector3(0, 10, 0));
                        toRemove.Add(other);
                    }
                }
            }
        }

        foreach(Room r in toRemove)
        {
            rooms.Remove(r);
            r.DestroyRoom();
        }

        yield return new WaitForSecondsRealtime(2);
        Debug.Log("Overlaps done");

        //Neighbour gen
        foreach (Room r in rooms)
        {
            // The box reaches 2 units past each edge of the floor and 10 above and below, so rooms
            // within about 2 units count as neighbours, matched by GameObject name.
            Collider[] collidersInRange = Physics.OverlapBox(r.floor.transform.position, new Vector3(r.floor.transform.localScale.x / 2 + 2, 10, r.floor.transform.localScale.z / 2 + 2));
            foreach (Collider col in collidersInRange)
            {
                foreach (Room other in rooms)
                {
                    if (col.GetComponentInParent<Transform>().name == other.floor.name && !r.Equals(other))
                    {
                        r.neighbours.Add(other);
                    }
                }
            }
        }

        clusters = new List<List<Room>>();

        //Cluster gen
        foreach (Room r in rooms)
        {
            // Each room not yet in a cluster seeds a new one, filled by a depth-first walk over
            // neighbours.
            if (!InClusters(clusters, r))
            {
                List<Room> cluster = new List<Room>();
                cluster = MakeCluster(cluster, r);

                clusters.Add(cluster);
            }
        }

        Debug.Log("Nr of clusters: " + clusters.Count);

        for (int i = 0; i < clusters.Count; i++)
        {
            Color color = new Color(Random.value, Random.value, Random.value, 0);
            foreach (Room r in clusters[i])
            {
                r.floor.GetComponent<Renderer>().material.color = color;
                // Every floor gets a NotifyPlayerEnter holding its whole cluster list, so touching
                // any room starts that cluster's battle.
                NotifyPlayerEnter npe = r.floor.AddComponent<NotifyPlayerEnter>();
                npe.cluster = clusters[i];
            }
        }

        Debug.Log("Clustering done");

        //Spanning tree gen between clusters
        List<KeyValuePair<Vector2Int, float>> queue = new List<KeyValuePair<Vector2Int, float>>();

        // Every cluster pair (i < j) with its closest room gap; e.g. 4 clusters give 6 pairs, then
        // sorted shortest first.
        for (int i = 0; i < clusters.Count - 1; i++)
        {
            for (int j = i + 1; j < clusters.Count; j++)
            {
                queue.Add(new KeyValuePair<Vector2Int, float>(new Vector2Int(i, j), GetDistBetweenClusters(clusters[i], clusters[j])));
            }
        }

        queue.Sort((d1, d2) => d1.Value.CompareTo(d2.Value));

        List<int> visited = new List<int>();
        // With one cluster or none there is no pair, and cluster 0 starts the tree.
        visited.Add(queue.Count > 0 ? queue[0].Key.x : 0);
        // Each pass takes the shortest queued pair with exactly one end visited, links it, marks
        // the new end and restarts the scan; pairs with both ends visited stay queued.
        while(visited.Count < clusters.Count)
        {
            for(int i = 0; i < queue.Count; i++)
            {
                if (visited.Contains(queue[i].Key.x))
                {
                    if (!visited.Contains(queue[i].Key.y))
                    {
                        visited.Add(queue[i].Key.y);
                        ConnectClusters(clusters[queue[i].Key.y], clusters[queue[i].Key.x]);
                        queue.RemoveAt(i);
                        break;
                    }
                }
                if (visited.Contains(queue[i].Key.y))
                {
                    if (!visited.Contains(queue[i].Key.x))
                    {
                        visited.Add(queue[i].Key.x);
                        ConnectClusters(clusters[queue[i].Key.y], clusters[queue[i].Key.x]);
                        queue.RemoveAt(i);
                        break;
                    }
                }
            }
        }
        // One extra link joins the shortest remaining pair, if one is left, adding a loop to the
        // tree.
        if (queue.Count > 0)
        {
            ConnectClusters(clusters[queue[0].Key.y], clusters[queue[0].Key.x]);
        }

        Debug.Log("Spanning tree done");

        //Difficulty
        float area = 0;
        float areaAVG = 0;
        int easy = 0;
        int medium = 0;
        int hard = 0;
        foreach(List<Room> c in clusters)
        {
            area = 0;
            foreach(Room r in c)
            {
                area += (r.floor.transform.localScale.x) * (r.floor.transform.localScale.z);
            }
            Debug.Log(area);
            areaAVG += area;
        }
        // With no clusters this is 0 / 0, which gives NaN.
        areaAVG /= clusters.Count;
        averageSpawnableArea = areaAVG;
        Debug.Log("Average cluster area" + areaAVG);

        foreach (List<Room> c in clusters)
        {
            area = 0;
            foreach (Room r in c)
            {
                area += (r.floor.transform.localScale.x) * (r.floor.transform.localScale.z);
            }
            // Same 0.5 and 1.5 factors as GameManager's defaults, but here they only feed the
            // logged counts.
            if(area < areaAVG / 2)
            {
                easy++;
            }
            else if (area > areaAVG * 1.5f)
            {
                hard++;
            }
            else
            {
                medium++;
            }
        }
        Debug.Log("Easy " + easy + "; Medium " + medium + "; Hard " + hard);
    }

    /// <summary>
    /// Smallest CheckDist over all room pairs; float.MaxValue if either cluster is empty.
    /// </summary>
    float GetDistBetweenClusters(List<Room> c1, List<Room> c2)
    {
        float minDist = float.MaxValue;
        foreach (Room r in c1)
        {
            foreach (Room r2 in c2)
            {
                if (r.CheckDist(r2) < minDist)
                {
                    minDist = r.CheckDist(r2);
                }
            }
        }
        return minDist;
    }

    void ConnectClusters(List<Room> c1, List<Room> c2)
    {
        // Defaults to each cluster's first room, so an empty list throws; rooms lifted above y 0
        // are skipped as endpoints.
        Room room1 = c1[0];
        Room room2 = c2[0];

        float minDist = float.MaxValue;
        foreach (Room r in c1)
        {
            if(r.floor.transform.position.y > 0)
            {
                continue;
            }
            foreach (Room r2 in c2)
            {
                if (r2.floor.transform.position.y > 0)
                {
                    continue;
                }
                if (r.CheckDist(r2) < minDist)
                {
                    minDist = r.CheckDist(r2);
                    room1 = r;
                    room2 = r2;
                }
            }
        }

        GameObject walkwayGroup = new GameObject();
        walkwayGroup.name = room1.floor.name + " To " + room2.floor.name;
        // The walkway runs from the point on room1's bounds nearest room2's centre to the point on
        // room2's bounds nearest that start.
        Vector3 walkwayStart = room1.floor.GetComponent<Collider>().ClosestPointOnBounds(room2.floor.transform.position);
        Vector3 walkwayEnd = room2.floor.GetComponent<Collider>().ClosestPointOnBounds(walkwayStart);

        GameObject start = GameObject.CreatePrimitive(PrimitiveType.Cube);
        start.transform.SetPositionAndRotation(walkwayStart, Quaternion.identity);
        start.name = "start";

        GameObject end = GameObject.CreatePrimitive(PrimitiveType.Cube);
        end.transform.SetPositionAndRotation(walkwayEnd, Quaternion.identity);
        end.name = "end";

        float lenght = Vector3.Distance(walkwayStart, walkwayEnd);

        GameObject walkWay = GameObject.CreatePrimitive(PrimitiveType.Cube);
        walkWay.name = "walkway";
        walkWay.tag = "Ground";
        // Start is turned toward the end, and the walkway takes its rotation, is centred halfway
        // along its forward and stretched to the length; e.g. ends 10 apart give a 3 × 0.2 × 10
        // slab centred 5 units from the start.
        start.transform.LookAt(walkwayEnd);
        end.transform.LookAt(walkwayStart);

        walkWay.transform.position = walkwayStart + (lenght / 2) * start.transform.forward;
        walkWay.transform.rotation = start.transform.rotation;
        walkWay.transform.localScale = new Vector3(3, 0.2f, lenght);

        walkwayGroup.transform.position = walkWay.transform.position;

        start.transform.SetParent(walkwayGroup.transform);
        end.transform.SetParent(walkwayGroup.transform);
        walkWay.transform.SetParent(walkwayGroup.transform);

        walkwayGroup.transform.SetParent(GameObject.Find("Map").transform);

        start.SetActive(false);
        end.SetActive(false);
        walkWay.GetComponent<Collider>().enabled = false;
        walkWay.GetComponent<Collider>().enabled = true;
    }

    //recursive add neighbours to cluster
    List<Room> MakeCluster(List<Room> cluster, Room r)
    {
        // Adds r, then recurses into neighbours not yet present; the same list is passed down and
        // returned, and recursion depth grows with cluster size.
        cluster.Add(r);

        foreach (Room room in r.neighbours)
        {
            if (!cluster.Contains(room))
            {
                cluster = MakeCluster(cluster, room);
            }
        }
        return cluster;
    }

    bool InClusters(List<List<Room>> clusters, Room room)
    {
        foreach (List<Room> cluster in clusters)
        {
            if (cluster.Contains(room))
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Rounds each axis to the nearest multiple of factor; e.g. factor 0.5 turns 1.3 into 1.5, and
    /// Mathf.Round sends exact halves to the even number.
    /// </summary>
    Vector3 SnapPosition(Vector3 input, float factor = 1)
    {
        if (factor <= 0)
        {
            throw new UnityException("factor argument must be above 0");
        }

        float x = Mathf.Round(input.x / factor) * factor;
        float y = Mathf.Round(input.y / factor) * factor;
        float z = Mathf.Round(input.z / factor) * factor;

        return new Vector3(x, y, z);
    }

    /// <summary>
    /// Seconds each wall takes to reach full size.
    /// </summary>
    public float wallUpTime = 1f;
    /// <summary>
    /// Removing NotifyPlayerEnter first keeps the cluster from starting a new battle while this one
    /// runs; walls then go up round the bounding box, other colliders inside it are hidden, and the
    /// under-floor is placed.
    /// </summary>
    public List<GameObject> SetupCluster(List<Room> cluster)
    {
        foreach (Room r in cluster)
        {
            Destroy(r.floor.GetComponent<NotifyPlayerEnter>());
        }

        // BuildWalls packs the bounds as (maxX, maxZ, minX, minZ).
        Vector4 shape = BuildWalls(cluster);
        float maxX = shape.x;
        float maxZ = shape.y;
        float minX = shape.z;
        float minZ = shape.w;

        Vector3 center = new Vector3((maxX + minX) / 2, 0, (maxZ + minZ) / 2);
        // The hide box is 2 high around y 0, so it reaches from -1 to 1.
        Vector3 scale = new Vector3(maxX - minX, 2, maxZ - minZ);
        List<GameObject> disabledObjects = DisableInArea(cluster, center, scale);
        AddFloor(cluster, center, scale);
        return disabledObjects;
    }

    /// <summary>
    /// Reactivates hidden objects, destroys the wall group with its walls and hides the floor;
    /// NotifyPlayerEnter is not re-added, so a finished cluster does not trigger again.
    /// </summary>
    public void RestoreMap(List<GameObject> disabledObjects)
    {
        foreach (GameObject o in disabledObjects)
        {
            o.SetActive(true);
        }
        Destroy(GameObject.Find("CurrentWalls"));
        RemoveFloor();
    }

    void AddFloor(List<Room> cluster, Vector3 center, Vector3 scale)
    {
        currentFloor.GetComponent<DungeonUnderFloorScript>().cluster = cluster;
        currentFloor.SetActive(true);
        // The floor sits 5 below the cluster centre and reaches 1 unit past the bounding box on
        // each side.
        currentFloor.transform.position = new Vector3(center.x, center.y - 5, center.z);
        currentFloor.transform.localScale = scale + new Vector3(2, 0, 2);
    }

    void RemoveFloor()
    {
        currentFloor.SetActive(false);
    }

    List<GameObject> DisableInArea(List<Room> cluster, Vector3 center, Vector3 scale)
    {
        List<GameObject> disabledObjects = new List<GameObject>();
        Collider[] objectsInRange = Physics.OverlapBox(center, scale / 2);
        bool notInCluster;
        foreach (Collider col in objectsInRange)
        {
            // The player and walls stay active, cluster floors stay by reference match, and
            // anything else, walkways included, is hidden and recorded for RestoreMap.
            if (col.gameObject.tag != "Player" && col.gameObject.name != "Wall")
            {
                notInCluster = true;
                foreach (Room r in cluster)
                {
                    if (col.gameObject.Equals(r.floor))
                        notInCluster = false;
                }
                if (notInCluster)
                {
                    disabledObjects.Add(col.gameObject);
                    col.gameObject.SetActive(false);
                }
            }
        }
        return disabledObjects;
    }

    /// <summary>
    /// Only rooms at y 0 count toward the bounds; each wall is 5 thick and centred 2.5 outside an
    /// edge, e.g. maxZ 20 puts the top wall at z 22.5. With no such room the bounds keep their
    /// float extremes.
    /// </summary>
    public Vector4 BuildWalls(List<Room> cluster)
    {
        float maxX = float.MinValue;
        float maxZ = float.MinValue;
        float minX = float.MaxValue;
        float minZ = float.MaxValue;
        float height = 10;

        foreach (Room r in cluster)
        {

            if (r.floor.transform.position.y == 0)
            {
                if (r.floor.transform.position.x + r.floor.transform.localScale.x / 2 > maxX)
                    maxX = r.floor.transform.position.x + r.floor.transform.localScale.x / 2;
                if (r.floor.transform.position.x - r.floor.transform.localScale.x / 2 < minX)
                    minX = r.floor.transform.position.x - r.floor.transform.localScale.x / 2;
                if (r.floor.transform.position.z + r.floor.transform.localScale.z / 2 > maxZ)
                    maxZ = r.floor.transform.position.z + r.floor.transform.localScale.z / 2;
                if (r.floor.transform.position.z - r.floor.transform.localScale.z / 2 < minZ)
                    minZ = r.floor.transform.position.z - r.floor.transform.localScale.z / 2;
            }
        }

        Vector3 wideScale = new Vector3(maxX - minX, height, 5);
        Vector3 deepScale = new Vector3(5, height, maxZ - minZ);
        Vector3 topCenter = new Vector3((maxX + minX) / 2, 0, maxZ + 5f / 2);
        Vector3 botCenter = new Vector3((maxX + minX) / 2, 0, minZ - 5f / 2);
        Vector3 rightCenter = new Vector3(maxX + 5f / 2, 0, (maxZ + minZ) / 2);
        Vector3 leftCenter = new Vector3(minX - 5f / 2, 0, (maxZ + minZ) / 2);

        StartCoroutine(_BuildWall(topCenter, wideScale, wallUpTime));
        StartCoroutine(_BuildWall(botCenter, wideScale, wallUpTime));
        StartCoroutine(_BuildWall(rightCenter, deepScale, wallUpTime));
        StartCoroutine(_BuildWall(leftCenter, deepScale, wallUpTime));
        return new Vector4(maxX, maxZ, minX, minZ);
    }

    /// <summary>
    /// The wall starts as a unit cube and lerps toward the target scale by a fraction rising toward
    /// 1 over time seconds, then snaps to it; all walls share one CurrentWalls parent made by the
    /// first.
    /// </summary>
    IEnumerator _BuildWall(Vector3 center, Vector3 scale, float time)
    {
        GameObject wall = GameObject.CreatePrimitive(PrimitiveType.Cube);
        wall.transform.SetPositionAndRotation(center, Quaternion.identity);

        wall.name = "Wall";
        GameObject wallGroup = GameObject.Find("CurrentWalls");
        if(wallGroup == null)
        {
            wallGroup = new GameObject("CurrentWalls");
        }
        wall.transform.SetParent(wallGroup.transform);

        float start = Time.time;
        while(Time.time < start + time)
        {
            wall.transform.localScale = Vector3.Lerp(wall.transform.localScale, scale, (Time.time - start) / time);
            yield return null;
        }
        wall.transform.localScale = scale;

        //because no collider
        wall.GetComponent<BoxCollider>().enabled = false;
        wall.GetComponent<BoxCollider>().enabled = true;
    }
}
