/*
 * Waits three seconds after this scene loads, then switches to MainScene.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class LoadingSceneScript : MonoBehaviour {

	// ======================================================================= //
	// ------------------------  INITIALIZATION  ----------------------------- //
	// ======================================================================= //	

	void Awake(){
		// Invoke finds LoadMain by its name, so renaming the method without changing this string
		// stops the scene change.
		Invoke("LoadMain", 3.0f);
	}


	// ======================================================================= //
	// -----------------------    PUBLIC METHODS    -------------------------- //
	// ======================================================================= //	

	public void LoadMain(){
		SceneManager.LoadScene("MainScene");
	}

} 
