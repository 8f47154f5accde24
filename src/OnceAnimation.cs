/*
 * Plays a sprite animation once, then on the next Update destroys or deactivates its object,
 * depending on the flag given to initialize. An object whose name contains "offwith" tells the
 * GameState-tagged object when it is destroyed.
 */
using UnityEngine;
using EasyMotion2D;

public class OnceAnimation : MonoBehaviour {
	
	// Use this for initialization
	SpriteAnimation m_anim;
	
	int m_life = 1;
	bool m_isDestory = true;
	
	void Start () {
		m_anim = gameObject.GetComponent<SpriteAnimation>();
	}
	
	void OnDestroy()
	{
		if(gameObject.name.Contains( "offwith" ))
		{
			GameObject gamestate = GameObject.FindWithTag( "GameState" );
			if(gamestate != null)
			{
				gamestate.SendMessage( "didEndOffWithAni", SendMessageOptions.DontRequireReceiver );
			}
		}
	}
	
	void initialize( bool isDestory )
	{
		m_isDestory = isDestory;
		m_life = 0;
		
		if(m_anim != null)
		{
			m_anim.StopAll();
			m_anim.Play();
		}
	}
	
	// Update is called once per frame
	void Update () {
		// Only EndAnimation drives m_life below zero; initialize resets it to 0 and it starts at
		// 1.
		if(m_life < 0)
		{
			if(m_isDestory)
			{			
				DestroyImmediate (this.gameObject);
			}
			else
			{
				this.gameObject.active = false;
			}	
		}
	}
	
	void EndAnimation(SpriteAnimationEvent evt)
	{
		m_life = -1;
	}
}
