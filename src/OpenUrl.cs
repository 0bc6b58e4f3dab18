using UnityEngine;


/// <summary>
/// Opens a store link when the attached NGUI button is clicked; hidden entirely when the android
/// flag is off.
/// </summary>
public class OpenUrl : MonoBehaviour {

	public string andoidURL;
	public string iosURL;
	public string wp8URL;

	public bool android = true;
	public bool IOS = true;
	public bool WP8 = true;


	// Use this for initialization
	void Start () {

		


		if (!android) {
			gameObject.SetActive (false);
		}

	}

	/// <summary>
	/// Button on clicked.
	/// </summary>
	void OnClick () {
		
		Application.OpenURL (andoidURL);
		
	}
	
	
}
