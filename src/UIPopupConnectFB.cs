using UnityEngine;
using UnityEngine.SceneManagement;

// this class is for check and make connect to Facebook
public class UIPopupConnectFB : MonoBehaviour {

	//close the connection dialog
	public void Close() {
		gameObject.SetActive(false);
	}

	//call when touch on UI event
	public void FBLogin() {
		// The bind callback is chosen by the active scene name. The popup closes right after login
		// starts, without waiting for the result.
		string sceneName = SceneManager.GetActiveScene().name;
		if(sceneName == "SlotGame"){
			FBManager.FBLogin(GameObject.Find("MainScript").GetComponent<MainMenu>().BindAccountByFacebook);
		}else{
			FBManager.FBLogin(GameObject.Find("SlotMachine").GetComponent<SlotMain>().BindAccountByFacebook);
		}

		gameObject.SetActive(false);
	}
}
