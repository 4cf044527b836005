/*
 * Scrolls this object's main texture vertically every frame, resetting the offset after one unit.
 */
using UnityEngine;

public class ScrollGrid : MonoBehaviour
{
    public float speed;
    float counter;

    // Update is called once per frame
    void Update()
    {
        counter += speed;
        GetComponent<Renderer>().material.SetTextureOffset("_MainTex", new Vector2(0, counter));
        // Abs lets negative speeds reset too.
        if (Mathf.Abs(counter) >= 1)
        {
            counter = 0;
        }
    }
}
