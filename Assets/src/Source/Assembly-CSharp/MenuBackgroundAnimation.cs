/*
 * Fills the menu background with randomly sized, placed and tilted rectangles that slowly orbit.
 * Start creates itemAmount of them as children of this object, each with a rotation speed and a
 * rotation point stored on its BackgroundRectangle. While Animate is true, Update picks a new
 * random rotation point for every rectangle each frame. It then rotates the rectangle about the z
 * axis around that point by its speed times the frame time.
 */
using UnityEngine;

public class MenuBackgroundAnimation : MonoBehaviour
{
    private float parentX;
    private float parentY;
    private float parentZ;
    /// <summary>
    /// Null until CreateItems runs. Entries may be destroyed, hence the per-entry null check in
    /// Update.
    /// </summary>
    private System.Collections.Generic.List<GameObject> listRectangles;
    private bool _animate = true;
    public float objectSizeMin = 25f;
    public float objectSizeMax = 40f;
    public float zValueMin = 4f;
    public float zValueMax = 4.9f;
    public float rotationSpeedMin = -6f;
    public float rotationSpeedMax = 6f;
    public float positionXMin = -15f;
    public float positionXMax = 15f;
    public float positionYMin = -30f;
    public float positionYMax = 30f;
    public float startAngleMin = -70f;
    public float startAngleMax = 70f;
    public int itemAmount = 30;

    public bool Animate
    {
        get
        {
            return _animate;
        }
        set
        {
            // Turning animation back on picks fresh rotation points. UpdateRotationPoint tolerates
            // a setter call before Start has built the list.
            _animate = value;
            if (_animate)
            {
                UpdateRotationPoint();
            }
        }
    }

    private void Start()
    {
        CreateItems(itemAmount);
    }

    private void Update()
    {
        if (Animate)
        {
            UpdateRotationPoint();
            for (var i = 0; i < listRectangles.Count; i++)
            {
                if (listRectangles[i] != null)
                {
                    // The angle is in degrees: with rotationSpeed 6 and a 0.02 second frame, the
                    // rectangle turns 0.12 degrees.
                    listRectangles[i].transform.RotateAround(
                        listRectangles[i].GetComponent<BackgroundRectangle>().rotationPoint,
                        Vector3.forward,
                        listRectangles[i].GetComponent<BackgroundRectangle>().rotationSpeed*Time.deltaTime);
                }
            }
        }
    }

    /// <summary>
    /// Adds to the existing list rather than replacing it, so calling it again grows the
    /// background.
    /// </summary>
    public void CreateItems(int amount)
    {
        if (listRectangles == null)
        {
            listRectangles = new System.Collections.Generic.List<GameObject>();
        }

        for (var i = 0; i < amount; i++)
        {
            var cloneObject = InstantiateRandomScale(objectSizeMin, objectSizeMax);

            cloneObject.transform.parent = transform;

            cloneObject.GetComponent<BackgroundRectangle>().animateFade = true;
            listRectangles.Add(cloneObject);
        }
    }

    public void UpdateRotationPoint()
    {
        if(listRectangles != null)
        {
            for (var i = 0; i < listRectangles.Count; i++)
            {
                SetRotationPoint(listRectangles[i]);
            }
        }

    }

    private GameObject InstantiateRandomScale(float minScale, float maxScale)
    {
        var instantiateObject = (GameObject) Instantiate(Resources.Load("Support/BackgroundAnimationRectangle"));
        // Position ranges are offsets from this object's current position. With x at 0 and the
        // default limits, x falls between -15 and 15 and z between 4 and 4.9 above this object's
        // z.
        parentX = transform.position.x;
        parentY = transform.position.y;
        parentZ = transform.position.z;

        // Width and height are drawn independently between minScale and maxScale.
        instantiateObject.transform.GetComponent<PackedSprite>().SetSize(Random.Range(minScale, maxScale),
            Random.Range(minScale, maxScale));

        instantiateObject.transform.position = GetRandomPosition(parentX + positionXMin, parentX + positionXMax,
            parentY + positionYMin, parentY + positionYMax, parentZ + zValueMin, parentZ + zValueMax);

        instantiateObject.GetComponent<BackgroundRectangle>().rotationSpeed = Random.Range(rotationSpeedMin, rotationSpeedMax);
        instantiateObject.transform.Rotate(Vector3.forward*Random.Range(startAngleMin, startAngleMax),Space.Self);

        SetRotationPoint(instantiateObject);

        return instantiateObject;
    }

    private Vector3 GetRandomPosition(float minRangeX, float maxRangeX, float minRangeY, float maxRangeY,
        float zLayerMin, float zLayerMax)
    {
        return new Vector3(Random.Range(minRangeX, maxRangeX), Random.Range(minRangeY, maxRangeY),
            Random.Range(zLayerMin, zLayerMax));
    }

    private void SetRotationPoint(GameObject cloneObject)
    {
        var offsetY2 =
            Camera.main.GetComponent<iPadCameraAdjust>().PositionAdjustment();

        // The point lies within one localScale of the rectangle's local position, shifted by the
        // main camera position, with the iPadCameraAdjust offset added on y. With local x 3, scale
        // 1 and camera x 0, x lies between 2 and 4. z is fixed at 0.
        cloneObject.GetComponent<BackgroundRectangle>().rotationPoint = new Vector3(
            Random.Range(
                cloneObject.transform.localPosition.x - cloneObject.transform.localScale.x +
                Camera.mainCamera.transform.position.x,
                cloneObject.transform.localPosition.x + cloneObject.transform.localScale.x +
                Camera.mainCamera.transform.position.x),
            Random.Range(
                cloneObject.transform.localPosition.y - cloneObject.transform.localScale.y +
                Camera.mainCamera.transform.position.y + (float)(offsetY2),
                cloneObject.transform.localPosition.y + cloneObject.transform.localScale.y +
                Camera.mainCamera.transform.position.y + (float)(offsetY2)),
            0f);
    }
}
