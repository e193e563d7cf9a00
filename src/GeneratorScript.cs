/*
 * Recycles a fixed set of rooms, backgrounds and obstacle objects ahead of the moving generator so
 * the level never ends. Each physics step it first places the next pooled object past the right
 * screen edge, then moves any room or background the view has passed to the far end of its row.
 * Rooms and objects are reused in round-robin order, so their counts bound how many can be on
 * screen.
 */
using System.Collections.Generic;
using UnityEngine;

[DisallowMultipleComponent]

public class GeneratorScript : MonoBehaviour {
    [Header("Backgrounds")]
    public GameObject[] availableBackgrounds;
    [Header("Rooms")]
    public GameObject[] availableRooms;   
    [Header("Objects")]
    public GameObject[] availableObjects;
    public List<GameObject> objects;

    public float objectsMinDistance = 5.0f;
    public float objectsMaxDistance = 10.0f;

    Vector3 tempPos;
    float xPos;
    float yPos;
    float screenWidthInPoints;
    float cameraToPlayerOffset;
    float lastGeneratedObjXPos;
    float roomWidth;
    int roomIndex;
    int backgroundIndex;
    int lastObjIndex;
    int maxNumofObjects;
    int maxNumofRooms;
    int maxNumofBackgrounds;

    void Start () {
        Camera spriteCamera = (Camera)Object.FindObjectOfType(typeof(Camera));
        
		float targetaspect = 16.0f / 9.0f;
		float windowaspect = (float)Screen.width / (float)Screen.height;
		float scaleheight = windowaspect / targetaspect;
        // Only a window narrower than 16:9 enlarges the view; for 4:3, scaleheight is 0.75, so
        // size 5 becomes about 6.67, keeping the 16:9 width visible.
        if(scaleheight<1.0f){
            spriteCamera.orthographicSize = spriteCamera.orthographicSize / scaleheight;
        }

        screenWidthInPoints = Camera.main.orthographicSize * 2 * Camera.main.aspect;

        tempPos.Set(0, 0, 0);    
        cameraToPlayerOffset = transform.position.x + (screenWidthInPoints*0.5f);
        // Reads rooms 0 and 1 while roomIndex is still its default 0, so at least two rooms are
        // needed and all are taken to be spaced by this width.
        roomWidth = availableRooms[roomIndex + 1].transform.position.x - availableRooms[roomIndex].transform.position.x;
        lastGeneratedObjXPos = 0;
        roomIndex = 0;
        lastObjIndex = 0;
        backgroundIndex = 0;
        maxNumofObjects = availableObjects.Length;
        maxNumofRooms = availableRooms.Length;
        maxNumofBackgrounds = availableBackgrounds.Length;
        
        for (int i = 0; i < maxNumofObjects; i++)
        {
            GameObject temp = Instantiate(availableObjects[i]);
            // Each pooled object starts parked below the view at y = -10 until placed.
            temp.transform.position = new Vector3(0, -10, 0);
            objects.Add(temp);
        }
    }

    void FixedUpdate()
    {
        GenerateObjectsIfRequired();
        GenerateRoomIfRequired();
    }

    void GenerateRoomIfRequired()
    {
        float currentPosX = transform.position.x;
        float compareX = availableRooms[roomIndex].transform.position.x + (roomWidth * 0.5f);
        if(currentPosX - cameraToPlayerOffset > compareX)
        {
            // Moving a passed room by width times count puts it after the last one: three rooms 20
            // wide at 0, 20 and 40 send room 0 to 60.
            tempPos.x = availableRooms[roomIndex].transform.position.x + (roomWidth * maxNumofRooms);
            tempPos.y = availableRooms[roomIndex].transform.position.y;
            availableRooms[roomIndex].transform.position = tempPos;
            ++roomIndex;
            if(roomIndex == maxNumofRooms)
            {
                roomIndex = 0;
            }
        }
        // Only backgrounds 0 to 2 drift right 0.05 per step, and all take background 0's y.
        tempPos.y = availableBackgrounds[0].transform.position.y;
        tempPos.x = availableBackgrounds[0].transform.position.x + 0.05f;
        availableBackgrounds[0].transform.position = tempPos;
        tempPos.x = availableBackgrounds[1].transform.position.x + 0.05f;
        availableBackgrounds[1].transform.position = tempPos;
        tempPos.x = availableBackgrounds[2].transform.position.x + 0.05f;
        availableBackgrounds[2].transform.position = tempPos;

        float compareBackgroundX = availableBackgrounds[backgroundIndex].transform.position.x + (roomWidth * 0.5f);
        if (currentPosX - cameraToPlayerOffset > compareBackgroundX)
        {
            int preBackgroundIndex = (backgroundIndex - 1);
            
            if (backgroundIndex - 1 < 0)
            {
                // Wraps to 2, the background placed last, so the passed one goes just after it.
                preBackgroundIndex = 2;
            }
            
            tempPos.x = availableBackgrounds[preBackgroundIndex].transform.position.x + (roomWidth) - 0.05f;
            availableBackgrounds[backgroundIndex].transform.position = tempPos;
            ++backgroundIndex;
            if (backgroundIndex == maxNumofBackgrounds)
            {
                backgroundIndex = 0;
            }
        }
    }

    void GenerateObjectsIfRequired()
    {
        float currentPosX = transform.position.x;
        float farthestObjX = currentPosX + screenWidthInPoints;

        if(lastGeneratedObjXPos < farthestObjX)
        {
            // With the generator at 10 and a screen 17.8 wide, a gap of 7 places the object at
            // 34.8; the next waits until the far edge passes that.
            lastGeneratedObjXPos = farthestObjX + Random.Range(objectsMinDistance, objectsMaxDistance);
            tempPos.x = lastGeneratedObjXPos;
            tempPos.y = -2.84f;
            // Round-robin reuse moves the oldest object even if it is still visible.
            objects[lastObjIndex].transform.position = tempPos;
            lastObjIndex++;
            if(lastObjIndex == maxNumofObjects)
            {
                lastObjIndex = 0;
            }
        }
    }
}
