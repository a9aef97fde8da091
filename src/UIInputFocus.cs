using UnityEngine;

/*
Данный класс используется для индикации выбранного inupt элемента,
располгается на основном объекте. 
В зависимости от статуса переключается имя файла, который замещает оригинальный внешний вид инпута 
*/
public class UIInputFocus:MonoBehaviour {
  public UISprite target;

  public string normalSprite;
  public string selectedSprite;

  /// <summary>
  /// Falls back to the first UISprite in this object or its children when none is assigned in the
  /// inspector.
  /// </summary>
  void Start() {
    if(target == null) {
      target = GetComponentInChildren<UISprite>();
    }
  }

  public void OnSelect(bool isSelected) {
    if(target != null) {
      target.spriteName = isSelected ? selectedSprite : normalSprite;
      // Resizes the sprite to the new sprite's native size, since the two sprites may differ.
      target.MakePixelPerfect();
    }
  }
}
