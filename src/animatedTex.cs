using UnityEngine;


/// <summary>
/// Scrolls the main texture by uvSpeed per second of game time, and the offset keeps growing.
/// </summary>
public class animatedTex : MonoBehaviour
{
	public float uvSpeedX = 0.5f;		//change this to change the scroll speed in the X direction
	public float uvSpeedY = 0.5f;		//change this to change the scroll speed in the Y direction
	
	
	
	
	
	//Use this for initialization
	void Start ()
	{
	}

	
	// Update is called once per frame
	void Update ()
	{
		//scroll main texture based on time	
		
		float OffsetX = Time.time * uvSpeedX;
		float OffsetY = Time.time * uvSpeedY;
        // Reading .material gives this renderer its own material copy, so the scrolling doesn't
        // affect other objects.
        GetComponent<Renderer>().material.mainTextureOffset = new Vector2(OffsetX, OffsetY);
    }
}
