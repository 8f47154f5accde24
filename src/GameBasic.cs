using UnityEngine;

/// <summary>
/// Base for scene controllers, so callers can reach the end-mode and fade hooks without knowing the
/// concrete scene.
/// </summary>
public abstract class GameBasic : MonoBehaviour {

	// Use this for initialization
	void Start () {
    
	}
	
  // Update is called once per frame
  void Update () {
    
  }

  public abstract void GUIGameEndMode_Destory();

  public abstract void did_fade_end();

}
