using UnityEngine;

/// <summary>
/// Fades the screen out to a colour, loads a level and fades back in. Made on first use and kept
/// across loads; while it fades, m_Fading is set so buttons ignore clicks and a second LoadLevel is
/// ignored. When the fade-in ends, the new scene's GameBasic hears did_fade_end.
/// </summary>
public class AutoFade : MonoBehaviour {
  private static AutoFade m_Instance;
  private static Texture2D m_texture = new Texture2D(1, 1);

  public bool m_Fading;
  public bool m_didCheckLoading;

  private int m_level;
  private int m_step;
  private float m_alpha;
  private float m_fadeOutTime;
  private float m_fadeInTime;
  private float m_lastTime;
  private Color m_color;

  public static AutoFade Instance {
    get {
      if(m_Instance == null) {
        GameObject obj = new GameObject("AutoFade");
        DontDestroyOnLoad(obj);
        m_Instance = obj.AddComponent<AutoFade>();
      }
      return m_Instance;
    }
  }

  public static void LoadLevel(int level, float fadeOutTime, float fadeInTime, Color color) {
    if(Instance.m_Fading) return;
    Instance.start_fade(level, fadeOutTime, fadeInTime, color);
  }

  void start_fade(int level, float fadeOutTime, float fadeInTime, Color color) {
    m_Fading = true;
    m_level = level;
    m_fadeOutTime = fadeOutTime;
    m_fadeInTime = fadeInTime;
    m_color = color;
    m_alpha = 0;
    m_step = 1;
    m_lastTime = Time.realtimeSinceStartup;
  }

  public void start_loading() {
    m_didCheckLoading = true;
  }

  public void stop_loading() {
    m_didCheckLoading = false;
  }

  void Update() {
    // Real time: the fade runs on while an alert holds Time.timeScale at 0.
    float step = Time.realtimeSinceStartup - m_lastTime;
    m_lastTime = Time.realtimeSinceStartup;
    if(m_step == 1) {
      m_alpha += step / m_fadeOutTime;
      if(m_alpha >= 1) {
        // The level loads at the end of this frame; the fade-in starts on the next one.
        m_alpha = 1;
        m_step = 2;
        Application.LoadLevel(m_level);
      }
    } else if(m_step == 2) {
      m_alpha -= step / m_fadeInTime;
      if(m_alpha <= 0) {
        m_alpha = 0;
        m_step = 0;
        m_Fading = false;
        GameObject state = GameObject.FindWithTag("GameState");
        GameBasic scene = state != null ? state.GetComponent<GameBasic>() : null;
        if(scene != null) scene.did_fade_end();
      }
    }
  }

  void OnGUI() {
    if(m_step > 0) DrawQuad(m_color, m_alpha);
  }

  public static void DrawQuad(Color color, float alpha) {
    color.a = alpha;
    GUI.color = color;
    GUI.DrawTexture(new Rect(0, 0, Screen.width, Screen.height), m_texture);
    GUI.color = Color.white;
  }
}
