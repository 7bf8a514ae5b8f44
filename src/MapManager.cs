/*
 * Places minimap icons on a canvas for objects kept in a static list. Objects join through
 * RegisterMapObject, which stores a copy of the given icon image, and leave through
 * RemoveMapObject, which destroys their icons. Each frame Update projects each owner's world
 * position through the map camera and pins its icon inside the canvas rectangle.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class MapManager : MonoBehaviour {

    public GameObject mapCanvas;

    /// <summary>
    /// Static, so it is shared by all instances and outlives a scene reload.
    /// </summary>
    public static List<Map> mapObjs = new List<Map>();
    [HideInInspector]
    public GameObject[] mapObjects;
    [HideInInspector]
    public Camera mapCamera;
    [HideInInspector]
    public Transform playerPos;

    public float maxDistanceToShowTarget = 200;

    void Awake()
    {
        mapCamera = GameObject.FindGameObjectWithTag(GameConstants.MapCamera).GetComponent<Camera>();
        playerPos = GameObject.FindGameObjectWithTag("PlayerIcon").GetComponent<Transform>();
    }

    public static void RegisterMapObject(GameObject o, Image i)
    {
        mapObjs.Add(new Map { Owner = o, mapIcon = Instantiate(i) });
    }

    public static void RemoveMapObject(GameObject o)
    {
        List<Map> list = new List<Map>();

        for (int i = 0; i < mapObjs.Count; i++)
        {
            // Every entry with this owner loses its icon and the rest stay in order; an owner
            // never registered leaves the list unchanged.
            if (mapObjs[i].Owner == o)
                Destroy(mapObjs[i].mapIcon.gameObject);
            else
                list.Add(mapObjs[i]);
        }
        mapObjs.RemoveRange(0, mapObjs.Count);
        mapObjs.AddRange(list);
    }

    void Update()
    {
        foreach (Map m in mapObjs)
        {
            // Viewport coordinates run from 0 to 1 across the map camera's view.
            Vector3 fw = mapCamera.WorldToViewportPoint(m.Owner.transform.position);
            m.mapIcon.transform.SetParent(transform);
            RectTransform CanvasRect = mapCanvas.GetComponent<RectTransform>();
            Vector3[] v = new Vector3[4];
            // Corners come in the order bottom-left, top-left, top-right, bottom-right.
            CanvasRect.GetWorldCorners(v);
            // Clamping pins off-view objects to the canvas edge: with width 200, left corner x 100
            // and right corner x 300, viewport x 0.5 gives 200, and 1.4 gives 380, clamped to 300.
            fw.x = Mathf.Clamp(fw.x * CanvasRect.rect.width + v[0].x, v[0].x, v[2].x);
            fw.y = Mathf.Clamp(fw.y * CanvasRect.rect.height + v[0].y, v[0].y, v[1].y);
            fw.z = 0;
            m.mapIcon.transform.position = fw;
        }
    }

    public class Map
    {
        public Image mapIcon { get; set; }
        public GameObject Owner { get; set; }
    }
}
