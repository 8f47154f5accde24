using UnityEngine;

/// <summary>
/// A coin or a bread left by a dying enemy (prefabs dropitem_coin and dropitem_bread). Clicking it
/// hands it to the GameState and puts it back in the pool.
/// </summary>
public class DropItem : MonoBehaviour {
  /// <summary>0 coin, 1 bread, as taking_item reads it.</summary>
  public int m_type;

  void OnClick() {
    GameObject.FindWithTag("GameState").SendMessage("taking_item", m_type, SendMessageOptions.DontRequireReceiver);
    gameObject.active = false;
  }
}
