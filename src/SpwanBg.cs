/*
 * Fills bgImage with a checkerboard of prefab copies when the scene starts, then slides bgImage
 * back and forth along a diagonal every frame, carrying the copies because they are its children.
 */
using UnityEngine;

public class SpwanBg : MonoBehaviour
{
    public int col;
    public int row;
    public GameObject prefab;
    public GameObject bgImage;

    bool isUp = true;

    // Use this for initialization
    void Start()
    {
        for (var i = 0; i < col; i++)
        {
            for (var j = 0; j < row; j++)
            {
                // Only cells whose column plus row is even get a copy, so a 3 by 3 grid yields 5.
                if ((i + j) % 2 == 0)
                {
                    var star = Instantiate(prefab, new Vector3(i * 33, j * 30, 0), Quaternion.identity);
                    star.transform.parent = bgImage.transform;
                    star.transform.localScale = new Vector3(1f, 1f, 1f);
                    // Replaces the position given to Instantiate, so cell (1,1) lands at local
                    // (-990, -2100).
                    star.transform.localPosition = new Vector3(i * 220 - 1210, j * 200 - 2300, 0);
                }
            }
        }
    }

    // Update is called once per frame
    void Update()
    {
        // Only x is tested, so y travels twice as far as x between turnarounds, and isUp keeps its
        // value between the bounds.
        if (bgImage.transform.localPosition.x >= 500)
        {
            isUp = false;
        }
        else if (bgImage.transform.localPosition.x <= -500)
        {
            isUp = true;
        }
        if (isUp)
        {
            bgImage.transform.localPosition += new Vector3(10, 20, 0) * Time.deltaTime;
        }
        else
        {
            bgImage.transform.localPosition -= new Vector3(10, 20, 0) * Time.deltaTime;
        }
    }
}
