using UnityEngine;

/*
 * Данный класс нужен для дублирования текста одного label компонента на N label компонентов,
 * как следствие для синхронного обновления выбранных меток 
 */
[ExecuteInEditMode]
public class UIWindowTitle:MonoBehaviour {
  [SerializeField]
  UILabel title1;
  [SerializeField]
  UILabel title2;
  [SerializeField]
  UILabel title3;

  string lastText;
  UILabel title0;

  /// <summary>
  /// title0 must be a UILabel on this same object, otherwise Update fails reading its text.
  /// </summary>
  void Start() {
    title0 = gameObject.GetComponent<UILabel>();
  }

  void Update() {
    // Copies only when the source text changed since the last frame; lastText starts null, so the
    // first frame always copies.
    if(lastText != title0.text) {
      if(title1 != null) {
        title1.text = title0.text;
      }
      if(title2 != null) {
        title2.text = title0.text;
      }
      if(title3 != null) {
        title3.text = title0.text;
      }
    }

    lastText = title0.text;
  }
}
